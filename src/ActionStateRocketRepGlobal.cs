/*
 * Runs alongside the reptilian's action states as its global state. It handles jumping, idle, walk
 * and jump animations, and sprite facing. A jump is held for a single update: the flag set here is
 * released at the start of the next call. While grounded and moving, the enemy jumps on slopes
 * steeper than maxSlope or after it has been stuck long enough. The Fire and Laugh states remove
 * this state on entry and restore it on exit.
 */
using UnityEngine;

public class ActionStateRocketRepGlobal : AbstractActionState<EnemyRocketReptilian> {
	
	public static ActionStateRocketRepGlobal instance;

	public ActionStateRocketRepGlobal() {
		
	}

	public static ActionStateRocketRepGlobal GetInstance() {
		if(instance == null) {
			instance = new ActionStateRocketRepGlobal();
		}
		
		return instance;
	}


	public override void StateEnter(EnemyRocketReptilian context){
	}

	public override void StateUpdate(EnemyRocketReptilian context){
		// A jump requested on the previous update is released here, so controlJump stays true for
		// exactly one update.
		if (context.isJumping) {
			context.isJumping = false;
			context.characterMotor.controlJump = false;
		}

		if(context.characterMotor.OnGround) {
			//animations according to last action state.
			if(context.stateMachine.CurrentState.GetType() != typeof(ActionStateRocketRepFire)) {
				if(context.characterMotor.ControlAxis == 0) {
					context.animator.Play("RocketReptilianIdle");
				}
				else {
					context.animator.Play("RocketReptilianWalk");
				}
			}
			//Testing jumping
			//If we have a 45 deg angle, then we are done.
			if(!context.isJumping && context.characterMotor.ControlAxis != 0.0f) {
				// The enemy jumps when the ground slope relative to it is steeper than the motor's
				// maxSlope.
				if(context.characterMotor.RelativeSlope > context.characterMotor.maxSlope) {
					context.isJumping = true;
					context.characterMotor.controlJump = true;
				}
				//stuck checker
				if((context.lastPos - context.transform.position).sqrMagnitude < context.sqrMinMoveDist) {
					context.isStuckTimer += context.aiTickDelay;
					if(context.isStuckTimer > context.isStuckDelay) {
						context.isStuckTimer = 0;
						context.isJumping = true;
						context.characterMotor.controlJump = true;
					}
				}
				else {
					// Any movement larger than the threshold restarts the stuck count from zero.
					context.isStuckTimer = 0;
				}
			}
		}
		else { //Try to execute the next jump.
			// The jump clip is not played during an attack, so an airborne attack keeps its own
			// animation.
			if(!context.isAttacking) {
				context.animator.Play("RocketReptilianJump");
			}
		}
		// lastPos is recorded on every update, including in the air, so the stuck check always
		// compares two consecutive updates.
		context.lastPos = context.transform.position;

		//Flipx => dir.x > 0
		if(context.direction.x > 0) {
			context.animator.Sprite.FlipX = true;
		}
		else {
			context.animator.Sprite.FlipX = false;
		}
	}

	public override void StateExit(EnemyRocketReptilian context){
	}

}
