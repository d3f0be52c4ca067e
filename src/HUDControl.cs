/*
 * Keeps named groups of HUD items, each group a HudController with one dictionary of items counted
 * as shown and one of items counted as hidden. Single-item calls play the item's transition and
 * then move it between the two dictionaries. The list calls replay transitions over the shown
 * dictionary without moving anything. Showing is gated per group by a show lock and, for
 * keyboard-affected groups, by whether the shared keyboard flag matches the group's own setting.
 * Calls naming an unknown group do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDControl
{
	private bool isKeyboardOn = false;
	private Dictionary<string, HudController> controlList = new Dictionary<string, HudController>();

    public HUDControl()
    {
    }
	
	/// <summary>
	/// Changing this flag re-evaluates nothing already on screen; it only decides which later
	/// ShowItem and InstantShowItem calls on keyboard-affected groups go through.
	/// </summary>
	public bool IsKeyboard
	{
		get { return isKeyboardOn; }
		set
		{
			isKeyboardOn = value;
		}
	}

	/// <summary>
	/// Dictionary.Add throws if a group with this name already exists.
	/// </summary>
	public void AddController(string name, bool isKeyboardAffected, bool isKeyboardControl)
	{
		controlList.Add(name, new HudController(isKeyboardAffected, isKeyboardControl));
	}

	public void RemoveController(string name)
	{
		controlList.Remove(name);
	}

	/// <summary>
	/// The item starts in the shown dictionary without any transition being played, and a name
	/// already shown in that group throws.
	/// </summary>
	public void AddItem(string controlName, string itemName, ITransitions go)
	{
		if (controlList.ContainsKey(controlName))
		{
			controlList[controlName].showList.Add(itemName, go);
		}
	}

	/// <summary>
	/// Drops the item from both dictionaries without playing a transition.
	/// </summary>
	public void RemoveItem(string controlName, string itemName)
	{
		if (controlList.ContainsKey(controlName))
		{
			controlList[controlName].showList.Remove(itemName);
			controlList[controlName].hiddenList.Remove(itemName);
		}
	}

	public void HideItem(string controlName, string itemName)
	{
		if (controlList.ContainsKey(controlName))
		{
			if (controlList[controlName].showList.ContainsKey(itemName))
			{
				ITransitions go = controlList[controlName].showList[itemName];
				go.Hide();
				ShowToHidden(controlList[controlName], itemName, go);
			}
		}
	}

	public void ShowItem(string controlName, string itemName)
	{
		if (controlList.ContainsKey(controlName))
		{
			// A keyboard-affected group shows the item only when the shared flag equals its
			// isKeyboardControl; for example, with IsKeyboard true, a group created with
			// isKeyboardControl false ignores the call and the item stays hidden.
			if (controlList[controlName].isKeyboardAffected)
			{
				if (isKeyboardOn == controlList[controlName].isKeyboardControl)
				{
					if (controlList[controlName].hiddenList.ContainsKey(itemName))
					{
						ITransitions go = controlList[controlName].hiddenList[itemName];
						// Under the show lock the item still moves to the shown dictionary, so a
						// later Showlist after unlocking plays its Unhide.
						if (!controlList[controlName].isShowLocked)
						{
							go.Unhide();
						}
						HiddenToShow(controlList[controlName], itemName, go);
					}
				}
			}
			else
			{
				if (controlList[controlName].hiddenList.ContainsKey(itemName))
				{
					ITransitions go = controlList[controlName].hiddenList[itemName];
					if (!controlList[controlName].isShowLocked)
					{
						go.Unhide();
					}
					HiddenToShow(controlList[controlName], itemName, go);
				}
			}
		}
	}

	public void InstantHideItem(string controlName, string itemName)
	{
		if (controlList.ContainsKey(controlName))
		{
			if (controlList[controlName].showList.ContainsKey(itemName))
			{
				ITransitions go = controlList[controlName].showList[itemName];
				go.InstantHide();
				ShowToHidden(controlList[controlName], itemName, go);
			}
		}
	}

	public void InstantShowItem(string controlName, string itemName)
	{
		if (controlList.ContainsKey(controlName))
		{
			if (controlList[controlName].isKeyboardAffected)
			{
				if (isKeyboardOn == controlList[controlName].isKeyboardControl)
				{
					if (controlList[controlName].hiddenList.ContainsKey(itemName))
					{
						ITransitions go = controlList[controlName].hiddenList[itemName];
						if (!controlList[controlName].isShowLocked)
						{
							go.InstantUnhide();
						}
						HiddenToShow(controlList[controlName], itemName, go);
					}
				}
			}
			else
			{
				if (controlList[controlName].hiddenList.ContainsKey(itemName))
				{
					ITransitions go = controlList[controlName].hiddenList[itemName];
					if (!controlList[controlName].isShowLocked)
					{
						go.InstantUnhide();
					}
					HiddenToShow(controlList[controlName], itemName, go);
				}
			}
		}
	}

	private void ShowToHidden(HudController controller, string itemName, ITransitions transition)
	{
		controller.showList.Remove(itemName);
		controller.hiddenList.Add(itemName, transition);
	}

	private void HiddenToShow(HudController controller, string itemName, ITransitions transition)
	{
		controller.hiddenList.Remove(itemName);
		controller.showList.Add(itemName, transition);
	}

	/// <summary>
	/// Plays Hide on every shown item but leaves them in the shown dictionary, so Showlist later
	/// brings back exactly this set; items hidden one by one stay hidden.
	/// </summary>
	public void Hidelist(string controlName)
	{
		if (controlList.ContainsKey(controlName))
		{
			foreach (ITransitions go in controlList[controlName].showList.Values)
			{
				go.Hide();
			}
		}
	}

	/// <summary>
	/// No keyboard check here; only the show lock blocks it.
	/// </summary>
	public void Showlist(string controlName)
	{
		if (controlList.ContainsKey(controlName))
		{
			if (!controlList[controlName].isShowLocked)
			{
				foreach (ITransitions go in controlList[controlName].showList.Values)
				{
					go.Unhide();
				}
			}
		}
	}

	public void InstantHidelist(string controlName)
	{
		if (controlList.ContainsKey(controlName))
		{
			foreach (ITransitions go in controlList[controlName].showList.Values)
			{
				go.InstantHide();
			}
		}
	}

	public void InstantShowlist(string controlName)
	{
		if (controlList.ContainsKey(controlName))
		{
			if (!controlList[controlName].isShowLocked)
			{
				foreach (ITransitions go in controlList[controlName].showList.Values)
				{
					go.InstantUnhide();
				}
			}
		}
	}

	/// <summary>
	/// Only sets the flag; nothing is shown or hidden until the next show call.
	/// </summary>
	public void SetShowLock(string controlName, bool locked)
	{
		if (controlList.ContainsKey(controlName))
		{
			controlList[controlName].isShowLocked = locked;
		}
	}
	
}

/// <summary>
/// HUDControl moves an item from one dictionary to the other on every single-item hide or show.
/// </summary>
public class HudController
{
	public bool isKeyboardAffected;
	public bool isKeyboardControl;
	public bool isShowLocked = false;

	public Dictionary<string, ITransitions> hiddenList = new Dictionary<string, ITransitions>();
	public Dictionary<string, ITransitions> showList = new Dictionary<string, ITransitions>();

	public HudController(bool isKeyboardAffected, bool isKeyboardControl)
	{
		this.isKeyboardAffected = isKeyboardAffected;
		this.isKeyboardControl = isKeyboardControl;
	}
}
