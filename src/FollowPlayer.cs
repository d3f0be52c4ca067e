using UnityEngine;

public class FollowPlayer : MonoBehaviour {
	public Transform target;

	Vector3 newPos;

	// Use this for initialization
	void Start () {
		// Keeps the starting z while x and y track the target one unit above.
		newPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		newPos.x = target.position.x;
		newPos.y = target.position.y + 1f;
		transform.position = newPos;
	}
}
