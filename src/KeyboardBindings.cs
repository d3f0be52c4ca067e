/*
 * Serializable key map defaulting to the arrow keys for movement and S, D and Return for the three
 * action inputs.
 */
using System;
using UnityEngine;

[Serializable]
public class KeyboardBindings
{
	public KeyCode upKey = KeyCode.UpArrow;
	public KeyCode downKey = KeyCode.DownArrow;
	public KeyCode leftKey = KeyCode.LeftArrow;
	public KeyCode rightKey = KeyCode.RightArrow;
	public KeyCode jumpThrottleKey = KeyCode.S;
	public KeyCode attackEjectKey = KeyCode.D;
	public KeyCode detonateKey = KeyCode.Return;
}
