/*
 * Spawns a ghost bound to this object. A spawnChance roll in Awake decides whether proximity
 * spawning is on; Update then spawns once the "Astronaut" comes within proximity (4 gives 16
 * squared). A "PlayerReleased" broadcast calls SpawnGhost directly, without checking that roll.
 */
using UnityEngine;

public class GhostSpawner : MonoBehaviour
{
	private bool isSpawning = false;
	public float spawnChance = 1f;
	public float proximity = 4f;
	private GameObject target;
	private float sqrProximity;

	void Awake()
	{
		MessageSystem.AddListener("PlayerReleased", SpawnGhost);

		if(Random.value <= spawnChance)
		{
			isSpawning = true;
		}

		sqrProximity = proximity * proximity;
	}
	
	void Update()
	{
		if(isSpawning)
		{
			if(target == null)
			{
				target = GameObject.Find("Astronaut");
			}
			else
			{
				if((target.transform.position - transform.position).sqrMagnitude <= sqrProximity)
				{
					SpawnGhost ();
				}
			}
		}
	}

	private void SpawnGhost()
	{
		GameObject cg = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/Ghost"));
		// The ghost is placed one unit farther from the world origin than the spawner.
		cg.transform.position = transform.position + transform.position.normalized;
		cg.SendMessage("AttachObject", gameObject);
		isSpawning = false;
	}
}
