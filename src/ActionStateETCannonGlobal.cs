/*
 * Runs every frame beside the cannon's action state. Every sightCheckDelay seconds it scans the
 * trigger-fed sightMemory for a Player-tagged object, stores that object as target and switches to
 * the aggressive state.
 */
using UnityEngine;

public class ActionStateETCannonGlobal : AbstractActionState<EnemyETCannon> {
	public static ActionStateETCannonGlobal instance;

	public ActionStateETCannonGlobal() {
	}

	public static ActionStateETCannonGlobal GetInstance() {
		if(instance == null) {
			instance = new ActionStateETCannonGlobal();
		}
		return instance;
	}

	#region StateMachine Methods
	public override void StateEnter(EnemyETCannon context) {
	}

	public override void StateUpdate(EnemyETCannon context) {
		if(context.sightCheckTimer > context.sightCheckDelay) {
			// Cleared first so that an empty memory, or one holding no player, leaves targetFound
			// false, which the aggressive state reads as the cue to return to idle.
			context.targetFound = false;
			if(context.sightMemory.Count>0) {
				foreach(GameObject g in context.sightMemory) {
					if(g.tag == "Player") {
						context.target = g;
						context.targetFound = true;
						if(context.stateMachine.CurrentState == null || context.stateMachine.CurrentState != ActionStateETCannonAggressive.GetInstance()) {
							context.stateMachine.ChangeActionState(ActionStateETCannonAggressive.GetInstance());
						}
					}
				}
			}
			context.sightCheckTimer = 0f;
		}
		context.sightCheckTimer += Time.deltaTime;
	}

	public override void StateExit(EnemyETCannon context) {
	}
	#endregion
}
