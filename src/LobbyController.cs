using UnityEngine;
using TMPro;

/// <summary>
/// The lobby's slots: where each player's boat stands and the text that shows its controller type.
/// </summary>
public class LobbyController : MonoBehaviour
{
    public Transform[] PlayerPositions;
    [SerializeField]
    TextMeshProUGUI[] playerTexts;

    public void PlayerJoin(int index, ControllerType type, Color color)
    {
        playerTexts[index].text = type.ToString();
        playerTexts[index].color = color;
    }
    public void PlayerLeave(int index)
    {
        playerTexts[index].text = "";
    }
}
