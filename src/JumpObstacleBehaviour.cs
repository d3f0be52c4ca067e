/*
 * On contact with the player, broadcasts the "JumpDeath" dialog and sends ProcessDamage with a
 * DamageData built from the player, Alliance.EVIL, 100 and 0.
 */
using UnityEngine;

public class JumpObstacleBehaviour : MonoBehaviour {
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "Player") {
			MessageSystem.Broadcast("DisplayDialog", "JumpDeath");
			collision.gameObject.SendMessage("ProcessDamage", new DamageData(collision.gameObject,Alliance.EVIL, 100, 0f));
		}				
	}
}
