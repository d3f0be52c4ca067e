using UnityEngine;

/// <summary>
/// Scrolls the camera and uses the first gameobject selector against the given layer if a click returns an result. Result is the nearest object to hit the ray from the camera
/// </summary>
[RequireComponent(typeof(tk2dCamera))]
public class ScrollAndSelectBehaviour : MonoBehaviour {
	#region MEMBERFIELDS
	//used Camera
	private Camera mainCamera;
	//keep track of the camera influencing oinput
	private float inputStartTime;
	//new Camera position
	private Vector3 newCameraPosition = Vector3.zero;
	//start values when screen is pressed
	private Vector3 scrollStartMousePosition;
	private Vector3 scrollStartGameObjectPos;
	//how long does the scroll stay when screen is released. 
	public float maxScrollStartTime = 2.0f;
	//scroll slowdown (can be overriden my slowDownPercent)
	public float slowDownLinearAmount = 3.0f;
	//grabbing displacement value;
	private Vector3 grabbingMovementDelta;
	//mouse scroll parameters
	public float mouseScrollAmount = 0.5f;
	//scroll order on Input with mousebutton up
	public bool inverseScroll = true;
	//max scroll speed on screen
	public float maxScrollSpeed = 10.0f;
	//scroll speed;
	public Vector3 scrollSpeedVector;
	private bool scrolling = false;
	

	//Input flags (public for debuging)
	public enum PointerUsed{Mouse,TouchScreen}
	[Header("Input flags (public for debuging)")]
	public PointerUsed pointerUsed;
	private Vector3 lastKnownCursorPosition;
	public bool mouseOrTouchPressed;
	public bool mouseOrTouchDown;
	public bool mouseOrTouchUp;

	//Scroll settings
	public enum ScrollSlowDown {Linear, UseMultiplyer}
	[Header("Scroll Settings")]
	public ScrollSlowDown slowDownSelection;
	public float slowDownPercentPerSecond = 0;
	public int mouseButtonToBeUsed = 0;
	public bool useMouseScroll = false;
	public LayerMask clickSelectionLayer;

	//Click settings
	[Header("Click Settings")]
	//when is a touch action considered a click
	public float maxClickTime = 0.2f;
	public float maxClickDistance = 1.0f;
	public Camera UICamera;
	public GameObject clickHanderObject;
	//interface instance for click action
	private ITouchClickHandler clickHandler;

	//Camera movement restrictions;
	[Header("Camera Movement Restrictions")]
	public bool useRestrictions = true;
	public bool stickyWalls = true;
	public bool positionLocked = false;
	//topleft restriction
	public Vector3 topLeftRestriction = Vector3.zero;
	//bottomRight restriction
	public Vector3 bottomRightRestriction = Vector3.zero;
	#endregion
	
	private float TimeSinceLastInput{
		get{
			return Time.time - inputStartTime;
		}
	}

	// Use this for initialization
	void Start () {
		//cache camera
		mainCamera = GetComponent<Camera>();
		clickHandler = clickHanderObject.GetComponent(typeof(ITouchClickHandler)) as ITouchClickHandler;
	}

	/// <summary>
	/// Runs in LateUpdate so the camera moves after other scripts have handled this frame's input.
	/// </summary>
	void LateUpdate () {
		//First, reset the new camera position and cursorposition
		newCameraPosition = transform.position;
		lastKnownCursorPosition = MouseAndTouchInput.Position;

		if(useMouseScroll){
			//if mousewheel has been used last frame
			if(Input.mouseScrollDelta.y != 0){
				//stop scrolling
				scrolling = false;
				//change position
				newCameraPosition += new Vector3(0, Input.mouseScrollDelta.y*mouseScrollAmount, 0);
			}
		}
		
		if(MouseAndTouchInput.Down){
			//stop scrolling
			scrolling = false;
			//global camerPos
			scrollStartGameObjectPos = newCameraPosition;
			//global mousePosition
			scrollStartMousePosition = lastKnownCursorPosition;
			//time, when scrolling is initiated
			inputStartTime = Time.time;
		}
		//when mouse or touch release, check if scroll or click
		if(MouseAndTouchInput.Up){
			// A release within maxClickTime and maxClickDistance of the press counts as a click;
			// otherwise inertial scrolling starts with the last drag speed.
			if(TimeSinceLastInput<=maxClickTime && Vector3.Distance(mainCamera.ScreenToWorldPoint(scrollStartMousePosition), mainCamera.ScreenToWorldPoint(lastKnownCursorPosition))<=maxClickDistance){
				//click action
				ClickAction();
			}else{
				scrolling = true;
			}
		}

		//Stop if Camera is Locked
		if(positionLocked){
			// A locked camera still processes clicks, since the click check happens before this
			// return.
			return;
		}
		
		//scrolling grapping. computation delayed because of possible click action involved
		if(MouseAndTouchInput.Pressed ){
			// The delta is measured in world space from the press point, so the camera follows the
			// finger rather than accumulating per-frame moves.
			grabbingMovementDelta = mainCamera.ScreenToWorldPoint(scrollStartMousePosition) - mainCamera.ScreenToWorldPoint(lastKnownCursorPosition);
			// Speed is the jump from the current position to the grabbed position this frame, kept
			// for the inertia once released.
			scrollSpeedVector = ((grabbingMovementDelta + scrollStartGameObjectPos) - newCameraPosition)/Time.deltaTime;
			newCameraPosition = scrollStartGameObjectPos + grabbingMovementDelta;
		}

		//Determine the camera position
		if(scrolling){
			newCameraPosition+= scrollSpeedVector * Time.deltaTime;
			switch(slowDownSelection){
			case ScrollSlowDown.Linear:
				// Linear mode lowers the speed magnitude by slowDownLinearAmount per second; a
				// negative result clamps the vector to zero length.
				float speediness = Vector3.Distance(Vector3.zero, scrollSpeedVector) - slowDownLinearAmount * Time.deltaTime;
				scrollSpeedVector = Vector3.ClampMagnitude(scrollSpeedVector, speediness);
				break;
			case ScrollSlowDown.UseMultiplyer:
				// Multiplier mode scales speed by a fraction per second, e.g. 0.5 at 60 fps keeps
				// about 99.2% each frame.
				scrollSpeedVector *= (1.0f - slowDownPercentPerSecond * Time.deltaTime);
				break;
			}
			//speed clamping
			if(Vector3.SqrMagnitude(scrollSpeedVector)>maxScrollSpeed){
				scrollSpeedVector = Vector3.ClampMagnitude(scrollSpeedVector, maxScrollSpeed);
			}else if(Vector3.SqrMagnitude(scrollSpeedVector)<0.01f){//if minimum speed has been reached, stop scrolling
				scrolling = false;
			}
		}


		if(useRestrictions){
			float adjustedXPos = Mathf.Clamp(newCameraPosition.x, topLeftRestriction.x, bottomRightRestriction.x);
			// Y is clamped with bottomRight as minimum and topLeft as maximum, so topLeft must be
			// above and left of bottomRight.
			float adjustedYPos = Mathf.Clamp(newCameraPosition.y, bottomRightRestriction.y, topLeftRestriction.y);
			transform.position = new Vector3(adjustedXPos, adjustedYPos, transform.position.z);
			if(stickyWalls){
				// Any clamping makes the position differ from the request, which ends inertia at
				// the wall.
				if(!transform.position.Equals(newCameraPosition)){
					//if camera hit the wall, stop scrolling
					scrolling = false;
				}
			}
		}else{
			transform.position = newCameraPosition;
		}
	}

	void ClickAction(){
		//ignore when the UI is hit
		if(UICamera!=null){
			RaycastHit UIhitObject;
			Ray ray = UICamera.ScreenPointToRay(Input.mousePosition);

			if(Physics.Raycast(ray, out UIhitObject, 1000.0f)){
				// A hit on the GUI layer through the UI camera swallows the click so it never
				// reaches world objects.
				if(UIhitObject.transform.gameObject.layer == LayerMask.NameToLayer("GUI")){
					return;
				}
			}
		}

		RaycastHit hitObject;
		Ray raystrike = mainCamera.ScreenPointToRay(Input.mousePosition);
		// Only objects on clickSelectionLayer within 1000 units are passed to the click handler.
		if(Physics.Raycast(raystrike, out hitObject, 1000, clickSelectionLayer)){
			Transform go = hitObject.transform;
			clickHandler.ClickAction(go.gameObject);

		}
	}

	//public method for button to set restrictions
	public void SetRestrictions(bool topLeft){
		// Stores the current camera position as one corner of the allowed area.
		if(topLeft){
			topLeftRestriction = transform.position;
		}else{
			bottomRightRestriction = transform.position;
		}
	}
}
