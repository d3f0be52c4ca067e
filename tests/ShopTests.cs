using System;
using UnityEngine;
using Xunit;

public class ShopTests : World
{
	/// <summary>
	/// Objects start inactive by default, so a component wakes only after the test has set its
	/// fields and activated it.
	/// </summary>
	static T Part<T>(string name, bool active = false) where T : Component {
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The enabler gets the UI item and collider it is given in its prefab, on the same object.
	/// </summary>
	static ButtonEnabler Enabler(string name) {
		ButtonEnabler enabler = Part<ButtonEnabler>(name);
		enabler.uiItem = enabler.gameObject.AddComponent<tk2dUIItem>();
		enabler.itemCollider = enabler.gameObject.AddComponent<BoxCollider>();
		return enabler;
	}

	[Fact]
	public void VehicleBoughtWithMoneyCanBeChosen() {
		GameManager gameManager = Part<GameManager>("GameManager");
		gameManager.inputManager = gameManager.gameObject.AddComponent<InputManager>();
		bool safeUnlocked = false;
		gameManager.OnSafeUnlock += () => safeUnlocked = true;

		GameObject gui = new GameObject("GUI");
		gui.SetActive(false);
		GUIBehaviour guiBehaviour = gui.AddComponent<GUIBehaviour>();
		guiBehaviour.gameManager = gameManager;
		guiBehaviour.briefingMenu = Part<BriefingBehaviour>("Briefing");
		// Money goes in before the GUI activates, so GUIWallet later reflects the 5000.
		Wallet.AccessWallet(this).AddMoney(5000);
		gui.SetActive(true);

		VehicleMenuBehaviour menu = Part<VehicleMenuBehaviour>("VehicleMenu");
		menu.guiBehaviour = guiBehaviour;
		menu.totalMoneyAnimCounter = Part<AnimatedTextMeshCounter>("Money");
		menu.choiceMachine = Part<ChoiceMachine>("ChoiceMachine");
		menu.choiceMachine.choices = new Transform[0];
		menu.selectButtonEnabler = Enabler("Select");
		menu.menuNavigator = Part<MenuNavigator>("Navigator");
		menu.menuNavigator.CurrentPosition = Part<MenuNavigatorTrack>("Launch");
		menu.menuNavigator.CurrentPosition.highLight = new GameObject("HighLight");

		VehiclePanelBehaviour panel = Part<VehiclePanelBehaviour>("SafePanel");
		panel.vehicleType = GameDataAccess.VehicleType.HEAVY;
		panel.vehicleMenu = menu;
		panel.purchaseDialog = Part<PurchaseDialogBehaviour>("PurchaseDialog");
		panel.purchaseDialog.menuNavigator = Part<MenuNavigator>("DialogNavigator");
		panel.purchaseDialog.cancelTrack = Part<MenuNavigatorTrack>("Cancel");
		panel.purchaseDialog.cancelTrack.highLight = new GameObject("CancelHighLight");
		panel.priceText = Part<tk2dTextMesh>("Price");
		panel.buyButtonEnabler = Enabler("Buy");
		panel.lockedState = new GameObject("Locked");
		panel.unlockedState = new GameObject("Unlocked");
		menu.panels = new VehiclePanelBehaviour[] { panel };
		int chosen = -1;
		menu.OnVehicleChoice += (i) => chosen = i;
		// One frame after activation the heavy vehicle is expected to show its 4 000 price, an
		// enabled buy button and the locked state.
		panel.gameObject.SetActive(true);
		EngineLoop.Frame();

		Assert.Equal("4 000", panel.priceText.text);
		Assert.True(panel.buyButtonEnabler.IsEnabled);
		Assert.True(panel.lockedState.activeSelf);
		// Choosing slot 1 fails while the vehicle is still locked.
		menu.choiceMachine.PresetChoise(1);
		Assert.False(menu.ChooseVehicle());

		// OnBuy opens the dialog and OnPurchase confirms it. That leaves 5000 - 4000 = 1000,
		// unlocks the vehicle and raises OnSafeUnlock. Choosing slot 1 then succeeds and reports
		// 1.
		panel.SendMessage("OnBuy");
		panel.purchaseDialog.OnPurchase();

		Assert.True(GameDataAccess.IsVehicleUnlocked(GameDataAccess.VehicleType.HEAVY));
		Assert.True(safeUnlocked);
		Assert.Equal(1000, guiBehaviour.GUIWallet.Money);
		Assert.False(panel.lockedState.activeSelf);
		Assert.True(menu.ChooseVehicle());
		Assert.Equal(1, chosen);
	}

	[Fact]
	public void StoreAnswersUnpaidUnlessTheStandInIsToldToPay() {
		bool initialized = false;
		bwStoreController.Instance.onInitialized += (success) => initialized = success;
		// The store reports a successful initialization after one frame.
		EngineLoop.Frame();
		Assert.True(initialized);

		bool paid = true;
		ProductIDs bought = ProductIDs.product_1;
		int value = -1;
		bwStoreController.Instance.onPurchaseResult += (success, id, amount) => { paid = success; bought = id; value = amount; };
		// An unpaid answer reports value 0. Once NextPurchaseSucceeds is set, product_3 pays 49
		// 000.
		bwStoreController.Instance.BuyProductID(ProductIDs.product_3);
		Assert.False(paid);
		Assert.Equal(0, value);

		UnityEngine.Purchasing.StoreStandIn.NextPurchaseSucceeds = true;
		bwStoreController.Instance.BuyProductID(ProductIDs.product_3);
		Assert.True(paid);
		Assert.Equal(ProductIDs.product_3, bought);
		Assert.Equal(49000, value);
	}

	[Fact]
	public void WeeklySaleRunsOverTheDaysThatShareAProduct() {
		SaleScheduler scheduler = Part<SaleScheduler>("SaleScheduler");
		// Monday to Wednesday share sale 2, and Thursday to Sunday share sale 3.
		scheduler.monday = scheduler.tuesday = scheduler.wednesday = ProductIDs.product_sale_2;
		scheduler.thursday = scheduler.friday = scheduler.saturday = scheduler.sunday = ProductIDs.product_sale_3;
		DateTime tuesday = new DateTime(2024, 5, 14);
		DateTime saturday = new DateTime(2024, 5, 18);

		// A Tuesday falls in the first run, which starts on its Monday and ends on Thursday, the
		// day after its last day. A Saturday falls in the second run, from Thursday to the
		// following Monday.
		Assert.Equal(ProductIDs.product_sale_2, scheduler.GetTodaysSale(tuesday));
		Assert.Equal(new DateTime(2024, 5, 13), scheduler.GetSaleStartDay(tuesday));
		Assert.Equal(new DateTime(2024, 5, 16), scheduler.GetSaleEndDay(tuesday));
		Assert.Equal(new DateTime(2024, 5, 16), scheduler.GetSaleStartDay(saturday));
		Assert.Equal(new DateTime(2024, 5, 20), scheduler.GetSaleEndDay(saturday));

		ShopMenuBehaviour shop = Part<ShopMenuBehaviour>("Shop");
		// Sale IDs index the sale products, so sale_2 gives 1, and other IDs give -2. Counting
		// forward from Friday to Monday gives 3 days.
		Assert.Equal(1, shop.GetProductIndexFromId(ProductIDs.product_sale_2));
		Assert.Equal(-2, shop.GetProductIndexFromId(ProductIDs.product_2));
		Assert.Equal(3, shop.DaySpanForward(DayOfWeek.Friday, DayOfWeek.Monday));
		Assert.Equal(new DateTime(2024, 5, 20), shop.GetNextWeekDay(saturday, DayOfWeek.Monday));

		// The time of day, 13 hours after midnight on Tuesday, must survive Restart along with the
		// index.
		GameDataAccess.CurrentSaleProduct = new ShopMenuBehaviour.SaleData(2, tuesday.AddHours(13), saturday);
		Restart();
		ShopMenuBehaviour.SaleData sale = GameDataAccess.CurrentSaleProduct;
		Assert.Equal(2, sale.productIndex);
		Assert.Equal(tuesday.AddHours(13), sale.startDate);
		Assert.Equal(saturday, sale.endDate);
	}
}
