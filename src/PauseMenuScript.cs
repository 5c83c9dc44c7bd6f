using UnityEngine;
using TMPro;

/// <summary>
/// Level1's pause menu: Pause in a running level stops it and shows the menu; Pause again resumes.
/// </summary>
public class PauseMenuScript : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI menuText;

    public void Pause(int playerNumber)
    {
        if (GameManager.instance.GetState() == GameManagerStates.Game)
        {
            menuText.text = string.Format("Paused by player {0}", playerNumber + 1);
            menuText.gameObject.SetActive(true);
            GameManager.instance.SetState(GameManagerStates.PauseMenu);
            PlayerInputManagerController.instance.SwitchToPauseMenuControls();
            Time.timeScale = 0;
        }
        else if (GameManager.instance.GetState() == GameManagerStates.PauseMenu)
        {
            menuText.gameObject.SetActive(false);
            GameManager.instance.SetState(GameManagerStates.Game);
            PlayerInputManagerController.instance.SwitchToPlayerControls();
            Time.timeScale = 1;
        }
    }
}
