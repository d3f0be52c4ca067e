/*
 * Turns keyboard and gamepad polling into one ControlState each frame and hands it to a focused
 * receiver and, if set, to a system receiver. The keyboard and the gamepad each fill their own
 * ControlState object. controlState then points at whichever of the two is active, and that is the
 * object the receivers get. With allowControllerSwitching on, held input from the inactive device
 * makes it active, saves the choice in SettingsDataAccess.Controller and broadcasts
 * "ControllerChanged". Start has to run before the first Update, because UpdateKeyboard reads
 * settingsData.
 */
using UnityEngine;
using ControlStats;

public class InputManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; each later Awake on another object overwrites it, so the most recent one wins.
	/// </summary>
	private static InputManager instance;
	/// <summary>
	/// Holds the key bindings; Start fills it and each "SettingsChanged" message refreshes it.
	/// </summary>
	private SettingsData settingsData;

	/// <summary>
	/// Starts as its own object, but the device update methods point it at keyboardControlState or
	/// controllerControlState. After that, writing to it also changes that device's state.
	/// </summary>
	private ControlState controlState;
	private ControlState keyboardControlState;
	private ControlState controllerControlState;

	private IInputReceiver inputReceiver;
	/// <summary>
	/// Called once when InputReceiver is assigned again, and then cleared.
	/// </summary>
	private System.Action ReceiverChanged;

	/// <summary>
	/// Chooses between the "mfi-" prefixed Input axis and button names and the plain names in
	/// UpdateGamePad.
	/// </summary>
	private bool useMfi = false;

	/// <summary>
	/// When false, controlState never moves away from the device type it was created with.
	/// </summary>
	public bool allowControllerSwitching = false;

	/// <summary>
	/// Gets the same ControlState as inputReceiver every frame, right after it.
	/// </summary>
	[HideInInspector]
	public IInputReceiver systemReceiver;

	public static InputManager Instance
	{
		get { return instance; }
	}

	public IInputReceiver InputReceiver
	{ 
		get
		{
			return inputReceiver;
		}
		// Runs the previous receiver's callback and clears all three states before the new
		// receiver is stored. Flags that were held under the old receiver therefore do not reach
		// the new one.
		set
		{
			if (ReceiverChanged != null)
			{
				ReceiverChanged();
			}

			ReceiverChanged = null;

			ResetControlState();
			inputReceiver = value;

			if (inputReceiver != null)
			{
				inputReceiver.SetControlFocus(ReceiverChanged);
			}
		}
	}

	void Awake()
	{
		// Subscribes before Start, so settings changes made at any time after this refresh
		// settingsData.
		MessageSystem.AddListener("SettingsChanged", SettingsChanged);
		instance = this;
	}

	void SettingsChanged()
	{
		settingsData = SettingsDataAccess.SettingsDataObject;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The states must exist before the reset, and settingsData must be loaded before the first
		// Update reads the bindings.
		CreateControlStats();
		SettingsChanged();
		ResetControlState();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Flags are cleared only while the active type is nonzero. In that case, one-frame flags
		// such as Action1–4 and menuSelect last a single frame.
		if (controlState.controllerType != 0)
		{
			ResetControlState();
		}

		// The keyboard is polled first and the gamepad second. If both produce switching input in
		// the same frame, the gamepad takes controlState.
		UpdateKeyboard();
		UpdateGamePad();

		if (inputReceiver != null)
		{
			inputReceiver.HandleControls(controlState);
		}

		if (systemReceiver != null)
		{
			systemReceiver.HandleControls(controlState);
		}
	}

	/// <summary>
	/// All three states start with the saved controller type.
	/// </summary>
	private void CreateControlStats()
	{
		controlState = new ControlState();
		controlState.controllerType = SettingsDataAccess.Controller;

		keyboardControlState = new ControlState();
		keyboardControlState.controllerType = controlState.controllerType;

		controllerControlState = new ControlState();
		controllerControlState.controllerType = controlState.controllerType;
	}

	/// <summary>
	/// Recreates the states if any of them is missing. Because controlState can be the same object
	/// as a device state, the same object may be cleared twice.
	/// </summary>
	private void ResetControlState()
	{
		if (controlState == null || keyboardControlState == null || controllerControlState == null)
		{
			CreateControlStats();
		}

		controlState.axis = Vector2.zero;
		controlState.buttonJumpThrottle = false;
		controlState.buttonAttackEject = false;
		controlState.buttonDetonate = false;
		controlState.buttonEscape = false;
		controlState.Action1 = false;
		controlState.Action2 = false;
		controlState.Action3 = false;
		controlState.Action4 = false;
		controlState.menuSelect = false;
		controlState.buttonArmBomb = false;
		controlState.cancel = false;

		keyboardControlState.axis = Vector2.zero;
		keyboardControlState.buttonJumpThrottle = false;
		keyboardControlState.buttonAttackEject = false;
		keyboardControlState.buttonDetonate = false;
		keyboardControlState.buttonEscape = false;
		keyboardControlState.Action1 = false;
		keyboardControlState.Action2 = false;
		keyboardControlState.Action3 = false;
		keyboardControlState.Action4 = false;
		keyboardControlState.menuSelect = false;
		keyboardControlState.buttonArmBomb = false;
		keyboardControlState.cancel = false;

		controllerControlState.axis = Vector2.zero;
		controllerControlState.buttonJumpThrottle = false;
		controllerControlState.buttonAttackEject = false;
		controllerControlState.buttonDetonate = false;
		controllerControlState.buttonEscape = false;
		controllerControlState.Action1 = false;
		controllerControlState.Action2 = false;
		controllerControlState.Action3 = false;
		controllerControlState.Action4 = false;
		controllerControlState.menuSelect = false;
		controllerControlState.buttonArmBomb = false;
		controllerControlState.cancel = false;
    }

	/// <summary>
	/// Held keys set the axis and hold flags. A key pressed this frame sets one-frame Action and
	/// menuSelect flags. isInput is set only by direction, jump/throttle, attack/eject and detonate
	/// keys.
	/// </summary>
	private void UpdateKeyboard()
	{
		bool isInput = false;

		// Later checks overwrite earlier ones. Holding up and down together gives y = -1, and
		// holding left and right together gives x = 1.
		if (Input.GetKey(settingsData.keyboardBindings.upKey))
		{
			keyboardControlState.axis.y = 1;
			isInput = true;
		}
		if (Input.GetKey(settingsData.keyboardBindings.downKey))
		{
			keyboardControlState.axis.y = -1;
			isInput = true;
			keyboardControlState.buttonArmBomb = true;
		}
		if (Input.GetKey(settingsData.keyboardBindings.leftKey))
		{
			keyboardControlState.axis.x = -1;
			isInput = true;
		}
		if (Input.GetKey(settingsData.keyboardBindings.rightKey))
		{
			keyboardControlState.axis.x = 1;
			isInput = true;
		}

		// Each direction pressed this frame maps to one action: up to Action4, down to Action1,
		// left to Action3, right to Action2.
		if (Input.GetKeyDown(settingsData.keyboardBindings.upKey))
		{
			keyboardControlState.Action4 = true;
		}
		if (Input.GetKeyDown(settingsData.keyboardBindings.downKey))
		{
			keyboardControlState.Action1 = true;
		}
		if (Input.GetKeyDown(settingsData.keyboardBindings.leftKey))
		{
			keyboardControlState.Action3 = true;
		}
		if (Input.GetKeyDown(settingsData.keyboardBindings.rightKey))
		{
			keyboardControlState.Action2 = true;
		}
        if(Input.GetKeyDown(settingsData.keyboardBindings.jumpThrottleKey) 
				|| Input.GetKeyDown(settingsData.keyboardBindings.attackEjectKey)
				|| Input.GetKeyDown(settingsData.keyboardBindings.detonateKey)
				|| Input.GetKeyDown(KeyCode.Return))
        {
            keyboardControlState.menuSelect = true;
        }
		if (Input.GetKey(settingsData.keyboardBindings.jumpThrottleKey))
		{
			keyboardControlState.buttonJumpThrottle = true;
			isInput = true;
		}
		if (Input.GetKey(settingsData.keyboardBindings.attackEjectKey))
		{
			keyboardControlState.buttonAttackEject = true;
			isInput = true;
		}
		// Detonate and Escape are skipped in any frame where the "Escape" virtual button also
		// fires, so the gamepad path handles that press instead.
		if (Input.GetKeyDown(settingsData.keyboardBindings.detonateKey) && !Input.GetButtonDown("Escape"))
		{
			keyboardControlState.buttonDetonate = true;
			isInput = true;
		}

		if (Input.GetKeyDown(KeyCode.Escape) && !Input.GetButtonDown("Escape"))
		{
			keyboardControlState.buttonEscape = true;
			keyboardControlState.cancel = true;
		}
		// When the keyboard is already active, this only makes controlState point at
		// keyboardControlState again.
		if (controlState.controllerType == ControllerType.KeyboardController)
		{
			controlState = keyboardControlState;
		} 
		
		else if (isInput && allowControllerSwitching)
		{
			keyboardControlState.controllerType = ControllerType.KeyboardController;
			controlState = keyboardControlState;
			SettingsDataAccess.Controller = ControllerType.KeyboardController;
			MessageSystem.Broadcast<int>("ControllerChanged", controlState.controllerType);
		}
	}

	/// <summary>
	/// Stick and d-pad directions fill the axis but do not set isInput. Only buttons can make the
	/// gamepad the active device.
	/// </summary>
	private void UpdateGamePad()
	{
		bool isInput = false;

		if (!useMfi)
		{
			if (Input.GetAxis("Vertical") > 0 || Input.GetAxis("VerticalDpad") > 0)
			{
				controllerControlState.axis.y = 1;
			}
			if (Input.GetAxis("Vertical") < 0 || Input.GetAxis("VerticalDpad") < 0)
			{
				controllerControlState.axis.y = -1;
				controllerControlState.buttonArmBomb = true;
			}
			if (Input.GetAxis("Horizontal") > 0 || Input.GetAxis("HorizontalDpad") > 0)
			{
				controllerControlState.axis.x = 1;
			}
			if (Input.GetAxis("Horizontal") < 0 || Input.GetAxis("HorizontalDpad") < 0)
			{
				controllerControlState.axis.x = -1;
			}
			if (Input.GetButton("JumpThrottle"))
			{
				controllerControlState.buttonJumpThrottle = true;
				isInput = true;
			}
			if (Input.GetButton("AttackEject"))
			{
				controllerControlState.buttonAttackEject = true;
				isInput = true;
			}
			if (Input.GetButtonDown("JumpThrottle"))
			{
				controllerControlState.Action1 = true;
				controllerControlState.menuSelect = true;
			}
			if (Input.GetButtonDown("AttackEject"))
			{
				controllerControlState.Action3 = true;
				controllerControlState.menuSelect = true;
			}
			if (Input.GetButtonDown("Detonate"))
			{
				controllerControlState.buttonDetonate = true;
				controllerControlState.Action4 = true;
				controllerControlState.menuSelect = true;
				isInput = true;
			}
			if (Input.GetButtonDown("MinigameButton"))
			{
				controllerControlState.Action2 = true;
				isInput = true;
				// Escape from the keyboard is read here too, so it also reaches the controller
				// state.
				controllerControlState.cancel = true; // because this was buttonArmBomb before, MFI arm button changed to back B button
			}
			if (Input.GetButtonDown("Escape"))
			{
				controllerControlState.buttonEscape = true;
				controllerControlState.cancel = true;
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controllerControlState.buttonEscape = true;
				controllerControlState.cancel = true;
			}
		}
		else
		{
			// && binds tighter than ||. The d-pad counts only while its button is held, and the
			// raw axis gives the direction. For example, stick at 0 with d-pad held and raw value
			// 1 gives y = 1.
			if (Input.GetAxis("mfi-Vertical") > 0 || Input.GetButton("mfi-VerticalDpad") && Input.GetAxisRaw("mfi-VerticalDpad") > 0)
			{
				controllerControlState.axis.y = 1;
			}
			if (Input.GetAxis("mfi-Vertical") < 0 || Input.GetButton("mfi-VerticalDpad") && Input.GetAxisRaw("mfi-VerticalDpad") < 0)
			{
				controllerControlState.axis.y = -1;
				controllerControlState.buttonArmBomb = true;
			}
			if (Input.GetAxis("mfi-Horizontal") > 0 || Input.GetButton("mfi-HorizontalDpad") && Input.GetAxisRaw("mfi-HorizontalDpad") > 0)
			{
				controllerControlState.axis.x = 1;
			}
			if (Input.GetAxis("mfi-Horizontal") < 0 || Input.GetButton("mfi-HorizontalDpad") && Input.GetAxisRaw("mfi-HorizontalDpad") < 0)
			{
				controllerControlState.axis.x = -1;
			}
			if (Input.GetButton("mfi-JumpThrottle"))
			{
				controllerControlState.buttonJumpThrottle = true;
				isInput = true;
			}
			if (Input.GetButton("mfi-AttackEject"))
			{
				controllerControlState.buttonAttackEject = true;
				isInput = true;
			}
			if (Input.GetButtonDown("mfi-JumpThrottle"))
			{
				controllerControlState.Action1 = true;
				controllerControlState.menuSelect = true;
			}
			if (Input.GetButtonDown("mfi-AttackEject"))
			{
				controllerControlState.Action3 = true;
				controllerControlState.menuSelect = true;
			}
			if (Input.GetButtonDown("mfi-Detonate"))
			{
				controllerControlState.buttonDetonate = true;
				controllerControlState.Action4 = true;
				controllerControlState.menuSelect = true;
				isInput = true;
			}
			if (Input.GetButtonDown("mfi-MiniGameB"))
			{
				controllerControlState.Action2 = true;
				controllerControlState.cancel = true;
				isInput = true;
			}
			if (Input.GetButtonDown("mfi-Escape"))
			{
				controllerControlState.buttonEscape = true;
			}
		}

		// Same switching rule as the keyboard, using MFIController as the type.
		if (controlState.controllerType == ControllerType.MFIController)
		{
			controlState = controllerControlState;
		}

		else if (isInput && allowControllerSwitching)
		{
			controllerControlState.controllerType = ControllerType.MFIController;
			controlState = controllerControlState;
			SettingsDataAccess.Controller = ControllerType.MFIController;
			MessageSystem.Broadcast<int>("ControllerChanged", controlState.controllerType);
		}

	}

	// Controller messages
	// If any of these reach GameManager, input is cached here and passed to input receivers.

	public void OnDPadUpPressed()
	{
		// These handlers write to whichever object controlState points at right now.
		controlState.axis.y = 1;
	}

	public void OnDPadDownPressed()
	{
		controlState.axis.y = -1;
	}

	public void OnDPadLeftPressed()
	{
		controlState.axis.x = -1;
	}

	public void OnDPadRightPressed()
	{
		controlState.axis.x = 1;
	}
    
	public void OnJumpThrottlePressed()
	{
		controlState.buttonJumpThrottle = true;
	}

	public void OnAttackPressed()
	{
		controlState.buttonAttackEject = true;
	}

	public void OnDetonatePressed()
	{
		controlState.buttonDetonate = true;
	}

	public void OnArmBombPressed()
	{
		controlState.buttonArmBomb = true;
	}
	
	public void OnDPadUpReleased()
	{
		// A release only clears the axis if it still points the released way. Press up (y = 1),
		// then down (y = -1), then release up: y stays -1.
		if (controlState.axis.y > 0)
		{
			controlState.axis.y = 0;
		}
	}

	public void OnDPadDownReleased()
	{
		if (controlState.axis.y < 0)
		{
			controlState.axis.y = 0;
		}
	}

	public void OnDPadLeftReleased()
	{
		if (controlState.axis.x < 0)
		{
			controlState.axis.x = 0;
		}
	}

	public void OnDPadRightReleased()
	{
		if (controlState.axis.x > 0)
		{
			controlState.axis.x = 0;
		}
	}

	public void OnJumpThrottleReleased()
	{
		controlState.buttonJumpThrottle = false;
	}
	
	public void OnAttackReleased()
	{
		controlState.buttonAttackEject = false;
	}

	public void OnDetonateReleased()
	{
		controlState.buttonDetonate = false;
	}

	public void OnArmBombReleased()
	{
		controlState.buttonArmBomb = false;
	}
}
