/*
 * Holds the booster menu's states, each a lazily created singleton that keeps the context given to
 * StateEnter. Each enter shows its panels and attaches its own handler to the shared cancel
 * button, and each exit detaches it. Cancel therefore steps back one level at a time: booster
 * selection, then category, then slot selection, which closes the menu.
 */
using UnityEngine;

public class BMBoosterSelectionState : AbstractActionState<BoosterMenuBehaviour>
{
	public static BMBoosterSelectionState instance = null;

	public BoosterMenuBehaviour context;

	public static BMBoosterSelectionState GetInstance()
	{
		if(instance == null)
		{
			instance = new BMBoosterSelectionState();
		}
		return instance;
	}

	public override void StateEnter (BoosterMenuBehaviour context)
	{
		// The context is stored because the cancel handler is called with no arguments.
		this.context = context;

		// The category's booster panel was already turned on by the On*Boosters handler that
		// entered this state, so only the other panels are hidden here.
		context.slotMenu.SetActive(false);
		context.categoryMenu.SetActive(false);

		context.UpdateAllBoosterSelectionMenus();

		context.cancelButton.OnUp += ReturnToCategoryMenu;
	}

	public override void StateUpdate (BoosterMenuBehaviour context)
	{

	}

	public override void StateExit (BoosterMenuBehaviour context)
	{
		context.astronautBoosterMenu.SetActive(false);
		context.shipBoosterMenu.SetActive(false);
		context.levelBoosterMenu.SetActive(false);

		// Cleared so the upgrade callbacks cannot act on a stale navigator after leaving the
		// booster list.
		context.currentCategoryNavigator = null;

		context.cancelButton.OnUp -= ReturnToCategoryMenu;
	}

	public void ReturnToCategoryMenu()
	{
		// The highlight is turned off first so the cancel button does not stay lit when the next
		// menu takes focus.
		context.cancelTrack.highLight.SetActive(false);
		context.Statemachine.ChangeActionState(BMCategoryState.GetInstance());
	}
}

public class BMCategoryState : AbstractActionState<BoosterMenuBehaviour>
{
	public static BMCategoryState instance = null;

	public BoosterMenuBehaviour context;

	public static BMCategoryState GetInstance()
	{
		if(instance == null)
		{
			instance = new BMCategoryState();
		}
		return instance;
	}

	public override void StateEnter (BoosterMenuBehaviour context)
	{
		context.slotMenu.SetActive(false);
		context.categoryMenu.SetActive(true);
		context.astronautBoosterMenu.SetActive(false);
		context.shipBoosterMenu.SetActive(false);
		context.levelBoosterMenu.SetActive(false);

		// With the category list showing, cancel and shop lead up to its last entry, the level
		// category.
		context.cancelTrack.UP = context.levelTrack;
		context.shopTrack.UP = context.levelTrack;

		context.guiBehaviour.gameManager.ChangeControlFocus(context.categoryMenuNavigator);

		context.cancelButton.OnUp += ReturnToSlotSelectionMenu;
		this.context = context;
	}

	public override void StateUpdate (BoosterMenuBehaviour context)
	{

	}

	public override void StateExit (BoosterMenuBehaviour context)
	{
		context.cancelButton.OnUp -= ReturnToSlotSelectionMenu;
	}

	public void ReturnToSlotSelectionMenu()
	{
		context.cancelTrack.highLight.SetActive(false);
		context.Statemachine.ChangeActionState(BMSlotSelectionState.GetInstance());
	}
}

public class BMPurchaseDialogState : AbstractActionState<BoosterMenuBehaviour>
{
	public static BMSlotSelectionState instance = null;

	public BoosterMenuBehaviour context;

	public static BMSlotSelectionState GetInstance()
	{
		if(instance == null)
		{
			instance = new BMSlotSelectionState();
		}
		return instance;
	}

	public override void StateEnter (BoosterMenuBehaviour context)
	{
		this.context = context;
		context.purchaseDialog.gameObject.SetActive(true);
	}

	public override void StateUpdate (BoosterMenuBehaviour context)
	{

	}

	public override void StateExit (BoosterMenuBehaviour context)
	{
		context.purchaseDialog.gameObject.SetActive(false);
	}

	private void Return(BoosterMenuBehaviour context)
	{
		context.Statemachine.ReturnToPreviousState();
	}
}

public class BMSlotSelectionState : AbstractActionState<BoosterMenuBehaviour>
{
	public static BMSlotSelectionState instance = null;

	public BoosterMenuBehaviour context;

	public static BMSlotSelectionState GetInstance()
	{
		if(instance == null)
		{
			instance = new BMSlotSelectionState();
		}
		return instance;
	}
	
	public override void StateEnter (BoosterMenuBehaviour context)
	{
		this.context = context;
		context.slotMenu.SetActive(true);
		context.categoryMenu.SetActive(false);
		context.astronautBoosterMenu.SetActive(false);
		context.shipBoosterMenu.SetActive(false);
		context.levelBoosterMenu.SetActive(false);

		context.ResetEditedSlotIndex();
		context.UpdateAllSlots();
		// Assumes at least one slot exists; the tracks below the list are relinked to the last
		// slot row on every entry.
		BoosterSlotData.BoosterSlot bs = context.MyBoosterSlotData.slots[context.MyBoosterSlotData.slots.Length-1];

		// Connect navigatable tracks that aren't slots together.
		context.purchaseTrack.UP = context.SlotList[context.SlotList.Count-1].selectTrack;
		context.cancelTrack.UP = context.SlotList[context.SlotList.Count-1].slotTrack;
		context.shopTrack.UP = context.SlotList[context.SlotList.Count-1].slotTrack;
		// Shop leads right to purchase only in this state, and exit removes the link.
		context.shopTrack.RIGHT = context.purchaseTrack;

		context.guiBehaviour.gameManager.ChangeControlFocus(context.slotMenuNavigator);

		context.cancelButton.OnUp += CloseBoosterMenu;
	}

	public override void StateUpdate (BoosterMenuBehaviour context)
	{

	}

	public override void StateExit (BoosterMenuBehaviour context)
	{
		context.cancelButton.OnUp -= CloseBoosterMenu;
		
		context.shopTrack.RIGHT = null;
	}

	public void CloseBoosterMenu()
	{
		context.guiBehaviour.OnPreviousButton();
	}
}
