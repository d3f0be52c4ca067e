/// <summary>
/// Controller ids as ControlState.controllerType holds them. NONE is the default 0, the touch
/// screen, whose own buttons drive the menus.
/// </summary>
public static class ControlType
{
	public const int NONE = 0;
}
