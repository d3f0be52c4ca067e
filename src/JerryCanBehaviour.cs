/*
 * When a Player-tagged collider enters, refills its CharacterHover fuel to 100, sets maxFuel to
 * 100, plays the pickup sound and deactivates the can.
 */
using UnityEngine;

public class JerryCanBehaviour : MonoBehaviour {
	public AudioClip pickUpSound;
	// Use this for initialization
	void Start () 
	{			
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnTriggerEnter( Collider collider ) 
	{
		if(collider.gameObject.tag == "Player")
		{	
			// The player's object must carry CharacterHover, or ch is null and the next line
			// throws.
			CharacterHover ch = collider.gameObject.GetComponent<CharacterHover>();
			ch.maxFuel = 100;
			ch.fuel = 100;
			if(pickUpSound) {
				MessageSystem.Broadcast("PlaySound", pickUpSound, 1f, 1f);
			}
			gameObject.SetActive(false);

		}
	}
}
