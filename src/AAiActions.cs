/// <summary>
/// Lists the AI actions and poses; NONE is zero, so it is the default.
/// </summary>
public enum AAiActions
{
	NONE,
	LOOKUP,
	DUCK,
	JUMP,
	FIGHTPOSE,
	JUMPPOSE,
	HURTPOSE,
	CARRYPOSE
}
