using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Class that handles destruction of card houses in game mode. Moves a invisibleFinger to taped position and turns on and off finger to make explosions.
/// </summary>
public class CardHouseDestructionBehaviour : MonoBehaviour {


	[Header("Explosion Settings")]
	public Camera MainCam;
	public float radius;
	public float power;
	public LayerMask maskForRaycast;
	public float upwardsModifier = 3f;
	public CardHouseBehaviour cardHouseBehaviour;

	public Transform invisibleFinger;
	public Transform testMesh;
	public LayerMask tableLayer;


	private Rigidbody fingerRB;
	private float fingerSolidDelay = 0.1f;

	[Header("Effects")]
	public EffectBehaviour houseExplosion;

	Vector3 mouseStartPosition;
	Vector3 mouseEndPosition;

	public AudioClip tapSound;

	public GameObject virtualCursor;


	void Start () {
		fingerRB = invisibleFinger.GetComponent<Rigidbody>();
	}

	void Update () {
	}


	/// <summary>
	/// Teleports the position of the ivisibleFinger on raycast hit, and activates the explosion collider.
	/// </summary>
	public void TeleportIvisibleFinger() {
		Vector3 Position = GetPositionOnRaycastHit();

		// The finger first appears as a trigger so it doesn't knock cards away at the spot where
		// it appears. It turns solid after fingerSolidDelay.
		SetFingerCollider(false);
		Invoke("SetFingerCollider", fingerSolidDelay);

		invisibleFinger.LookAt(Position);
	}


	/// <summary>
	/// Moves the invisible finger.
	/// </summary>
	public void MoveInvisibleFinger() {
		Vector3 Position = GetPositionOnRaycastHit();

		testMesh.LookAt(Position);
	}


	/// <summary>
	/// Turns off the invisible finger and kills coroutine that can activate collider.
	/// </summary>
	public void TurnOffInvisibleFinger() {
		// Cancelling the pending call stops a release within 0.1 s of the press from turning the
		// finger solid afterwards.
		CancelInvoke("SetFingerCollider");
		SetFingerCollider(false);
	}


	void FixedUpdate()
	{
		//rotate rb to testMesh rotation
		fingerRB.MoveRotation(testMesh.rotation);
	}


	/// <summary>
	/// Sets the finger to true (using trigger to hit some from above).
	/// </summary>
	public void SetFingerCollider() {
		SetFingerCollider(true);
	}


	/// <summary>
	/// Sets the finger collider to specific set.
	/// </summary>
	/// <param name="b">True to hit from above.</param>
	public void SetFingerCollider(bool b) {
		// Solid means not a trigger, so true turns collisions on.
		invisibleFinger.GetComponent<CapsuleCollider>().isTrigger = !b;
	}


	/// <summary>
	/// Test explosion on model with two extra explosion effects for testing.
	/// </summary>
	private void TestTwoExpModel() {
		//Do something when mouse is pressd
		if(MouseAndTouchInput.Down) {
			//Get position on touchscreen and save in memory
			mouseStartPosition = GetPositionOnRaycastHit();

			//sound
			if(tapSound) MessageSystem.Broadcast("PlaySound", tapSound, 1f, 1f);
		}


		//if released explode where tapped
		if(MouseAndTouchInput.Up) {
			Ray hitPointRay = Camera.main.ScreenPointToRay(GetCorrectCursorPosition());
			RaycastHit hit;

			//if player releases on a collider
			if(Physics.Raycast(hitPointRay, out hit, 1000f, maskForRaycast)) {

				//save coordinates
				mouseEndPosition = hit.point;


				//calculate length of drag
				float dist = Vector3.Distance(mouseStartPosition, mouseEndPosition);

				//values for short "pokes"
				if(dist < 1) {
					// A drag shorter than 1 unit counts as a poke and uses a fixed blast.
					power = 3000;
					radius = 4;
				}
				else {
					//calculate strenght and start Position
					power = Mathf.Clamp(300*dist, 0, 4000);
					radius = dist*1.5f;
				}

				//starting point
				Vector3 explosionPos = mouseStartPosition;


				//loop through all objects in radius and explode
				Collider[] intersectObjects = Physics.OverlapSphere(explosionPos, radius);

				if (intersectObjects.Length > 0) {
				}


				foreach (Collider intersectObject in intersectObjects) {
					Rigidbody rb = intersectObject.GetComponent<Rigidbody>();
					if (rb != null) {
						rb.AddExplosionForce(power, explosionPos, radius, upwardsModifier);
					}
				}
			}
		}
	}


	/// <summary>
	/// Explodes the on plane.
	/// </summary>
	/// <param name="fingerPosition">Hit positions.</param>
	public void ExplodeOnPlane (Vector2 fingerPosition){
		Ray hitPointRay = Camera.main.ScreenPointToRay(fingerPosition);
		RaycastHit hit;

		//if player touches on a collider
		if(Physics.Raycast(hitPointRay, out hit, 1000f, maskForRaycast)) {

			//save coordinates
			Vector3 explosionPos = hit.point;


			//loop through all objects in radius and explode
			Collider[] intersectObjects = Physics.OverlapSphere(explosionPos, radius);

			if (intersectObjects.Length > 0) {
			}


			foreach (Collider intersectObject in intersectObjects) {
				Rigidbody rb = intersectObject.GetComponent<Rigidbody>();
				if (rb != null) {
					rb.AddExplosionForce(power, explosionPos, radius, upwardsModifier);
				}
			}


			//apply settingDrag to all falling cards, effect and turn off effect after inital explosion is handled
			cardHouseBehaviour.ResetCardDrag();
			houseExplosion.transform.position = explosionPos;
			houseExplosion.gameObject.SetActive(true);
		}
	}


	//returns a position on the plane if hit
	private Vector3 GetPositionOnRaycastHit() {
		Vector3 position = GetCorrectCursorPosition();
		Ray hitPointRay = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;

		//if player touches on a collider
		if(Physics.Raycast(hitPointRay, out hit, 1000f, maskForRaycast)) {
			return hit.point;
		}



		// A miss returns the world origin, so the finger then aims at the origin.
		return Vector3.zero;
	}
	

	/// <summary>
	/// dependsof if using virual cursor
	/// </summary>
	/// <returns>The correct cursor position.</returns>
	private Vector3 GetCorrectCursorPosition () {
		// The remote's on-screen cursor takes priority over touch or mouse while it is shown.
		return (virtualCursor.activeSelf ? virtualCursor.GetComponent<VirtualCursor>().CursorPosition : MouseAndTouchInput.Position);
	}


}
