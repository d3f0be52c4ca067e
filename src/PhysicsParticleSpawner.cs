/*
 * While enabled, spawns pooled physics particles at this position every spawnDelay seconds. Each
 * one is thrown upward with a random sideways spread.
 */
using UnityEngine;

public class PhysicsParticleSpawner : MonoBehaviour {

	public GameObject particlePrefab;
	private GameObjectPoolHandle particle;
	private bool isOn;
	private float timer;
	public float spawnDelay = 0.1f;

	public float spread = 0.6f;


	public float speed = 2f;
	// Use this for initialization
	void Awake () {
		particle = GameObjectPool.SetUpPool(particlePrefab);
	}

	void OnEnable()
	{
		isOn = true;
	}

	void OnDisable()
	{
		isOn = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(isOn)
		{
			timer += Time.deltaTime;
		
			if(timer > spawnDelay)
			{
				timer = 0;
				SpawnParticle();
			}
		}
	}
	
	void SpawnParticle()
	{
		GameObject go = particle.Generate();
		go.transform.position = transform.position;
		// The sideways value, between -spread and spread, also sets the spin about z, so particles
		// thrown left spin the opposite way to those thrown right.
		Vector3 direction = new Vector3(Random.Range(-spread,spread),1);
		go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,direction.x*1);
		go.GetComponent<Rigidbody>().AddForce(transform.up + transform.TransformDirection(direction) * speed,ForceMode.VelocityChange);
	}
}
