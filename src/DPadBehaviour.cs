using UnityEngine;

/// <summary>
/// Tracks one finger that started inside the touch zone and turns its offset from the pad centre
/// into a digital axis, firing press and release events when each direction changes state.
/// </summary>
public class DPadBehaviour : MonoBehaviour
{
	/*
	 *  Gestion des touches du dpad
	 */
	public bool inputEnabled = true; //gestion simple d'affichage/inputEnabled
	public float touchZoneRadiusCoeff = 1f;//modification de la taille du zone d'input
	public float deadZoneRadiusCoeff = 0.2f;//modification de la taille du zone neutre
	/// <summary>
	/// At 0 each direction covers 90 degrees with no shared diagonal; at 1 each covers 180 degrees,
	/// so every angle sets both an x and a y direction.
	/// </summary>
	public float directionOverLapCoeff = 0.5f;//gestion du chevauchement des diagonales des deux directions en cour, 0=>45%/45%,1=>0%100%

	public event System.Action OnDPadUpReleased;
	public event System.Action OnDPadDownReleased;
	public event System.Action OnDPadLeftReleased;
	public event System.Action OnDPadRightReleased;
	public event System.Action OnDPadUpPressed;
	public event System.Action OnDPadDownPressed;
	public event System.Action OnDPadLeftPressed;
	public event System.Action OnDPadRightPressed;

	private tk2dUICamera uiCameraTK2d; //la caméra GUI
	private float touchZoneRadius; //rayon dynamique d'input d'une zone des directions
	private float deadZoneRadius; //rayon dynamique de la zone neutre
	private Vector2 axis = Vector2.zero; //Axe du dpad
	private Vector3 currentFingerPos; //position du touch
	
	private int lastFingerId = -1; //id du touch
	private bool upIsPressed; //direction en cours
	private bool downIsPressed;//direction en cours
	private bool leftIsPressed;//direction en cours
	private bool rightIsPressed;//direction en cours
	
	private GameObject spriteUp; //sprite de la direction
	private GameObject spriteDown;//sprite de la direction
	private GameObject spriteLeft;//sprite de la direction
	private GameObject spriteRight;//sprite de la direction
	
	private tk2dSpriteAnimator spriteUpAnimator;//animation de la direction
	private tk2dSpriteAnimator spriteDownAnimator;//animation de la direction
	private tk2dSpriteAnimator spriteLeftAnimator;//animation de la direction
	private tk2dSpriteAnimator spriteRightAnimator;//animation de la direction
	
	/// <summary>
	/// Axis of the D-PAD
	/// </summary>
	/// <value>The axis.</value>
	public Vector2 Axis{
		get{
			return axis;
		}
	}
	
	/// <summary>
	/// Refresh dynamic size of the touch zone and
	/// must be reacall when the scale of the DPAD is modified
	/// </summary>
	public void ResfreshTouchZone() 
	{
		//use scale of a sprite
		tk2dSprite sprite = spriteUp.GetComponent<tk2dSprite> ();

		//set radius sizes dynamicly with touch and dead zone coefficients
		touchZoneRadius = touchZoneRadiusCoeff * this.transform.localScale.x * sprite.scale.x / 2.0f;
		// Both radii scale with the pad's x scale and the up sprite's x scale, so a non-uniform y
		// scale is ignored; with coeff 1, scale 1 and sprite scale 128 the touch radius is 64.
		deadZoneRadius = deadZoneRadiusCoeff * this.transform.localScale.x * sprite.scale.x / 2.0f;
	}
	
	// Use this for initialization
	public void Awake() 
	{
		//Search tk2D camera
		uiCameraTK2d = GameObject.Find("HUDCamera").GetComponent<tk2dUICamera>();
		
		//Search sprites of directions
		spriteUp = this.transform.FindChild("SpriteUp").gameObject;
		spriteDown = this.transform.FindChild("SpriteDown").gameObject;
		spriteLeft = this.transform.FindChild("SpriteLeft").gameObject;
		spriteRight = this.transform.FindChild("SpriteRight").gameObject;
		
		spriteUpAnimator = spriteUp.GetComponent<tk2dSpriteAnimator>();
		spriteDownAnimator = spriteDown.GetComponent<tk2dSpriteAnimator>();
		spriteLeftAnimator = spriteLeft.GetComponent<tk2dSpriteAnimator>();
		spriteRightAnimator = spriteRight.GetComponent<tk2dSpriteAnimator>();
		
		//init sizes
		ResfreshTouchZone();
	}
	
	/// <summary>
	/// Restart reset all datas of manipulation of the dpad
	/// </summary>
	public void Restart()
	{
		lastFingerId = -1; //reset touch
		currentFingerPos = this.transform.position; //reset center
		axis = Vector2.zero;//reset axis
	}

	public void FixedUpdate() 
	{
		// When input is disabled the axis is zeroed each step, so UpdateAnimations still fires
		// release events for any held direction.
		if(inputEnabled)
		{
			if(Input.touchCount == 0)
			{
				Restart();
			}
			else
			{
				UpdateTouch();
				UpdateAxis();
			}
		}
		else
		{
			Restart();
		}
		
		// Runs even with input disabled so pressed sprites and listeners see the release.
		UpdateAnimations();
	}
	

	private void UpdateTouch()
	{
		Vector3 difference = Vector3.zero;
		bool checkDown = false;
		for (int i = 0; i < Input.touchCount; i++) 
		{
			//take touch points
			Touch touch = Input.GetTouch (i);
			
			//convert to world
			Vector3 touchToWorldPos = uiCameraTK2d.HostCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
			touchToWorldPos.z = 0;

			// Only x and y are compared; z is flattened so camera depth cannot push a touch out of
			// the zone.
			difference = new Vector3(touchToWorldPos.x - this.transform.position.x,touchToWorldPos.y - this.transform.position.y,0);
			//same finger, check if in start zone to start, or check if finger is continue drag then set last position, if finger release set last finger id
			if(difference.magnitude <= touchZoneRadius && lastFingerId == -1)
			{
				lastFingerId = touch.fingerId;
				currentFingerPos = touchToWorldPos;
			}
			
			if (lastFingerId == touch.fingerId)
			{
				currentFingerPos = touchToWorldPos;
				
				// If the tracked finger is absent from this frame's touches, checkDown stays false
				// and the pad resets below.
				checkDown = true;
				
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) 
				{
					// Restart sets lastFingerId back to -1, so a later touch in the same loop may
					// be adopted in this step.
					Restart();
				}
			}
		}
		
		if(!checkDown)
		{
			Restart();
		}
	}


	/// <summary>
	/// Only called while touches exist; the dead zone keeps small jitter near the centre from
	/// pressing anything.
	/// </summary>
	private void UpdateAxis()
	{
		//set a difference between last touch and dpad center
		Vector3 difference = new Vector3(currentFingerPos.x - this.transform.position.x,currentFingerPos.y - this.transform.position.y,0);

		if(difference.magnitude > deadZoneRadius)
		{
			//calcul d'angle
			float angle = Mathf.Atan(difference.y/ difference.x) * Mathf.Rad2Deg;
			// Atan only returns -90..90, so left-side points get 180 added and the result is
			// folded into 0..360; with the default coeff 0.5, 30 degrees sets right and up.
			if(difference.x < 0)
				angle+= 180;
			if(angle < 0)
				angle += 360;
			
			//gestion directionnel selon l'angle
			axis = Vector2.zero;
			//x
			if(angle < 45 + 45 * directionOverLapCoeff || angle > 315 - 45 * directionOverLapCoeff)
				axis.x = 1;
			//y
			if(angle < 135 + 45 * directionOverLapCoeff && angle > 45 - 45 * directionOverLapCoeff)
				axis.y = 1;
			//x
			if(angle < 225 + 45 * directionOverLapCoeff && angle > 135 - 45 * directionOverLapCoeff)
				axis.x = -1;
			//y
			if(angle < 315 + 45 * directionOverLapCoeff && angle > 225 - 45 * directionOverLapCoeff)
				axis.y = -1;
		}
		else // in dead zone
		{
			axis = Vector2.zero;
		}
	}

	/// <summary>
	/// Each direction is edge-triggered: events fire once on change, and a hidden sprite neither
	/// plays nor fires until shown again.
	/// </summary>
	private void UpdateAnimations()
	{
		if(spriteRight.activeSelf)
		{
			if(axis.x > 0) //pressed
			{
				if(!rightIsPressed)
				{
					rightIsPressed = true;
					spriteRightAnimator.Play("DPadRightPressed");
					// Events are invoked without a null check, so every Pressed and Released event
					// needs a subscriber before the first press.
					OnDPadRightPressed();
				}
			}
			else //release
			{
				if(rightIsPressed)
				{
					rightIsPressed = false;
					spriteRightAnimator.Play("DPadRight");
					OnDPadRightReleased();
				}
			}
		}
		if(spriteLeft.activeSelf)
		{
			if(axis.x < 0) //pressed
			{
				if(!leftIsPressed)
				{
					leftIsPressed = true;
					spriteLeftAnimator.Play("DPadLeftPressed");
					OnDPadLeftPressed();
				}
			}
			else //release
			{
				if(leftIsPressed)
				{
					leftIsPressed = false;
					spriteLeftAnimator.Play("DPadLeft");
					OnDPadLeftReleased();
				}
			}
		}
		if(spriteUp.activeSelf)
		{
			if(axis.y > 0)//pressed
			{
				if(!upIsPressed)
				{
					upIsPressed = true;
					spriteUpAnimator.Play("DPadUpPressed");
					OnDPadUpPressed();
				}
			}
			else //release
			{
				if(upIsPressed)
				{
					upIsPressed = false;
					spriteUpAnimator.Play("DPadUp");
					OnDPadUpReleased();
				}
			}
		}
		if(spriteDown.activeSelf)
		{
			if(axis.y < 0)
			{
				if(!downIsPressed)
				{
					downIsPressed = true;
					spriteDownAnimator.Play("DPadDownPressed");
					OnDPadDownPressed();
				}
			}
			else
			{
				if(downIsPressed)
				{
					downIsPressed = false;
					spriteDownAnimator.Play("DPadDown");
					OnDPadDownReleased();
				}
			}
		}
	}

	public void SetActiveSpriteUp(bool isActive)
	{
		spriteUp.SetActive(isActive);
	}
	
	public void SetActiveSpriteDown(bool isActive)
	{
		spriteDown.SetActive(isActive);
	}
	
	public void SetActiveSpriteRight(bool isActive)
	{
		spriteRight.SetActive(isActive);
	}
	
	public void SetActiveSpriteLeft(bool isActive)
	{
		spriteLeft.SetActive(isActive);
	}
}
