/*
 * Sends the game straight back to the main menu as soon as this object wakes.
 */
using UnityEngine;

public class ThankYouSceneController : MonoBehaviour
{

    void Awake()
    {
        GameManager.instance.LoadMainMenu();
    }
}
