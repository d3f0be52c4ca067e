/*
 * Walks the reptilian away from its target. It hands control back to idle once the target is at
 * least the minimum attack distance away, or out of sight. The enemy's direction vector is reused
 * for this: its x is mirrored whenever it points toward the target, and that x is fed to the
 * motor.
 */
using UnityEngine;

public class ActionStateRocketRepFlee : AbstractActionState<EnemyRocketReptilian> {
	
	public static ActionStateRocketRepFlee instance;

	public ActionStateRocketRepFlee() {
		
	}

	public static ActionStateRocketRepFlee GetInstance() {
		if(instance == null) {
			instance = new ActionStateRocketRepFlee();
		}
		
		return instance;
	}

	public override void StateEnter(EnemyRocketReptilian context){
	}

	public override void StateUpdate(EnemyRocketReptilian context){
		if (context.target == null) {
			context.target = GameObject.Find ("Astronaut");
		} else if(!context.enemyIgnore) {

			Vector3 dir = context.target.transform.position - context.transform.position;

			//direction
			float dirDot = Vector3.Dot(context.transform.TransformDirection(context.direction), dir.normalized);
			// A dot of zero or more means the enemy faces the target, or faces exactly across from
			// it. Flipping x makes it walk away.
			if (dirDot >= 0) {
				context.direction.x = -context.direction.x;
			}
			// The axis is written on every update, so the enemy keeps moving while it flees.
			context.characterMotor.ControlAxis = context.direction.x;

			//distance to attack
			if(dir.sqrMagnitude < context.sqrLosDistance) {
				if(dir.sqrMagnitude > context.sqrAttackMinDist) {
					context.stateMachine.ChangeActionState(ActionStateRocketRepIdle.GetInstance());
				}
			}
			else {
				context.stateMachine.ChangeActionState(ActionStateRocketRepIdle.GetInstance());
			}
		}

	}

	public override void StateExit(EnemyRocketReptilian context){
	}

}
