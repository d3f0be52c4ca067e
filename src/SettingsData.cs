/*
 * Serializable player settings with defaults: nothing muted, touch controls, on-screen controls at
 * the origin at unit scale, default key bindings, a 1280 by 768 resolution and full volume.
 */
using System;
using UnityEngine;

[Serializable]
public class SettingsData
{
	public bool masterMute = false;
	public bool soundMute = false;
	public bool musicMute = false;

	public int controller = 1; // 0=KEYBOARD, 1=TOUCH, 2=JOYSTICK;

	public Vector2 dPadPosition = Vector2.zero;
	public Vector2 jumpButtonPosition = Vector2.zero;
	public Vector2 attackButtonPosition = Vector2.zero;
	public Vector2 detonateButtonPosition = Vector2.zero;

	public float dPadSpriteScale = 1;
	public float jumpButtonSpriteScale = 1;
	public float attackButtonSpriteScale = 1;
	public float detonateButtonSpriteScale = 1;

	/// <summary>
	/// Each SettingsData creates its own KeyboardBindings, so instances never share one set of
	/// bindings.
	/// </summary>
	public KeyboardBindings keyboardBindings = new KeyboardBindings();

	public IntVector2 resolution = new IntVector2(1280, 768);

	public float masterVolume = 1;
	public float soundVolume = 1;
	public float musicVolume = 1;
}
