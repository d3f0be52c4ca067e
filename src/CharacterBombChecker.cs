/*
 * Looks for colliders tagged BombSlot in a small sphere below the character and asks each one to
 * arm via AttemptArming.
 */
using UnityEngine;

//Checks for collisions with BombSlots

public class CharacterBombChecker : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void ActionBombCheck()
	{
		// The sphere is centred half of the up vector below the position, with a radius of half
		// the x scale. For example, a scale of 1 gives radius 0.5 centred 0.5 below.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position - transform.up / 2,transform.localScale.x / 2);		
		foreach (Collider c in hitColliders)
		{
			if(c.tag == "BombSlot"){
				// DontRequireReceiver keeps slots without an AttemptArming method from raising an
				// error.
				c.gameObject.SendMessage("AttemptArming",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
