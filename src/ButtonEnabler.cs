/*
 * Switches a tk2d UI button between enabled and disabled: it tints the sprites and texts and turns
 * the UI item, the collider and an optional navigator track on or off. Ticking debugEnable in the
 * inspector toggles the state once at runtime.
 */
using UnityEngine;

public class ButtonEnabler : MonoBehaviour {

	public Color enabledColor;
	public Color disabledColor;

	private bool isEnabled = true;

	public tk2dBaseSprite[] sprites = new tk2dBaseSprite[0];
	public tk2dTextMesh[] texts = new tk2dTextMesh[0];

	public tk2dUIItem uiItem;
	public tk2dUIToggleControl toggleControl;
	public Collider itemCollider;
	public MenuNavigatorTrack menuNavigatorTrack;
	public bool debugEnable = false;

	public bool IsEnabled {
		get { return isEnabled; }
	}

	void Update()
	{
		if(debugEnable)
		{
			isEnabled = !isEnabled;
			if(isEnabled)
				EnableButton();
			else
				DisableButton();

			debugEnable = false;
		}
	}

	public void EnableButton(bool enable)
	{
		if(enable)
			EnableButton();
		else
			DisableButton();
	}

	public void EnableButton()
	{
		ChangeColor(enabledColor);
		uiItem.enabled = true;
		itemCollider.enabled = true;
		isEnabled = true;
		if(menuNavigatorTrack != null)
			menuNavigatorTrack.enabled = true;
	}

	public void DisableButton()
	{
		if(toggleControl != null)
		{
			// A toggle that is on is clicked off first, while its uiItem is still enabled, so the
			// button is never disabled in the on state.
			if(toggleControl.IsOn)
				toggleControl.uiItem.SimulateClick();
		}

		ChangeColor(disabledColor);
		uiItem.enabled = false;
		itemCollider.enabled = false;
		isEnabled = false;
		if(menuNavigatorTrack != null)
			menuNavigatorTrack.enabled = false;
    }

	private void ChangeColor(Color color)
	{
		foreach(tk2dBaseSprite s in sprites)
		{
			s.color = color;
		}
		foreach(tk2dTextMesh t in texts)
		{
			t.color = color;
		}
	}
}
