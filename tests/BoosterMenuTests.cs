/*
 * Builds the game scene's GUI and booster menu by hand and drives the menu through its public
 * handlers to check booster selection, money locking, slot and upgrade purchases, and launch.
 * BoosterMenu creates the GameManager, BoosterManager, GUIBehaviour and menu on inactive objects,
 * wires them together, activates the GUI, funds its wallet and leaves the GUI in its booster
 * state. BoosterUI and State are lookups the tests use to find a booster button and to read the
 * menu's current state. Each test captures the log with Prefab.Log first and hands it to
 * Prefab.NoExceptions last.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoosterMenuTests : World
{
	// The game scene's GUI with its booster menu, as far as the menu's inspector fields go.
	static BoosterMenuBehaviour BoosterMenu(int money) {
		GameObject gm = new GameObject("GameManager");
		// The GameManager object is kept inactive so adding GameManager does not run its Awake. It
		// is never activated here, so only the fields assigned below matter.
		gm.SetActive(false);
		GameManager gameManager = gm.AddComponent<GameManager>();
		gameManager.inputManager = gm.AddComponent<InputManager>();
		gameManager.astronaut = new GameObject("Astronaut");
		BoosterManager boosterManager = new GameObject("Boosters").AddComponent<BoosterManager>();
		boosterManager.gameManager = gameManager;

		GameObject gui = new GameObject("GUI");
		// The GUI stays inactive until every field, boosterMenu included, is assigned. It is
		// activated only after the menu is fully wired, so whatever runs on activation sees a
		// complete setup.
		gui.SetActive(false);
		GUIBehaviour guiBehaviour = gui.AddComponent<GUIBehaviour>();
		guiBehaviour.gameManager = gameManager;
		guiBehaviour.briefingMenu = Prefab.Make("Briefing").AddComponent<BriefingBehaviour>();

		GameObject go = new GameObject("BoosterMenu");
		go.SetActive(false);
		BoosterMenuBehaviour menu = go.AddComponent<BoosterMenuBehaviour>();
		menu.guiBehaviour = guiBehaviour;
		menu.boosterManager = boosterManager;
		// Template for the menu's slots: a camera anchor plus a BoosterSlotBehaviour whose
		// boosterMenuBehaviour points back at this menu.
		GameObject slot = new GameObject("BoosterSlot");
		slot.AddComponent<tk2dCameraAnchor>();
		slot.AddComponent<BoosterSlotBehaviour>().boosterMenuBehaviour = menu;
		Prefab.Fill(slot.GetComponent<BoosterSlotBehaviour>(), 2);
		menu.slotPrefab = slot;
		GameObject boosterUI = new GameObject("BoosterUI");
		boosterUI.AddComponent<tk2dCameraAnchor>();
		boosterUI.AddComponent<BoosterUIBehaviour>().boosterMenuBehaviour = menu;
		Prefab.Fill(boosterUI.GetComponent<BoosterUIBehaviour>(), 2);
		menu.boosterUIPrefab = boosterUI;
		Prefab.Fill(menu, 3);
		guiBehaviour.boosterMenu = menu;
		gui.SetActive(true);
		// Money is added only after the GUI is active, so GUIWallet is read from the running
		// GUIBehaviour.
		guiBehaviour.GUIWallet.AddMoney(money);

		// As the briefing leaves it.
		menu.slotMenuNavigator.SetCurrentPosition(menu.purchaseTrack, true, false);
		// With this state change, each test starts in BMSlotSelectionState.
		guiBehaviour.SMachine.ChangeActionState(GUIBoosterState.GetInstance);
		return menu;
	}

	/// <summary>
	/// Searches inactive children too (the true argument) and returns the first button whose
	/// booster has the given type, or null if none matches.
	/// </summary>
	static BoosterUIBehaviour BoosterUI(GameObject categoryMenu, AbstractBooster.BoosterType type) {
		foreach(BoosterUIBehaviour ui in categoryMenu.GetComponentsInChildren<BoosterUIBehaviour>(true)) {
			if(ui.booster.boosterType == type) {
				return ui;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the state's class name so assertions can compare plain strings.
	/// </summary>
	static string State(BoosterMenuBehaviour menu) {
		return menu.Statemachine.CurrentState.GetType().Name;
	}

	[Fact]
	public void ABoosterPutInASlotIsPaidAndSpentAtLaunch() {
		System.IO.StringWriter log = Prefab.Log();
		BoosterMenuBehaviour menu = BoosterMenu(1000);
		Wallet wallet = menu.guiBehaviour.GUIWallet;
		// With no saved slot data there are three slots, and only slot 0 is unlocked.
		Assert.True(menu.IsInitialized);
		Assert.Equal("BMSlotSelectionState", State(menu));
		Assert.Equal(3, menu.SlotList.Count);
		Assert.False(menu.MyBoosterSlotData.slots[0].locked);
		Assert.True(menu.MyBoosterSlotData.slots[1].locked);

		// Full selection round: the slot opens the category state, the level category opens
		// booster selection, and picking a booster returns to slot selection with that booster in
		// slot 0.
		menu.SlotList[0].OnChangeBooster();
		Assert.Equal("BMCategoryState", State(menu));
		menu.OnLevelBoosters();
		Assert.Equal("BMBoosterSelectionState", State(menu));
		BoosterUIBehaviour freezeTime = BoosterUI(menu.levelBoosterMenu, AbstractBooster.BoosterType.LEVEL_EXTRA_TIME_BOOSTER);
		freezeTime.OnSelect();
		Assert.Equal("BMSlotSelectionState", State(menu));
		Assert.Same(freezeTime.booster, menu.MyBoosterSlotData.slots[0].booster);

		// Toggling the slot on locks the booster's price (87 here). RemainingMoney drops to 913
		// while Money is untouched, and toggling off releases the lock back to 1000.
		menu.OnToggleSlot(0, true);
		Assert.Equal(1000 - 87, wallet.RemainingMoney);
		menu.OnToggleSlot(0, false);
		Assert.Equal(1000, wallet.RemainingMoney);
		menu.OnToggleSlot(0, true);

		// ActivateBoosters turns the locked 87 into a real spend, so Money itself becomes 913.
		menu.ActivateBoosters();
		Assert.Equal(1000 - 87, wallet.Money);
		// The slot's booster type and selected flag are saved under per-slot PlayerPrefs keys.
		Assert.Equal((int)AbstractBooster.BoosterType.LEVEL_EXTRA_TIME_BOOSTER, PlayerPrefs.GetInt("GDBoosterSlot0Booster"));
		Assert.Equal(1, PlayerPrefs.GetInt("GDBoosterSlot0Selected"));
		// Entering the game state applies the activated booster, which adds ExtraTimeBehaviour to
		// the astronaut.
		MessageSystem.Broadcast("GameStateGameEnter");
		Assert.NotNull(menu.guiBehaviour.gameManager.astronaut.GetComponent<ExtraTimeBehaviour>());
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void SlotsAndUpgradesAreBoughtThroughThePurchaseDialog() {
		System.IO.StringWriter log = Prefab.Log();
		BoosterMenuBehaviour menu = BoosterMenu(3000);
		Wallet wallet = menu.guiBehaviour.GUIWallet;

		// Slot 1 costs more than 3000: confirming the purchase leaves it locked and charges
		// nothing.
		menu.SlotList[1].OnUnlock();
		Assert.True(menu.purchaseDialog.gameObject.activeSelf);
		menu.purchaseDialog.OnPurchase();
		Assert.True(menu.MyBoosterSlotData.slots[1].locked);
		Assert.Equal(3000, wallet.Money);

		// With 5000 the purchase succeeds and costs 4000, leaving 1000. The unlocked flag is saved
		// as 0 in PlayerPrefs.
		wallet.AddMoney(2000);
		menu.SlotList[1].OnUnlock();
		menu.purchaseDialog.OnPurchase();
		Assert.False(menu.MyBoosterSlotData.slots[1].locked);
		Assert.Equal(0, PlayerPrefs.GetInt("GDBoosterSlot1Locked"));
		Assert.Equal(1000, wallet.Money);
		// Cancelling the dialog buys nothing, so slot 2 stays locked.
		menu.SlotList[2].OnUnlock();
		menu.purchaseDialog.OnCancel();
		Assert.True(menu.MyBoosterSlotData.slots[2].locked);

		// The upgrade to level 2 takes the whole 10000 (1000 + 9000), and the label shows the new
		// level out of 3.
		wallet.AddMoney(9000);
		menu.SlotList[0].OnChangeBooster();
		menu.OnLevelBoosters();
		BoosterUIBehaviour freezeTime = BoosterUI(menu.levelBoosterMenu, AbstractBooster.BoosterType.LEVEL_EXTRA_TIME_BOOSTER);
		freezeTime.OnUpgrade();
		menu.purchaseDialog.OnPurchase();
		Assert.Equal(2, freezeTime.booster.boosterLevel);
		Assert.Equal(0, wallet.Money);
		Assert.Equal("Freeze Time Lvl 2/3", freezeTime.boosterName.text);

		// Three downgrades end at level 0 and return no money; the wallet stays at 0.
		freezeTime.OnDowngrade();
		freezeTime.OnDowngrade();
		freezeTime.OnDowngrade();
		Assert.Equal(0, freezeTime.booster.boosterLevel);
		Assert.Equal(0, wallet.Money);
		Prefab.NoExceptions(log);
	}
}
