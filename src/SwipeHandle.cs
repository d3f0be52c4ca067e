/*
 * Drives a pull-lever sprite from touch, mouse or a "ReactToInput" broadcast that pulls it
 * automatically. OnMouseDown marks the handle pressed and records the start point. While pressed
 * and unlocked, Update sends each frame to the touch, mouse or key handler. Each handler sets
 * swipeDistance and the step index handlePos, then calls PullLever to stretch and move the
 * sprites. Pulling past dragMaxAmount, or releasing past neededMovement, broadcasts "StartMachine"
 * and locks the handle until an "UnlockHandle" broadcast. Each change of handlePos plays a click
 * whose pitch rises with the pull.
 */
using UnityEngine;

public class SwipeHandle : MonoBehaviour {

	public tk2dSprite			handleSprite;
	public tk2dSprite			handleBallSprite;
	public AudioClip 			triggerSound;
	public tk2dSpriteCollection currCollection;

	private Touch 				touch;
	private bool				couldBeSwipe = false;
	private Vector2 			startPos;
	private Vector2 			currPos;
	private float				neededMovement;
	private bool 				handlePressed = false;
	private Vector2 			ballStartPos ;
	private float				pixelsPerMeter;
	private float 				ballScale;
	private float				swipeDistance;
	/// <summary>
	/// Vertical scale of the handle sprite when fully pulled.
	/// </summary>
	private float 				handleStopPos 			= 0.37f;
	/// <summary>
	/// Swipe distance beyond which the lever fires at once, without waiting for release.
	/// </summary>
	private float				dragMaxAmount 			= 155.0f;
	private int 				handlePos 				= 0;
	private int					prevHandlePos			= 0;
	private float 				leverSpeed 				= 4.5f;
	/// <summary>
	/// Swipe distance per handlePos step; a distance of 100 gives step 4.
	/// </summary>
	private float 				dragSpeed 				= 25.0f;
	private bool				handleLocked			= false;
	private Vector2				swipeStartPos 			= Vector2.zero;

	/// <summary>
	/// Below this swipe distance the lever snaps back to rest.
	/// </summary>
	private float				handleDeadZone	   		= 60.0f;
	private bool				keyboardPressed			= false;
	private Vector2				ballNewPos				= Vector2.zero;


	void Awake(){
		MessageSystem.AddListener("UnlockHandle", UnlockHandle);
		MessageSystem.AddListener("LockHandle", LockHandle);
		MessageSystem.AddListener("ReactToInput", ReactToInput);
	}


	// Use this for initialization
	void Start () {
		pixelsPerMeter = currCollection.sizeDef.pixelsPerMeter;
		// Handle sprite height in pixels; a release counts as a pull only beyond this distance.
		neededMovement = handleSprite.CurrentSprite.GetBounds().size.y*pixelsPerMeter;
		ballStartPos   = handleBallSprite.transform.localPosition;
		ballNewPos	   = ballStartPos;
		ballScale = 1.02f;
		currPos		   = transform.localPosition;
		startPos	   = currPos;
	}
	
	// Update is called once per frame
	void Update () {
		// While locked, all input is ignored until UnlockHandle runs.
		if(handleLocked){
			return;
		}
		if(!handlePressed){
			couldBeSwipe = false;
			return;
		}
		if(Input.touchCount > 0){
			ReactToTouch();
		}
		else if(Input.GetMouseButton(0)){
			ReactToMouse();
		}
		else if(keyboardPressed ){
			HandleKeyPressed ();
		}
		else{
			couldBeSwipe = false;
		}
	}

	void PullLever (){
		if(handleLocked){
			return;
		}
		couldBeSwipe = true;
		// Three bands: under 60 resets, over 155 fires, anything between stretches the lever.
		if(swipeDistance < handleDeadZone){
			couldBeSwipe = false;
			handleSprite.transform.localScale = new Vector2(1.0f, 1.0f);
			handleBallSprite.transform.localPosition = ballStartPos;
			ballNewPos					  = ballStartPos;
			handleBallSprite.transform.localScale = new Vector2(1.02f, 1.02f);
			handlePos 					  = 0;
			prevHandlePos				  = 0;
			currPos						  = startPos;
		}
		else if(swipeDistance > dragMaxAmount){
			handleSprite.transform.localScale = new Vector2(1.0f, handleStopPos);
			// Fires only if key or pointer is still holding the handle; the handle locks in either
			// case.
			if(keyboardPressed || handlePressed){
				keyboardPressed = false;
				MessageSystem.Broadcast("StartMachine");
				ReleaseLever();
			}
			handlePressed				  = false;
			LockHandle ();
		}
		else{
			// At distance 100 with unit parent scale, the handle's y scale is 1/(130/60) ≈ 0.46.
			// The ball drops by 50/pixelsPerMeter and grows to 1.02 + 0.54/4 ≈ 1.15. The whole
			// lever moves down by 40/(pixelsPerMeter*7).
			handleSprite.transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y/((swipeDistance*1.3f)/handleDeadZone));
			//Start at lever-ball pos and minus how much the player has "spinned" the lever
			ballNewPos.y				  = ballStartPos.y - Mathf.Abs((swipeDistance) - 50.0f) / pixelsPerMeter;
			handleBallSprite.transform.localPosition = ballNewPos;
			ballScale					  = 1.02f + ((1.0f - handleSprite.transform.localScale.y))/4.0f;
			handleBallSprite.transform.localScale = new Vector2(ballScale, ballScale);
			if(handlePos != prevHandlePos){
				PlaySound ();
				prevHandlePos = handlePos;
			}

			currPos.y = startPos.y - Mathf.Abs(swipeDistance - handleDeadZone)/(pixelsPerMeter*7.0f);
		}
		transform.localPosition = currPos;
	}
	void ReleaseLever(){
		couldBeSwipe = false;
		handleSprite.transform.localScale 	  = new Vector2(1.0f, 1.0f);
		handleBallSprite.transform.localPosition = ballStartPos;
		ballNewPos					  = ballStartPos;
		handleBallSprite.transform.localScale = new Vector2(1.02f, 1.02f);
		handlePressed 				  = false;
		handlePos 					  = 0;
		prevHandlePos				  = 0;
		swipeDistance				  = 0;
		currPos						  = startPos;
		transform.localPosition  = startPos;
	}
	
	void ReactToTouch (){
		if(!keyboardPressed && !handleLocked){
			touch 	 = Input.touches[0];
			// Only downward movement from the start point counts; moving upward gives 0. The start
			// point is reset on Began after this distance is computed.
			swipeDistance = Mathf.Abs(Mathf.Max(0,swipeStartPos.y - touch.position.y));
			handlePos	  = (int)((float)swipeDistance/(float)dragSpeed);
			switch (touch.phase){
				//Pull down
			case TouchPhase.Began:
				couldBeSwipe = true;
				swipeStartPos   = touch.position;
				break;
			case TouchPhase.Moved:
				PullLever ();
				break;
				//Release lever
			case TouchPhase.Ended:
				// Lifting the finger fires only if the pull went further than neededMovement.
				if(swipeDistance > neededMovement && couldBeSwipe){
					MessageSystem.Broadcast ("StartMachine");
					handleLocked = true;
				}
				handleSprite.transform.localScale = new Vector2(1.0f, 1.0f);
				handleBallSprite.transform.localPosition = ballStartPos;
				ballNewPos					  = ballStartPos;
				handleBallSprite.transform.localScale = new Vector2(1.0f, 1.0f);
				handlePressed	 = false;
				handlePos		 = 0;
				prevHandlePos	 = 0;
				break;
			}
		}
	}
	void ReactToMouse (){
		if(!keyboardPressed && !handleLocked){
			// Scaled by 0.7, so the mouse needs a longer drag than touch for the same pull.
			swipeDistance = Mathf.Abs(Mathf.Max(0, swipeStartPos.y - Input.mousePosition.y))*0.7f;
			handlePos	  = (int)((float)swipeDistance/(float)dragSpeed);
			couldBeSwipe = true;
			PullLever ();
		}
	}
	void ReactToInput(){
		if(!handlePressed){
			keyboardPressed = true;
			handlePressed = true;
			// Ignored while the handle is already held, so repeated broadcasts don't restart a
			// pull.
			swipeDistance = 0.0f;
		}
	}
	void HandleKeyPressed (){
		// Adds 4.5 per frame, so the distance passes 155 on frame 35 (157.5) and fires. handlePos
		// steps every 20 units here.
		swipeDistance += leverSpeed;
		handlePos		 = (int)((float)swipeDistance)/20;
		couldBeSwipe = true;
		PullLever ();
	}

	void PlaySound (){
		if(triggerSound){
			// Pitch is 1 + handlePos/10; step 4 plays at 1.4.
			MessageSystem.Broadcast <AudioClip, float, float> ("PlaySound", triggerSound, 1.0f, 1+(((float)handlePos/10.0f)));
		}
	}

	void OnMouseDown (){
		if(!handleLocked && !keyboardPressed){
			handlePressed = true;
			swipeStartPos   = Input.mousePosition;
		}
	}
	void OnMouseUp (){
		// A mouse release fires on the same rule as a touch release; ReleaseLever then resets the
		// visuals either way.
		if(swipeDistance > neededMovement && couldBeSwipe){
			MessageSystem.Broadcast ("StartMachine");
			handleLocked = true;
		}
		ReleaseLever ();
	}

	void LockHandle (){
		handleLocked = true;
	}
	void UnlockHandle (){
		handleLocked = false;
	}
}
