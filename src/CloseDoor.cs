/*
 * Sends "CloseDoor" to the linked door the first time a Player-tagged collider enters, after which
 * the trigger stays spent.
 */
using UnityEngine;

public class CloseDoor : MonoBehaviour {
	public GameObject door;
	bool doorClosed;
	// Use this for initialization
	void Start () 
	{			
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "Player" && !doorClosed)
		{
			// Set before the door check, so the trigger is spent even when no door is assigned.
			doorClosed = true;
			if(door)
			{
				door.SendMessage("CloseDoor");
			}
		}
	}
}
