/*
 * Flee state for the gray cop while its attack is on cooldown. It runs away from a target in sight
 * range and hands back to idle once attacking is possible again or the target leaves range, and
 * idle then picks the next state.
 */
using UnityEngine;

public class ActionStateGrayCopFlee : AbstractActionState<EnemyGrayCop> {
	
	//instance
	public static ActionStateGrayCopFlee instance;
	
	public static ActionStateGrayCopFlee GetInstance(){
		if (instance == null){
			instance = new ActionStateGrayCopFlee();
		}
		return instance;
	}
	
	public override void StateEnter(EnemyGrayCop context){
	}
	
	public override void StateUpdate(EnemyGrayCop context){
		// CHECK IS READY
		if(context.canAttack){
			context.stateMachine.ChangeActionState(ActionStateGrayCopIdle.GetInstance());
			return;
		}
		Vector3 fov = context.target.transform.position - context.transform.position;
		if (fov.sqrMagnitude < context.sqrLosDistance){

			// FLEEING
			Vector3 heading = context.target.transform.position - context.transform.position;
			float dp = Vector3.Dot(context.transform.TransformDirection(context.direction), heading.normalized);
			// A positive dot product means the cop faces the target, so it turns around; zero or
			// negative keeps it moving the current way.
			if (dp <= 0f){
				context.characterMotor.ControlAxis = context.direction.x;
			} else {
				context.characterMotor.ControlAxis = -context.direction.x;
				context.Direction = -context.direction.x;
			}
			
			// Uses idle's 325 and 215 local angles swapped.
			if(context.Direction > 0f){
				context.RotateGun(220f, true);
			} else {
				context.RotateGun(320f, true);
			}
		} else {
			context.stateMachine.ChangeActionState(ActionStateGrayCopIdle.GetInstance());
			return;
		}
		
		
		if(context.characterMotor.OnGround){
			if(context.characterMotor.controlAxis > 0 || context.characterMotor.controlAxis < 0){
				context.animator.Play("GreyFlee");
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
