/*
 * Counts colliders inside the trigger and sends Unlock2 to DoorToOpen when the count goes from
 * zero to one. When it falls back to zero, it sends CloseDoor 0.9 seconds later.
 */
using UnityEngine;

public class SecretTrigger : MonoBehaviour {

	public GameObject DoorToOpen;
	
	int colliders;

	// Use this for initialization
	void Start () {
		colliders = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider col){
		Debug.Log("Enter: " + col.gameObject.tag);
		if(DoorToOpen){
			colliders++;
			if(colliders == 1){
				DoorToOpen.SendMessage("Unlock2");
			}
		}
	}
	
	void OnTriggerExit(){
		Debug.Log("Exit");
		if(DoorToOpen){
			colliders--;
			
			// The clamp stops an exit without a matching counted entry from pushing the count
			// below zero, which would keep later entries from reaching 1.
			if(colliders < 0){
				colliders = 0;
			}
			
			if(colliders == 0){
				Invoke("SendCloseMessage", 0.9f);
			}
		}
	}
	
	void SendCloseMessage(){
		DoorToOpen.SendMessage("CloseDoor");	
	}
}
