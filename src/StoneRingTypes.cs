public enum StoneRingTypes
{
	/// <summary>
	/// DEFENSE_RING is the zero value and thus the default when unset.
	/// </summary>
	DEFENSE_RING,
	ACTIVE_RING,
	PASSIVE_RING
}
