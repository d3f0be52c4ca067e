using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopScreenTests : World
{
	/// <summary>
	/// The product ID is set after AddComponent, so the Fill inside Child has already run without
	/// it.
	/// </summary>
	static ProductBehaviour Product(GameObject shop, ProductIDs id) {
		ProductBehaviour product = Prefab.Child(shop, id.ToString(), typeof(ProductBehaviour)).GetComponent<ProductBehaviour>();
		product.productID = id;
		return product;
	}

	// The game GUI's shop panel as its prefab holds it: the two currency packs and the four sale products.
	static ShopMenuBehaviour Shop(GUIBehaviour gui) {
		// Fill runs last so the product arrays and settings set here are kept. Prefab.Fill only
		// makes fields that are still null or destroyed, and it skips component types already
		// wired above.
		ShopMenuBehaviour shop = gui.shopMenu;
		shop.guiBehaviour = gui;
		shop.saleStartDay = DayOfWeek.Monday;
		shop.saleEndDay = DayOfWeek.Sunday;
		shop.products = new[] { Product(shop.gameObject, ProductIDs.product_1), Product(shop.gameObject, ProductIDs.product_2) };
		shop.saleProducts = new[] { Product(shop.gameObject, ProductIDs.product_sale_1), Product(shop.gameObject, ProductIDs.product_sale_2),
			Product(shop.gameObject, ProductIDs.product_sale_3), Product(shop.gameObject, ProductIDs.product_sale_4) };
		Prefab.Fill(shop, 2);
		return shop;
	}

	[Fact]
	public void ShopFromTheBriefingConnectsShowsTheStarterSaleAndPaysOnlyAPaidPurchase() {
		// Console output is captured from here. NoExceptions restores standard output and fails if
		// the captured text mentions an exception.
		System.IO.StringWriter log = Prefab.Log();
		GameManager gameManager = GameScene.Load();
		GUIBehaviour gui = gameManager.guiBehaviour;
		ShopMenuBehaviour shop = Shop(gui);
		Wallet.AccessWallet(this).AddMoney(700);

		// Opening the shop from the briefing hands input to the shop's navigator. The connecting
		// text stays until the store reports it is up one frame later.
		gui.OnShopButton();
		Assert.Same(GUIShopState.GetInstance, gui.SMachine.CurrentState);
		Assert.True(shop.gameObject.activeSelf);
		Assert.False(gui.briefingMenu.gameObject.activeSelf);
		Assert.Same(shop.menuNavigator, gameManager.inputManager.InputReceiver);
		Assert.True(shop.connectingText.gameObject.activeSelf);
		Assert.False(shop.scrollableArea.gameObject.activeSelf);
		Assert.Equal("Any purchase removes forced ads!", shop.removeAdsText.text);

		EngineLoop.Frame();
		Assert.False(shop.connectingText.gameObject.activeSelf);
		Assert.True(shop.scrollableArea.gameObject.activeSelf);
		Assert.Equal("+5 000", shop.products[0].value.text);
		Assert.Equal("+24 000", shop.products[1].value.text);
		Assert.False(shop.products[0].timer.gameObject.activeSelf);

		// With no stored sale, the first sale product is expected to run from today for seven
		// days. Its timer counts whole days, and it sits to the left of the first currency pack in
		// navigation.
		ShopMenuBehaviour.SaleData sale = GameDataAccess.CurrentSaleProduct;
		Assert.Equal(0, sale.productIndex);
		Assert.Equal(DateTime.Today, sale.startDate);
		Assert.Equal(DateTime.Today.AddDays(7), sale.endDate);
		Assert.Same(shop.saleProducts[0], shop.CurrentSale);
		Assert.True(shop.saleProducts[0].gameObject.activeSelf);
		Assert.False(shop.saleProducts[1].gameObject.activeSelf);
		Assert.False(shop.nextSaleTimer.gameObject.activeSelf);
		Assert.Equal("+40 000", shop.saleProducts[0].value.text);
		Assert.True(shop.saleProducts[0].timer.Running);
		Assert.Equal("d", shop.saleProducts[0].timer.unit1.text);
		Assert.Equal(((DateTime.Today.AddDays(7) - DateTime.Now).Days).ToString(), shop.saleProducts[0].timer.number1.text);
		Assert.Same(shop.saleProducts[0].navigatorTrack, shop.products[0].navigatorTrack.LEFT);

		shop.products[1].SendMessage("OnBuy");
		Assert.Equal(700, Wallet.AccessWallet(this).Money);
		Assert.False(GameDataAccess.AdsRemoved);

		StoreStandIn.NextPurchaseSucceeds = true;
		shop.saleProducts[0].SendMessage("OnBuy");
		Assert.Equal(40700, Wallet.AccessWallet(this).Money);
		Assert.True(GameDataAccess.AdsRemoved);
		Assert.Equal("Forced ads removed!", shop.removeAdsText.text);

		// Once the shop is closed, a paid purchase made straight through the store controller is
		// expected to add nothing.
		gui.OnPreviousButton();
		Assert.Same(GUIBriefingState.GetInstance, gui.SMachine.CurrentState);
		Assert.False(shop.gameObject.activeSelf);
		StoreStandIn.NextPurchaseSucceeds = true;
		bwStoreController.Instance.BuyProductID(ProductIDs.product_1);
		Assert.Equal(40700, Wallet.AccessWallet(this).Money);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void ShopReopenedAfterTheStoreCameUpCreditsAPurchaseOnce() {
		GUIBehaviour gui = GameScene.Load().guiBehaviour;
		ShopMenuBehaviour shop = Shop(gui);
		gui.OnShopButton();
		gui.OnPreviousButton();
		// The shop was opened and closed before the store came up. After reopening, one 5000
		// purchase must be credited exactly once, not once per opening.
		EngineLoop.Frame();

		gui.OnShopButton();
		StoreStandIn.NextPurchaseSucceeds = true;
		shop.products[0].SendMessage("OnBuy");
		Assert.Equal(5000, Wallet.AccessWallet(this).Money);
	}

	[Fact]
	public void StoredSaleIsRenewedFromTheWeekScheduleOrCountsDownToTheNext() {
		GameManager gameManager = GameScene.Load();
		GUIBehaviour gui = gameManager.guiBehaviour;
		ShopMenuBehaviour shop = Shop(gui);
		SaleScheduler scheduler = shop.saleScheduler;
		scheduler.monday = scheduler.tuesday = scheduler.wednesday = scheduler.thursday = ProductIDs.product_sale_3;
		scheduler.friday = scheduler.saturday = scheduler.sunday = ProductIDs.product_sale_3;
		// The stored sale ended three days ago, so opening replaces it from the schedule.
		// product_sale_3 is the third sale product, index 2, and runs from this week's Monday for
		// seven days.
		GameDataAccess.CurrentSaleProduct = new ShopMenuBehaviour.SaleData(3, DateTime.Today.AddDays(-10), DateTime.Today.AddDays(-3));
		DateTime monday = shop.GetPreviousWeekDay(DateTime.Today, DayOfWeek.Monday);

		gui.OnShopButton();
		EngineLoop.Frame();
		ShopMenuBehaviour.SaleData sale = GameDataAccess.CurrentSaleProduct;
		Assert.Equal(2, sale.productIndex);
		Assert.Equal(monday, sale.startDate);
		Assert.Equal(monday.AddDays(7), sale.endDate);
		Assert.Same(shop.saleProducts[2], shop.CurrentSale);
		Assert.True(shop.saleProducts[2].gameObject.activeSelf);
		Assert.False(shop.saleProducts[3].gameObject.activeSelf);
		Assert.Equal("+63 000", shop.saleProducts[2].value.text);
		Assert.False(shop.nextSaleTimer.gameObject.activeSelf);

		gui.OnPreviousButton();
		// A scheduled ID that is not a sale product stores index -2. The shop then shows only a
		// countdown to next Monday, and the first pack loses its left neighbour and becomes the
		// scroll's start.
		scheduler.monday = scheduler.tuesday = scheduler.wednesday = scheduler.thursday = ProductIDs.test_purchase_1;
		scheduler.friday = scheduler.saturday = scheduler.sunday = ProductIDs.test_purchase_1;
		gui.OnShopButton();
		Assert.Equal(-2, GameDataAccess.CurrentSaleProduct.productIndex);
		Assert.False(shop.connectingText.gameObject.activeSelf);
		Assert.False(shop.saleProducts[2].gameObject.activeSelf);
		Assert.True(shop.nextSaleTimer.gameObject.activeSelf);
		Assert.True(shop.nextSaleTimer.Running);
		Assert.Equal(monday.AddDays(7), shop.nextSaleTimer.targetDate);
		Assert.Null(shop.products[0].navigatorTrack.LEFT);
		Assert.Same(shop.products[0].navigatorTrack, shop.scrollNavigatorTrack.startingPosition);

		gui.OnPreviousButton();
		scheduler.monday = scheduler.tuesday = scheduler.wednesday = scheduler.thursday = ProductIDs.product_sale_1;
		scheduler.friday = scheduler.saturday = scheduler.sunday = ProductIDs.product_sale_1;
		// This stored sale ends a second from now. After it lapses during the sleep, the next
		// frame renews it from the schedule on the same product, now ending next Monday.
		GameDataAccess.CurrentSaleProduct = new ShopMenuBehaviour.SaleData(0, DateTime.Today, DateTime.Now.AddSeconds(1));
		gui.OnShopButton();
		Assert.True(shop.saleProducts[0].timer.Running);
		// The stored sale on the first sale product runs out while the shop is open.
		System.Threading.Thread.Sleep(1500);
		EngineLoop.Frame();
		Assert.True(shop.saleProducts[0].gameObject.activeSelf);
		Assert.Equal(monday.AddDays(7), shop.saleProducts[0].timer.targetDate);
		Assert.False(shop.nextSaleTimer.gameObject.activeSelf);
	}

	// The result state's plot machine, opened by its lightning with the campaign's plotnium, and the
	// result scene's ad prompt (WatchAd, Skip) that the state finds by name.
	static StateResult PlotMachine(out PlotMachineManager machine, out tk2dUIItem watchAd) {
		// The root is disabled right after the additive load so the machine is filled before it
		// starts. The prompt's root is active but the prompt is not, so EndPlotMachine can show
		// it. The popup prefab gets a PopupBehaviour filled one level deep.
		Application.LoadLevelAdditive("PlotMachine");
		GameObject root = GameObject.Find("PlotMachineRoot");
		machine = root.transform.FindChild("PlotMachineManager").GetComponent<PlotMachineManager>();
		root.SetActive(false);
		Prefab.Fill(machine, 2);
		Prefab.Make("Lightning", typeof(tk2dSpriteAnimator), typeof(MeshRenderer)).SetActive(true);
		Prefab.Make("WhiteCircle", typeof(StateScaler3D), typeof(TransformerManager), typeof(MeshRenderer)).SetActive(true);
		GameObject prompt = Prefab.Child(Prefab.Make("PromptRoot"), "Prompt", typeof(MenuNavigator));
		watchAd = Prefab.Child(prompt, "WatchAd", typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
		Prefab.Child(prompt, "Skip", typeof(tk2dUIItem));
		prompt.transform.parent.gameObject.SetActive(true);
		prompt.SetActive(false);
		Prefab.Fill(Resources.Load<GameObject>("Prefabs/GUI/Popup").AddComponent<PopupBehaviour>(), 1);

		// Campaign plotnium 2 becomes the machine's credits. The state has no game manager and
		// enters the plot machine state directly, and thirty frames let it open.
		CampaignDataAccess.CampaignPlotnium = 2;
		StateResult result = StateResult.GetInstance(null);
		result.gameManager = null;
		result.plotmachineRoot = root;
		result.stateMachine = new StateMachine<StateResult>(result);
		result.stateMachine.ChangeActionState(new StateResultPlotMachine());
		EngineLoop.Run(30);
		Assert.True(root.activeSelf);
		Assert.Equal(2, machine.plotniumLeft);
		MessageSystem.Broadcast("EndPlotMachine");
		Assert.True(prompt.activeSelf);
		return result;
	}

	[Fact]
	public void WatchedAdGivesThePlotMachineOneMoreCredit() {
		System.IO.StringWriter log = Prefab.Log();
		Advertisement.Initialize("test", true);
		bwAdService adService = bwAdService.Instance;
		EngineLoop.Frame();
		PlotMachineManager machine;
		tk2dUIItem watchAd;
		StateResult result = PlotMachine(out machine, out watchAd);
		AdsTracking.AddTime(AdsTracking.MinTimeToAd + 1f);

		Advertisement.StandInReady = true;
		Advertisement.StandInResult = ShowResult.Finished;
		// A finished ad is expected to add one credit, hide the prompt and keep the machine open.
		// Time since the last ad resets and stays zero through AddTime(10). The credits text shows
		// two digits.
		watchAd.SimulateClick();
		Assert.Equal(3, machine.plotniumLeft);
		Assert.False(watchAd.transform.parent.gameObject.activeSelf);
		Assert.True(result.plotmachineRoot.activeSelf);
		Assert.Equal(0f, AdsTracking.TimeSinceLastAd);
		AdsTracking.AddTime(10f);
		Assert.Equal(0f, AdsTracking.TimeSinceLastAd);
		EngineLoop.Run(30);
		Assert.Equal("03", machine.creditsText.text);

		// A second EndPlotMachine, with no prompt pending, closes the machine.
		MessageSystem.Broadcast("EndPlotMachine");
		Assert.False(result.plotmachineRoot.activeSelf);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void AdThatFailsIsReportedInAPopupThatClosesThePlotMachine() {
		System.IO.StringWriter log = Prefab.Log();
		bwAdService adService = bwAdService.Instance;
		EngineLoop.Frame();
		PlotMachineManager machine;
		tk2dUIItem watchAd;
		StateResult result = PlotMachine(out machine, out watchAd);

		// With no ready ad the click fails: credits stay at 2 and a popup reports it, with OK on
		// layer 5.
		watchAd.SimulateClick();
		Assert.Equal(2, machine.plotniumLeft);
		Assert.False(watchAd.transform.parent.gameObject.activeSelf);
		Assert.True(result.plotmachineRoot.activeSelf);
		PopupBehaviour popup = GameObject.Find("Popup(Clone)").GetComponent<PopupBehaviour>();
		Assert.Equal("Could not get ad.", popup.messageText.text);
		Assert.Equal(5, popup.okButton.gameObject.layer);

		// OK closes the machine. The popup is gone only a frame later, because Unity destroys
		// objects after the current frame.
		popup.okButton.SimulateClick();
		Assert.False(result.plotmachineRoot.activeSelf);
		EngineLoop.Frame();
		Assert.Null(GameObject.Find("Popup(Clone)"));
		Prefab.NoExceptions(log);
	}
}
