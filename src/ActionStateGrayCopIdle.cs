/*
 * Idle state for the gray cop and the hub of its AI. Each tick it looks for the target and
 * switches to aggressive or flee once the target is within sight range. Otherwise it wanders at
 * random every idleDelay seconds and picks animations from the motor input.
 */
using UnityEngine;

public class ActionStateGrayCopIdle : AbstractActionState<EnemyGrayCop> {
	
	//instance
	public static ActionStateGrayCopIdle instance;
	
	public static ActionStateGrayCopIdle GetInstance(){
		if (instance == null){
			instance = new ActionStateGrayCopIdle();
		}
		return instance;
	}
	
	public override void StateEnter(EnemyGrayCop context){
		// temp freeze in direction looked at
		if(context.Direction > 0f){
			context.RotateGun(325f, true);
		} else {
			context.RotateGun(215f, true);
		}
		context.characterMotor.ControlAxis = 0f;
	}
	
	public override void StateUpdate(EnemyGrayCop context){
		// SIGHT CHECK
		if (context.target == null){
			// The target is found by the object name Astronaut; until that object exists no sight
			// check runs, but wandering still does.
			context.target = GameObject.Find("Astronaut");
		} else if (!context.enemyIgnore){	// DEBUGZONE DONT MOVE TOWARD PLAYER
			Vector3 fov = context.target.transform.position - context.transform.position;
			if (fov.sqrMagnitude < context.sqrLosDistance){
				if (context.canAttack){
					// CHANGE TO AGRESSIVE
					context.stateMachine.ChangeActionState(ActionStateGrayCopAggressive.GetInstance());
				} else {
					// CHANGE TO FLEEING
					context.stateMachine.ChangeActionState(ActionStateGrayCopFlee.GetInstance());
				}
				return; // ignore MOVE PART because state aggressive/flee handles this
			}
		}
		
		//MOVE SOMETIMES
		if (context.idleTimer > context.idleDelay){
			context.idleTimer = 0f;
			// Up to 0.4 stops the cop, above 0.6 walks a random way and turns the gun to match,
			// and 0.4 to 0.6 keeps the current motion.
			float val = Random.value;
			if (val <= 0.4f){ // DONT MOVE
				context.characterMotor.ControlAxis = 0f;
			} else if (val > 0.6f){
				// Mathf.Sign returns 1 for zero, so s is always -1 or 1.
				float s = Mathf.Sign(Random.Range(-1f, 1f));
				context.characterMotor.ControlAxis = s;
				context.Direction = s;

				if(context.Direction > 0f){
					context.RotateGun(325f, true);
				} else {
					context.RotateGun(215f, true);
				}
			}
		}
		context.idleTimer += context.aiTick;
		
		
		if(context.characterMotor.OnGround){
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
	}
	
}
