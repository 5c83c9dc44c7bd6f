// The example host: does the engine's and the scene files' part for the scripts in src/, then reads
// typed commands, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Map = System.Collections.Generic.Dictionary<string, System.Action<UnityEngine.InputSystem.InputAction.CallbackContext>>;

public static class Program
{
    // The joined devices' players, by device number.
    public static List<PlayerInput> devices = new List<PlayerInput>();
    /// <summary>
    /// Static state shared by Boot and Run. Boot must run first, because Run's join uses
    /// inputManager and its other commands use the objects that Boot builds.
    /// </summary>
    static PlayerInputManager inputManager;

    static void Main()
    {
        Boot();
        // Each typed line runs as one command until input ends, which is when ReadLine returns
        // null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Run(line);
        }
    }

    // Builds the boot objects and the scene builders, then loads MainMenu.
    public static void Boot()
    {
        // Clearing the engine first lets Boot run again. Any earlier GameManager is then destroyed
        // and compares equal to null, so the new one's Awake takes the singleton.
        Engine.Reset();
        devices.Clear();
        Add<GameManager>("GameManager");
        inputManager = Add<PlayerInputManager>("PlayerInputManager");
        // Each accepted join calls BuildBoat, so every device gets a fresh boat.
        inputManager.playerPrefab = BuildBoat;
        PlayerInputManagerController manager = inputManager.gameObject.AddComponent<PlayerInputManagerController>();
        manager.sailMaterials = new[] { Color.red, Color.yellow, Color.blue, Color.white }.Select(c => new Material { color = c }).ToArray();
        inputManager.onPlayerJoined += manager.PlayerJoin;
        Add<GameAudioController>("GameAudioController");
        // A scene's builder runs only after every object not kept by DontDestroyOnLoad has been
        // destroyed.
        SceneManager.builders["MainMenu"] = BuildSound;
        SceneManager.builders["Lobby"] = BuildLobby;
        SceneManager.builders["Level1"] = BuildLevel;
        SceneManager.builders["ThankYou"] = () => Add<ThankYouSceneController>("ThankYou");
        // The first frame starts the boot objects. LoadScene only queues MainMenu, which the
        // second frame builds and starts.
        Engine.Frame();
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    // Runs one typed command, then one frame (or as many as "frames" asks for).
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            // A blank line splits into no words, so it just runs one frame.
            case null:
                break;
            case "show":
                Engine.Show();
                // Returning skips the frame loop, so show never advances time.
                return;
            case "coop":
                GameManager.instance.LoadLobby();
                break;
            case "join":
                // The second word becomes the new player's control scheme. The join is refused,
                // with null, while joining is disabled.
                PlayerInput player = inputManager.JoinPlayer(words[1]);
                if (player == null)
                {
                    Console.WriteLine("join refused");
                    break;
                }
                devices.Add(player);
                // The printed index is the device number that input commands start with.
                Console.WriteLine("device " + devices.IndexOf(player));
                break;
            case "frames":
                // This replaces the single frame, so "frames 0" runs none.
                frames = int.Parse(words[1]);
                break;
            case "scene":
                // A name with no builder throws when the next frame loads it.
                SceneManager.LoadScene(words[1]);
                break;
            default:
                // Any other line is "<device> <action> [numbers]". Two numbers send a Vector2, one
                // sends that float, and none sends 1. For example, "0 Move 1 0" sends (1, 0), and
                // "0 ShootLeftGamepad" sends 1, which reads as a pressed button.
                float[] values = words.Skip(2).Select(float.Parse).ToArray();
                object value = values.Length > 1 ? new Vector2(values[0], values[1]) : values.FirstOrDefault(1);
                // A destroyed boat's PlayerInput compares equal to null and gets the same reply as
                // an action outside the current map.
                PlayerInput input = devices[int.Parse(words[0])];
                if (input == null || !input.Send(words[1], value))
                {
                    Console.WriteLine("no " + words[1] + " here");
                }
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The tag is set before AddComponent, so the component's Awake already sees it.
    /// </summary>
    static T Add<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        return new GameObject(name) { tag = tag }.AddComponent<T>();
    }

    static Transform Point(string name, float x, float y)
    {
        Transform point = new GameObject(name).transform;
        point.position = new Vector3(x, y, 0);
        return point;
    }

    // Sets a serialized field the way a scene file does.
    static T Set<T>(T target, string field, object value)
    {
        // GetField searches the static type T. A name it does not find gives null, and the call
        // throws. Returning the target lets calls nest.
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    static void BuildSound()
    {
        SceneBackgroundSoundController sound = Add<SceneBackgroundSoundController>("BackgroundSound");
        sound.music = new[] { Add<AudioSource>("Music") };
        sound.ambient = new[] { Add<AudioSource>("Ambient") };
    }

    static void BuildLobby()
    {
        LobbyController lobby = Add<LobbyController>("Lobby", "Lobby");
        // Four slots in a row at y -2, with x at -4.5, -1.5, 1.5 and 4.5.
        lobby.PlayerPositions = Enumerable.Range(0, 4).Select(i => Point("LobbyPosition " + i, i * 3 - 4.5f, -2)).ToArray();
        Set(lobby, "playerTexts", Enumerable.Range(0, 4).Select(i => Add<TextMeshProUGUI>("LobbySlot " + i)).ToArray());
    }

    static void BuildLevel()
    {
        BuildSound();
        WindController wind = Add<WindController>("Wind");
        Set(wind, "randomDirection", 10f);
        Set(wind, "knotsText", Add<TextMeshProUGUI>("WindKnots"));
        Set(wind, "arrowImage", Add<Image>("WindArrow"));
        Set(Set(Add<RotationBindingScript>("WindVane"), "target", wind.transform), "deltaX", 45f);
        // Boats look this object up by its PlayerHud tag and ask it for a HUD by player index.
        Set(Add<PlayerHudMasterController>("PlayerHud", "PlayerHud"), "playerHuds", Enumerable.Range(0, 4).Select(i =>
        {
            PlayerHudController hud = Add<PlayerHudController>("PlayerHud " + i);
            Set(hud, "healthFill", Add<Image>("Health " + i));
            Set(hud, "leftCannonFill", Add<Image>("LeftCannon " + i));
            return Set(hud, "rightCannonFill", Add<Image>("RightCannon " + i));
        }).ToArray());
        // Spawn points at (0, 10), (5, 10), (10, 10) and (15, 10).
        Set(Add<PlayerSpawnController>("PlayerSpawn"), "transforms", Enumerable.Range(0, 4).Select(i => Point("SpawnPoint " + i, i * 5, 10)).ToArray());
        TextMeshProUGUI menu = Add<TextMeshProUGUI>("PauseMenuPanel");
        // The panel starts inactive, so Show leaves it out until PauseMenuScript.Pause activates
        // it.
        menu.gameObject.SetActive(false);
        Set(Add<PauseMenuScript>("PauseMenu", "PauseMenu"), "menuText", menu);
    }

    // The player prefab: a boat whose PlayerInput actions are bound to PlayerInputController.
    static GameObject BuildBoat()
    {
        GameObject boat = new GameObject("Boat");
        // BoatController and BoatWeaponController read this body for heading and velocity.
        boat.AddComponent<Rigidbody2D>();
        Renderer sail = boat.AddComponent<Renderer>();
        sail.name = "sail";
        // A material of its own lets SetBoatColor color the sail even when it is given none.
        sail.material = new Material();
        Set(boat.AddComponent<BoatController>(), "sailRenderer", sail);
        BoatWeaponController weapons = boat.AddComponent<BoatWeaponController>();
        foreach (string side in new[] { "left", "right" })
        {
            Renderer indicator = boat.AddComponent<Renderer>();
            indicator.name = side + " aim";
            // Hidden until Aim is called. Show lists only enabled renderers.
            indicator.enabled = false;
            Set(weapons, side + "AimIndicator", indicator);
        }
        PlayerInputController controller = boat.AddComponent<PlayerInputController>();
        PlayerInput input = boat.AddComponent<PlayerInput>();
        // Pause is shared: the Player map is built as a copy of this map, and this map on its own
        // becomes the Pause map.
        var pause = new Map { ["Pause"] = controller.PlayerPause };
        input.actionMaps["UI"] = new Map
        {
            ["Start"] = controller.StartPressedUI,
            ["Cancel"] = controller.CancelPressedUI
        };
        input.actionMaps["Player"] = new Map(pause)
        {
            ["Move"] = controller.PlayerMove,
            ["Sail"] = controller.PlayerAdjustSail,
            ["ShootLeftGamepad"] = controller.PlayerShootLeftCannonGamepad,
            ["ShootLeftMouse"] = controller.PlayerShootLeftCannonMouse,
            ["ShootRightGamepad"] = controller.PlayerShootRightCannonGamepad,
            ["ShootRightMouse"] = controller.PlayerShootRightCannonMouse
        };
        // While the Pause map is current, Send passes Pause and refuses every other action.
        input.actionMaps["Pause"] = pause;
        return boat;
    }
}
