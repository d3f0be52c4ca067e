/// <summary>
/// The control schemes of the button settings, as their SettingsDataAccess.Controller ids.
/// </summary>
public enum PlayerController
{
	Touch = 0,
	Keyboard = 1,
	Gamepad = 2
}
