/*
 * Patrol state for the ET cannon: it fires straight along the cannon's up axis on the same
 * attackDelay timer as the aggressive state, with no target needed.
 */
using UnityEngine;

public class ActionStateETCannonIdle : AbstractActionState<EnemyETCannon> {
	public static ActionStateETCannonIdle instance;

	public ActionStateETCannonIdle() {
	}

	public static ActionStateETCannonIdle GetInstance() {
		if(instance == null) {
			instance = new ActionStateETCannonIdle();
		}
		return instance;
	}

	#region StateMachine Methods
	public override void StateEnter(EnemyETCannon context) {
		// Set on entry because Attack chooses transform.up only while this flag is true; the
		// aggressive state clears it again.
		context.isShootingUp = true;
		context.attackTime = 0;
	}

	public override void StateUpdate(EnemyETCannon context) {
		if(context.attackTime > context.attackDelay) {
			context.attackTime = 0;
			context.Attack();
		}
		if(!context.isAttacking) {
			context.attackTime += Time.deltaTime;
		}
	}

	public override void StateExit(EnemyETCannon context) {
		context.CancelAttack();
	}
	#endregion
}
