/*
 * Acts as the reptilian's default state. It polls for a target. When the target is within sight,
 * it switches to flee if the target is closer than sqrAttackMinDist and to fire otherwise. When no
 * target is in sight it wanders, making a random move-or-stop choice each time idleDecisionTimer
 * reaches idleDecisionDelay.
 */
using UnityEngine;

public class ActionStateRocketRepIdle : AbstractActionState<EnemyRocketReptilian> {
	
	public static ActionStateRocketRepIdle instance;

	public ActionStateRocketRepIdle() {
		
	}

	public static ActionStateRocketRepIdle GetInstance() {
		if(instance == null) {
			instance = new ActionStateRocketRepIdle();
		}
		
		return instance;
	}

	public override void StateEnter(EnemyRocketReptilian context){
	}

	public override void StateUpdate(EnemyRocketReptilian context){
		//Always poll for a target;
		if (context.target == null) {
			context.target = GameObject.Find ("Astronaut");
		} else if(!context.enemyIgnore) {
			//Check distance
			Vector3 dir = context.target.transform.position - context.transform.position;
			if(dir.sqrMagnitude < context.sqrLosDistance) {
				if(dir.sqrMagnitude < context.sqrAttackMinDist) {
					context.stateMachine.ChangeActionState(ActionStateRocketRepFlee.GetInstance());
					// Returning right after the switch stops the wander timer from advancing on
					// the update that leaves idle.
					return;
				}
				else {
					context.stateMachine.ChangeActionState(ActionStateRocketRepFire.GetInstance());
					return;
				}
			}
		}

		// The timer advances by aiTickDelay on each update, not by frame time.
		context.idleDecisionTimer += context.aiTickDelay;
		if(context.idleDecisionTimer >= context.idleDecisionDelay) {
			float prob = UnityEngine.Random.value;
			context.idleDecisionTimer = 0;
			// About 35% of decisions stop the enemy. The rest walk it left or right.
			if(prob <= 0.35f) {
				context.characterMotor.ControlAxis = 0;
			}
			else {
				//flipx
				float s = Mathf.Sign(UnityEngine.Random.Range(-1.0f, 1.0f));
				context.characterMotor.ControlAxis = s;
				//direction x now is either 1 or -1
				context.direction.x = s;
			}
		}

	}

	public override void StateExit(EnemyRocketReptilian context){
	}

}
