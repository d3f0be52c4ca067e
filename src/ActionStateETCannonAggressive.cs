/*
 * Combat state for the ET cannon: while the global state reports a visible player, it fires at the
 * target on a timer, and it drops back to the idle state once the player is gone.
 */
using UnityEngine;

public class ActionStateETCannonAggressive : AbstractActionState<EnemyETCannon> {
	public static ActionStateETCannonAggressive instance;

	public ActionStateETCannonAggressive() {
	}

	public static ActionStateETCannonAggressive GetInstance() {
		if(instance == null) {
			instance = new ActionStateETCannonAggressive();
		}
		return instance;
	}

	#region StateMachine Methods
	public override void StateEnter(EnemyETCannon context) {
		context.isShootingUp = false;
		context.attackTime = 0;
	}

	public override void StateUpdate(EnemyETCannon context) {
		if(context.targetFound) {
			if(context.attackTime > context.attackDelay) {
				context.attackTime = 0;
				context.Attack();
			}
			// attackTime only grows while no attack is running, so the delay counts from the end
			// of the last shot, not from its start.
			if(!context.isAttacking) {
				context.attackTime += Time.deltaTime;
			}
		}
		if(!context.targetFound && !context.isSerialAttacking) {
			context.target = null;
			context.stateMachine.ChangeActionState(ActionStateETCannonIdle.GetInstance());
		}
	}

	public override void StateExit(EnemyETCannon context) {
		context.CancelAttack();
	}
	#endregion
}
