/*
 * Moves a lever by raycasting the pointer against the handle's collider. Each frame the ball's y
 * eases toward the hit point while the handle is pressed, and toward the top otherwise. Releasing,
 * or dragging off the handle, starts an automatic animation down to the bottom. MoveHandle clamps
 * y and scales the handle sprite by normalized height. Below 20% of the range it broadcasts
 * "StartMachine" and a sound and blocks movement until "UnlockHandle".
 */
using UnityEngine;

public class SwipeHandle2 : MonoBehaviour {

	public Camera 			raycasCam;
	private RaycastHit 		hit;
	private float			ballYamount;
	private float 			highestBallPos;
	private float			lowestBallPos;
	private float			handleMaxMovement;
	public Transform		ballSprite;
	public Transform		handleSprite;
	private float 			scaleAmount;
	private bool			animatingHand;
	private bool			manuallyMoving;
	private bool			canMoveHandle = true;
	public bool				onSpot;
	public float			handleMaxSpeed = 8.0f;
	public float 			animationSpeed = 6.0f;
	public AudioClip 		triggerSound;
	public LayerMask handleLayer;

	void Awake(){
		MessageSystem.AddListener("UnlockHandle", UnlockHandle);
		MessageSystem.AddListener("LockHandle", LockHandle);
		MessageSystem.AddListener("ReactToInput", ReactToInput);
	}

	// Use this for initialization
	void Start () {
		// The top and bottom of the travel range are read once from where the sprites start.
		highestBallPos = ballSprite.position.y;
		lowestBallPos  = handleSprite.position.y;
		handleMaxMovement = highestBallPos - lowestBallPos;
	}
	
	// Update is called once per frame
	void Update () {
		float newY = 0.0f;
		float touchBallY = getBallY();

		if(MouseAndTouchInput.Up && !animatingHand && manuallyMoving){
			ReactToInput ();
		}
		// Sliding off the handle while dragging also triggers the automatic pull.
		if(!onSpot && manuallyMoving){

			ReactToInput();
		}
		if(animatingHand){
			// The factor is scaled by deltaTime, so easing speed depends less on frame rate.
			newY = Mathf.Lerp (ballSprite.position.y, lowestBallPos, animationSpeed * Time.deltaTime);
		}
		else{
			newY = Mathf.Lerp (ballSprite.position.y, touchBallY, handleMaxSpeed * Time.deltaTime);
		}
		MoveHandle (newY);
	}

	float getBallY (){
		// Defaults to the top position; returns the hit point only for a press on this object's
		// collider in handleLayer within 100 units.
		float returnValue = highestBallPos;
		if(canMoveHandle && MouseAndTouchInput.Pressed){

			Vector3 pressPosition = MouseAndTouchInput.Position;

			Ray localRay = raycasCam.ScreenPointToRay(pressPosition);
			onSpot = Physics.Raycast(localRay, out hit, 100.0f, handleLayer);
			if(onSpot && hit.transform.Equals(transform)){
				returnValue = hit.point.y;
				manuallyMoving = true;
			}
		}
		return returnValue;
	}
	public void MoveHandle (float yPos){
		float newYPos = Mathf.Clamp(yPos, lowestBallPos, highestBallPos);
		ballSprite.transform.position = new Vector3(ballSprite.transform.position.x, newYPos, ballSprite.transform.position.z);
		
		Vector3 handleScale = handleSprite.localScale;
		scaleAmount 		= Mathf.InverseLerp(lowestBallPos, highestBallPos, newYPos);
		// With a range of 0 to 2, y = 0.3 gives 0.15, which fires the machine.
		if(scaleAmount < 0.2f){
			BottomReached ();
		}
		handleScale.y 		= Mathf.Lerp(0,1, scaleAmount);
		handleSprite.localScale = handleScale;
	}

	void BottomReached (){
		manuallyMoving = false;
		canMoveHandle  = false;
		animatingHand = false;
		MessageSystem.Broadcast("StartMachine");
		MessageSystem.Broadcast <AudioClip, float, float> ("PlaySound", triggerSound, 1.0f, 1.0f);
	}
	public void LockHandle (){
		canMoveHandle = false;
	}
	public void UnlockHandle (){
		canMoveHandle = true;
	}
	public void ReactToInput (){
		if(canMoveHandle){
			// Starts the automatic pull only while movement is allowed.
			animatingHand = true;
		}
	}
}
