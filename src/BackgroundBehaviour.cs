/*
 * Moves a background layer against the camera for parallax, scales it with camera zoom and lets it
 * drift at a set speed. The drift builds up in offset, which starts at the object's own position,
 * and parallax subtracts the camera's movement from it each frame.
 */
using UnityEngine;

public class BackgroundBehaviour : MonoBehaviour 
{
	
	public float zoomFactor = 0.3f;
	public float movementFactor = 0.3f;

	public tk2dCamera gameCamera;
	
	public bool useScroll = true;
	
	public Vector2 scrollingSpeed = Vector2.zero;

	public bool useCountTimeTimer = false;

	public bool scalingActivated = true;
	
	private CountTimeTimerBehaviour timer = null;
	
	Vector3 offset = Vector3.zero;
	
	// Use this for initialization
	void Start () 
	{
		offset = transform.position;		
		InitTimer();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Without a camera none of the three updates run.
		if(gameCamera != null)
		{
			if(scalingActivated)
				UpdateScaling();
			if(useScroll)
				UpdateScrolling();
			UpdateParallax();
		}
	}
	
	void UpdateParallax()
	{
		
		transform.position = new Vector3(offset.x - gameCamera.transform.position.x * movementFactor,
											offset.y - gameCamera.transform.position.y * movementFactor,
											transform.position.z);

	}
	
	void UpdateScaling()
	{
		// Zoom is damped by zoomFactor: zoom 2 with a factor of 0.3 gives scale 1.3.
		float scaleFactor = 1 + (gameCamera.ZoomFactor - 1) * zoomFactor;
		transform.localScale = new Vector3(scaleFactor, scaleFactor, transform.localScale.z);
	}
	
	void UpdateScrolling()
	{
		float deltaTime = 0.0f;
		// If the count-time timer is chosen but no object named Clock was found, deltaTime stays
		// zero and scrolling halts.
		if(useCountTimeTimer){
			if(timer != null)
			{
				deltaTime = timer.DeltaTimeInSeconds;
			}
		} else {
			deltaTime = Time.deltaTime;	
		}
		
		offset.x += scrollingSpeed.x * deltaTime;
		offset.y += scrollingSpeed.y * deltaTime;
		
	}
	
	void InitTimer()
	{
		GameObject go = GameObject.Find("Clock");
		if(go != null)
		{
			timer = go.GetComponent<CountTimeTimerBehaviour>();
		}
	}
	
}
