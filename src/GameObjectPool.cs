using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one pool per prefab (or Resources path) and parent. Setting up a pool that already exists
/// hands back the same handle, so every object of one kind shares a pool.
/// </summary>
public static class GameObjectPool
{
	private static List<GameObjectPoolHandle> pools = new List<GameObjectPoolHandle>();
	private static int nextPoolID = 0;

	public static GameObjectPoolHandle SetUpPool(string resourcesPath) {
		return SetUpPool(new PoolInfo { prefabPath = resourcesPath }, null);
	}

	public static GameObjectPoolHandle SetUpPool(GameObject prefab) {
		return SetUpPool(new PoolInfo { prefab = prefab }, null);
	}

	public static GameObjectPoolHandle SetUpPool(GameObject prefab, int startAmount, int increaseAmount) {
		return SetUpPool(new PoolInfo { prefab = prefab, startAmount = startAmount, increaseAmount = increaseAmount }, null);
	}

	public static GameObjectPoolHandle SetUpPool(string resourcesPath, int startAmount, int increaseAmount, bool isHardLimited, int hardLimit, Transform parent) {
		return SetUpPool(new PoolInfo { prefabPath = resourcesPath, startAmount = startAmount, increaseAmount = increaseAmount, isHardLimited = isHardLimited, hardLimit = hardLimit }, parent);
	}

	public static GameObjectPoolHandle SetUpPool(GameObject prefab, int startAmount, int increaseAmount, bool isHardLimited, int hardLimit, Transform parent) {
		return SetUpPool(new PoolInfo { prefab = prefab, startAmount = startAmount, increaseAmount = increaseAmount, isHardLimited = isHardLimited, hardLimit = hardLimit }, parent);
	}

	/// <summary>
	/// Forgets every pool; the pooled objects themselves are left to the scene change.
	/// </summary>
	public static void CleanUp() {
		pools.Clear();
	}

	/// <summary>
	/// A pool whose folder was destroyed by a scene change is dropped and set up anew.
	/// </summary>
	private static GameObjectPoolHandle SetUpPool(PoolInfo info, Transform parent) {
		pools.RemoveAll(pool => pool.Info.folder == null);
		foreach(GameObjectPoolHandle pool in pools) {
			if(pool.IsPoolFor(info, parent)) {
				return pool;
			}
		}
		info.poolID = nextPoolID++;
		GameObjectPoolHandle handle = new GameObjectPoolHandle(info, parent);
		pools.Add(handle);
		return handle;
	}
}
