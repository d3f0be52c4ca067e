/*
 * Waits for a scale effect and a color effect to finish, then runs a second color change, and
 * deactivates the object when that ends. Awake needs at least two ColorChangeEffect components and
 * takes the one not starting on awake as the alpha step. OnEnable clears the flags so each
 * activation runs again.
 */
using UnityEngine;

public class HealthEffectBehaviour : MonoBehaviour {

	private bool scaleDone = false;
	private bool colorDone = false;
	private bool alphaDone = false;
	
	private ColorChangeEffect alphaEffect;
	private ColorChangeEffect whiteEffect;

	void Awake () 
	{
		ColorChangeEffect[] effects = GetComponents<ColorChangeEffect>();
		if(!effects[0].startOnAwake)
		{
			alphaEffect = effects[0];
			whiteEffect = effects[1];
		}
		else
		{
			alphaEffect = effects[1];
			whiteEffect = effects[0];
		}
		alphaEffect.endEventSprite += OnAlphaDone;
		whiteEffect.endEventSprite += OnColorDone;
		GetComponent<ScaleEffect>().endEvent += OnScaleDone;
	}

	void OnEnable()
	{
		scaleDone = false;
		colorDone = false;
		alphaDone = false;
	}

	void OnScaleDone()
	{
		scaleDone = true;
		TryEnd();
	}

	void OnColorDone()
	{
		colorDone = true;
		TryEnd();
	}

	void OnAlphaDone()
	{
		alphaDone = true;
		TryEnd();
	}

	void TryEnd()
	{
		// This is reached on whichever of scale or color ends last.
		if(colorDone && scaleDone && !alphaDone)
		{
			alphaEffect.StartColorChange();
		}
		if(colorDone && scaleDone && alphaDone)
		{
			gameObject.SetActive(false);
		}
	}
}
