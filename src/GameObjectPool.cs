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
		PoolInfo info = new PoolInfo();
		info.prefabPath = resourcesPath;
		return SetUpPool(info, null);
	}

	public static GameObjectPoolHandle SetUpPool(GameObject prefab) {
		PoolInfo info = new PoolInfo();
		info.prefab = prefab;
		return SetUpPool(info, null);
	}

	public static GameObjectPoolHandle SetUpPool(GameObject prefab, int startAmount, int increaseAmount) {
		PoolInfo info = new PoolInfo();
		info.prefab = prefab;
		info.startAmount = startAmount;
		info.increaseAmount = increaseAmount;
		return SetUpPool(info, null);
	}

	public static GameObjectPoolHandle SetUpPool(string resourcesPath, int startAmount, int increaseAmount, bool isHardLimited, int hardLimit, Transform parent) {
		PoolInfo info = new PoolInfo();
		info.prefabPath = resourcesPath;
		info.startAmount = startAmount;
		info.increaseAmount = increaseAmount;
		info.isHardLimited = isHardLimited;
		info.hardLimit = hardLimit;
		return SetUpPool(info, parent);
	}

	public static GameObjectPoolHandle SetUpPool(GameObject prefab, int startAmount, int increaseAmount, bool isHardLimited, int hardLimit, Transform parent) {
		PoolInfo info = new PoolInfo();
		info.prefab = prefab;
		info.startAmount = startAmount;
		info.increaseAmount = increaseAmount;
		info.isHardLimited = isHardLimited;
		info.hardLimit = hardLimit;
		return SetUpPool(info, parent);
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
