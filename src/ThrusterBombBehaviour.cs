/*
 * Start sets up an explosion pool and sends EnterGravityKeep for the bomb. Explode spawns a pooled
 * explosion at the bomb's position and deactivates the bomb.
 */
using UnityEngine;

public class ThrusterBombBehaviour : MonoBehaviour{
	float timer;
	public float lifeTime = 0.3f;
	public GameObject explosion;

	GameObjectPoolHandle expPool;

	void Start(){
		expPool = GameObjectPool.SetUpPool(explosion);
		MessageSystem.Broadcast<GameObject,bool,bool,bool>("EnterGravityKeep", gameObject, true, false, false);
	}

	void OnCollisionEnter(){
	}

	public void Explode(){
		timer = 0f;

		GameObject exp = expPool.Generate();
		exp.transform.position = transform.position;

		gameObject.SetActive(false);
	}
}
