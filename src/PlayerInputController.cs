/*
 * Turns Input System callbacks for one player's boat into steering, sail, cannon, pause and lobby
 * actions. Callbacks only record values and one-shot flags. FixedUpdate then applies steering and
 * sail on every physics step and consumes the aim and fire flags, so each press aims once and each
 * release fires once. The boat and weapon components are fetched from the same object in Start.
 * playernumber is assigned from outside, and the lobby and pause actions use it to decide what
 * this player may do.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerInputController : MonoBehaviour
{
    private void Start()
    {
        // Both components are looked up on this object; a missing one is only logged, not added.
        boatController = GetComponent<BoatController>();
        if(boatController == null)
        {
            Debug.LogError("No Movement Controller found for PlayerInputController.");
        }
        weaponController = GetComponent<BoatWeaponController>();
        if(weaponController == null)
        {
            Debug.LogError("No Weapon Controller found for PlayerInputController.");
        }
    }

    private enum InputType
    {
        None,
        Keyboard,
        Controller
    }

    private void Update()
    {
    }

    void FixedUpdate()
    {
        // Steering and sail values persist between steps, so the last stick reading keeps being
        // applied until a new callback changes it.
        boatController.SteerBoat(horizontalMovement);
        boatController.ModifySail(sailLengthMovement);

        
        // Each flag is cleared before acting, so the aim or shot runs once per press. On each side
        // aim is checked before fire, so if both were set in the same step the weapon is aimed
        // before it fires.
        if(aimLeftCannon)
        {
            aimLeftCannon = false;
            weaponController.Aim(BoatWeaponController.WeaponName.LeftCannon);
        }
        if(fireLeftCannon)
        {
            fireLeftCannon = false;
            // The boat's current velocity is passed along with the shot.
            weaponController.Fire(BoatWeaponController.WeaponName.LeftCannon, boatController.GetVelocity());
        }
        if(aimRightCannon)
        {
            aimRightCannon = false;
            weaponController.Aim(BoatWeaponController.WeaponName.RightCannon);
        }
        if(fireRightCannon)
        {
            fireRightCannon = false;
            weaponController.Fire(BoatWeaponController.WeaponName.RightCannon, boatController.GetVelocity());
        }
    }

    void AwaitInput()
    {
    }
    void KeyboardInput()
    {

    }

    public void StartPressedUI(InputAction.CallbackContext context)
    {
        // Only slot 0 can start the co-op game, and only from the lobby.
        if(GameManager.instance.GetState() == GameManagerStates.Lobby && playernumber == 0)
        {
            GameManager.instance.StartCoop();
        }
    }

    public void CancelPressedUI(InputAction.CallbackContext context)
    {
        // In the lobby, cancel from slot 0 returns everyone to the main menu; any other player
        // only removes themselves.
        if(GameManager.instance.GetState() == GameManagerStates.Lobby)
        {
            if(playernumber == 0)
            {
                GameManager.instance.LoadMainMenu();
            }
            else
            {
                GameManager.instance.UnJoinPlayer(playernumber);
            }
        }
    }

    /// <summary>
    /// Mouse button version: a press sets aim and records that the button is down, and a release
    /// after a press sets fire. A release with no recorded press does nothing.
    /// </summary>
    public void PlayerShootLeftCannonMouse(InputAction.CallbackContext context)
    {
        if(context.ReadValueAsButton())
        {
            aimLeftCannon = true;
            leftTriggerDown = true;
        }
        else if(leftTriggerDown)
        {
            fireLeftCannon = true;
            leftTriggerDown = false;
        }
    }
    public void PlayerShootLeftCannonGamepad(InputAction.CallbackContext context)
    {
        // Analog trigger version: a reading at or above TRIGGER_ACTUATION_CONSTANT counts as
        // pressed. Example: 0.5 aims, then falling to 0.1 fires once, while 0.1 with no earlier
        // press does nothing.
        float f = context.ReadValue<float>();
        if (f >= TRIGGER_ACTUATION_CONSTANT)
        {
            aimLeftCannon = true;
            leftTriggerDown = true;
        }
        else if (leftTriggerDown)
        {
            fireLeftCannon = true;
            leftTriggerDown = false;
        }
    }
    public void PlayerShootRightCannonMouse(InputAction.CallbackContext context)
    {
        if (context.ReadValueAsButton())
        {
            aimRightCannon = true;
            rightTriggerDown = true;
        }
        else if (rightTriggerDown)
        {
            fireRightCannon = true;
            rightTriggerDown = false;
        }
    }
    public void PlayerShootRightCannonGamepad(InputAction.CallbackContext context)
    {
        float f = context.ReadValue<float>();
        if (f >= TRIGGER_ACTUATION_CONSTANT)
        {
            aimRightCannon = true;
            rightTriggerDown = true;
        }
        else if (rightTriggerDown)
        {
            fireRightCannon = true;
            rightTriggerDown = false;
        }
    }
    public void PlayerPause(InputAction.CallbackContext context)
    {

        // Pause is requested on the press only; the release is ignored. The pause menu is found by
        // tag, and nothing happens if it or its script is absent.
        if(context.ReadValueAsButton())
        {
            GameObject gameObj = GameObject.FindGameObjectWithTag("PauseMenu");
            if(gameObj != null)
            {
                PauseMenuScript script = gameObj.GetComponent<PauseMenuScript>();
                if(script != null) { script.Pause(playernumber); }
                
            }
        }
        
    }
    public void PlayerMove(InputAction.CallbackContext context)
    {
        // Only the x axis of the move vector is kept, and it is used for steering.
        Vector2 val = context.ReadValue<Vector2>();
        horizontalMovement = val.x;
    }
    public void PlayerAdjustSail(InputAction.CallbackContext context)
    {
        // Only the y axis is kept, and it is passed to ModifySail.
        Vector2 val = context.ReadValue<Vector2>();
        sailLengthMovement = val.y;
    }
    public void ControllerDisconnect()
    {
        
    }
    public void ControllerReconnect()
    {
        
    }
    public void ChangedControls()
    {
      
    }

    BoatController boatController;
    BoatWeaponController weaponController;

    float horizontalMovement;
    float sailLengthMovement;

    /// <summary>
    /// One-shot requests set by the callbacks and cleared in FixedUpdate.
    /// </summary>
    bool aimLeftCannon = false;
    bool fireLeftCannon = false;
    bool aimRightCannon = false;
    bool fireRightCannon = false;

    /// <summary>
    /// Record a press, so that only a release that follows a press fires.
    /// </summary>
    bool leftTriggerDown = false;
    bool rightTriggerDown = false;

    /// <summary>
    /// Trigger reading needed to count as pressed, on the 0 to 1 analog trigger range.
    /// </summary>
    const float TRIGGER_ACTUATION_CONSTANT = 0.19f;
    /// <summary>
    /// Stays -1 until the join code assigns this player's slot index.
    /// </summary>
    public int playernumber = -1;
}
