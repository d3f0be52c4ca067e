using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of instances of a prefab. An instance is free while it is inactive: users return it by
/// deactivating it, and Generate hands a free one back active.
/// </summary>
public class GameObjectPoolHandle
{
	private PoolInfo info;
	private Transform parent;
	// Ordered by when each instance was last handed out, the longest ago first.
	private List<GameObject> instances = new List<GameObject>();

	public PoolInfo Info {
		get { return info; }
	}

	/// <summary>
	/// Instances go under the given parent, or under a new "Pool name" folder when there is none.
	/// </summary>
	public GameObjectPoolHandle(PoolInfo info, Transform parent) {
		this.info = info;
		this.parent = parent;
		if(info.prefab == null) {
			info.prefab = Resources.Load<GameObject>(info.prefabPath);
		}
		if(parent != null) {
			info.folder = parent.gameObject;
		}
		else {
			info.folder = new GameObject("Pool " + info.prefab.name);
		}
		Increase(info.startAmount);
	}

	/// <summary>
	/// Returns a free instance, activated. With none free the pool grows by increaseAmount; a hard
	/// limited pool at its limit takes back the instance handed out longest ago instead.
	/// </summary>
	public GameObject Generate() {
		// Instances destroyed by their users are forgotten.
		instances.RemoveAll(instance => instance == null);
		GameObject generated = null;
		foreach(GameObject instance in instances) {
			if(!instance.activeSelf) {
				generated = instance;
				break;
			}
		}
		if(generated == null) {
			if(info.isHardLimited && instances.Count >= info.hardLimit) {
				generated = instances[0];
				// Deactivated first so the taken back instance is enabled afresh.
				generated.SetActive(false);
			}
			else {
				int first = instances.Count;
				Increase(Mathf.Max(info.increaseAmount, 1));
				generated = instances[first];
			}
		}
		instances.Remove(generated);
		instances.Add(generated);
		generated.SetActive(true);
		return generated;
	}

	/// <summary>
	/// A path pool matches the same path, a prefab pool the same prefab; both need the same parent.
	/// </summary>
	public bool IsPoolFor(PoolInfo other, Transform otherParent) {
		if(parent != otherParent) {
			return false;
		}
		if(other.prefabPath != null) {
			return info.prefabPath == other.prefabPath;
		}
		return info.prefabPath == null && info.prefab == other.prefab;
	}

	/// <summary>
	/// Makes new inactive instances, never more than a hard limit allows.
	/// </summary>
	private void Increase(int amount) {
		if(info.isHardLimited) {
			amount = Mathf.Min(amount, info.hardLimit - instances.Count);
		}
		for(int i = 0; i < amount; i++) {
			GameObject instance = (GameObject)Object.Instantiate(info.prefab);
			instance.SetActive(false);
			instance.transform.parent = info.folder.transform;
			instances.Add(instance);
		}
		info.available = instances.Count;
	}
}
