/*
 * Keeps the single set of joined local players for the whole session and moves their input between
 * the UI, gameplay and pause action maps. Joins arrive through PlayerJoin, which reserves a slot,
 * builds a Player record and tells the lobby. Leaving pushes the slot onto a stack, so the next
 * join reuses it. Player objects survive scene loads, and level setup revives, heals and switches
 * each joined boat to gameplay controls. Joining must be turned on with TogglePlayersCanJoin,
 * since Start turns it off.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using System;
using UnityEngine.InputSystem.Controls;

public class PlayerInputManagerController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Player colours are taken from the sail materials, replacing the four defaults, so a
        // player's colour matches the sail material at the same index.
        if (sailMaterials != null) { DEFAULT_PLAYER_COLORS = new Color[sailMaterials.Length]; }
        for (int i=0;i<sailMaterials.Length;i++) { DEFAULT_PLAYER_COLORS[i] = sailMaterials[i].color; }
        players = new Player[MAX_NUMBER_OF_PLAYERS];
        // The first instance becomes the persistent singleton; any later copy disables itself and
        // stops here, so only the first one handles joins.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }

        
        inputManager = GetComponent<PlayerInputManager>();
        TogglePlayersCanJoin(false);
    }

    const int MAX_NUMBER_OF_PLAYERS = 4;
    const string UI_MAP = "UI";
    const string GAMEPLAY_MAP = "Player";
    const string PAUSE_MAP = "Pause";
    public static PlayerInputManagerController instance;
    /// <summary>
    /// Slots freed by leaving players are reused last-in first-out before any new slot number is
    /// handed out.
    /// </summary>
    private Stack<int> emptyPlayerSlots = new Stack<int>();
    public int numberOfPlayers = 0;
    
    PlayerInputManager inputManager;
    Player[] players;


    bool playersCanJoin = false;

    Color[] DEFAULT_PLAYER_COLORS = new Color[] {Color.green,Color.blue,Color.yellow,Color.red};
    public Material[] sailMaterials;

    public void PlayerJoin(PlayerInput playerInput)
    {
        // Joins are ignored while joining is off.
        if (!playersCanJoin) { return; }
        int index = GetNextIndex(); 
        

        CreatePlayer(playerInput, index);
        GameObject gameObj = GameObject.FindGameObjectWithTag("Lobby");
        if(gameObj != null) {
            LobbyController lobbyController = gameObj.GetComponent<LobbyController>();
            if(lobbyController != null)
            {
                // If a lobby is open, it is told the slot, controller type and colour, and the new
                // player's object is moved to the lobby position for that slot.
                lobbyController.PlayerJoin(index, GetTypeFromDevice(playerInput.currentControlScheme), GetColor(index));
                playerInput.gameObject.transform.position = lobbyController.PlayerPositions[index].position;
            }
        }

    }

    Color GetColor(int index)
    {
        // An index outside the colour array falls back to the first colour.
        if (index >= 0 && index < DEFAULT_PLAYER_COLORS.Length)
        {
            return DEFAULT_PLAYER_COLORS[index];
        }
        return DEFAULT_PLAYER_COLORS[0];
    }
    
    public ControllerType GetTypeFromDevice(string scheme)
    {
        // Only the exact scheme name "Gamepad" gives Gamepad; any other name, null included, maps
        // to Keyboard.
        if(scheme == "Gamepad")
        {
            return ControllerType.Gamepad;
        }
        return ControllerType.Keyboard;
    }

    int GetNextIndex()
    {
        // Freed slots are reused first; otherwise the new slot is the count before this join.
        // Example: slots 0, 1 and 2 are taken and slot 1 leaves, so the count is 2; the next join
        // pops 1 and the count becomes 3, and the join after that gets 3.
        if (emptyPlayerSlots.Count > 0)
        {
            numberOfPlayers++;
            return emptyPlayerSlots.Pop();
        }
        numberOfPlayers++;
        return numberOfPlayers - 1;

    }
    void AddIndexToStack(int index)
    {
        emptyPlayerSlots.Push(index);
        numberOfPlayers--;
    }

    public void PlayerLeave(int index)
    {

        // The slot is freed before the lobby is told, so a later join can take it.
        AddIndexToStack(index);
        GameObject gameObj = GameObject.FindGameObjectWithTag("Lobby");
        if (gameObj != null)
        {
            LobbyController lobbyController = gameObj.GetComponent<LobbyController>();
            
            if (lobbyController != null)
            {
                lobbyController.PlayerLeave(index);
            }
        }
    }
    void CreatePlayer(PlayerInput playerInput, int index)
    {
        // The Player record is created at runtime as a ScriptableObject and holds the slot's
        // index, colour, input and boat components.
        Player player = ScriptableObject.CreateInstance<Player>();
        player.playerIndex = index;
        if(index < 0 || index >= DEFAULT_PLAYER_COLORS.Length)
        {
            Debug.LogError(string.Format("Index is out of range, Index is {0}", index));
        }
        player.color = GetColor(index);
        player.playerInput = playerInput;
        // Keeps the player's object across scene loads, so the same boats carry over from the
        // lobby into levels.
        DontDestroyOnLoad(playerInput.gameObject);
        BoatController contr = player.playerInput.gameObject.GetComponent<BoatController>();
        if (contr != null)
        {
            player.boatController = contr;
            // A sail material is used only when one exists for this index; otherwise null is
            // passed.
            Material toUse = index < sailMaterials.Length ? sailMaterials[index] : null;
            contr.SetBoatColor(player.color, toUse);
            contr.IsEnemy = false;
        }
        BoatWeaponController weapon = player.playerInput.gameObject.GetComponent<BoatWeaponController>();
        if (weapon != null)
        {
            player.weaponController = weapon;
            player.weaponController.isEnemy = false;
        }
        PlayerInputController playContr = player.playerInput.gameObject.GetComponent<PlayerInputController>();
        if (playContr != null)
        {
            playContr.playernumber = index;
            // New players start on the UI map for the lobby.
            player.playerInput.SwitchCurrentActionMap(UI_MAP);
        }
        players[index] = player;
    }
    void PrintPlayers()
    {
        for(int i = 0; i < players.Length; i++)
        {
            Debug.Log(players[i]);
        }
    }
    public void TogglePlayersCanJoin(bool canJoin)
    {
        playersCanJoin = canJoin;
        if (canJoin)
        {
            inputManager.EnableJoining();
            return;
        }
        inputManager.DisableJoining();
        
    }
    /// <summary>
    /// With one player, slot 0 may switch control schemes automatically, for example from keyboard
    /// to gamepad; multiplayer keeps its current scheme. Both need a player in slot 0.
    /// </summary>
    public void ToggleSinglePlayer()
    {
        players[0].playerInput.neverAutoSwitchControlSchemes = false;
    }
    public void ToggleMultiplayer()
    {
        players[0].playerInput.neverAutoSwitchControlSchemes = true;
    }
    public void SetupPlayersForLevel()
    {
        
        foreach (Player player in players)
        {
            
            // Empty slots and players without a boat are skipped.
            if (player?.boatController == null)
            {
                continue;
            }
            // Dead boats are revived before healing so every player starts the level alive. Input
            // then moves to gameplay, and the level's assets and weapon HUD are bound by slot
            // index.
            if (player.boatController.isDead)
            {
                player.boatController.isDead = false;
                player.boatController.EnablePlayer();
            }
            player.boatController.Heal(100);
            player.playerInput.SwitchCurrentActionMap(GAMEPLAY_MAP);
            player.boatController.GetLevelAssets(player.playerIndex);
            player.weaponController.InitiateWeaponsHUD(player.playerIndex);
        }
    } 

    public void SwitchToPauseMenuControls()
    {
        foreach (Player player in players)
        {

            if (player?.boatController == null)
            {
                continue;
            }
            // Slots are filtered the same way as in level setup, so only players with a boat
            // change maps.
            player.playerInput.SwitchCurrentActionMap(PAUSE_MAP);

        }
    }
    public void SwitchToPlayerControls()
    {
        foreach (Player player in players)
        {

            if (player?.boatController == null)
            {
                continue;
            }
            player.playerInput.SwitchCurrentActionMap(GAMEPLAY_MAP);

        }
    }

    public void RemovePlayer(int index)
    {
        // Removal runs in a coroutine that waits one frame, so it does not happen during the
        // current call.
        StartCoroutine(DestroyPlayer(index));
    }

    public void DestroyPlayers()
    {
        for(int i=0;i<players.Length;i++)
        {
            // Slots without a live player object are skipped; the rest are cleared and their
            // objects destroyed.
            if(players[i] == null || players[i].playerInput == null || players[i].playerInput.gameObject == null) { continue; }
            GameObject obj = players[i].playerInput.gameObject;
            players[i] = null;
            Destroy(obj);

        }
        // Resetting the count and the free-slot stack makes the next join start again at slot 0.
        numberOfPlayers = 0;
        emptyPlayerSlots = new Stack<int>();
    }

    IEnumerator DestroyPlayer(int index) {
        // After one frame, the slot is freed and the lobby told before the player's object is
        // destroyed.
        yield return null;
        PlayerLeave(index);
        Player player = players[index];
        players[index] = null;
        if(player != null)
        {
            Destroy(player.playerInput.gameObject);
        }
        yield return new WaitForEndOfFrame();
    }
    public void SetPlayerPosition(int index, Transform transform)
    {
        if(players[index] != null)
        {
            if(players[index].playerInput == null) { return; }
            players[index].playerInput.gameObject.transform.position = transform.position;
            // Every placed boat gets the same fixed orientation, and its 2D physics rotation is
            // reset to 0 so the body does not keep its old heading.
            players[index].playerInput.gameObject.transform.rotation = Quaternion.Euler(315, 180, 0);
            Rigidbody2D rigid = players[index].playerInput.gameObject.GetComponent<Rigidbody2D>();
            if(rigid != null)
            {
                rigid.rotation = 0f;
            }
            
            
        }
    }

}
/// <summary>
/// Per-slot data for a joined player, filled by CreatePlayer; playerIndex stays -1 until then.
/// </summary>
public class Player : ScriptableObject
{
    public int playerIndex = -1;
    public Color color = Color.green;
    public InputDevice device;
    public PlayerInput playerInput;
    public BoatController boatController;
    public BoatWeaponController weaponController;
}
