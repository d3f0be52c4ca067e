/// <summary>
/// Controller ids as stored in SettingsDataAccess.Controller and ControlState.controllerType:
/// 0 touch, 1 keyboard, 2 gamepad. MOUSE is the gamepad id; the HUD shows its 'Y Button' prompt.
/// </summary>
public static class ControllerType
{
	public const int KEYBOARD = 1;
	public const int MOUSE = 2;
	public const int KeyboardController = 1;
	public const int MFIController = 2;
}
