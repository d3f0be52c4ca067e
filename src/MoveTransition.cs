using UnityEngine;

/// <summary>
/// Slides the object between its shown local position and that position plus hiddenOffset, and
/// reports the end of each slide.
/// </summary>
public class MoveTransition : TransitionBehaviour {

	/// <summary>
	/// Local offset from the shown position to the hidden one.
	/// </summary>
	public Vector3 hiddenOffset = new Vector3(0, -10, 0);

	/** the local position the object is shown at, taken on Awake */
	private Vector3 shownPosition;

	void Awake() {
		shownPosition = transform.localPosition;
	}

	protected override Vector3 Value {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override Vector3 TargetValue(bool hidden) {
		return hidden ? shownPosition + hiddenOffset : shownPosition;
	}
}
