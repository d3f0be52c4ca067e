/*
 * Shows one panel of a horizontal carousel at the origin and slides the other panels into place
 * when the selection changes. Input from HandleControls, from the nav balls built in Awake, or
 * from MoveLeft and MoveRight updates choiceIndex. StartMove then records the slide, and Update
 * calls Move each frame until the slide ends and currentIndex catches up. Panels left of the
 * current one wait at leftPocket and those to its right wait at rightPocket, one screen width plus
 * padding away. MakeChoice reports the selected index through choiceEvent, and PresetChoise snaps
 * to an index without animating.
 */
using UnityEngine;

public class ChoiceMachine : MonoBehaviour, IInputReceiver 
{
	public tk2dCamera cam;
	public Transform[] choices;
	public System.Action<int> choiceEvent;
	public System.Action<int> OnChangedChoice;
	
	public Transform navigation;
	public GameObject navPrefab;
	
	public float moveSpeed = 1.0f;
	public float padding = 1.0f;
	public float navPadding = 1.0f;
	public AudioClip ButtonPressSound;
	public AudioClip NavigateToSound;
	
	/// <summary>
	/// Holds one nav ball per panel, at the same index as choices; the ball of the selected panel
	/// shows the full sprite.
	/// </summary>
	private GameObject[] navObjects;
	
	/// <summary>
	/// choiceIndex is the requested panel and currentIndex is the panel the carousel last settled
	/// on; they differ only between a selection change and the end of its slide.
	/// </summary>
	private int choiceIndex = 0;
	private int currentIndex = 0;
	
	public int ChoiceIndex 
	{
		get { return choiceIndex; }
	}
	
	private Vector2 rightPocket;
	private Vector2 leftPocket;
	
	private bool isMoving = false;
	private float t;
	
	
	public bool IsMoving
	{
		get { return isMoving; }
	}
	
	private Vector2 beginPos;
	private Vector2 endPos;
	private Vector2 centralPos;
	
	private int debugIndex = 0;
	
	public bool useDarkBackground;
	public GameObject darkBackgroundObject;
	
	private GameManager gameManager;
	
	void Awake ()
	{
		// Each pocket sits one full screen width plus padding off its side, so a waiting panel is
		// out of view; this needs cam to be assigned before Awake runs.
		rightPocket = new Vector2(cam.ScreenExtents.width + padding, 0);
		leftPocket = new Vector2(-cam.ScreenExtents.width - padding, 0);
		
		//Initilize Nav Buttons;
		navObjects = new GameObject[choices.Length];
		for(int i=0 ; i < navObjects.Length ; i++)
		{
			navObjects[i] = Instantiate(navPrefab) as GameObject;
			navObjects[i].name = "NavChoice" + i;
			navObjects[i].transform.parent = navigation;
			// Balls are spaced navPadding apart and centred using integer division: with 4 choices
			// the offsets are -2, -1, 0 and 1 times navPadding, and with 3 choices they are -1, 0
			// and 1.
			navObjects[i].transform.localPosition = new Vector3(navPadding * (i - (navObjects.Length / 2)), 0, -0.5f);
			// Each ball reports its release to NavigationBallPressed, which finds the index by
			// matching the ball's game object.
			navObjects[i].GetComponent<tk2dUIItem>().OnUpUIItem += NavigationBallPressed;
		}
		
		// Throws if the scene has no object named GameManager.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	void OnEnable()
	{
		if(darkBackgroundObject != null)
		{
			if(useDarkBackground)
			{
				darkBackgroundObject.SetActive(true);
			}
			else
			{
				darkBackgroundObject.SetActive(false);
			}
		}
	}
	
	void Start ()
	{	
		
	}
	
	void Update ()
	{
		if(isMoving)
		{
			Move();
		}
	}
	
	public void HandleControls( ControlState controlState )
	{
	    if ( controlState.controllerType != ControlType.NONE )
	    {
			// The sign of the horizontal axis picks the direction. While a slide runs, both moves
			// are ignored, so a held axis only steps again once the slide ends. A select can
			// happen in the same call as a move.
			if(controlState.axis.x > 0)
			{
				MoveRight();
			}
			else if(controlState.axis.x < 0)
			{
				MoveLeft();
			}
			if(controlState.menuSelect)
			{
				MakeChoice();
			}
		}
	}
	
	public void SetControlFocus( System.Action changeMethod )
	{
	    return;
	}
	
	public void MoveRight()
	{
		if(!isMoving)
		{
			choiceIndex ++;
			// Wraps past the last panel: with 3 choices, index 2 goes to 0, and the slide then
			// runs left across every panel.
			if(choiceIndex > choices.Length - 1)
			{
				choiceIndex -= choices.Length;
			}
			
			if(OnChangedChoice != null)
			{
				OnChangedChoice(choiceIndex);
			}
				
			StartMove();
		}
	}
	
	public void MoveLeft()
	{
		if(!isMoving)
		{
			choiceIndex --;
			if(choiceIndex < 0 )
			{
				choiceIndex += choices.Length;
			}
			if(OnChangedChoice != null)
			{
				OnChangedChoice(choiceIndex);
			}
				
			StartMove();
		}
	}
	
	void StartMove()
	{
		// The navigate sound plays on every call, even when the index did not change and nothing
		// moves.
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", NavigateToSound, 1, 1);
		
		if(!isMoving && choiceIndex != currentIndex)
		{
			// endPos is how far the whole strip must shift for the new panel to land at the
			// origin: going from 0 to 2 it is rightPocket * -2, which is two widths to the left.
			if(choiceIndex > currentIndex)//Move Right
			{
				beginPos = Vector2.zero;
				endPos = rightPocket * (currentIndex - choiceIndex);
			}
			if(choiceIndex < currentIndex)//Move Left
			{
				beginPos = Vector2.zero;
				// Moving left, the negative x of leftPocket times a negative count gives a shift
				// to the right.
				endPos = leftPocket * (choiceIndex - currentIndex);
			}
			centralPos = choices[currentIndex].position;
			t = 0;
			isMoving = true;
		}
	}
	
	void Move()
	{
		// At a moveSpeed of 1 a slide lasts about one second; SmoothStep clamps t and eases the
		// start and the end.
		t += moveSpeed * Time.deltaTime;
		centralPos = Vector2.Lerp(beginPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
		
		
		for(int i=0; i < choices.Length; i++)
		{
			// Only panels between the old and the new index travel. Each one is offset from the
			// moving strip by its distance from currentIndex, so panel choiceIndex reaches the
			// origin exactly when t hits 1.
			if(choiceIndex > currentIndex && i <= choiceIndex && i >= currentIndex)
			{
				choices[i].localPosition = centralPos + (rightPocket * (i - currentIndex));
			}
			if(choiceIndex < currentIndex && i >= choiceIndex && i <= currentIndex)
			{
				choices[i].localPosition = centralPos + (leftPocket * (currentIndex - i));
			}
		}
		
		// When the slide finishes, the selection becomes current, the nav balls are refreshed, and
		// every other panel snaps back to its pocket, so skipped panels end up on the correct
		// side.
		if(t >= 1)
		{
			isMoving = false;
			currentIndex = choiceIndex;
			//reset positions
			for(int i=0; i < choices.Length; i++)
			{
				if(i == choiceIndex)
				{
					navObjects[i].GetComponent<tk2dSprite>().SetSprite("NavBallFull");
				}
				else
				{
					navObjects[i].GetComponent<tk2dSprite>().SetSprite("NavBallEmpty");
				}
				
				if(i < currentIndex)
				{
					choices[i].localPosition = leftPocket;
				}
				if(i > currentIndex)
				{
					choices[i].localPosition = rightPocket;
				}
			}
		}
	}
	
	/// <summary>
	/// Places all panels and nav balls for index at once and cancels any running slide. It uses
	/// navObjects, so it must run after Awake, and index must be within choices.
	/// </summary>
	public void PresetChoise(int index)
	{
		isMoving = false;
		currentIndex = index;
		choiceIndex = index;
		for(int i=0; i < choices.Length; i++)
		{
			if(i < choiceIndex)
			{
				choices[i].localPosition = leftPocket;
				navObjects[i].GetComponent<tk2dSprite>().SetSprite("NavBallEmpty");
			}
			if(i == choiceIndex)
			{
				choices[i].localPosition = Vector2.zero;
				navObjects[i].GetComponent<tk2dSprite>().SetSprite("NavBallFull");
			}
			if(i > choiceIndex)
			{
				choices[i].localPosition = rightPocket;
				navObjects[i].GetComponent<tk2dSprite>().SetSprite("NavBallEmpty");
			}
		}
	}
	
	void NavigationBallPressed(tk2dUIItem uiItem)
	{
		if(!isMoving)
		{
			for(int i=0; i < navObjects.Length; i++)
			{
				if(uiItem.gameObject == navObjects[i])
				{
					// If the pressed item matches no ball, the index stays as it is and StartMove
					// only plays the sound.
					choiceIndex = i;
				}
			}
			
			if(OnChangedChoice != null)
			{
				OnChangedChoice(choiceIndex);
			}
			StartMove();
		}
	}
	
	public void MakeChoice()
	{
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", ButtonPressSound, 1, 1);
		
		// A panel with a child named Unlocker is only chosen when its VehicleUnlocker reports that
		// it is unlocked; a panel without one is always chosen. The press sound plays either way.
		Transform unlocker = choices[choiceIndex].transform.FindChild("Unlocker");
		if(unlocker == null || unlocker.GetComponent<VehicleUnlocker>().IsUnlocked)
		{
			if(choiceEvent != null)
			{
				choiceEvent(choiceIndex);
			}
		}
	}
	
	public void DebugStartMove()
	{
		// Jumps to debugIndex only in play mode, and only when debugIndex is a valid index.
		if(Application.isPlaying)
		{
			if(debugIndex < choices.Length && debugIndex >= 0)
			{
				choiceIndex = debugIndex;
				StartMove();
			}
		}
	}
	
	public void CreateChoiseTransforms()
	{
		// Replaces every entry in choices with a new empty object named ChoiceN, parented here at
		// this object's position on the UI layer; the array must already have its length.
		for(int i=0; i < choices.Length; i++)
		{
			GameObject temp = new GameObject("Choice" + i);
			temp.transform.parent = transform;
			temp.transform.position = transform.position;
			temp.layer = LayerMask.NameToLayer("UI");
			choices[i] = temp.transform;
		}
		
	}
	
	public Transform GetCurrentPanelTransform()
	{
		return choices[choiceIndex];
	}
}
