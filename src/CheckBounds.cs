/*
 * Sends the object back to spawnPos half a second after its collider leaves the configured bounds,
 * unless it is being carried, and clears its linear and angular velocity.
 */
using UnityEngine;

public class CheckBounds : MonoBehaviour {
	public Vector3 spawnPos;
	public Bounds bounds;
	public bool debug;
	ThrowableBehaviour myBehaviour;
	// Use this for initialization
	void Start () {
        myBehaviour = gameObject.GetComponent<ThrowableBehaviour>();
    }
	
	// Update is called once per frame
	void Update () {
	    // Each frame spent outside the bounds queues another delayed TeleportBack, so several
	    // calls can be pending at once.
	    if(!Intersects()) {
            if (myBehaviour.state != ThrowableStates.CARRIED)
                Invoke("TeleportBack", 0.5f);
        }        
	}

	bool Intersects() {
        return GetComponent<Collider>().bounds.Intersects(bounds);    
	}

	void TeleportBack() {
        // The first queued call to run cancels the rest, so the object is moved only once.
        CancelInvoke("TeleportBack");
		transform.position = spawnPos;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}

	void OnDrawGizmos() {
		if(debug) {
			Gizmos.DrawWireCube(bounds.center, bounds.size);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(spawnPos, 0.2f);
		}
	}
}
