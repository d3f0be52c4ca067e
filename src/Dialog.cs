/*
 * Serializable dialog: a trigger event name and its lines, starting as an empty array.
 */
using System;

[Serializable]
public class Dialog {
	public string triggerEvent;
	public DialogLine[] lineTable = new DialogLine[0];
}
