using UnityEngine;

/// <summary>
/// Slides the object between its shown local position and that position plus hiddenOffset, and
/// reports the end of each slide.
/// </summary>
public class MoveTransition : MonoBehaviour, ITransitions {

	/// <summary>
	/// Local offset from the shown position to the hidden one.
	/// </summary>
	public Vector3 hiddenOffset = new Vector3(0, -10, 0);
	/// <summary>
	/// Time it takes to (fully) hide or unhide.
	/// </summary>
	public float transitionDuration = 0.5f;

	public System.Action OnHidden;
	public System.Action OnUnHidden;

	/** the local position the object is shown at, taken on Awake */
	private Vector3 shownPosition;
	/** where the running transition started */
	private Vector3 startPosition;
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
		shownPosition = transform.localPosition;
	}

	void Update() {
		if (!transitionFinished) {
			transitionTimer += Time.deltaTime;
			float t = Mathf.Clamp01(transitionTimer / transitionDuration);
			transform.localPosition = Vector3.Lerp(startPosition, TargetPosition(), t);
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
	/// Starts from wherever the object is, so a hide can turn back an unhide halfway.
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
		transform.localPosition = TargetPosition();
	}

	public void InstantUnhide() {
		hide = false;
		transitionFinished = true;
		isHidden = false;
		transform.localPosition = TargetPosition();
	}

	private void StartTransition(bool toHidden) {
		hide = toHidden;
		isHidden = false;
		startPosition = transform.localPosition;
		transitionTimer = 0;
		transitionFinished = false;
	}

	private Vector3 TargetPosition() {
		return hide ? shownPosition + hiddenOffset : shownPosition;
	}
}
