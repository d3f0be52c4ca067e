using UnityEngine;

/// <summary>
/// Take-off state that arms every bomb, unlocks TRAC and sets the manager flags on entry.
/// </summary>
public class TutorialStateTakeOff : AbstractActionState<Tutorial2Manager> {

	public static TutorialStateTakeOff instance;

	public static TutorialStateTakeOff GetInstance() {
		if (instance == null) {
			instance = new TutorialStateTakeOff();
		}
		return instance;
	}
	
	public override void StateEnter(Tutorial2Manager context) {

		MessageSystem.Broadcast("AllBombsArmed");
		MessageSystem.Broadcast("TRACUnlock");

		context.areAllBombsArmed = true;
		context.tipOver = true;
	}

	public override void StateUpdate(Tutorial2Manager context)
	{

	}

	public override void StateExit(Tutorial2Manager context) {

	}
}
