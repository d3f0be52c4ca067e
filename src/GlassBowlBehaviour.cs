/*
 * Breaks the bowl when the assigned destroyer object collides with it. It unlocks each door, turns
 * on the lever's HurtBox, plays the fuse's "Deactivated" animation and hides the destroyer.
 * BreakGlass then plays a sound, scatters shards and sparks, and deactivates the bowl.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlassBowlBehaviour : MonoBehaviour {
	bool broken;

	public AudioClip breakSound;

	public GameObject destroyer;
	public GameObject[] doors;
	public GameObject lever;

	public tk2dSpriteAnimator fuseAnimator;

	public ParticleSystem sparks;
	
	public List<GameObject> shardList;
	// Use this for initialization
	void Start () {
		if(lever) {
			// The HurtBox stays off until the bowl breaks.
			lever.transform.FindChild("HurtBox").gameObject.SetActive(false);
		}		
	}
	
	void BreakGlass() {
		// Prevents a second break, which would spawn shards and play the sound again.
		if(broken) {
			return;
		}

		if(breakSound) {
			MessageSystem.Broadcast("PlaySound", breakSound, 1f, 1f);
		}

		if(shardList.Count > 0) {		
			Vector3 pos = transform.position;
			// Spawns exactly ten shards, each picked at random from shardList, so a list with one
			// prefab gives ten copies at random offsets and scales.
			for(int i = 0; i < 10; i++) {
				pos = transform.position;
				float force = Random.Range(3f, 6f);
				float scale = Random.Range(0.5f, 1f);
				pos.x += Random.Range(-0.5f, 0.5f);
				pos.y += Random.Range(-0.5f, 0.5f);
				GameObject go = (GameObject)Instantiate(shardList[Random.Range(0, shardList.Count)], pos, Quaternion.identity);
				go.transform.localScale = go.transform.localScale * scale;
				// A second random offset moves the explosion centre away from the shard, so shards
				// fly off in varied directions.
				pos.x += Random.Range(-0.5f, 0.5f);
				pos.y += Random.Range(-0.5f, 0.5f);
				if(go.GetComponent<Rigidbody>())
					go.GetComponent<Rigidbody>().AddExplosionForce(Random.Range(10f, 300f), pos, Random.Range(10f, 20f));
			}
		}

		if(sparks) {
			sparks.Play();
		}
		
		broken = true;
		gameObject.SetActive(false);
	}

	void OnCollisionEnter(Collision collider) {
		if(collider.gameObject == destroyer) {
			if(doors != null) {
				foreach(GameObject door in doors) {
					door.SendMessage("Unlock");
				}
			}

			if(lever) {
				lever.transform.FindChild("HurtBox").gameObject.SetActive(true);
			}

			if(fuseAnimator) {
				fuseAnimator.Play("Deactivated");
			}
			destroyer.SetActive(false);
			BreakGlass();
		}
	}
}
