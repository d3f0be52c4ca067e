/*
 * Keeps amount pooled speed lines around the camera, scaled by its zoom. Each frame it refills
 * missing lines at random local positions. It then shifts each active line opposite to the
 * camera's motion so the lines drift past. Lines that go inactive or leave the border radius are
 * dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedlineManager : MonoBehaviour {

	public GameObject trailPrefab;
	public tk2dCamera referenceCam;

	public int amount;

	public float borderDistance = 5;
	public LayerMask layer;
	public float speedlineLifetime = 1.0f;

	private int activeAmount;
	private float sqrBorderDistance;



	GameObjectPoolHandle trailPool;
	Vector3 previousCamPosition = Vector3.zero;
	List<GameObject> activeTrailList = new List<GameObject>();
	Vector3 deltaCamPosition = Vector3.zero;


	// Use this for initialization
	void Awake () {
	}

	void Start () {
		sqrBorderDistance = borderDistance * borderDistance;
		previousCamPosition = referenceCam.transform.position;

		trailPool = GameObjectPool.SetUpPool(trailPrefab, amount, 3, false, 0, transform);
	}
	
	// Update is called once per frame
	void Update () {
		transform.localScale = Vector3.one * referenceCam.ZoomFactor;
		// Previous minus current, so lines move against the camera. previousCamPosition is updated
		// only after the lines have moved.
		deltaCamPosition = previousCamPosition - referenceCam.transform.position;

		SpawnSpeedLines();
		UpdateSpeedLines();
	}

	void UpdateSpeedLines()
	{
		// Iterating backward lets items be removed inside the loop without skipping any.
		for(int i = activeTrailList.Count - 1; i >= 0; i--)
		{
			GameObject go = activeTrailList[i];
			if(go.activeSelf)
			{
				go.transform.localPosition += deltaCamPosition;
				if(CheckIfOutOfBounds(go))
				{
					go.SetActive(false);
					activeTrailList.Remove(go);
				}
			} else
			{
				activeTrailList.Remove(go);
			}
		}

		previousCamPosition = referenceCam.transform.position;
	}

	bool CheckIfOutOfBounds(GameObject go)
	{
		// The squared limit shrinks as zoom grows: border 5 at zoom 2 gives 12.5, a radius of
		// about 3.5.
		if(go.transform.localPosition.sqrMagnitude > sqrBorderDistance * (1f/referenceCam.ZoomFactor))
			return true;
		return false;
	}

	void SpawnSpeedLines()
	{
		if(activeTrailList.Count < amount)
		{
			int newActiveAmount = amount - activeTrailList.Count;
			for(int i = newActiveAmount; i > 0; i--)
			{
				GameObject go = trailPool.Generate();
				go.transform.localPosition = new Vector3(Random.Range(-8f,8f) * (1/referenceCam.ZoomFactor),Random.Range(-8f,8f) * (1/referenceCam.ZoomFactor),1);
				activeTrailList.Add(go);
			}
		}
	}
	
	void GetInactiveSpeedLine()
	{
	}
}
