/*
 * Runs the gray alien's idle behaviour as one shared state object that works on whichever
 * EnemyGrayAlien is passed in. Each frame it refreshes the animations and then runs three separate
 * timers advanced by Time.deltaTime. The sight timer starts or steers a flee, the decision timer
 * picks random wandering or ends a flee, and the cough timer switches to the coughing state.
 */
using UnityEngine;

public class ActionStateGrayAlienIdle : AbstractActionState<EnemyGrayAlien> {

	//instance
	public static ActionStateGrayAlienIdle instance;
	
	public static ActionStateGrayAlienIdle GetInstance(){
		if (instance == null){
			instance = new ActionStateGrayAlienIdle();
		}
		return instance;
	}
	
	public override void StateEnter(EnemyGrayAlien context){
	}

	public override void StateUpdate(EnemyGrayAlien context){
		context.UpdateAnimations();
		if (context.sightCheckTimer > context.sightCheckDelay){
			context.sightCheckTimer = 0f;
			if (context.target == null){
				context.target = GameObject.Find("Astronaut");
			} else {
				if(!context.isFleeing){
					Vector3 fov = context.target.transform.position - context.transform.position;
	
					 // CHECK IF PLAYER IN LINE OF SIGHT AND START FLEEING
					 if (!context.enemyIgnore){
						if (fov.sqrMagnitude < context.sqrLosDistance){
							context.isFleeing = true;
							context.decisionTimer = 0f;
						} 
					}
				} else {
					Vector3 heading = context.target.transform.position - context.transform.position;
					// A positive dot product means the alien faces the target, so both the motor
					// input and direction are reversed. Zero or negative keeps it running the way
					// it already goes.
					float dp = Vector3.Dot(context.transform.TransformDirection(context.direction), heading.normalized);
					if (dp <= 0f){
						context.characterMotor.ControlAxis = context.direction.x;
					} else {
						context.characterMotor.ControlAxis = -context.direction.x;
						context.direction.x = -context.direction.x;
					}
					
				}
			}
		}
		context.sightCheckTimer += Time.deltaTime;

		if (context.decisionTimer > context.decisionDelay){
			context.decisionTimer = 0f;
			if (!context.isFleeing){
				float val = Random.value;
				// Values up to 0.4 stop the alien, values above 0.6 walk a random way, and 0.4 to
				// 0.6 keep the previous input; for example 0.5 changes nothing.
				if (val <= 0.4f){
					context.characterMotor.ControlAxis = 0f; 
				} else if (val > 0.6f){
					float s = Mathf.Sign(Random.Range(-1f,1f));
					context.characterMotor.ControlAxis = s; 
					context.direction.x = s;
				}
			} else {
				// decisionTimer is zeroed when fleeing starts, so a flee lasts about decisionDelay
				// seconds (3 by default) unless a later sight check starts it again.
				context.isFleeing = false;
			}
		}
		context.decisionTimer += Time.deltaTime;


		if (context.coughTimer > context.toCoughDelay){
			context.coughTimer = 0f;
			context.toCoughDelay = Random.Range(4f, 10f);
			context.stateMachine.ChangeActionState(ActionStateGrayAlienCoughing.GetInstance());
		}
		context.coughTimer += Time.deltaTime;
	}


	public override void StateExit(EnemyGrayAlien context){
		context.isFleeing = false;
	}
}
