/// <summary>
/// A second category list; names it shares with GameObjectType, such as HAZARD, have different
/// numbers here, so converting between the two by number does not keep the names.
/// </summary>
public enum GameObjectTypes2
{
	BOMBSLOT,
	KEYSPAWNER,
	DYNAMIC_ENEMY,
	STATIC_ENEMY,
	HAZARD,
	SPACE_ENEMY,
	ITEM,
	THROWABLE,
	LEVELPIECE
}
