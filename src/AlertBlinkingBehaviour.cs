using UnityEngine;

/// <summary>
/// Repeatedly drives the alpha of this sliced sprite and all child text meshes along an animation
/// curve, with a gap of timeInBetween before each cycle.
/// </summary>
public class AlertBlinkingBehaviour : MonoBehaviour {
	public tk2dTextMesh[] renderers;

	tk2dSlicedSprite ownRenderer;
	public AnimationCurve blinkingCurve;


	public float timeInBetween;
	private float endTime;
	private float roundStartTime;
	public float curveTime;
	public bool flickering;
	/// <summary>
	/// Flicker postpone time. Determines, how long blinking is postponed.
	/// </summary>
	public float postponeTime = 5.0f;
	public float startDelay = 3.0f;

	void Start()
	{
		// The curve must have at least one key; an empty curve makes this index -1 and throws.
		endTime = blinkingCurve.keys[blinkingCurve.length - 1].time;
		renderers = GetComponentsInChildren<tk2dTextMesh>();
		ownRenderer = GetComponent<tk2dSlicedSprite>();
		roundStartTime = Time.time;
		// The first cycle waits startDelay plus timeInBetween.
		roundStartTime = Time.time + startDelay;
		flickering = true;
	}

	/// <summary>
	/// Postpone blinking aka prevent blinking.
	/// </summary>
	public void PostPoneBlink()
	{
		// Pushes the cycle start forward, so no curve value is applied until the delay and the gap
		// have passed.
		roundStartTime = Time.time + postponeTime;
	}

	// Update is called once per frame
	void Update () {
		if(flickering)
		{
			endTime = blinkingCurve.keys[blinkingCurve.length - 1].time;
			CheckForBlink();
		}
	}

	private void CheckForBlink()
	{
		// Negative values mean the gap is still running, and the alpha then stays at its last
		// value.
		curveTime = Time.time - roundStartTime - timeInBetween;
		if(curveTime >= 0)
		{
			//we are at the curve, lets trace the curve
			if(curveTime > endTime)
			{
				//reset the curve
				roundStartTime = Time.time;
				// The end value is applied on the reset frame so every cycle finishes on the
				// curve's final alpha.
				UpdateAlphaToCurrentTime(endTime);
			}
			else
			{
				UpdateAlphaToCurrentTime(curveTime);
			}
		}
	}

	private void UpdateAlphaToCurrentTime(float _curveTime)
	{
		float currentValue = blinkingCurve.Evaluate(_curveTime);
		SetAllRendererALphas(currentValue);
	}

	private void SetAllRendererALphas(float alphaValue)
	{
		Color color = ownRenderer.color;
		color.a = alphaValue;
		ownRenderer.color = color;
		foreach (tk2dTextMesh mesh in renderers)
		{
			color = mesh.color;
			color.a = alphaValue;
			mesh.color = color;
		}
	}

	public void ResetBlinkingTimer()
	{
		// Sets the curve's final alpha immediately without changing roundStartTime.
		UpdateAlphaToCurrentTime(endTime);
	}
}
