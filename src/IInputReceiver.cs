/*
 * Declares a receiver that takes control state and accepts a focus change action.
 */
using System;

public interface IInputReceiver
{
	void HandleControls(ControlState controlState);
	void SetControlFocus(Action changeMethod);
}
