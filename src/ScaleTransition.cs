using UnityEngine;

/// <summary>
/// Scales the object between originalScale and nothing, and reports the end of each transition.
/// The z scale is kept.
/// </summary>
public class ScaleTransition : TransitionBehaviour {

	/// <summary>
	/// The shown scale. Taken on Awake; the HUD sets it from the settings.
	/// </summary>
	public Vector3 originalScale;

	void Awake() {
		originalScale = transform.localScale;
	}

	protected override Vector3 Value {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override Vector3 TargetValue(bool hidden) {
		return hidden ? new Vector3(0, 0, originalScale.z) : originalScale;
	}
}
