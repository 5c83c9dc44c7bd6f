/*
 * Tests drive the game end to end by passing text commands to Program.Run, the same way a player's
 * input would arrive, and then check scene objects, component fields and GameManager's state.
 * Every test starts from Program.Boot, so no test depends on another's leftovers. Lobby and Level
 * build the common starting points: a coop lobby with joined devices, or a level started by slot
 * zero with a gamepad and a keyboard player. Program.devices holds the joined PlayerInputs in join
 * order, so a device number is a join count, not a lobby slot.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Runs the lines strictly in order, so a command such as "frames 10" always sees the effects
    /// of the commands before it.
    /// </summary>
    static void Type(params string[] lines) => Array.ForEach(lines, Program.Run);
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    /// <summary>
    /// The index is the join order; a device that has left keeps its entry, which then compares
    /// equal to null through Unity's overloaded ==.
    /// </summary>
    static PlayerInput Device(int number) => Program.devices[number];
    static GameManagerStates State => GameManager.instance.GetState();
    static Vector3 Position(int device) => Device(device).transform.position;

    /// <summary>
    /// Boots fresh and opens the coop lobby before joining, because a join sent outside the lobby
    /// is ignored.
    /// </summary>
    static void Lobby(params string[] schemes)
    {
        Program.Boot();
        Type("coop");
        Type(schemes.Select(scheme => "join " + scheme).ToArray());
    }

    /// <summary>
    /// The gamepad joins first, so device 0 is slot zero and its "Start" begins the level.
    /// </summary>
    static WindController Level()
    {
        Lobby("Gamepad", "Keyboard");
        Type("0 Start");
        return Object.FindObjectOfType<WindController>();
    }

    [Fact]
    public void StartKeepsTheBootObjectsAndFadesInTheMainMenuMusic()
    {
        Program.Boot();
        PlayerInputManagerController manager = PlayerInputManagerController.instance;
        // Ten frames after loading MainMenu, the music should be playing but still near the start
        // of its fade-in, hence the narrow volume range.
        Type("scene MainMenu", "frames 10");
        Assert.Same(manager, Find<PlayerInputManagerController>("PlayerInputManager"));
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.NotNull(GameObject.Find("GameAudioController"));
        Assert.True(Find<AudioSource>("Music").isPlaying);
        Assert.InRange(Find<AudioSource>("Music").volume, 0.01f, 0.1f);
    }

    [Fact]
    public void CoopOpensTheLobbyAndJoining()
    {
        Program.Boot();
        // Sent before "coop", this join is expected to be dropped.
        Type("join Gamepad");
        Assert.Empty(Program.devices);
        Type("coop", "join Gamepad");
        Assert.Equal(GameManagerStates.Lobby, State);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Lobby"));
        Assert.Single(Program.devices);
    }

    [Fact]
    public void JoinTakesTheNextSlotWithItsSailColour()
    {
        Lobby("Gamepad", "Keyboard");
        Color yellow = PlayerInputManagerController.instance.sailMaterials[1].color;
        Assert.Equal(1, Device(1).GetComponent<PlayerInputController>().playernumber);
        Assert.Equal(yellow, Device(1).GetComponent<Renderer>().material.color);
        Assert.Equal("Keyboard", Find<TextMeshProUGUI>("LobbySlot 1").text);
        Assert.Equal(yellow, Find<TextMeshProUGUI>("LobbySlot 1").color);
        Assert.Equal(GameObject.Find("LobbyPosition 1").transform.position, Position(1));
        Assert.Equal("UI", Device(1).currentActionMap);
    }

    [Fact]
    public void CancelFromAnotherSlotLeavesAndFreesTheSlot()
    {
        Lobby("Gamepad", "Keyboard", "Gamepad");
        Type("1 Cancel");
        // Assert.Null would check the reference, which is still set after the object is destroyed;
        // == null uses Unity's check for destroyed objects.
        Assert.True(Device(1) == null);
        Assert.Equal("", Find<TextMeshProUGUI>("LobbySlot 1").text);
        // Device 3 is the fourth join, yet it takes the freed slot 1; the next join, device 4,
        // skips the taken slots 0, 1 and 2 and gets slot 3.
        Type("join Keyboard");
        Assert.Equal(1, Device(3).GetComponent<PlayerInputController>().playernumber);
        Type("join Gamepad");
        Assert.Equal(3, Device(4).GetComponent<PlayerInputController>().playernumber);
    }

    [Fact]
    public void CancelFromSlotZeroGoesBackToTheMainMenu()
    {
        Lobby("Gamepad", "Keyboard");
        Type("0 Cancel");
        Assert.True(Device(0) == null && Device(1) == null);
        Assert.Equal(0, PlayerInputManagerController.instance.numberOfPlayers);
        Assert.Equal(GameManagerStates.MainMenu, State);
        Assert.NotNull(GameObject.Find("Music"));
        // Back in the main menu the join is ignored, so the list keeps its two old, now destroyed,
        // entries.
        Type("join Gamepad");
        Assert.Equal(2, Program.devices.Count);
    }

    [Fact]
    public void StartFromSlotZeroTakesTheBoatsIntoTheLevel()
    {
        Lobby("Gamepad", "Keyboard");
        // A dead and hidden boat in the lobby must still come back active at its spawn point once
        // the level starts.
        Device(1).GetComponent<BoatController>().isDead = true;
        Device(1).gameObject.SetActive(false);
        // Only slot zero can start; slot 1 pressing Start leaves the lobby open.
        Type("1 Start");
        Assert.Equal(GameManagerStates.Lobby, State);
        Type("0 Start");
        Assert.Equal(GameManagerStates.Game, State);
        Assert.True(Device(1).gameObject.activeSelf);
        Assert.Equal("Player", Device(1).currentActionMap);
        Assert.True(Device(0).neverAutoSwitchControlSchemes);
        Assert.Equal(GameObject.Find("SpawnPoint 1").transform.position, Position(1));
        Assert.Equal(1, Find<Image>("Health 1").fillAmount);

        // Reboots with a keyboard player in slot zero, so that its scheme switching is expected to
        // stay enabled.
        Lobby("Keyboard");
        Type("0 Start");
        Assert.False(Device(0).neverAutoSwitchControlSchemes);
    }

    [Fact]
    public void TheWindPushesTheBoatInProportionToItsSail()
    {
        WindController wind = Level();
        wind.SetWindDirection(0);
        Rigidbody2D body = Device(0).GetComponent<Rigidbody2D>();
        // With the sail set and the wind at zero degrees, the speed is about half its final value
        // after 24 frames and settles at 10 by frame 54.
        Type("0 Sail 0 1", "frames 24");
        Assert.InRange(body.velocity.x, 4.5f, 5.5f);
        Type("frames 30");
        Assert.Equal(10, body.velocity.x, 3);
        Assert.True(Position(0).x > 1);
        // A wind from the opposite direction must stop the boat within one frame.
        wind.SetWindDirection(180);
        Type("frames 1");
        Assert.Equal(0, body.velocity.x, 3);
        Type("0 Move 1 0");
        Assert.Equal(-1.8f, body.rotation, 3);
    }

    [Fact]
    public void ReleasingATriggerFiresOneCannonballThatSide()
    {
        Level().SetWindDirection(0);
        Type("0 Sail 0 1", "frames 60", "0 Sail 0 0");
        Renderer leftAim = Object.FindObjectsOfType<Renderer>().First(r => r.name == "left aim");
        // Leaves out the first two bodies found, counting on them being the two boats that Level
        // joined, so the rest should be cannonballs.
        Rigidbody2D[] Balls() => Object.FindObjectsOfType<Rigidbody2D>().Skip(2).ToArray();
        Type("0 ShootLeftGamepad 0.5");
        Assert.True(leftAim.enabled);
        Assert.Empty(Balls());
        // Two press-and-release cycles are sent, but the test expects exactly one ball, with the
        // left cannon's bar only slightly refilled afterwards.
        Type("0 ShootLeftGamepad 0.1", "0 ShootLeftGamepad 0.1", "0 ShootLeftGamepad 0.5", "0 ShootLeftGamepad 0.1");
        Assert.False(leftAim.enabled);
        // Comparing the strings rounds each component, so tiny float error does not fail the
        // check.
        Assert.Equal(new Vector2(10, 8).ToString(), Balls().Single().velocity.ToString());
        Assert.InRange(Find<Image>("LeftCannon 0").fillAmount, 0.01f, 0.1f);
        Type("0 ShootRightMouse 1", "0 ShootRightMouse 0");
        Assert.Equal(new Vector2(10, -8).ToString(), Balls()[1].velocity.ToString());
    }

    [Fact]
    public void PauseStopsTheLevelUntilPausedAgain()
    {
        Level().SetWindDirection(0);
        // Device 1 pauses, and the panel names it "player 2", one more than its slot.
        Type("0 Sail 0 1", "frames 10", "1 Pause 1");
        Vector3 position = Position(0);
        // While paused, neither steering nor ten frames may move or turn boat 0.
        Type("0 Move 1 0", "frames 10");
        Assert.Equal(position, Position(0));
        Assert.Equal(0, Device(0).GetComponent<Rigidbody2D>().rotation);
        Assert.Equal(GameManagerStates.PauseMenu, State);
        Assert.Equal("Pause", Device(0).currentActionMap);
        Assert.Equal("Paused by player 2", Find<TextMeshProUGUI>("PauseMenuPanel").text);
        // A different player from the one who paused can resume the game.
        Type("0 Pause 1");
        Assert.Null(GameObject.Find("PauseMenuPanel"));
        Assert.Equal("Player", Device(1).currentActionMap);
        Assert.NotEqual(position, Position(0));
    }

    [Fact]
    public void TheWindStartsNearItsDirectionAndShowsOnTheHud()
    {
        WindController wind = Level();
        // The starting direction is expected to fall between 30 and 50 degrees, and the HUD arrow
        // and the speed text follow it.
        Assert.InRange(wind.GetDirection(), 30, 50);
        Assert.Equal(wind.GetDirection(), Find<Transform>("WindArrow").rotation.eulerAngles.z, 3);
        Assert.Equal("10 kn", Find<TextMeshProUGUI>("WindKnots").text);
        wind.SetWindDirection(90);
        Assert.Equal(90, wind.transform.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void TheBoundObjectTakesItsTargetsAnglesPlusTheOffsets()
    {
        // After one frame the vane's angles follow a wind direction of 90 degrees.
        Level().SetWindDirection(90);
        Type("frames 1");
        Vector3 angles = Find<Transform>("WindVane").rotation.eulerAngles;
        Assert.Equal(new Vector3(45, 0, 90).ToString(), angles.ToString());
    }

    [Fact]
    public void BackgroundSoundFadesInToItsTypesVolume()
    {
        Program.Boot();
        // Halfway through the fade, each source is at half its final volume: music at 0.3 of 0.6,
        // ambient at 0.2 of 0.4.
        Type("frames 75");
        Assert.Equal(0.3f, Find<AudioSource>("Music").volume, 2);
        Assert.Equal(0.2f, Find<AudioSource>("Ambient").volume, 2);
        Type("frames 76");
        Assert.Equal(0.6f, Find<AudioSource>("Music").volume, 3);
        Assert.Equal(0.4f, Find<AudioSource>("Ambient").volume, 3);
    }

    [Fact]
    public void AHudOutsideTheArrayIsNullAndTheBoatCarriesOn()
    {
        Level();
        StringWriter output = new StringWriter();
        // Captures the log so the test can check both the out-of-range message and that no
        // exception text was written.
        Console.SetOut(output);
        PlayerHudMasterController huds = Object.FindObjectOfType<PlayerHudMasterController>();
        Assert.Same(Find<PlayerHudController>("PlayerHud 3"), huds.GetPlayerHudByIndex(3));
        Assert.Null(huds.GetPlayerHudByIndex(-1));
        // Index 4 is one past the HUDs, so the lookup logs a message; firing afterwards must still
        // work.
        Device(0).GetComponent<BoatController>().GetLevelAssets(4);
        Device(0).GetComponent<BoatWeaponController>().InitiateWeaponsHUD(4);
        Type("0 ShootLeftMouse 1", "0 ShootLeftMouse 0");
        Assert.Contains("PlayerHud index must be less than 4.. Actual Value: 4", output.ToString());
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void TheThankYouSceneGoesBackToTheMainMenu()
    {
        Level();
        // One frame in the ThankYou scene should return to the main menu and destroy the joined
        // devices.
        Type("scene ThankYou", "frames 1");
        Assert.Equal(GameManagerStates.MainMenu, State);
        Assert.True(Device(0) == null);
        Assert.NotNull(GameObject.Find("Music"));
    }
}
