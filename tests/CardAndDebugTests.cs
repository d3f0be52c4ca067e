/*
 * Covers the card collection, the card house and the game scene's debug panel. LoadCards swaps
 * EngineLoop.SceneStarter while "cardCombined" loads its rooms. The collection room is built
 * entirely by BuildCollection, and the house room gets its extra objects from BuildHouse after its
 * normal starter has run. The card tests unlock cards through StatDataAccess, then run frames with
 * EngineLoop and check card placement, navigator wiring, wizard states and restored positions.
 * DebugPanel creates a panel that survives scene loads and whose named children GameManager looks
 * up; the debug test then calls GameManager's debug handlers directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CardAndDebugTests : World
{
	/// <summary>
	/// Derives every text field from the name. The flavor text contains a NEWLINE marker, which the
	/// collection shows as a line break ("Flavor \nLock").
	/// </summary>
	static CardData Card(string name, CardType type, int unlockAmount) {
		return new CardData { name = name, cardType = type, unlockAmount = unlockAmount, androidKey = "key" + name,
			imagePath = "Prefabs/Cards/Images/" + name, hint = "Hint " + name, flavorText = "Flavor NEWLINE" + name };
	}

	// The card definitions the scene's card storages hold, as set in the inspector.
	static CardData[] Cards() {
		// Lock, Earth and Boxes need an unlock amount of 1, Cop needs 3 and Asteroid needs 10.
		return new[] { Card("Lock", CardType.LOCK, 1), Card("Cop", CardType.GREY_COP, 3), Card("Asteroid", CardType.ASTEROID, 10),
			Card("Earth", CardType.EARTH, 1), Card("Boxes", CardType.BOXES, 1) };
	}

	// Loads "cardCombined" with the rooms' objects that the card scenes look up, and runs its first frame.
	static void LoadCards() {
		// Every room scene passes through this starter. The collection room skips the default
		// starter completely, and the house room gets the default starter followed by BuildHouse.
		EngineLoop.SceneStarter = scene => {
			if(scene == "cardTestRoom2D") {
				BuildCollection();
				return;
			}
			SceneStarters.Start(scene);
			if(scene == "cardTestRoom") {
				BuildHouse();
			}
		};
		Application.LoadLevel("cardCombined");
		// One frame runs the combined scene's start-up, including the starters above.
		EngineLoop.Frame();
	}

	// The collection room. Its starter object is made here with the host table's components, since
	// CardStorage reads its inspector cards when it wakes.
	static void BuildCollection() {
		// The camera is tagged MainCamera so Camera.main can find it.
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		GameObject navigator = Prefab.Make("MenuNavigator", typeof(MenuNavigator), typeof(InputManager));
		navigator.SetActive(true);

		GameObject room = Prefab.Make("CardCollection");
		CardStorage storage = room.AddComponent<CardStorage>();
		storage.cardData = Cards();
		CardSelectionBehaviour selection = room.AddComponent<CardSelectionBehaviour>();
		selection.menuNavigator = navigator.GetComponent<MenuNavigator>();
		// Linear 0-to-1 curve used for the card's position changes when it opens and closes.
		selection.positionChangeCurve = AnimationCurve.Linear(0, 0, 1, 1);
		selection.textArea = Prefab.Child(room, "TextArea");
		// The three text meshes are created in this order, and the collection test reads them back
		// in the same order as name, hint and flavor.
		foreach(string text in new[] { "Name", "Hint", "Flavor" }) {
			Prefab.Child(selection.textArea, text, typeof(tk2dTextMesh));
		}
		// The text area stays hidden until a card is opened; the test checks it is hidden again
		// after the card closes.
		selection.textArea.SetActive(false);
		CardCollectionManager manager = room.AddComponent<CardCollectionManager>();
		manager.cardStorage = storage;
		manager.menuNavigator = navigator.GetComponent<MenuNavigator>();
		manager.inputManager = navigator.GetComponent<InputManager>();
		manager.HouseButtonTrack = Prefab.Child(room, "HouseButton", typeof(MenuNavigatorTrack)).GetComponent<MenuNavigatorTrack>();
		manager.newCardTab = new GameObject("NewCardOpenedTab");
		room.SetActive(true);
	}

	// The card house room: the house with its own card storage, the wizard and the buttons the manager holds.
	static void BuildHouse() {
		// CardHouse comes from the scene's own starter, so BuildHouse must run after
		// SceneStarters.Start.
		CardHouseManager manager = GameObject.Find("CardHouse").GetComponent<CardHouseManager>();
		GameObject house = Prefab.Make("House");
		// The house's storage gets its cards before the house is activated, for the same reason
		// the collection room does.
		house.AddComponent<CardStorage>().cardData = Cards();
		manager.cardHouseBehaviour = house.AddComponent<CardHouseBehaviour>();
		manager.cardHouseBehaviour.cardStorage = house.GetComponent<CardStorage>();
		house.SetActive(true);

		manager.wizard = Prefab.Make("Wizard");
		GameObject body = Prefab.Child(manager.wizard, "Body", typeof(Animator));
		CardWizardAnimationBehaviour wizard = body.AddComponent<CardWizardAnimationBehaviour>();
		wizard.cardHouseBehaviour = manager.cardHouseBehaviour;
		wizard.magicSounds = new List<AudioClip> { Resources.Load<AudioClip>("Audio/Magic") };
		Prefab.Fill(wizard, 1);
		wizard.leftHand.AddComponent<tk2dSprite>();
		wizard.rightHand.AddComponent<tk2dSprite>();
		manager.wizard3D = Prefab.Make("Wizard3D");
		manager.ThreeDPlane = Prefab.Make("ThreeDPlane", typeof(MeshRenderer));
		manager.ThreeDPlane.SetActive(true);
		manager.GravityButtonSprite = Prefab.Child(manager.gameObject, "GravityButton", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		// With a multiplier of 2, gravity that is switched back on becomes (0, -9.81 * 2, 0).
		manager.gravityMultiplyer = 2;
		GameObject navigator = Prefab.Make("HouseNavigator", typeof(MenuNavigator), typeof(InputManager));
		navigator.SetActive(true);
		manager.menuNavigator = navigator.GetComponent<MenuNavigator>();
		manager.inputManager = navigator.GetComponent<InputManager>();
		manager.touchPresetMenuTrackNav = Prefab.Child(navigator, "TouchPreset", typeof(MenuNavigatorTrack)).GetComponent<MenuNavigatorTrack>();
		manager.controllerPresetMenuTrackNav = Prefab.Child(navigator, "ControllerPreset", typeof(MenuNavigatorTrack)).GetComponent<MenuNavigatorTrack>();
	}

	/// <summary>
	/// Each listed type gets a stat of 1, which matches the unlock amount of Lock, Earth and Boxes
	/// in Cards().
	/// </summary>
	static void Unlock(params CardType[] types) {
		foreach(CardType type in types) {
			StatDataAccess.StoreStat(type, 1);
		}
	}

	/// <summary>
	/// Collection cards are children of the CardCollection room named "&lt;name&gt; Card".
	/// </summary>
	static Transform CollectionCard(string name) {
		return GameObject.Find("CardCollection").transform.Find(name + " Card");
	}

	[Fact]
	public void CollectionDealsTheCardsAndMarksUnlockedOnesNewUntilOpened() {
		// Lock and Earth are unlocked. Earth is marked as already checked, and the new-cards flag
		// is set.
		Unlock(CardType.LOCK, CardType.EARTH);
		PlayerPrefs.SetInt("CheckedEarth", 1);
		StatDataAccess.StoreNewCardsOpened(true);
		LoadCards();
		// Created while the flag is set, the tab stays active.
		GameObject newCardsTab = new GameObject("NewCardsTab");
		newCardsTab.AddComponent<NewCardsTabBehaviour>();
		Assert.True(newCardsTab.activeSelf);
		MessageSystem.Broadcast<bool>("ChangeSceneToCardCollection", true);
		EngineLoop.Frame();
		CardCollectionManager manager = GameObject.Find("CardCollection").GetComponent<CardCollectionManager>();

		// All five defined cards are dealt. Unlocked cards hold their own prefab and locked ones
		// hold a lockedCard.
		Assert.Equal(5, manager.collectionCards.Length);
		Assert.NotNull(CollectionCard("Lock").Find("Lock(Clone)"));
		Assert.NotNull(CollectionCard("Cop").Find("lockedCard(Clone)"));
		// Lock (index 0) is at (0,-1), Earth (index 3) at (3,-1) and Boxes (index 4) at (0,-2),
		// consistent with four cards per row, one unit apart.
		Assert.Equal(new Vector3(0, -1, 0), CollectionCard("Lock").position);
		Assert.Equal(new Vector3(3, -1, 0), CollectionCard("Earth").position);
		Assert.Equal(new Vector3(0, -2, 0), CollectionCard("Boxes").position);
		// Only Lock, which is unlocked and not yet checked, gets the new-card tab.
		Assert.NotNull(CollectionCard("Lock").Find("NewCardOpenedTab(Clone)"));
		Assert.Null(CollectionCard("Earth").Find("NewCardOpenedTab(Clone)"));
		Assert.Null(CollectionCard("Cop").Find("NewCardOpenedTab(Clone)"));
		// Opening the collection clears the new-cards flag. Re-enabling the tab then makes it hide
		// itself.
		Assert.False(StatDataAccess.RetrieveNewCardsOpenedFlag());
		newCardsTab.SetActive(false);
		newCardsTab.SetActive(true);
		Assert.False(newCardsTab.activeSelf);
		// The collection's navigator takes input, starts on the first card, and the last card's
		// track sits above the house button.
		Assert.Same(manager.menuNavigator, manager.inputManager.InputReceiver);
		Assert.Same(manager.collectionCards[0].track, manager.menuNavigator.CurrentPosition);
		Assert.Same(manager.collectionCards[4].track, manager.HouseButtonTrack.UP);

		// Selecting the current card and running 60 frames opens it. This hides its new tab, fills
		// the text area and records the first opening.
		manager.CardSelectedInTrack();
		EngineLoop.Run(60);
		CardSelectionBehaviour selection = manager.GetComponent<CardSelectionBehaviour>();
		Assert.True(selection.cardOpened);
		Assert.False(manager.collectionCards[0].freshTab.activeSelf);
		tk2dTextMesh[] texts = selection.textArea.GetComponentsInChildren<tk2dTextMesh>();
		Assert.Equal(new[] { "Lock", "Hint Lock", "Flavor \nLock" }, new[] { texts[0].text, texts[1].text, texts[2].text });
		Assert.True(StatDataAccess.RetrieveCardOpenedFirstTime("Lock"));
		// A one-frame click closes the card. After 60 more frames it is parented back to the
		// manager, within 0.1 of its slot, and the navigator is unlocked.
		Input.SetMouseButton(0, true);
		EngineLoop.Frame();
		Input.SetMouseButton(0, false);
		EngineLoop.Run(60);
		Assert.False(selection.cardOpened);
		Assert.False(selection.textArea.activeSelf);
		Assert.Same(manager.transform, manager.collectionCards[0].card.transform.parent);
		Assert.True(Vector3.Distance(new Vector3(0, -1, 0), manager.collectionCards[0].card.transform.position) < 0.1f);
		Assert.False(manager.menuNavigator.LockCurrent);
		// After Restart and a fresh load, Lock is no longer marked new because it has been opened
		// once.
		Restart();

		LoadCards();
		MessageSystem.Broadcast<bool>("ChangeSceneToCardCollection", true);
		EngineLoop.Frame();
		Assert.Null(CollectionCard("Lock").Find("NewCardOpenedTab(Clone)"));
	}

	[Fact]
	public void CardHouseStandsAndIsRebuiltOnceKnockedDownAndLeftAlone() {
		Unlock(CardType.LOCK, CardType.EARTH, CardType.BOXES);
		LoadCards();
		CardHouseManager manager = GameObject.Find("CardHouse").GetComponent<CardHouseManager>();
		Transform house = manager.cardHouseBehaviour.transform;
		CardWizardAnimationBehaviour wizard = manager.wizard.GetComponentInChildren<CardWizardAnimationBehaviour>();

		// Three unlocked cards make three cards in the house.
		Assert.Equal(3, GameDataAccess.CardAmount);
		Assert.Equal(3, house.childCount);
		Assert.True(manager.wizard.activeSelf);
		Assert.False(manager.wizard3D.activeSelf);
		Assert.False(manager.ThreeDPlane.GetComponent<MeshRenderer>().enabled);
		Assert.Same(manager.touchPresetMenuTrackNav, manager.menuNavigator.CurrentPosition);
		Assert.Same(manager.menuNavigator, manager.inputManager.InputReceiver);
		// 90 frames let the house settle before the reference positions are taken.
		EngineLoop.Run(90);
		Vector3 first = house.GetChild(0).position;
		Vector3 second = house.GetChild(1).position;

		// Two cards are pushed 5 units aside. Within 120 frames the wizard turns sad and the cards
		// are not back yet.
		house.GetChild(0).position += new Vector3(5, 0, 0);
		house.GetChild(1).position += new Vector3(5, 0, 0);
		EngineLoop.Run(120);
		Assert.Equal(CardWizardAnimationBehaviour.AnimationAction.SAD, wizard._state);
		Assert.NotEqual(first, house.GetChild(0).position);
		// After 900 more frames both cards are back exactly where they settled, and the wizard is
		// idle again.
		EngineLoop.Run(900);
		Assert.Equal(first, house.GetChild(0).position);
		Assert.Equal(second, house.GetChild(1).position);
		Assert.Equal(CardWizardAnimationBehaviour.AnimationAction.IDLE, wizard._state);
	}

	[Fact]
	public void CardHouseButtonsToggleGravityAndRebuildTheHouse() {
		Unlock(CardType.LOCK, CardType.EARTH, CardType.BOXES);
		LoadCards();
		CardHouseManager manager = GameObject.Find("CardHouse").GetComponent<CardHouseManager>();
		Transform house = manager.cardHouseBehaviour.transform;
		CardWizardAnimationBehaviour wizard = manager.wizard.GetComponentInChildren<CardWizardAnimationBehaviour>();
		EngineLoop.Run(90);
		Vector3 first = house.GetChild(0).position;

		// The first toggle switches gravity off and shows sprite 4. The second restores gravity
		// times the multiplier and shows sprite 3.
		manager.OnGravityToggle();
		Assert.Equal(Vector3.zero, Physics.gravity);
		Assert.Equal(4, manager.GravityButtonSprite.spriteId);
		manager.OnGravityToggle();
		Assert.Equal(new Vector3(0, -9.81f * 2, 0), Physics.gravity);
		Assert.Equal(3, manager.GravityButtonSprite.spriteId);

		// Reset is pressed with one card moved aside.
		house.GetChild(0).position += new Vector3(5, 0, 0);
		manager.OnResetCardHouse();
		// Three frames into the reset, the card is kinematic, carries CardResetPositionBehaviour,
		// and the wizard is doing magic.
		EngineLoop.Run(3);
		Assert.NotNull(house.GetChild(0).GetComponent<CardResetPositionBehaviour>());
		Assert.True(house.GetChild(0).GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(CardWizardAnimationBehaviour.AnimationAction.DOMAGIC, wizard._state);
		// By 300 frames later the card is back in place, the reset behaviour is removed and the
		// wizard is idle.
		EngineLoop.Run(300);
		Assert.Equal(first, house.GetChild(0).position);
		Assert.Null(house.GetChild(0).GetComponent<CardResetPositionBehaviour>());
		Assert.Equal(CardWizardAnimationBehaviour.AnimationAction.IDLE, wizard._state);

	}

	/// <summary>
	/// Holds the key down for one frame, releases it, and runs two more frames so the release is
	/// handled.
	/// </summary>
	static void Press(KeyCode key) {
		Input.SetKey(key, true);
		EngineLoop.Frame();
		Input.SetKey(key, false);
		EngineLoop.Run(2);
	}

	[Fact]
	public void EscapeLeadsFromTheCollectionToTheHouseAndFromTheHouseToTheMenu() {
		Unlock(CardType.LOCK, CardType.EARTH, CardType.BOXES);
		LoadCards();
		CardHouseManager manager = GameObject.Find("CardHouse").GetComponent<CardHouseManager>();
		Transform card = manager.cardHouseBehaviour.transform.GetChild(0);
		EngineLoop.Run(90);
		// This card is knocked out of place before the trip to the collection.
		Vector3 first = card.position;
		card.position += new Vector3(5, 0, 0);

		manager.OnGoToCardCollection();
		EngineLoop.Frame();
		// Escape from the collection returns to the house in the same scene and removes the
		// collection room. The moved card is back in its settled place.
		Press(KeyCode.Escape);
		Assert.True(manager.gameObject.activeSelf);
		Assert.Null(GameObject.Find("CardCollection"));
		Assert.Equal(first, card.position);
		Assert.Equal("cardCombined", EngineLoop.LoadedScene);

		// A second Escape, from the house, loads the "menu" scene.
		Press(KeyCode.Escape);
		Assert.Equal("menu", EngineLoop.LoadedScene);

	}

	[Fact]
	public void WithOneCardTheHouseIsNotRebuilt() {
		Unlock(CardType.LOCK);
		LoadCards();
		Transform card = GameObject.Find("CardHouse").GetComponent<CardHouseManager>().cardHouseBehaviour.transform.GetChild(0);
		EngineLoop.Run(90);
		// With a single unlocked card, 900 frames pass without the moved card being put back.
		Vector3 moved = card.position + new Vector3(5, 0, 0);
		card.position = moved;

		EngineLoop.Run(900);
		Assert.Equal(1, GameDataAccess.CardAmount);
		Assert.Equal(moved, card.position);

	}

	// The game scene's debug panel: the checkboxes and text inputs GameManager looks up by name.
	static GameObject DebugPanel() {
		GameObject panel = new GameObject("DebugPanel");
		// DontDestroyOnLoad lets the panel survive GameScene.Load so GameManager can find its
		// children by name.
		Object.DontDestroyOnLoad(panel);
		foreach(string name in new[] { "EnemyIgnore", "InfiniteFuel", "InfiniteHealth", "InfiniteOxygen", "InvincibleEnemies", "ShowFPS", "SpawnEnemies", "VisibleEnemyHealth", "IndestructibleVehicles" }) {
			Prefab.Child(panel, "Checkbox" + name, typeof(tk2dUIToggleControl));
		}
		foreach(string name in new[] { "TimeScale", "Health", "Fuel", "Oxygen", "Plotnium", "Life" }) {
			Prefab.Child(panel, "TextInput" + name, typeof(tk2dUITextInput));
		}
		Prefab.Child(panel, "ScrollableAreaDebugButtons");
		Prefab.Child(panel, "FPSDisplay");
		return panel;
	}

	/// <summary>
	/// Sets the input's text and returns it, so the test can pass it straight to a GameManager
	/// handler.
	/// </summary>
	static tk2dUITextInput TextInput(GameObject panel, string name, string text) {
		tk2dUITextInput input = panel.transform.Find("TextInput" + name).GetComponent<tk2dUITextInput>();
		input.Text = text;
		return input;
	}

	[Fact]
	public void DebugPanelShowsWhilePausedAndSetsTheGameValues() {
		// Debug mode and infinite health are switched on and three lives are stored before the
		// scene loads.
		DebugDataAccess.DebugOn = true;
		DebugDataAccess.InfiniteHealth = true;
		PlayerPrefs.SetInt("CDLives", 3);
		List<DebugSettingsData> settings = new List<DebugSettingsData>();
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", settings.Add);
		GameObject panel = DebugPanel();
		// The scene loads, and the GUI's next button is pressed three times before the checks.
		GameManager gameManager = GameScene.Load();
		for(int i = 0; i < 3; i++) {
			gameManager.guiBehaviour.OnNextButton();
		}
		GameObject buttons = panel.transform.Find("ScrollableAreaDebugButtons").gameObject;
		Transform hud = gameManager.hudBehaviour.transform;

		// The first settings message carries infinite health as set in DebugDataAccess, and the
		// checkboxes reflect the stored values.
		Assert.True(settings[0].infiniteHealth);
		Assert.True(panel.transform.Find("CheckboxInfiniteHealth").GetComponent<tk2dUIToggleControl>().IsOn);
		Assert.False(panel.transform.Find("CheckboxInfiniteFuel").GetComponent<tk2dUIToggleControl>().IsOn);
		Assert.False(panel.transform.Find("FPSDisplay").gameObject.activeSelf);
		Assert.False(buttons.activeSelf);
		// OnPause shows the debug buttons.
		MessageSystem.Broadcast("OnPause");
		Assert.True(buttons.activeSelf);

		// Switching oxygen on sends new settings that add infinite oxygen while keeping infinite
		// health.
		tk2dUIToggleControl oxygen = panel.transform.Find("CheckboxInfiniteOxygen").GetComponent<tk2dUIToggleControl>();
		oxygen.IsOn = true;
		gameManager.OnDebugInfiniteOxygen(oxygen);
		Assert.True(settings[settings.Count - 1].infiniteOxygen);
		Assert.True(settings[settings.Count - 1].infiniteHealth);
		gameManager.OnDebugSetHealth(TextInput(panel, "Health", "1"));
		gameManager.OnDebugSetOxygen(TextInput(panel, "Oxygen", "600"));
		gameManager.OnDebugSetPlotnium(TextInput(panel, "Plotnium", "7"));
		gameManager.OnDebugSetLife(TextInput(panel, "Life", "5"));
		// With the game paused and a non-numeric time scale, Time.timeScale reads 0.
		gameManager.OnDebugSetTimeScale(TextInput(panel, "TimeScale", "x"));
		Assert.Equal(0f, Time.timeScale);
		// The second OnPause resumes the game and hides the buttons, and 0.5 is then applied as
		// the time scale.
		MessageSystem.Broadcast("OnPause");
		gameManager.OnDebugSetTimeScale(TextInput(panel, "TimeScale", "0.5"));
		EngineLoop.Run(60);

		Assert.False(buttons.activeSelf);
		Assert.Equal(0.5f, Time.timeScale);
		// The health, oxygen, plotnium and life values typed in are applied to the astronaut, the
		// HUD and CampaignDataAccess. One AddPlotnium raises the shown plotnium from 7 to 8.
		Assert.Equal(1, gameManager.astronautBehaviour.Health);
		Assert.Equal(600f, gameManager.astronautBehaviour.oxygen);
		Assert.Equal("7", hud.Find("RightPanel/Group/Plotnium/PlotniumUnits").GetComponent<tk2dTextMesh>().text);
		MessageSystem.Broadcast("AddPlotnium");
		Assert.Equal("8", hud.Find("RightPanel/Group/Plotnium/PlotniumUnits").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(5, CampaignDataAccess.Lives);
		Assert.Equal("5", hud.Find("MiddlePanel/Group/Lives/LifeUnits").GetComponent<tk2dTextMesh>().text);

		List<string> heard = new List<string>();
		// After the bomb slots are armed and 130 frames pass, a single detonate control broadcasts
		// BombsDetonated exactly once.
		MessageSystem.AddListener("BombsDetonated", () => heard.Add("BombsDetonated"));
		gameManager.OnDebugArmAllBombSlots();
		EngineLoop.Run(130);
		gameManager.HandleControls(new ControlState { buttonDetonate = true });
		Assert.Equal(new[] { "BombsDetonated" }, heard);

	}
}
