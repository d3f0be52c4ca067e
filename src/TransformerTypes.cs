public enum TransformerTypes
{
	/// <summary>
	/// NONE is the zero value, so an unset transformer type means none.
	/// </summary>
	NONE,
	COLOR,
    TEXT,
	MOVER,
	RELATIVE_MOVER,
	ROTATION,
	SCALE
}
