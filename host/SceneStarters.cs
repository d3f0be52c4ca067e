using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table of scene starters: for each scene the code loads, the object that holds the class the
/// engine starts in that scene, with the components that class fetches from its own object, and
/// the inspector values the scene's flow needs (the video's next scene, the ad shown at start).
/// Nothing else of a scene is made up.
/// </summary>
public static class SceneStarters
{
	static readonly Dictionary<string, Action> starters = new Dictionary<string, Action> {
		{ "menu", () => Make("MenuManager", typeof(MenuManager), typeof(InputManager)) },
		{ "game", () => Make("GameManager", typeof(GameManager), typeof(InputManager), typeof(BoosterManager)) },
		{ "animation1", () => Make("AnimationManager", typeof(AnimationManager)).GetComponent<AnimationManager>().nextLevel = "Tutorial1" },
		{ "animation2", () => Make("AnimationManager", typeof(AnimationManager)).GetComponent<AnimationManager>().nextLevel = "Tutorial2" },
		{ "Tutorial1", () => Make("Tutorial1Manager", typeof(Tutorial1Manager), typeof(InputManager)) },
		{ "Tutorial2", () => Make("Tutorial2Manager", typeof(Tutorial2Manager), typeof(InputManager)) },
		{ "hud", () => Make("HUD", typeof(HUDBehaviour)) },
		{ "resultNormal", () => Make("ResultManager", typeof(ResultManager2), typeof(InputManager)) },
		{ "PlotMachine", () => Make("PlotMachineManager", typeof(PlotMachineManager)).transform.parent = Child(Child(null, "Plotmachine"), "PlotMachineRoot") },
		{ "ads", () => { AdsManager ads = Make("AdsManager", typeof(AdsManager)).GetComponent<AdsManager>(); ads.showAtStart = true; ads.useMaxDelay = true; } },
		{ "cardCombined", () => Make("CardSceneManager", typeof(CardSceneManager)) },
		{ "cardTestRoom", () => Make("CardHouse", typeof(CardHouseManager)) },
		{ "cardTestRoom2D", () => Make("CardCollection", typeof(CardCollectionManager), typeof(CardSelectionBehaviour), typeof(CardStorage)) },
	};

	public static void Start(string scene) {
		Action starter;
		if(starters.TryGetValue(scene, out starter)) {
			starter();
		} else {
			Debug.Log("Scene " + scene + " has no starter here.");
		}
	}

	static Transform Child(Transform parent, string name) {
		Transform child = new GameObject(name).transform;
		child.parent = parent;
		return child;
	}

	// The components are all in place before any of them wakes, as in a loaded scene.
	static GameObject Make(string name, params Type[] components) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach(Type t in components) {
			go.AddComponent(t);
		}
		go.SetActive(true);
		return go;
	}
}
