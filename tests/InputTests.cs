/*
 * Runs InputManager on a bare object and reads what it delivers through Receiver, which copies the
 * ControlState fields the tests check. StartInput picks the scheme through
 * SettingsDataAccess.Controller; the tests use 1 for keyboard, 2 for gamepad and 0 for touch. It
 * installs default KeyboardBindings, starts the manager with one frame and then points it at the
 * receiver.
 */
using UnityEngine;
using Xunit;

public class InputTests : World
{
	class Receiver : IInputReceiver
	{
		public Vector2 axis;
		public bool jump, attack, detonate, armBomb, menuSelect, escape, cancel, action4;

		/// <summary>
		/// Every field is overwritten on each call, so after a frame the receiver holds only that
		/// frame's state.
		/// </summary>
		public void HandleControls(ControlState state) {
			axis = state.axis;
			jump = state.buttonJumpThrottle;
			attack = state.buttonAttackEject;
			detonate = state.buttonDetonate;
			armBomb = state.buttonArmBomb;
			menuSelect = state.menuSelect;
			escape = state.buttonEscape;
			cancel = state.cancel;
			action4 = state.Action4;
		}

		public void SetControlFocus(System.Action changeMethod) {
		}
	}

	Receiver receiver = new Receiver();

	InputManager StartInput(int controller, bool allowSwitching = false) {
		SettingsDataAccess.Controller = controller;
		SettingsDataAccess.KeyboardBindingsObject = new KeyboardBindings();
		InputManager input = new GameObject("GameManager").AddComponent<InputManager>();
		input.allowControllerSwitching = allowSwitching;
		EngineLoop.Frame();
		input.InputReceiver = receiver;
		return input;
	}

	[Fact]
	public void KeyboardSchemeDeliversTheBoundKeys() {
		StartInput(1);
		Input.SetKey(KeyCode.RightArrow, true);
		Input.SetKey(KeyCode.DownArrow, true);
		Input.SetKey(KeyCode.S, true);
		EngineLoop.Frame();
		// Right and down give (1, -1); S is expected to set arm bomb, jump and menu select
		// together.
		Assert.Equal(new Vector2(1, -1), receiver.axis);
		Assert.True(receiver.armBomb);
		Assert.True(receiver.jump);
		Assert.True(receiver.menuSelect);
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.DownArrow, false);
		Input.SetKey(KeyCode.S, false);
		Input.SetKey(KeyCode.UpArrow, true);
		Input.SetKey(KeyCode.Escape, true);
		EngineLoop.Frame();
		// With Up and Escape held, the axis is (0, 1), jump is released, and action4, escape and
		// cancel are all set.
		Assert.Equal(new Vector2(0, 1), receiver.axis);
		Assert.False(receiver.jump);
		Assert.True(receiver.action4);
		Assert.True(receiver.escape && receiver.cancel);
		Input.ResetState();

		// The bindings are changed and written back, and SettingsChanged is broadcast before Space
		// is expected to detonate.
		KeyboardBindings bindings = SettingsDataAccess.KeyboardBindingsObject;
		bindings.detonateKey = KeyCode.Space;
		SettingsDataAccess.KeyboardBindingsObject = bindings;
		MessageSystem.Broadcast("SettingsChanged");
		Input.SetKey(KeyCode.Space, true);
		EngineLoop.Frame();
		Assert.True(receiver.detonate);
	}

	[Fact]
	public void GamepadSchemeReadsAxesAndButtonsAndIgnoresTheKeyboard() {
		StartInput(2);
		Input.SetAxis("Horizontal", -0.3f);
		Input.SetAxis("VerticalDpad", 1f);
		Input.SetButton("Detonate", true);
		Input.SetKey(KeyCode.S, true);
		EngineLoop.Frame();
		// Horizontal -0.3 comes out as a full -1. S is held but jump stays false, so this scheme
		// is expected to ignore the keyboard.
		Assert.Equal(new Vector2(-1, 1), receiver.axis);
		Assert.True(receiver.detonate && receiver.action4 && receiver.menuSelect);
		Assert.False(receiver.jump);
		Input.SetButton("Detonate", false);
		Input.SetAxis("Horizontal", 0f);
		Input.SetAxis("VerticalDpad", 0f);
		EngineLoop.Frame();
		Assert.Equal(Vector2.zero, receiver.axis);
		Assert.False(receiver.detonate);
	}

	[Fact]
	public void TouchSchemeHoldsTheTouchedControlsUntilReleased() {
		// Switching is off here, so D held on the keyboard leaves attack false while the touched
		// controls stay held.
		InputManager input = StartInput(0);
		input.OnDPadLeftPressed();
		input.OnJumpThrottlePressed();
		Input.SetKey(KeyCode.D, true);
		EngineLoop.Run(3);
		Assert.Equal(new Vector2(-1, 0), receiver.axis);
		Assert.True(receiver.jump);
		Assert.False(receiver.attack);
		// Releasing the right pad, which was never pressed, leaves the left one in effect.
		input.OnDPadRightReleased();
		EngineLoop.Frame();
		Assert.Equal(-1, receiver.axis.x);
		input.OnDPadLeftReleased();
		input.OnJumpThrottleReleased();
		EngineLoop.Frame();
		Assert.Equal(Vector2.zero, receiver.axis);
		Assert.False(receiver.jump);
	}

	[Fact]
	public void AKeyPressSwitchesTouchToKeyboardWhereSwitchingIsAllowed() {
		int changedTo = -1;
		MessageSystem.AddListener<int>("ControllerChanged", c => changedTo = c);
		StartInput(0, true);
		// With switching allowed, one D press both delivers attack and switches the stored scheme
		// to 1, announced by ControllerChanged.
		Input.SetKey(KeyCode.D, true);
		EngineLoop.Frame();
		Assert.True(receiver.attack);
		Assert.Equal(1, changedTo);
		Assert.Equal(1, SettingsDataAccess.Controller);
		Input.SetKey(KeyCode.D, false);
		EngineLoop.Frame();
		Assert.False(receiver.attack);
	}
}
