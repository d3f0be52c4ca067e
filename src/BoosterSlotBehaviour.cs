/*
 * Drives one row of the booster slot list, showing either a locked slot with its unlock price or
 * an unlocked slot with its assigned booster or an empty placeholder. UpdateWithSlotData is the
 * main entry point: it picks the visible state and fills the text, icon, price and toggle.
 * AttachNavigation links this row's navigator tracks to the rows above and below. The UI callbacks
 * report the slot's position to the shared boosterMenuBehaviour, so both slotNumber and that
 * reference must be set before the row is updated or clicked.
 */
using UnityEngine;

public class BoosterSlotBehaviour : MonoBehaviour 
{
	[HideInInspector]
	public BoosterMenuBehaviour boosterMenuBehaviour;

	// UI Components
	public tk2dSprite boosterIcon;
	public tk2dUIToggleControl toggleControl;
	public tk2dTextMesh boosterName;
	public tk2dTextMesh boosterDescription;
	public tk2dTextMesh priceText;			// contains price of booster it does not contain slot price!
	public ButtonEnabler toggleEnabler;
	public tk2dUIItem unlockButton;			// contains slot price
	public tk2dTextMesh unlockPriceText;
	public ButtonEnabler unlockEnabler;

	public MenuNavigatorTrack slotTrack;
	public MenuNavigatorTrack selectTrack;
	public MenuNavigatorTrack unlockTrack;
	
	public GameObject unlockedState;
	public GameObject lockedState;
	public GameObject priceObject;
	
	// Current number based on position in the slot list
	[HideInInspector]
	public int slotNumber;
	private bool locked;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Re-activates the icon object as well as setting the sprite, because Clear hides it.
	/// </summary>
	public void SetIcon(string iconName)
	{
		boosterIcon.gameObject.SetActive(true);
		boosterIcon.SetSprite(iconName);
	}
	
	/// <summary>
	/// Only clicks when the state differs, so asking for the current state does nothing. The change
	/// runs through the item's click handling rather than writing IsOn directly.
	/// </summary>
	public void SetToggle(bool toggle)
	{
		if(toggleControl.IsOn != toggle)
		{
			toggleControl.uiItem.SimulateClick();	
		}
	}
	
	public void SetName(string text)
	{
		boosterName.text = text;
	}
	public void SetDescription(string text)
	{
		boosterDescription.text = text;
	}
	public void SetPrice(string text)
	{
		priceText.text = text;
	}
	
	public void SetPrice(int price)
	{
		priceText.text = price.ToString();
	}
	
	/// <summary>
	/// Groups thousands with a space, for example 12500 becomes "12 500".
	/// </summary>
	public void SetUnlockPrice(int price)
	{
		unlockPriceText.text = price.ToString("# ##0");
	}
	
	// Lock: true Unlock: false
	public void SetLockState(bool locked)
	{
		if(locked)
		{
			this.locked = true;
			lockedState.SetActive(true);
			unlockedState.SetActive(false);
			selectTrack.enabled = false;
			slotTrack.enabled = false;
			unlockTrack.enabled = true;
		}
		else
		{
			this.locked = false;
			lockedState.SetActive(false);
			unlockedState.SetActive(true);
			selectTrack.enabled = true;
			slotTrack.enabled = true;
			unlockTrack.enabled = false;
		}
	}
	
	public void EnableToggle(bool enable)
	{
		toggleEnabler.EnableButton(enable);
	}
	
	public void EnableUnlock(bool enable)
	{
		unlockEnabler.EnableButton(enable);
	}
	
	/// <summary>
	/// Resets only the booster display to an empty state. The lock state and price object
	/// visibility are left as they are.
	/// </summary>
	public void Clear()
	{
		boosterIcon.gameObject.SetActive(false);
		SetToggle(false);
		SetName(string.Empty);
		SetDescription(string.Empty);
		SetPrice("0");
	}

	/// <summary>
	/// A locked slot updates only the unlock price, indexed by slotNumber, so slotNumber must be a
	/// valid index into BoosterSlotData.slotPrices. Text and toggle from the previous contents stay
	/// as they were.
	/// </summary>
	public void UpdateWithSlotData(BoosterSlotData.BoosterSlot boosterSlot)
	{
		SetLockState(boosterSlot.locked);
		if(boosterSlot.locked)
		{
			SetUnlockPrice(BoosterSlotData.slotPrices[slotNumber]);
		}
		else
		{
			if(boosterSlot.booster == null)
			{
				Clear();
				priceObject.SetActive(false);
				SetName("<-- Select Booster");
			}
			else
			{
				priceObject.SetActive(true);
				AbstractBooster booster = boosterSlot.booster;
				SetIcon(booster.iconName);
				// Shows the level against its cap, for example "Speed Lvl 2/5". The description
				// and price arrays are indexed by boosterLevel, so each needs an entry at that
				// level.
				SetName(booster.boosterName + " Lvl " + booster.boosterLevel + "/" + booster.boosterMaxLevel);
				SetDescription(booster.levelDescription[booster.boosterLevel]);
				SetPrice(booster.boosterPrice[booster.boosterLevel]);
			}
			// Runs for both an empty and a filled unlocked slot, so the toggle always matches the
			// slot's selected flag.
			SetToggle(boosterSlot.selected);
		}
	}
	
	/// <summary>
	/// A null neighbour, as at either end of the list, leaves that direction's links unchanged.
	/// Going up from the unlock button leads to the slot button above, and going down from the slot
	/// button leads to the unlock button below.
	/// </summary>
	public void AttachNavigation(BoosterSlotBehaviour aboveSlot, BoosterSlotBehaviour belowSlot)
	{
		if(aboveSlot != null)
		{
			unlockTrack.UP = aboveSlot.slotTrack;
			selectTrack.UP = aboveSlot.selectTrack;
		}
		if(belowSlot != null)
		{
			slotTrack.DOWN = belowSlot.unlockTrack;
			selectTrack.DOWN = belowSlot.selectTrack;
		}
	}
	
	//--->>>>> UI Callbacks
	public void OnChangeBooster()
	{
		boosterMenuBehaviour.OnChangeBooster(slotNumber);
	}
	
	public void OnToggleSelection()
	{
		// Sends the toggle's state as it is after the click.
		boosterMenuBehaviour.OnToggleSlot(slotNumber, toggleControl.IsOn);
	}

	public void OnUnlock()
	{	boosterMenuBehaviour.OnUnlockSlot(slotNumber);
	}
}
