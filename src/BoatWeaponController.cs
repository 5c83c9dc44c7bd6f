/*
 * Runs the boat's two cannons. Aim shows one side's indicator. Fire hides it and, unless that side
 * is still reloading, restarts its reload and launches a cannonball at right angles to the boat's
 * heading. Update counts both reloads down and reports each as a fill fraction to the HUD that
 * InitiateWeaponsHUD finds; until then, no HUD is updated.
 */
using UnityEngine;

/// <summary>
/// The boat's two cannons: aiming shows that side's indicator, firing launches a cannonball from that
/// side, and the cannon then reloads.
/// </summary>
public class BoatWeaponController : MonoBehaviour
{
    public enum WeaponName
    {
        LeftCannon,
        RightCannon
    }

    [SerializeField]
    Renderer leftAimIndicator;
    [SerializeField]
    Renderer rightAimIndicator;
    [SerializeField]
    float reloadTime = 2f; //seconds
    [SerializeField]
    float cannonballSpeed = 8f;

    public bool isEnemy;
    /// <summary>
    /// Seconds left per cannon, indexed by WeaponName (LeftCannon 0, RightCannon 1). A value of 0
    /// means ready.
    /// </summary>
    float[] reloadLeft = new float[2]; //seconds, by WeaponName
    PlayerHudController hud;

    Renderer AimIndicator(WeaponName weapon)
    {
        return weapon == WeaponName.LeftCannon ? leftAimIndicator : rightAimIndicator;
    }

    public void Aim(WeaponName weapon)
    {
        AimIndicator(weapon).enabled = true;
    }

    /// <summary>
    /// A reloading cannon launches nothing.
    /// </summary>
    public void Fire(WeaponName weapon, Vector2 velocity)
    {
        AimIndicator(weapon).enabled = false;
        if (reloadLeft[(int)weapon] > 0)
        {
            return;
        }
        reloadLeft[(int)weapon] = reloadTime;
        // Heading plus 90 degrees for left, minus 90 for right. At heading 0, left fires along (0,
        // 1) and right along (0, -1).
        float side = (GetComponent<Rigidbody2D>().rotation + (weapon == WeaponName.LeftCannon ? 90 : -90)) * Mathf.Deg2Rad;
        Vector2 direction = new Vector2(Mathf.Cos(side), Mathf.Sin(side));
        GameObject cannonball = new GameObject("Cannonball");
        cannonball.transform.position = transform.position + (Vector3)direction;
        // The given velocity is added, so a boat moving at (2, 0) fires left at (2, 8).
        cannonball.AddComponent<Rigidbody2D>().velocity = direction * cannonballSpeed + velocity;
    }

    void Update()
    {
        for (int i = 0; i < reloadLeft.Length; i++)
        {
            reloadLeft[i] = Mathf.Max(0, reloadLeft[i] - Time.deltaTime);
            if (hud != null)
            {
                hud.SetReload((WeaponName)i, 1 - reloadLeft[i] / reloadTime);
            }
        }
    }

    public void InitiateWeaponsHUD(int playerIndex)
    {
        GameObject hudObj = GameObject.FindGameObjectWithTag("PlayerHud");
        hud = hudObj == null ? null : hudObj.GetComponent<PlayerHudMasterController>().GetPlayerHudByIndex(playerIndex);
    }
}
