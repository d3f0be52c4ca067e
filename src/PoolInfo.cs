using UnityEngine;

//this class holds the info about single pool
public class PoolInfo{
	//poolid
	public int poolID;
	//prefab
	public GameObject prefab;
	/// <summary>
	/// Alternative to prefab, for loading by path.
	/// </summary>
	public string prefabPath;
	//hirearchy folder
	public GameObject folder;
	//initial pool contents
	public int startAmount = 5;
	//pool auto increase
	public int increaseAmount = 5;
	//available pools on the scene
	public int available;
	//is the pool hard limited
	public bool isHardLimited;
	//hard limit
	public int hardLimit = 10;
}
