using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh run of the app: an empty engine world with its own PlayerPrefs file, no
/// listeners, no store yet, and services that answer as they do by default.
/// </summary>
public abstract class World
{
	protected World() {
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineLoop.Reset();
		EngineLoop.SceneStarter = SceneStarters.Start;
		MessageSystem.CleanUp();
		GameObjectPool.CleanUp();
		foreach(string name in new[] { "m_StoreController", "m_StoreExtensionProvider" }) {
			typeof(bwStoreController).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		StoreStandIn.NextPurchaseSucceeds = false;
		typeof(Advertisement).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Advertisement.StandInReady = false;
		Advertisement.StandInResult = ShowResult.Failed;
		AdColony.Ads.StandInAdReady = false;
		AdsTracking.Reset();
	}

	/// <summary>
	/// What a restart does to saved data: PlayerPrefs are written, dropped from memory and read back.
	/// </summary>
	protected static void Restart() {
		PlayerPrefs.Save();
		EngineLoop.PersistentDataPath = Application.persistentDataPath;
	}
}
