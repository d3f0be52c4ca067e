/*
 * Empty tutorial state, shared as one lazily created instance.
 */
using UnityEngine;

public class TutorialStateGround : AbstractActionState<Tutorial2Manager> {

	public static TutorialStateGround instance;

	public static TutorialStateGround GetInstance() {
		if (instance == null) {
			instance = new TutorialStateGround();
		}
		return instance;
	}

	public override void StateEnter(Tutorial2Manager context) {

	}

	public override void StateUpdate(Tutorial2Manager context)
	{

	}

	public override void StateExit(Tutorial2Manager context) {

	}

}
