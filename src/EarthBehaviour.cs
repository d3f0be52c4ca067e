/*
 * Reacts to two messages: StartEarthApproach turns on scrolling of the assigned
 * BackgroundBehaviour, and StopEarthApproach deactivates this object.
 */
using UnityEngine;

public class EarthBehaviour : MonoBehaviour {
	
	public float moveTime = 60;
	
	public BackgroundBehaviour backgroundBehaviour;

    private float moveUnit;

    private bool hasStarted;

    private CountTimeTimerBehaviour timer;

    void Awake()
    {
        MessageSystem.AddListener("StartEarthApproach", StartApproach);
        MessageSystem.AddListener("StopEarthApproach", StopApproach);

    }

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

    void StartApproach()
    {
        backgroundBehaviour.useScroll = true;
    }

	void StopApproach()
	{
		gameObject.SetActive(false);
	}
}
