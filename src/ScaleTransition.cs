using UnityEngine;

/// <summary>
/// Scales the object between originalScale and nothing, and reports the end of each transition.
/// The z scale is kept.
/// </summary>
public class ScaleTransition : MonoBehaviour, ITransitions {

	/// <summary>
	/// The shown scale. Taken on Awake; the HUD sets it from the settings.
	/// </summary>
	public Vector3 originalScale;
	/// <summary>
	/// Time it takes to (fully) hide or unhide.
	/// </summary>
	public float transitionDuration = 0.5f;

	public System.Action OnHidden;
	public System.Action OnUnHidden;

	/** where the running transition started */
	private Vector3 startScale;
	/** is the element being (or fully) hidden */
	private bool hide = false;
	private bool isHidden = false;
	private bool transitionFinished = true;
	private float transitionTimer = 0;

	/// <summary>
	/// True only once a hide has finished.
	/// </summary>
	public bool IsHidden {
		get { return isHidden; }
	}

	void Awake() {
		originalScale = transform.localScale;
	}

	void Update() {
		if (!transitionFinished) {
			transitionTimer += Time.deltaTime;
			float t = Mathf.Clamp01(transitionTimer / transitionDuration);
			transform.localScale = Vector3.Lerp(startScale, TargetScale(), t);
			if (t >= 1) {
				transitionFinished = true;
				isHidden = hide;
				if (hide) {
					if (OnHidden != null)
						OnHidden();
				} else {
					if (OnUnHidden != null)
						OnUnHidden();
				}
			}
		}
	}

	/// <summary>
	/// Starts from the current scale, so a hide can turn back an unhide halfway.
	/// </summary>
	public void Hide() {
		StartTransition(true);
	}

	public void Unhide() {
		StartTransition(false);
	}

	/// <summary>
	/// The instant forms stop any running transition and raise no event.
	/// </summary>
	public void InstantHide() {
		hide = true;
		transitionFinished = true;
		isHidden = true;
		transform.localScale = TargetScale();
	}

	public void InstantUnhide() {
		hide = false;
		transitionFinished = true;
		isHidden = false;
		transform.localScale = TargetScale();
	}

	private void StartTransition(bool toHidden) {
		hide = toHidden;
		isHidden = false;
		startScale = transform.localScale;
		transitionTimer = 0;
		transitionFinished = false;
	}

	private Vector3 TargetScale() {
		return hide ? new Vector3(0, 0, originalScale.z) : originalScale;
	}
}
