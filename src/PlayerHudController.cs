using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's HUD: health and the reload of the left and right cannons, each as an image fill.
/// </summary>
public class PlayerHudController : MonoBehaviour
{
    [SerializeField]
    Image healthFill;
    [SerializeField]
    Image leftCannonFill;
    [SerializeField]
    Image rightCannonFill;

    public void SetHealth(float fraction)
    {
        healthFill.fillAmount = fraction;
    }
    public void SetReload(BoatWeaponController.WeaponName weapon, float fraction)
    {
        (weapon == BoatWeaponController.WeaponName.LeftCannon ? leftCannonFill : rightCannonFill).fillAmount = fraction;
    }
}
