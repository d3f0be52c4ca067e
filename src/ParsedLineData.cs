/// <summary>
/// Holds a speaker icon name together with the pieces of one line of text.
/// </summary>
internal struct ParsedLineData
{
	public string speakerIconName;
	public string[] linePieceTable;
}
