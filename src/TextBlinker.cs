/*
 * Alternates a tk2d text between two colors every blinkDelay seconds, and restores the color read
 * at Start when disabled.
 */
using UnityEngine;

public class TextBlinker : MonoBehaviour 
{
	public Color blinkColor1;
	public Color blinkColor2;
	private Color originalColor;

	private tk2dTextMesh text;

	public float blinkDelay;
	private float blinkTimer;
	private bool isSwitched;

	// Use this for initialization
	void Start () 
	{
		text = GetComponent<tk2dTextMesh>();
		originalColor = text.color;
	}

	void OnEnable()
	{
		blinkTimer = 0;
	}

	void OnDisable()
	{
		text.color = originalColor;
	}

	// Update is called once per frame
	void Update () 
	{
		// The first switch applies blinkColor2, since isSwitched starts false.
		if(blinkTimer > blinkDelay)
		{
			blinkTimer = 0;
			
			if(isSwitched)
			{
				text.color = blinkColor1;
				isSwitched = false;
			}
			else
			{
				text.color = blinkColor2;
				isSwitched = true;
			}
		}
		blinkTimer += Time.deltaTime;
	}
}
