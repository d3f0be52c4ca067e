/*
 * Keeps each sprite on its node and scales the rotator by size. After BreakRing the ring grows,
 * and one second later it spawns explosions at the sprites and deactivates itself.
 */
using UnityEngine;

public class NodeRingBehaviour : MonoBehaviour
{
	public GameObject[] nodes;
	public GameObject[] sprites;
	public GameObject nodeRotator;

	bool broken = false;

	GameObjectPoolHandle explosionPool;

	public float size = 1;

	void Start ()
	{
		explosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
	}
	
	void Update ()
	{
		for(int i = 0; i < sprites.Length; i++)
		{
			// Indexes nodes with the sprite index, so nodes needs at least as many entries as
			// sprites.
			sprites[i].transform.position = nodes[i].transform.position;
		}
		nodeRotator.transform.localScale = new Vector3(size,size,size);

		if(broken)
		{
			// Grows by 2 per second, so from 1 it reaches about 3 by the time BlowUpNodes runs.
			size += 2*Time.deltaTime;
		}
	}

	public void BreakRing()
	{
		broken = true;
		Invoke("BlowUpNodes",1);
	}

	void BlowUpNodes()
	{
		foreach(GameObject sprite in sprites)
		{
			GameObject go = explosionPool.Generate();
			go.transform.position = sprite.transform.position;

		}
		broken = false;

		gameObject.SetActive(false);
	}
}
