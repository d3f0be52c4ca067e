/*
 * Hooks Start into EngineLoop.SceneStarter so each scene load builds its objects before any of
 * their Start methods run. Make creates roots inactive and records them in the static roots table,
 * so Find can walk paths while they are still off; Activate turns them on once their children and
 * fields are set. Fill uses reflection to give unset inspector fields blank children. Resource
 * prefabs are changed in memory, so BuildPrefabs and Child check for earlier work before adding.
 * For the game scene, BuildGame runs before SceneStarters.Start and WireGui after it, because the
 * GameManager it wires is not made here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The "game" scene as far as GameManager.Start, HUDBehaviour, GUIBehaviour and the game states look it up:
/// named objects with the components they fetch and the inspector values the code needs. Built by the
/// scene loads themselves (the host's starter table for the rest), so everything is there before Start runs.
/// </summary>
public static class GameScene
{
	// Inspector parts filled with a blank child: engine and tk2d parts, and these small game parts.
	static readonly HashSet<Type> parts = new HashSet<Type> { typeof(MenuNavigator), typeof(MenuNavigatorTrack), typeof(AnimatedTextMeshCounter),
		typeof(ButtonEnabler), typeof(SaleTabBehaviour), typeof(PurchaseDialogBehaviour), typeof(ChoiceMachine) };

	/// <summary>
	/// Loads "game" and runs its first frame (GameManager.Start, into the briefing).
	/// </summary>
	public static GameManager Load() {
		EngineLoop.SceneStarter = Start;
		Application.LoadLevel("game");
		EngineLoop.Frame();
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	/// <summary>
	/// The hud scene is built wholly here and skips the host's starters; game and resultNormal get
	/// building around the starter call; any other scene only runs SceneStarters.Start.
	/// </summary>
	static void Start(string scene) {
		if(scene == "game") {
			BuildGame();
		}
		if(scene == "hud") {
			BuildHud();
			return;
		}
		SceneStarters.Start(scene);
		if(scene == "resultNormal") {
			BuildResult();
		}
		if(scene == "game") {
			WireGui(GameObject.Find("GameManager"));
		}
	}

	static GameObject Make(string path, params Type[] components) {
		Transform parent = null;
		string name = path;
		int slash = path.LastIndexOf('/');
		if(slash >= 0) {
			parent = Find(path.Substring(0, slash)).transform;
			name = path.Substring(slash + 1);
		}
		GameObject go = new GameObject(name);
		// Roots start inactive and wait for Activate; children start active, so they wake together
		// with their root.
		go.SetActive(parent != null);
		go.transform.parent = parent;
		if(parent == null) {
			// A later root with the same name, as on a second load, replaces the table entry.
			roots[name] = go;
		}
		foreach(Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	// The roots built so far, inactive ones too, as the builder needs them before activation.
	static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();

	/// <summary>
	/// names[0] must be a recorded root, or the dictionary lookup throws KeyNotFoundException; a
	/// missing child name makes FindChild return null and the next step fail.
	/// </summary>
	static GameObject Find(string path) {
		string[] names = path.Split('/');
		Transform t = roots[names[0]].transform;
		for(int i = 1; i < names.Length; i++) {
			t = t.FindChild(names[i]);
		}
		return t.gameObject;
	}

	// Fills each unset inspector field of a part with a blank child holding what the field asks for.
	static T Fill<T>(T component, int depth = 2) where T : Component {
		// GetFields yields the public fields; each one already holding a value is left alone.
		foreach(FieldInfo field in component.GetType().GetFields()) {
			object value = field.GetValue(component);
			// Unity objects are tested with their bool conversion, so a destroyed reference counts
			// as unset. Anything else counts as set when non-null, so boxed value types such as
			// ints and floats are never touched.
			if(value is UnityEngine.Object ? (bool)(UnityEngine.Object)value : value != null) {
				continue;
			}
			Type type = field.FieldType;
			if(type == typeof(GameObject)) {
				GameObject child = new GameObject(field.Name);
				child.transform.parent = component.transform;
				field.SetValue(component, child);
			} else if(type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType())) {
				field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
			} else if(typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (type.Namespace == "UnityEngine" || type.Name.StartsWith("tk2d") || parts.Contains(type))) {
				GameObject child = new GameObject(field.Name);
				child.transform.parent = component.transform;
				Component part = child.AddComponent(type);
				field.SetValue(component, part);
				// Recursion goes only into parts types and drops a level each time. Fill(menu) at
				// depth 2 gives a MenuNavigator child and fills it at depth 1; its part children
				// are filled at depth 0 and get children of their own, but no further Fill.
				if(depth > 0 && parts.Contains(type)) {
					Fill(part, depth - 1);
				}
			}
		}
		return component;
	}

	/// <summary>
	/// The parameter hides the static roots table, but Find still reads the table, so each name
	/// must have gone through Make first.
	/// </summary>
	static void Activate(params string[] roots) {
		foreach(string root in roots) {
			Find(root).SetActive(true);
		}
	}

	static void BuildGame() {
		// Every root here is created inactive and only turned on by the Activate call at the end,
		// together with GUI from BuildGui.
		foreach(string name in new[] { "BombSlots", "DynamicEnemies", "StaticEnemies", "Hazards", "LevelPiece", "Items", "Throwables", "BriefingRings", "SpaceEffects", "BriefingHide", "EndScreens", "GUICamera", "AudioListenerObject", "Level", "BackgroundGlow", "tk2dCamera", "Clock" }) {
			Make(name);
		}
		Make("BriefingHide/Tracs");
		Make("EndScreens/DefaultDeathSprite", typeof(ScaleTransition));
		Find("GUICamera").AddComponent<Camera>();
		Find("AudioListenerObject").AddComponent<AudioListenerBehaviour>();
		BackgroundGlow glow = Find("BackgroundGlow").AddComponent<LineRenderer>().gameObject.AddComponent<BackgroundGlow>();
		glow.lineRenderer = glow.GetComponent<LineRenderer>();
		Find("tk2dCamera").AddComponent<Camera>();
		Find("tk2dCamera").AddComponent<tk2dCamera>();
		Find("tk2dCamera").AddComponent<Shaker>();
		Make("tk2dCamera/SpaceDustParticles", typeof(ParticleSystem));
		Find("tk2dCamera").AddComponent<CameraBehaviour>();

		GameObject clock = Find("Clock");
		clock.AddComponent<tk2dTextMesh>();
		clock.AddComponent<AudioSource>();
		clock.AddComponent<TextBlinker>().enabled = false;
		// Same setup as the clock GameFlowTests builds: one scheduler entry naming TimesUp.
		clock.AddComponent<CountTimeTimerBehaviour>().scheduler = new[] { new Schedule { messageName = "TimesUp", time = new TimeHelper() } };

		AsteroidBehaviour asteroid = Make("Level/Asteroid", typeof(AsteroidBehaviour)).GetComponent<AsteroidBehaviour>();
		asteroid.collection = asteroid.gameObject.AddComponent<tk2dSpriteCollectionData>();
		Make("Level/BriefingHideSpace");
		LevelBehaviour2 level = Find("Level").AddComponent<LevelBehaviour2>();
		// Linear curves over 0 to 1 (the worm length one rising from 0.3) give each curve field a
		// defined value across its range.
		level.wormLenght = AnimationCurve.Linear(0, 0.3f, 1, 1);
		level.hillFactor = AnimationCurve.Linear(0, 0, 1, 1);
		level.hillSizeFactor = AnimationCurve.Linear(0, 0, 1, 1);
		level.enemyFactor = AnimationCurve.Linear(0, 0, 1, 1);

		BuildGui();
		BuildPrefabs();
		Activate("BombSlots", "DynamicEnemies", "StaticEnemies", "Hazards", "LevelPiece", "Items", "Throwables", "BriefingRings", "SpaceEffects", "BriefingHide", "EndScreens", "GUICamera", "AudioListenerObject", "Level", "BackgroundGlow", "tk2dCamera", "Clock", "GUI");
	}

	static void BuildGui() {
		Make("GUI", typeof(GUIBehaviour));
		Make("GUI/Debug");
		Make("GUI/Debug/SeedDisplay", typeof(GUIText));
		GUIBehaviour gui = Find("GUI").GetComponent<GUIBehaviour>();

		gui.briefingMenu = Make("GUI/Briefing", typeof(BriefingBehaviour)).GetComponent<BriefingBehaviour>();
		gui.briefingMenu.guiBehaviour = gui;
		// A string array is not something Fill creates, so the sprite names are set by hand.
		gui.briefingMenu.vehicleSpriteNames = new[] { "Capsule", "CapsuleHeavy", "CapsuleBuss", "CapsuleBomber", "Rover", "TheEagle" };
		Fill(gui.briefingMenu);
		// Fill gave bombslotPopup a child; the field is put back to null afterwards.
		gui.briefingMenu.bombslotPopup = null;

		gui.boosterMenu = Make("GUI/BoosterMenu").AddComponent<BoosterMenuBehaviour>();
		gui.boosterMenu.guiBehaviour = gui;
		// The slot and booster UI prefabs are separate inactive templates, not children of the
		// menu.
		gui.boosterMenu.slotPrefab = Template<BoosterSlotBehaviour>("BoosterSlot");
		gui.boosterMenu.boosterUIPrefab = Template<BoosterUIBehaviour>("BoosterUI");
		Fill(gui.boosterMenu);

		gui.vehicleMenu = Make("GUI/VehicleMenu").AddComponent<VehicleMenuBehaviour>();
		gui.vehicleMenu.guiBehaviour = gui;
		Fill(gui.vehicleMenu);

		// The shop menu is added but not filled.
		gui.shopMenu = Make("GUI/ShopMenu").AddComponent<ShopMenuBehaviour>();
		// The four menus are switched off after building, so they stay off when Activate turns GUI
		// on.
		foreach(string menu in new[] { "Briefing", "BoosterMenu", "VehicleMenu", "ShopMenu" }) {
			Find("GUI/" + menu).SetActive(false);
		}
	}

	// A prefab the menu instantiates: its behaviour with its parts, and the anchor the menu places it with.
	static GameObject Template<T>(string name) where T : Component {
		// Inactive, so the template's own components never wake; made without Make, it stays out
		// of the roots table.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<tk2dCameraAnchor>();
		Fill(go.AddComponent<T>());
		return go;
	}

	// What the inspector ties across the game scene's own objects.
	static void WireGui(GameObject gameManager) {
		// Runs after SceneStarters.Start, when the GameManager object exists with its GameManager
		// and BoosterManager.
		GUIBehaviour gui = Find("GUI").GetComponent<GUIBehaviour>();
		gui.gameManager = gameManager.GetComponent<GameManager>();
		gui.boosterMenu.boosterManager = gameManager.GetComponent<BoosterManager>();
		GameManager manager = gameManager.GetComponent<GameManager>();
		manager.introMusic = new List<AudioClip>();
		manager.sacrificeAstronaut = new GameObject("SacrificeAstronaut");
		manager.sacrificeAstronaut.SetActive(false);
		manager.sacrificeSounds = new[] { Resources.Load<AudioClip>("Audio/Sacrifice") };
	}

	// The prefabs the level spawns before play: the astronaut with the parts it fetches, and the TRAC.
	static void BuildPrefabs() {
		// The check keeps a second game load from adding the components to the shared prefab
		// again; the early return also skips the TRAC setup.
		GameObject astronaut = Resources.Load<GameObject>("Prefabs/Player/GameAstronaut");
		if(astronaut.GetComponent<AstronautBehaviour>() != null) {
			return;
		}
		foreach(Type t in new[] { typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(tk2dSpriteAnimator), typeof(CharacterMotor4),
			typeof(CharacterStrike), typeof(CharacterThrow), typeof(CharacterVehicleControl), typeof(CharacterHover), typeof(TRACHandle), typeof(AstronautBehaviour) }) {
			astronaut.AddComponent(t);
		}
		astronaut.GetComponent<SphereCollider>().material = new PhysicMaterial();
		Child(astronaut, "FlipEffects");
		// Child returns an existing child, so FlipEffects is made once and JetpackEffect goes
		// under it.
		Child(Child(astronaut, "FlipEffects"), "JetpackEffect", typeof(ParticleSystem), typeof(AudioSource));
		Child(astronaut, "HurtBox", typeof(BoxCollider), typeof(HurtBox));
		Child(astronaut, "LeftStrikeBox", typeof(BoxCollider), typeof(StrikeBox));
		Child(astronaut, "RightStrikeBox", typeof(BoxCollider), typeof(StrikeBox));

		GameObject trac = Resources.Load<GameObject>("Prefabs/Vehicles/TRAC");
		trac.AddComponent<Rigidbody>();
		TRACBehaviour2 tracBehaviour = trac.AddComponent<TRACBehaviour2>();
		// Each public Component-typed field of TRACBehaviour2 gets a child named after the field
		// carrying that component, and each GameObject field a blank child.
		foreach(FieldInfo field in typeof(TRACBehaviour2).GetFields()) {
			if(typeof(Component).IsAssignableFrom(field.FieldType)) {
				field.SetValue(tracBehaviour, Child(trac, field.Name, field.FieldType).GetComponent(field.FieldType));
			} else if(field.FieldType == typeof(GameObject)) {
				field.SetValue(tracBehaviour, Child(trac, field.Name));
			}
		}
		// Three movement states target x -40, 0 and 40, each at speed 1.
		tracBehaviour.flightMover.movementStates = new[] {
			new MovementState { name = "MoveLeft", targetPosition = new Vector2(-40, 0), movementSpeed = 1 },
			new MovementState { name = "MoveCenter", targetPosition = Vector2.zero, movementSpeed = 1 },
			new MovementState { name = "MoveRight", targetPosition = new Vector2(40, 0), movementSpeed = 1 } };
	}

	static GameObject Child(GameObject parent, string name, params Type[] components) {
		// A child with that name is returned as it is, without the requested components, so
		// repeated builds of a prefab add nothing.
		Transform found = parent.transform.FindChild(name);
		if(found != null) {
			return found.gameObject;
		}
		GameObject go = new GameObject(name);
		// Components are added while the child is inactive and woken by the SetActive(true) after
		// them.
		go.SetActive(false);
		go.transform.parent = parent.transform;
		foreach(Type t in components) {
			go.AddComponent(t);
		}
		go.SetActive(true);
		return go;
	}

	// What the result state finds when it starts: the result root, the white flash and the exploding asteroid.
	static void BuildResult() {
		// All these roots stay inactive until the Activate at the end; Screen is the one piece
		// switched off again after Make.
		foreach(string name in new[] { "ResultRoot", "WhiteCircle", "Background", "DeathStarExplosion", "BeamsParticles1", "ResultAsteroid", "ExplosionCamera" }) {
			Make(name);
		}
		Make("ResultRoot/Screen").SetActive(false);
		Make("ResultRoot/ResultSwitch");
		Make("ResultRoot/ResultSwitch/Statistics");
		Make("ResultRoot/ResultSwitch/Statistics/PanelSprite");
		// An empty state array and transformer list give these components defined, empty inputs.
		Find("WhiteCircle").AddComponent<StateScaler3D>().scalingStates = new ScalingState3D[0];
		Find("DeathStarExplosion").AddComponent<ParticleSystem>();
		Find("BeamsParticles1").AddComponent<ParticleSystem>();
		Find("ExplosionCamera").AddComponent<Shaker>();
		ResultAsteroidBehaviour asteroid = Find("ResultAsteroid").AddComponent<ResultAsteroidBehaviour>();
		asteroid.asteroidSprite = Make("ResultAsteroid/Sprite", typeof(MeshRenderer));
		asteroid.crackedSprite = Make("ResultAsteroid/Cracked", typeof(MeshRenderer));
		asteroid.shineSprite = Make("ResultAsteroid/Shine", typeof(TransformerManager));
		asteroid.shineSprite.GetComponent<TransformerManager>().transformers = new List<BaseTransformer>();
		Activate("ResultRoot", "WhiteCircle", "Background", "DeathStarExplosion", "BeamsParticles1", "ResultAsteroid", "ExplosionCamera");
	}

	static void BuildHud() {
		Make("HUDCamera", typeof(Camera), typeof(tk2dUICamera));
		Make("HUD", typeof(HUDBehaviour)).GetComponent<HUDBehaviour>().healthEffectPrefab = Resources.Load<GameObject>("Prefabs/Effects/HealthEffect");
		Make("HUD/LeftPanel");
		Make("HUD/LeftPanel/Group", typeof(MoveTransition));
		Make("HUD/LeftPanel/Group/Health", typeof(ScaleTransition));
		// Three pips, Pip0 to Pip2.
		for(int i = 0; i < 3; i++) {
			Make("HUD/LeftPanel/Group/Health/Pip" + i, typeof(tk2dSprite));
		}
		Make("HUD/LeftPanel/Group/Oxygen", typeof(RepeatingImageSwitcher));
		Make("HUD/LeftPanel/Group/Oxygen/BackgoundCircle");
		Make("HUD/LeftPanel/Group/Oxygen/BackgoundCircle/CircleBar", typeof(MeshRenderer), typeof(CircleBar));
		Make("HUD/LeftPanel/Group/Hover");
		Make("HUD/LeftPanel/Group/Hover/Bar", typeof(HorizontalBar));
		Make("HUD/RightPanel");
		Make("HUD/RightPanel/Group", typeof(MoveTransition));
		Make("HUD/RightPanel/Group/Bombs");
		Make("HUD/RightPanel/Group/Bombs/BombUnits", typeof(tk2dTextMesh));
		Make("HUD/RightPanel/Group/Bombs/BombsAll", typeof(tk2dTextMesh));
		Make("HUD/RightPanel/Group/Plotnium");
		Make("HUD/RightPanel/Group/Plotnium/PlotniumUnits", typeof(tk2dTextMesh));
		Make("HUD/MiddlePanel");
		Make("HUD/MiddlePanel/Group", typeof(MoveTransition));
		Make("HUD/MiddlePanel/Group/Lives");
		Make("HUD/MiddlePanel/Group/Lives/LifeUnits", typeof(tk2dTextMesh));
		Make("HUD/DetonateParent", typeof(ScaleTransition));
		Make("HUD/DetonateParent/DetonateText", typeof(tk2dTextMesh));
		Make("HUD/PauseButton", typeof(PauseButtonBehaviour));
		Make("HUD/Controls");
		Make("HUD/Controls/DPad", typeof(ScaleTransition), typeof(DPadBehaviour));
		foreach(string sprite in new[] { "SpriteUp", "SpriteDown", "SpriteLeft", "SpriteRight" }) {
			Make("HUD/Controls/DPad/" + sprite, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		}
		Make("HUD/Controls/ButtonDetonate", typeof(ScaleTransition), typeof(tk2dSprite), typeof(ObjectFader), typeof(DetonateButtonBehaviour));
		// ObjectFader is the one HUD part whose fields are filled by reflection.
		Fill(Find("HUD/Controls/ButtonDetonate").GetComponent<ObjectFader>());
		Make("HUD/Controls/ButtonDetonate/Cover", typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		Make("HUD/Controls/ButtonDetonate/Button", typeof(tk2dSpriteAnimator));
		// The four control buttons share one set of components.
		foreach(string button in new[] { "ButtonArmBomb", "ButtonAttack", "ButtonEject", "ButtonJumpThrottle" }) {
			Make("HUD/Controls/" + button, typeof(ScaleTransition), typeof(tk2dSpriteAnimator), typeof(ControlButtonBehaviour));
		}

		Make("PauseMenu", typeof(MenuNavigator));
		Make("PauseMenu/ButtonMuteMusic", typeof(tk2dUIItem));
		Make("PauseMenu/ButtonMuteMusic/Note", typeof(tk2dSprite));
		Make("LevelInfo", typeof(MenuNavigator));

		BuildTouchPanel();
		Make("BombArmingWindow", typeof(MoveTransition), typeof(BombArmingWindow));

		// Only these five roots are activated; their children were made active and wake with them.
		Activate("HUDCamera", "HUD", "PauseMenu", "LevelInfo", "BombArmingWindow");
	}

	// The touch panel prefab as BombArmingWindow walks it: cover, four buttons with their sprites, texts and images.
	public static void BuildTouchPanel() {
		// The panel is a Resources prefab changed in place; Child reuses existing children, so
		// each call after the first adds nothing.
		GameObject panel = Resources.Load<GameObject>("Prefabs/GUI/Game/MinigamePanels/PanelTouch");
		Child(panel, "BombArmingCover", typeof(MoveTransition));
		for(int i = 1; i <= 4; i++) {
			// Button1 to Button4 each get a tk2dUIItem and an inner sprite child named after the
			// button.
			Child(Child(panel, "Button" + i, typeof(tk2dUIItem)), "Button" + i + "Sprite", typeof(tk2dSpriteAnimator));
		}
		Child(panel, "PasswordText", typeof(tk2dTextMesh));
		Child(panel, "StartImage", typeof(tk2dSprite));
		Child(panel, "DisplayImage", typeof(tk2dSprite));
		Child(panel, "DisplayText", typeof(tk2dSprite));
	}
}
