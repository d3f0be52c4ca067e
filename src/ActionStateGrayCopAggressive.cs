/*
 * Aggressive state for the gray cop. While it can attack and the target is in sight range, it
 * stands still, turns the gun toward the target in world space and starts a windup once aligned.
 * Out of range it keeps walking and falls back to idle after outOfSightDelay. Attack only sets
 * isAttacking; the GreyWindup clip played here completes in EnemyGrayCop, which fires and clears
 * canAttack, and that sends this state back to idle.
 */
using UnityEngine;

public class ActionStateGrayCopAggressive : AbstractActionState<EnemyGrayCop> {

	//instance
	public static ActionStateGrayCopAggressive instance;

	public static ActionStateGrayCopAggressive GetInstance(){
		if (instance == null){
			instance = new ActionStateGrayCopAggressive();
		}
		return instance;
	}
	
	public override void StateEnter(EnemyGrayCop context){
		context.characterMotor.ControlAxis = 0f;
		context.useLocal = false;
		context.outOfSightTimer = 0f;
	}

	public override void StateUpdate(EnemyGrayCop context){
		// CHECK TARGET
		if(context.canAttack){
			Vector3 headingToTarget = context.target.transform.position - context.transform.position;
			float directionTarget = Vector3.Dot(context.transform.TransformDirection(context.direction), headingToTarget.normalized);
			// always look to target
			if(directionTarget < 0f){
				context.Direction = -context.direction.x;
			}

			if (headingToTarget.sqrMagnitude < context.sqrLosDistance){
				context.outOfSightTimer = 0f;
				context.characterMotor.ControlAxis = 0f;

				// stear rotation to player
				// Global rotation
				context.RotateGun(Mathf.Atan2(headingToTarget.y, headingToTarget.x) * Mathf.Rad2Deg, false);

				// check if ready to attack
				if(!context.isAttacking){
					// Atan2 gives -180..180, but TargetAngle stores the angle wrapped to 0..360 to
					// match eulerAngles.z. For example, a target down-left at -135 becomes 225,
					// and the windup starts only when the gun is within 1 degree of it.
					float degreeToTarget = context.TargetAngle - context.gunJoint.rotation.eulerAngles.z;
					if(degreeToTarget > -1f && degreeToTarget < 1f){
						// SHOOT  
						context.Attack(); // create projectiles on frame
					}
				}
			} else {

				// TEMP IDLE, falls back to Idle after some delay
				context.characterMotor.ControlAxis = context.Direction; // move toward last seen direction
				// This state runs once per AI tick, so adding aiTick approximates seconds; with
				// aiTick 0.1 and a delay of 10, that is about 100 ticks without sight.
				context.outOfSightTimer += context.aiTick;

				// steer rotation to global dirction
				if(context.Direction > 0f){
					context.RotateGun(325f, true);
				} else {
					context.RotateGun(215f, true);
				}

				if(context.outOfSightTimer > context.outOfSightDelay){ 
					context.outOfSightTimer = 0f;
					context.stateMachine.ChangeActionState(ActionStateGrayCopIdle.GetInstance());
					return;
				}
			}
		} else {
			//no reload speed yet so back to default
			context.outOfSightTimer = 0f;
			context.stateMachine.ChangeActionState(ActionStateGrayCopIdle.GetInstance());
			return;
		}

		// The windup clip takes priority over the movement clips because its completion is what
		// fires the shot.
		if(context.isAttacking){
			context.animator.Play("GreyWindup"); 
			context.gunSprite.Play("Windup"); 
		} else if(context.characterMotor.OnGround){
			if(context.characterMotor.controlAxis > 0 || context.characterMotor.controlAxis < 0){
				context.animator.Play("GreyMove");
			} else {
				context.animator.Play("GreyIdle");
			}
		} else if(context.characterMotor.controlJump){
			context.animator.Play("GreyJump");
		} else {
			context.animator.Play("GreyFall");
		}
	}


	public override void StateExit(EnemyGrayCop context){
		context.isAttacking = false;
		context.gunSprite.Play("Idle"); 
	}



}
