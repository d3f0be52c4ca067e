/*
 * Spawns debris from five prefab pools every spawnDelay seconds at a random x across the asteroid
 * width. Spawning begins on StartReEnteringDebrisSpawning and pauses between briefing enter and
 * exit. Each piece is parented under SpaceEffects and given an upward velocity and a travel time
 * that is longer near the center.
 */
using UnityEngine;

public class ReEnteringDebrisSpawner : MonoBehaviour
{
	bool isSpawning = false;
	bool isPaused = false;
	float spawnTimer = 0;

	internal float spawnDelay = 0.5f;
	internal float asteroidDiameter = 1.0f;
	
	internal string deprisName2 = "ReEntryDebris2";
	internal string deprisName3 = "ReEntryDebris3";
	internal string deprisName4 = "ReEntryDebris4";
	internal string deprisName5 = "ReEntryDebris5";
	internal string deprisName6 = "ReEntryDebris6";
	
	GameObjectPoolHandle deprisPool2;
	GameObjectPoolHandle deprisPool3;
	GameObjectPoolHandle deprisPool4;
	GameObjectPoolHandle deprisPool5;
	GameObjectPoolHandle deprisPool6;

	Transform deprisParent;
	
	void Awake()
	{
		MessageSystem.AddListener("StartReEnteringDebrisSpawning", new Callback(StartReEnteringDebrisSpawning));
		MessageSystem.AddListener("GameStateBriefingEnter", new Callback(BriefingEnter));
		MessageSystem.AddListener("GameStateBriefingExit", new Callback(BriefingExit));
		
		deprisParent = GameObject.Find("SpaceEffects").transform;
	}
	
    void Start()
    {
        deprisPool2 = GameObjectPool.SetUpPool("Prefabs/Effects/" + deprisName2);
		deprisPool3 = GameObjectPool.SetUpPool("Prefabs/Effects/" + deprisName3);
		deprisPool4 = GameObjectPool.SetUpPool("Prefabs/Effects/" + deprisName4);
		deprisPool5 = GameObjectPool.SetUpPool("Prefabs/Effects/" + deprisName5);
		deprisPool6 = GameObjectPool.SetUpPool("Prefabs/Effects/" + deprisName6);
    }
	
    void Update()
    {
		if(isSpawning == true && isPaused == false)
		{
        	if(spawnTimer > spawnDelay)
			{
				// With the default diameter of 1, both bounds have magnitude 2, so x falls between
				// -2 and 2.
				float xPosi = Random.Range(-(asteroidDiameter - 5.0f) / 2, (asteroidDiameter - 5.0f) / 2);
				
				// Sign(x)*x equals |x|, so central pieces get more extra time: with diameter 1, x
				// = 0 gives 0.1 and x = ±2 gives -0.3.
				float deprisSpent = (asteroidDiameter / 2 - Mathf.Sign(xPosi)*xPosi) * 0.2f;
				
				float seed = Random.value;
				
				GameObject depris = null;
				// Each 0.2-wide band of the seed selects one of the five pools.
				if(seed >= 0.0f && seed < 0.2f)
					depris = deprisPool2.Generate();
				if(seed >= 0.2f && seed < 0.4f)
					depris = deprisPool3.Generate();
				if(seed >= 0.4f && seed < 0.6f)
					depris = deprisPool4.Generate();
				if(seed >= 0.6f && seed < 0.8f)
					depris = deprisPool5.Generate();
				if(seed >= 0.8f && seed < 1.0f)
					depris = deprisPool6.Generate();
				
				
				depris.transform.position = new Vector3(xPosi, 0, depris.transform.position.z);
				depris.transform.parent = deprisParent;
				// The value is added to the base travel time, so reusing a pooled piece does not
				// accumulate it.
				depris.GetComponent<ReEnteringDebrisBehaviour>().travelTime = ReEnteringDebrisBehaviour.baseTravelTime + deprisSpent;
				depris.GetComponent<Rigidbody>().velocity = depris.transform.up*2.0f;
				
				spawnTimer = 0;
			}
			
        	// The timer is reset on a spawn and still receives this frame's delta.
        	spawnTimer += Time.deltaTime;
		}
    }
	
	void StartReEnteringDebrisSpawning()
	{
		isSpawning = true;
	}
	
	void BriefingEnter()
	{
		isPaused = true;	
	}
	
	void BriefingExit()
	{
		isPaused = false;	
	}
}
