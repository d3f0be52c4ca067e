/*
 * Turns touches over this object's collider into a pressed state and fires OnPressed and
 * OnReleased once per change, playing the Pressed and Released animations. Each frame, Update
 * recomputes the state from all current touches, then ChangeAnimations compares it with the last
 * reported state.
 */
using UnityEngine;

public class ControlButtonBehaviour : MonoBehaviour 
{
	public event System.Action OnPressed;
	public event System.Action OnReleased;
	
	private tk2dUICamera uiCameraTK2d;
	
	private bool isDown = false;
	
	private bool animPressedPlaying = false;
	
	private tk2dSpriteAnimator animator;
	
	private Ray ray;
	private RaycastHit[] hits;
	
	public bool inputEnabled = true;
	
	void Awake () 
	{
		// Needs a scene object named HUDCamera with a tk2dUICamera, whose host camera and filtered
		// mask are used for the touch raycasts.
		uiCameraTK2d = GameObject.Find("HUDCamera").GetComponent<tk2dUICamera>();
		
		animator = gameObject.GetComponent<tk2dSpriteAnimator>();
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(inputEnabled)
		{
			if(Input.touchCount > 0)
			{
				UpdateTouch();
			}
			else
			{
				isDown = false;
			}
		}
		else
		{
			// Turning input off while the button is held reads as a release, so OnReleased fires
			// in that same frame.
			isDown = false;
		}
		
		ChangeAnimations();
	
	}
	
	void UpdateTouch()
	{
		isDown = false;
		foreach(Touch touch in Input.touches)
		{
			// Any touch whose ray hits this collider counts, so several touches on the button
			// still give one press.
			DoRayCast(touch.position);
			foreach(RaycastHit h in hits)
			{
				if(h.collider == GetComponent<Collider>())
				{
					isDown = true;
				}
			}
		}
	}
	
	void ChangeAnimations()
	{
		if(isDown)
		{
			if(!animPressedPlaying)
			{
				animPressedPlaying = true;
				animator.Play("Pressed");
				if(OnPressed != null)
				{
					OnPressed();
				}
			}
		}
		else
		{
			if(animPressedPlaying)
			{
				animPressedPlaying = false;
				animator.Play("Released");
				if(OnReleased != null)
				{
					OnReleased();
				}
			}
		}
	}
	
	void DoRayCast(Vector2 touchPosition)
	{
		ray = uiCameraTK2d.HostCamera.ScreenPointToRay(new Vector3(touchPosition.x, touchPosition.y, 0));
		hits = Physics.RaycastAll(ray, uiCameraTK2d.HostCamera.farClipPlane, uiCameraTK2d.FilteredMask);
	}
	
	void DoRayCast(Vector3 mousePosition)
	{
		ray = uiCameraTK2d.HostCamera.ScreenPointToRay(new Vector3(mousePosition.x, mousePosition.y, 0));
		hits = Physics.RaycastAll(ray, uiCameraTK2d.HostCamera.farClipPlane, uiCameraTK2d.FilteredMask);
	}
}
