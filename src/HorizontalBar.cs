/*
 * Each frame sets the object's x scale to Amount, clamped to 0..1, keeping the y and z scale read
 * in Awake.
 */
using UnityEngine;

public class HorizontalBar : MonoBehaviour {

	private Vector3 scale = Vector3.zero;
	private float amount = 1.0f;

	public float Amount
	{ 
		get
		{
			return amount;
		}
		set
		{
			amount = Mathf.Clamp(value, 0, 1);
		}
	}

	void Awake () 
	{
		scale = transform.localScale;
	}
	
	void Update () 
	{
		scale.x = amount;
		transform.localScale = scale;
	}
}
