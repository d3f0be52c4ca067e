/*
 * Fades a tk2d sprite or text mesh from its current color to endColor, moving each RGBA channel
 * linearly at fadeSpeed per second inside a coroutine. OnEnable restores the color captured in
 * Awake and, when startOnAwake is set, starts the fade at once. In PINGPONG mode the coroutine
 * restarts itself once to fade back to the start color, in LOOP mode it keeps reversing, and in
 * any other mode it stops after one fade. When it stops, it calls endEventSprite or endEventText.
 * The four fade fields carry each channel's signed speed through a run.
 */
using UnityEngine;
using System.Collections;

public class ColorChangeEffect : MonoBehaviour 
{
	public bool startOnAwake = true;
	public float fadeSpeed;
	public Color endColor;
	public EffectMode effectMode;
	
	public System.Action endEventSprite;
	public System.Action endEventText;
	
	public tk2dBaseSprite targetSprite;
	public tk2dTextMesh targetText;
	
	private Color originalColor;
	private Color startColor;
	
	/// <summary>
	/// Set after the first reversal in PINGPONG mode, so the second fade ends the effect; LOOP
	/// never sets it, so a loop never reaches the end event.
	/// </summary>
	private bool bonged = false;
	
	private Color targetColor;
	
	/// <summary>
	/// Signed per-channel speeds: each one starts at fadeSpeed and is negated at the start of a run
	/// when that channel must fall.
	/// </summary>
	private float fadeA, fadeR, fadeG, fadeB;
	
	void Awake()
	{
		if(targetSprite != null)
		{
			originalColor = targetSprite.color;
		}
		if(targetText != null)
		{
			originalColor = targetText.color;
		}
		if(targetSprite == null && targetText == null)
		{
			Debug.LogError("Color Change Effect does not have a target!!");
		}
	}

	void OnEnable()
	{
		// Speed is kept positive because the coroutines choose each channel's direction by
		// flipping its sign.
		if(fadeSpeed < 0)
		{
			fadeSpeed *= -1;
		}
		if(targetSprite != null)
		{
			targetSprite.color = originalColor;
		}
		if(targetText != null)
		{
			targetText.color = originalColor;
		}
		fadeA = fadeSpeed;
		fadeR = fadeSpeed;
		fadeG = fadeSpeed;
		fadeB = fadeSpeed;
		
		if(startOnAwake)
			StartColorChange();
	}
	
	void OnDisable()
	{
		if(targetSprite != null)
		{
			StopCoroutine(ColorChangeSprite());
		}
		if(targetText != null)
		{
			StopCoroutine(ColorChangeText());
		}
	}
	
	public void StartColorChange()
	{
		targetColor = endColor;
		bonged = false;
		if(targetSprite != null)
		{
			// startColor is the color that a PINGPONG or LOOP reversal fades back to; if both
			// targets are set, the text color overwrites it.
			startColor = targetSprite.color;
			StartCoroutine(ColorChangeSprite());
		}
		if(targetText != null)
		{
			startColor = targetText.color;
			StartCoroutine(ColorChangeText());
		}
	}
	
	IEnumerator ColorChangeSprite()
	{
		Color color = targetSprite.color;
		
		
		bool doneA = false;
		if(color.a == targetColor.a)
		{
			doneA = true;
		}
		else if(color.a > targetColor.a)
		{
			// Example: fading alpha from 1 to 0 with a fadeSpeed of 2 makes fadeA -2, so alpha
			// drops about 0.033 per frame at 60 fps and arrives in about half a second.
			fadeA *= -1;
		}
		
		bool doneR = false;
		if(color.r == targetColor.r)
		{
			doneR = true;
		}
		else if(color.r > targetColor.r)
		{
			fadeR *= -1;
		}
		
		bool doneG = false;
		if(color.g == targetColor.g)
		{
			doneG = true;
		}
		else if(color.g > targetColor.g)
		{
			fadeG *= -1;
		}
		
		bool doneB = false;
		if(color.b == targetColor.b)
		{
			doneB = true;
		}
		else if(color.b > targetColor.b)
		{
			fadeB *= -1;
		}
		
		// Each channel is checked before it is stepped, so it takes one step past the target
		// before it is marked done; the snap to targetColor after the loop removes that overshoot.
		while(!doneA || !doneR || !doneG || !doneB)
		{
			if(!doneA)
			{
				if(fadeA < 0)
				{
					if(color.a <= targetColor.a)
					{
						doneA = true;
					}
				}
				else
				{
					if(color.a >= targetColor.a)
					{
						doneA = true;
					}
				}
				
				color.a += (fadeA * Time.deltaTime);
			}
			if(!doneR)
			{
				if(fadeR < 0)
				{
					if(color.r <= targetColor.r)
					{
						doneR = true;
					}
				}
				else
				{
					if(color.r >= targetColor.r)
					{
						doneR = true;
					}
				}
				
				color.r += (fadeR * Time.deltaTime);
			}
			if(!doneG)
			{
				if(fadeG < 0)
				{
					if(color.g <= targetColor.g)
					{
						doneG = true;
					}
				}
				else
				{
					if(color.g >= targetColor.g)
					{
						doneG = true;
					}
				}
				
				color.g += (fadeG * Time.deltaTime);
			}
			if(!doneB)
			{
				if(fadeB < 0)
				{
					if(color.b <= targetColor.b)
					{
						doneB = true;
					}
				}
				else
				{
					if(color.b >= targetColor.b)
					{
						doneB = true;
					}
				}
				
				color.b += (fadeB * Time.deltaTime);
			}
			targetSprite.color = color;
			yield return null;
		}
		targetSprite.color = targetColor;
		
		if(effectMode == EffectMode.PINGPONG || effectMode == EffectMode.LOOP)
		{
			if(!bonged)
			{
				if(effectMode == EffectMode.PINGPONG)
				{
					bonged = true;
				}
				
				// Swaps the goal between the start and end colors: after the first fade
				// targetColor equals endColor, so the next run heads back to startColor.
				if(targetColor == startColor)
				{
					targetColor = endColor;
				}
				else if(targetColor == endColor)
				{
					targetColor = startColor;
				}
				
				// Speeds are reset to positive so the new run can choose fresh directions; the
				// restart is a separate coroutine, and this one ends here.
				fadeA = fadeR = fadeB = fadeG = fadeSpeed;
			
				StartCoroutine(ColorChangeSprite());
				yield break;
			}
		}
		
		// Reached after a single fade in the other modes, or after the return fade in PINGPONG.
		if(endEventSprite != null)
		{
			endEventSprite();
		}
	}
	
	/// <summary>
	/// Runs the same fade as ColorChangeSprite, applied to the text mesh and ending with
	/// endEventText.
	/// </summary>
	IEnumerator ColorChangeText()
	{
		Color color = targetText.color;
		
		
		bool doneA = false;
		if(color.a == targetColor.a)
		{
			doneA = true;
		}
		else if(color.a > targetColor.a)
		{
			fadeA *= -1;
		}
		
		bool doneR = false;
		if(color.r == targetColor.r)
		{
			doneR = true;
		}
		else if(color.r > targetColor.r)
		{
			fadeR *= -1;
		}
		
		bool doneG = false;
		if(color.g == targetColor.g)
		{
			doneG = true;
		}
		else if(color.g > targetColor.g)
		{
			fadeG *= -1;
		}
		
		bool doneB = false;
		if(color.b == targetColor.b)
		{
			doneB = true;
		}
		else if(color.b > targetColor.b)
		{
			fadeB *= -1;
		}
		
		while(!doneA || !doneR || !doneG || !doneB)
		{
			if(!doneA)
			{
				if(fadeA < 0)
				{
					if(color.a <= targetColor.a)
					{
						doneA = true;
					}
				}
				else
				{
					if(color.a >= targetColor.a)
					{
						doneA = true;
					}
				}
				
				color.a += (fadeA * Time.deltaTime);
			}
			if(!doneR)
			{
				if(fadeR < 0)
				{
					if(color.r <= targetColor.r)
					{
						doneR = true;
					}
				}
				else
				{
					if(color.r >= targetColor.r)
					{
						doneR = true;
					}
				}
				
				color.r += (fadeR * Time.deltaTime);
			}
			if(!doneG)
			{
				if(fadeG < 0)
				{
					if(color.g <= targetColor.g)
					{
						doneG = true;
					}
				}
				else
				{
					if(color.g >= targetColor.g)
					{
						doneG = true;
					}
				}
				
				color.g += (fadeG * Time.deltaTime);
			}
			if(!doneB)
			{
				if(fadeB < 0)
				{
					if(color.b <= targetColor.b)
					{
						doneB = true;
					}
				}
				else
				{
					if(color.b >= targetColor.b)
					{
						doneB = true;
					}
				}
				
				color.b += (fadeB * Time.deltaTime);
			}
			targetText.color = color;
			yield return null;
		}
		targetText.color = targetColor;
		
		if(effectMode == EffectMode.PINGPONG || effectMode == EffectMode.LOOP)
		{
			if(!bonged)
			{
				if(effectMode == EffectMode.PINGPONG)
				{
					bonged = true;
				}
				
				if(targetColor == startColor)
				{
					targetColor = endColor;
				}
				else if(targetColor == endColor)
				{
					targetColor = startColor;
				}
				
				fadeA = fadeR = fadeB = fadeG = fadeSpeed;
			
				StartCoroutine(ColorChangeText());
				yield break;
			}
		}
		
		if(endEventText != null)
		{
			endEventText();
		}
	}
}
