/*
 * Aggressive state for the flying saucer, which starts a new windup on the enemy every frame in
 * which no attack is running; entering and leaving the state do nothing.
 */
using UnityEngine;

public class ActionStateFlyingSaucerAggressive : AbstractActionState<EnemyFlyingSaucer> {
	public static ActionStateFlyingSaucerAggressive instance;

	public ActionStateFlyingSaucerAggressive() {
	}

	public static ActionStateFlyingSaucerAggressive GetInstance() {
		if(instance == null) {
			instance = new ActionStateFlyingSaucerAggressive();
		}
		return instance;
	}

	#region StateBehaviour Methods
	public override void StateEnter(EnemyFlyingSaucer context) {
	}

	public override void StateUpdate(EnemyFlyingSaucer context) {
		if(!context.isAttacking) {
			context.Windup();
		}
	}

	public override void StateExit(EnemyFlyingSaucer context) {

	}
	#endregion
}
