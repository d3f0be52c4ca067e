/// <summary>
/// Object category choices; BOMBSLOT is zero, so it is the default value.
/// </summary>
public enum GameObjectType
{
	BOMBSLOT,
	HAZARD,
	STATICENEMY,
	DYNAMICENEMY,
	SPACEENEMY,
	ITEM,
	THROWABLE,
	STONERING,
	LEVELPIECE
}
