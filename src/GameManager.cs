using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that holds the game's state and moves the players between the main menu, the
/// lobby and the level.
/// </summary>
public class GameManager : MonoBehaviour
{
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    const string MAIN_MENU_SCENE = "MainMenu";
    const string LOBBY_SCENE = "Lobby";
    const string LEVEL_SCENE = "Level1";
    public static GameManager instance;
    GameManagerStates state = GameManagerStates.MainMenu;

    public GameManagerStates GetState()
    {
        return state;
    }
    public void SetState(GameManagerStates newState)
    {
        state = newState;
    }

    /// <summary>
    /// The main menu's co-op button: opens joining and loads the lobby.
    /// </summary>
    public void LoadLobby()
    {
        state = GameManagerStates.Lobby;
        PlayerInputManagerController.instance.TogglePlayersCanJoin(true);
        SceneManager.LoadScene(LOBBY_SCENE);
    }

    /// <summary>
    /// Only a single player may switch control schemes automatically; the players are set up for the
    /// level once it has loaded.
    /// </summary>
    public void StartCoop()
    {
        PlayerInputManagerController.instance.TogglePlayersCanJoin(false);
        if (PlayerInputManagerController.instance.numberOfPlayers == 1)
        {
            PlayerInputManagerController.instance.ToggleSinglePlayer();
        }
        else
        {
            PlayerInputManagerController.instance.ToggleMultiplayer();
        }
        state = GameManagerStates.Game;
        SceneManager.LoadScene(LEVEL_SCENE);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == LEVEL_SCENE)
        {
            PlayerInputManagerController.instance.SetupPlayersForLevel();
        }
    }

    public void LoadMainMenu()
    {
        state = GameManagerStates.MainMenu;
        PlayerInputManagerController.instance.TogglePlayersCanJoin(false);
        PlayerInputManagerController.instance.DestroyPlayers();
        SceneManager.LoadScene(MAIN_MENU_SCENE);
    }

    public void UnJoinPlayer(int index)
    {
        PlayerInputManagerController.instance.RemovePlayer(index);
    }

    public void SetPlayerPosition(int index, Transform transform)
    {
        PlayerInputManagerController.instance.SetPlayerPosition(index, transform);
    }
}
