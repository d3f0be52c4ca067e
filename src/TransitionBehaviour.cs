using UnityEngine;

/// <summary>
/// Moves a value of the object's transform between its shown and hidden ends over
/// transitionDuration, and reports the end of each transition. MoveTransition and ScaleTransition
/// say which value and where its ends are.
/// </summary>
public abstract class TransitionBehaviour : MonoBehaviour, ITransitions {

	/// <summary>
	/// Time it takes to (fully) hide or unhide.
	/// </summary>
	public float transitionDuration = 0.5f;

	public System.Action OnHidden;
	public System.Action OnUnHidden;

	/** where the running transition started */
	private Vector3 startValue;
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

	protected abstract Vector3 Value { get; set; }
	protected abstract Vector3 TargetValue(bool hidden);

	void Update() {
		if (!transitionFinished) {
			transitionTimer += Time.deltaTime;
			float t = Mathf.Clamp01(transitionTimer / transitionDuration);
			Value = Vector3.Lerp(startValue, TargetValue(hide), t);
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
	/// Starts from the current value, so a hide can turn back an unhide halfway.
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
		Snap(true);
	}

	public void InstantUnhide() {
		Snap(false);
	}

	private void Snap(bool toHidden) {
		hide = toHidden;
		transitionFinished = true;
		isHidden = toHidden;
		Value = TargetValue(toHidden);
	}

	private void StartTransition(bool toHidden) {
		hide = toHidden;
		isHidden = false;
		startValue = Value;
		transitionTimer = 0;
		transitionFinished = false;
	}
}
