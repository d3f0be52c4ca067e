using UnityEngine;

/// <summary>
/// The cover must be dragged to its right limit before the button accepts presses; dropping it
/// short slides it back toward the left limit.
/// </summary>
public class DetonateButtonBehaviour : MonoBehaviour
{
	/*
	 * Bouton de detonation des bombes
	 * touch
	 * Cover = le cache à retirer
	 * Button = le bouton à presser
	 */

	public bool inputEnabled = true; 
	public bool forceUnFade;
	public float travelLength = 256.0f;
	
	public event System.Action OnPressed;
	public event System.Action OnRelease;
	
	private tk2dUICamera uiCameraTK2d;//UI cam
	private tk2dSprite coverSprite;//cover du bouton
	private tk2dSpriteAnimator buttonAnimator;//button anim
	
	private bool buttonActivated;
	private bool isDown;
	private bool animPressedPlaying;
	
	private Ray ray;//ray to check touch on collider
	private RaycastHit[] hits; //test touch
	private Vector3 currentFingerPos; //curren touch
	
	private int lastFingerId = -1;//last touched

	private ObjectFader fader;//fader of the button
	private Rect bgRect;//Rect of hit bg button 
	private bool touched;

	private tk2dSpriteAnimator coverSpriteAnimator;
	private tk2dSpriteAnimator buttonSpriteAnimator;

	private tk2dTextMesh hintText;
	private bool tutorialMode;
	
	void Awake()
	{
		MessageSystem.AddListener("PlayerCatched", PlayerCatched);

		uiCameraTK2d = GameObject.Find("HUDCamera").GetComponent<tk2dUICamera>();
		coverSprite = this.transform.FindChild("Cover").gameObject.GetComponent<tk2dSprite>();		
		buttonAnimator = this.transform.FindChild("Button").gameObject.GetComponent<tk2dSpriteAnimator>();
		// Fader
		fader = GetComponent<ObjectFader>();

		//HitBg
		Bounds tempBound = GetComponent<tk2dSprite>().GetBounds();
		tempBound.center = transform.position;
		// Height uses size.x as well, so the background hit area is a square built from the sprite
		// width.
		bgRect = new Rect(tempBound.min.x,tempBound.min.y,tempBound.size.x,tempBound.size.x);

		coverSpriteAnimator = transform.Find("Cover").GetComponent<tk2dSpriteAnimator>();
		buttonSpriteAnimator = transform.Find("Button").GetComponent<tk2dSpriteAnimator>();
		hintText = GetComponentInChildren<tk2dTextMesh>();
	}
	
	void OnEnable()
	{
		if(tutorialMode)
			Invoke ("PlayCoverBlinkingAnimation", 0.2f);
	}

	public void ActivateTutorialMode()
	{
		tutorialMode = true;
		forceUnFade = true;

		// Called here because OnEnable only replays the blinking when the object is re-enabled
		// after tutorial mode is set.
		PlayCoverBlinkingAnimation();

		// Show the highlight effect
		transform.Find("Highlight").gameObject.SetActive(true);

		hintText = GetComponentInChildren<tk2dTextMesh>();
	}
	
	void Start()
	{
		fader.Fade();
	}
	
	// Restart button, wait touch
	private void Restart()
	{
		lastFingerId = -1; //reset touch
		currentFingerPos = this.transform.position; //reset center
	}
	
	void FixedUpdate()
	{
		// Cleared every step and set only by a raycast hit this step, so releasing the finger
		// counts as a release.
		isDown = false;
		if(inputEnabled)
		{
			if(Input.touchCount > 0)
				UpdateTouch();
			else
			{
				if(lastFingerId != -1)
					Restart();
				
				touched = false;
			}
		}
		UpdateCover();
		UpdateButton();
		
		UpdateFade();
	}
	
	private void UpdateTouch()
	{
		for (int i = 0; i < Input.touchCount; i++) 
		{
			//take touch points
			Touch touch = Input.GetTouch(i);
			
			//convert to world
			Vector3 touchToWorldPos = uiCameraTK2d.HostCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
			touchToWorldPos.z = 0;
			
			// The cover rect is rebuilt per touch because the cover moves; only a touch starting
			// on it can begin a drag.
			Bounds tempBound = coverSprite.GetBounds();
			tempBound.center = coverSprite.transform.position;
			Rect checkCoverDrag = new Rect(tempBound.min.x,tempBound.min.y,tempBound.size.x,tempBound.size.y);
			
			//same finger, check if in start zone to start, or check if finger is continue drag then set last position, if finger release set last finger id
			if(checkCoverDrag.Contains(new Vector2(touchToWorldPos.x, touchToWorldPos.y)) && lastFingerId == -1)
			{
				lastFingerId = touch.fingerId;
				currentFingerPos = touchToWorldPos;
			}

			if (lastFingerId == touch.fingerId)
			{
				currentFingerPos = touchToWorldPos;
				
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) 
				{
					Restart();
				}
			}
			
			//if button activated, check touch on it
			if(buttonActivated)
			{
				DoRayCast(touch.position);
				
				//check if this button has been touched
				foreach(RaycastHit hit in hits)
				{
					if(hit.collider == buttonAnimator.GetComponent<Collider>())
					{
						isDown = true;
					}
				}
			}
			
			// With several touches the last one decides whether the button shows as touched.
			if(bgRect.Contains(touchToWorldPos))
			{
				touched = true;
			}
			else
			{
				touched = false;
			}
		}
	}
	
	private void UpdateCover()
	{
		Vector3 position = coverSprite.transform.position;

		// The cover travels 0.4 of its sprite x scale, times the parent x scale, each side of the
		// centre; travelLength is not used.
		float coverMinXActivate = transform.position.x - coverSprite.scale.x / 2.5f * transform.localScale.x;
		float coverMaxXActivate = transform.position.x + coverSprite.scale.x / 2.5f * transform.localScale.x;
		float restPosCoverX = transform.position.x;//mid position
		
		// Mouvement selon le touch
		if(Input.touchCount > 0 && lastFingerId != -1)
		{
			//follow the drag
			position.x = currentFingerPos.x;
		}
		//sinon comportement permanent
		else if(position.x > coverMinXActivate && position.x <= restPosCoverX)
		{
			//deplacement vers la gauche jusqu'a position min
			position.x -= Time.deltaTime * 0.5f;
		}
		else if(position.x > restPosCoverX && position.x < coverMaxXActivate)
		{
			//deplacement vers la droite
			position.x += Time.deltaTime * 0.5f;
		}
		
		//limiter le cover selon le seuil
		if(position.x <= coverMinXActivate)
			position.x = coverMinXActivate;
		else if(position.x >= coverMaxXActivate)
		{
			// launch coverActive animation
			position.x = coverMaxXActivate;
			// The animation plays only on the change into the activated state, not each step at
			// the limit.
			if(!buttonActivated)
				PlayCoverActiveAnimation();
			
			buttonActivated = true;
		}
		
		// Any position short of the right limit deactivates the button, even mid-drag.
		if(position.x < coverMaxXActivate)
		{
			if(buttonActivated)
				PlayCoverInactiveAnimation();
			
			buttonActivated = false;
		}
		
		//deplacer la cover
		coverSprite.transform.position = position;
	}

	private void UpdateButton()
	{
		//bouton presser ?
		if(buttonActivated)
		{
			//joueur appuis actuellement
			if(isDown)
			{
				//lance l'animations SI PAS DEJA FAIT expres sinon ca bug
				if(!animPressedPlaying)
				{
					animPressedPlaying = true;
					buttonAnimator.Play("Pressed");					
					if(OnPressed != null)
					{
						OnPressed();
					}
				}
			}
			else // joueur n'appuis plus
			{
				//si le bouton joue l'anim activate expres
				if(animPressedPlaying)
				{
					buttonAnimator.Play("Active");
					animPressedPlaying = false;
					
					if(OnRelease != null)
					{
						OnRelease();
					}
				}
			}
		}
		else
		{
			// Played every step while the cover is closed.
			buttonAnimator.Play("Inactive");
		}
	}
	
	private void DoRayCast(Vector2 touchPosition)
	{
		ray = uiCameraTK2d.HostCamera.ScreenPointToRay(new Vector3(touchPosition.x, touchPosition.y, 0));
		hits = Physics.RaycastAll(ray, uiCameraTK2d.HostCamera.farClipPlane, uiCameraTK2d.FilteredMask);
	}

	private void UpdateFade()
	{
		if(forceUnFade)
			fader.UnFade();
		else if(touched)
		{
			fader.UnFade();
		}
		else if(!buttonActivated)
		{
			// Once the fader has stopped, the cover is set to its inactive look.
			if(fader.isNotActive)
			{
				// fade process has been freeze ==> go inactive
				PlayCoverInactiveAnimation();
			}
			
			fader.Fade();
		}
		else
		{
			fader.UnFade();
		}
	}
	
	private void PlayerCatched()
	{
		// Keeps the button fully visible from then on.
		forceUnFade = true;
		if(buttonActivated)
		{
			buttonSpriteAnimator.Play("Active");
			coverSpriteAnimator.Play("Active");
		}
		else
		{
			buttonSpriteAnimator.Play("Inactive");
			coverSpriteAnimator.Play("Blinking");
		}
	}
	
	private void PlayCoverBlinkingAnimation()
	{
		buttonSpriteAnimator.Play("Inactive");
		coverSpriteAnimator.Play("Blinking");
	}

	private void PlayCoverInactiveAnimation()
	{
		buttonSpriteAnimator.Play("Inactive");
		// With forced visibility the closed cover blinks instead of looking inactive.
		if(forceUnFade)
			coverSpriteAnimator.Play("Blinking");
		else
			coverSpriteAnimator.Play("Inactive");


		if(tutorialMode)
		{
			hintText.text = "SWIPE";
		}
            
	}

	private void PlayCoverActiveAnimation()
	{
		buttonSpriteAnimator.Play("Active");

		if(tutorialMode)
		{
			hintText.text = "PRESS";
		}

		coverSpriteAnimator.Play("Active");
	}
}
