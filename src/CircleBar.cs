/*
 * Drives a radial fill by turning Value into the material's alpha cutoff, and hides the renderer
 * when the value is near zero.
 */
using UnityEngine;

public class CircleBar : MonoBehaviour 
{
	float value;
	public float Value
	{
		get
		{return value;}
		set
		{this.value = Mathf.Clamp(value, 0, 0.999f);}
	}
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(value <= 0.001f)
		{
			if(GetComponent<Renderer>().enabled)
			{
				GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			if(!GetComponent<Renderer>().enabled)
			{
				GetComponent<Renderer>().enabled = true;
			}
		}
		
		// A larger value lowers the cutoff: a Value of 0.25 sets _Cutoff to 0.75.
		GetComponent<Renderer>().material.SetFloat("_Cutoff", 1 - value);
	}
}
