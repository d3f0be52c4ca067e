/*
 * Fades a tiled background sprite in when a briefing starts and out when it ends, driven by the
 * GameStateBriefingEnter and GameStateBriefingExit messages. The sign of alphaSpeed sets the
 * direction, and Update steps alpha each frame while isChanging is set.
 */
using UnityEngine;

public class BriefingBackgroundBehaviour : MonoBehaviour 
{
	public float alphaSpeed = 1f;
	public float maxAlpha = 1f;
	private tk2dTiledSprite tiledSprite;
	private bool isChanging = false;
	
	// Use this for initialization
	void Start () 
	{
		// Needs a direct child named "TiledSprite" that has a tk2dTiledSprite.
		tiledSprite = transform.FindChild("TiledSprite").GetComponent<tk2dTiledSprite>();
		
		MessageSystem.AddListener ("GameStateBriefingEnter", new Callback(BriefingEnter));
		MessageSystem.AddListener ("GameStateBriefingExit", new Callback(BriefingExit));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isChanging)
		{
			Color newColor = tiledSprite.color;
			newColor.a += alphaSpeed * Time.deltaTime;
			// Stops at maxAlpha when fading in. When fading out, it stops at zero and hides the
			// sprite. With alphaSpeed 1 and maxAlpha 1, either fade takes about one second.
			if(newColor.a >= maxAlpha)
			{
				isChanging = false;
				newColor.a = maxAlpha;
			}
			if(newColor.a <= 0.0f)
			{
				isChanging = false;
				newColor.a = 0f;
				tiledSprite.gameObject.SetActive(false);
			}
			tiledSprite.color = newColor;
		}
	}
	
	void BriefingEnter()
	{
		tiledSprite.gameObject.SetActive(true);
		// Multiplying by its own sign makes the speed positive so alpha rises.
		alphaSpeed = alphaSpeed * Mathf.Sign(alphaSpeed);
		isChanging = true;
	}
	
	void BriefingExit()
	{
		// Forces the speed negative so alpha falls, whatever its previous sign.
		alphaSpeed = -1f * (alphaSpeed * Mathf.Sign(alphaSpeed));
		isChanging = true;
	}
}
