/*
 * Hands out one of the scene's player HUDs by slot index from an array set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
public class PlayerHudMasterController : MonoBehaviour
{
    [SerializeField]
    PlayerHudController[] playerHuds;
    /// <summary>
    /// An index below 0 or at or past the array length logs an error and returns null, so callers
    /// must check the result.
    /// </summary>
    public PlayerHudController GetPlayerHudByIndex(int index)
    {
        if (index < 0)
        {
            Debug.LogError(string.Format("PlayerHud index must be greater than 0.. Actual Value: {0}", index));
            return null;
        }
        if (index >= playerHuds.Length)
        {
            Debug.LogError(string.Format("PlayerHud index must be less than {0}.. Actual Value: {1}", playerHuds.Length, index));
            return null;
        }
        return playerHuds[index];
    }
}
