/*
 * Moves a tutorial door up to 3 units above its start when unlocked, and back down on CloseDoor.
 * Unlock counts lever hits, and Unlock2, reached by the UnlockDoors message, opens only doors that
 * need fewer than one lever. Success sound plays half a second after opening.
 */
using UnityEngine;

public class TutorialDoorBehaviour : MonoBehaviour {
	public AudioClip openSound;
	public AudioClip successSound;
	public int leverAmount = 1;

	int unlockedAmount;
	float riseAmount = 0.5f;

	bool open;
	bool close;

	float endPos;
	float startPos;

	void Awake(){
        MessageSystem.AddListener("UnlockDoors", Unlock2);
	}

	void Start () {
		startPos = transform.position.y;
		endPos = startPos + 3f;
	}

	void Update () {
		if (open) {
			if (transform.position.y < endPos) {
				// riseAmount grows every frame and is never reset, so the door accelerates, can
				// overshoot endPos, and closing starts at the opening's final speed.
				riseAmount += Time.deltaTime / 30;
				transform.position = new Vector3 (transform.position.x, transform.position.y + riseAmount, transform.position.z);
			}
		} else if (close) {
			if (transform.position.y > startPos) {
				riseAmount += Time.deltaTime / 30;
				transform.position = new Vector3 (transform.position.x, transform.position.y - riseAmount, transform.position.z);
			}
		}

	}

	public void Unlock () {

		unlockedAmount++;

		// Extra lever hits after opening still raise the count but do nothing else.
		if (unlockedAmount >= leverAmount && open == false) {
			open = true;
			close = false;

			if(openSound != null)
			{
				MessageSystem.Broadcast("PlaySound", openSound, 1f, 1f);
			}

			Invoke ("PlaySuccess", 0.5f);
		}
	}

	public void Unlock2 () {
		
		// Doors that need at least one lever ignore this broadcast.
		if (leverAmount < 1 && open == false) {
			open = true;
			close = false;
			
			if(openSound != null)
			{
				MessageSystem.Broadcast("PlaySound", openSound, 1f, 1f);
			}
			
			Invoke ("PlaySuccess", 0.5f);
		}
	}

	public void CloseDoor () {
		close = true;
		open = false;
		
		if(openSound != null)
		{
			MessageSystem.Broadcast("PlaySound", openSound, 1f, 1f);
		}
	}

	void PlaySuccess () {
		CancelInvoke("PlaySuccess");
		Debug.Log ("Success");

		if (successSound != null) {
			MessageSystem.Broadcast("PlaySound", successSound, 1f, 1f);
		}
	}
}
