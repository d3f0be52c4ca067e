/*
 * Keeps this object's rotation matched to the object named tk2dCamera, copying its Euler angles
 * every frame. Listeners registered in Awake reset the rotation to identity when the briefing
 * state begins and set a flag when it ends.
 */
using UnityEngine;

public class BackgroundCameraRotator : MonoBehaviour
{
	private Transform foregroundCamera;

	private float additionalRotationSpeed;

	private float angle;

	private bool isRotating = false;

	void Awake()
	{
		MessageSystem.AddListener("GameStateBriefingEnter", GameStateBriefingEnter);
		MessageSystem.AddListener("GameStateBriefingExit", GameStateBriefingExit);
	}

	// Use this for initialization
	void Start()
	{
		foregroundCamera = GameObject.Find("tk2dCamera").transform;

		float rnd = Random.value;
		if(rnd >= 0.5f)
			additionalRotationSpeed = Random.Range(-10f,10f);
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 rotation = foregroundCamera.rotation.eulerAngles;
		transform.rotation = Quaternion.Euler(rotation);
	}

	void GameStateBriefingEnter()
	{
		isRotating = false;
		transform.rotation = Quaternion.identity;
	}

	void GameStateBriefingExit()
	{
		isRotating = true;
	}
}
