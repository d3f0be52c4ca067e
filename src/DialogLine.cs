/*
 * Serializable single dialog entry: a speaker icon name and its text.
 */
using UnityEngine;
using System;

[Serializable]
public class DialogLine {
	public string speakerIconName;
	public string line;
}
