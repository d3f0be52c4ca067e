using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine world with its own PlayerPrefs file and no listeners.
/// </summary>
public abstract class World
{
	protected World() {
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineLoop.Reset();
		EngineLoop.SceneStarter = SceneStarters.Start;
		MessageSystem.CleanUp();
		GameObjectPool.CleanUp();
	}

	/// <summary>
	/// What a restart does to saved data: PlayerPrefs are written, dropped from memory and read back.
	/// </summary>
	protected static void Restart() {
		PlayerPrefs.Save();
		EngineLoop.PersistentDataPath = Application.persistentDataPath;
	}
}
