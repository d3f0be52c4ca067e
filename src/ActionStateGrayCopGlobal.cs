/*
 * Global state for the gray cop, installed beside the action state when the cop becomes visible.
 * It schedules coughs, flips the body sprite to match the facing, and flips the gun when it points
 * left.
 */
using UnityEngine;

public class ActionStateGrayCopGlobal : AbstractActionState<EnemyGrayCop> {

	//instance
	public static ActionStateGrayCopGlobal instance;
	
	public static ActionStateGrayCopGlobal GetInstance(){
		if (instance == null){
			instance = new ActionStateGrayCopGlobal();
		}
		return instance;
	}
	
	public override void StateEnter(EnemyGrayCop context){
	}
	
	public override void StateUpdate(EnemyGrayCop context){
		// COUGH
		if(!(context.stateMachine.CurrentState is ActionStateGrayCopCoughing)){
			context.coughTimer += context.aiTick;
			if (context.coughTimer > context.coughingDelay) {
				context.coughTimer = 0f;
				context.stateMachine.ChangeActionState(ActionStateGrayCopCoughing.GetInstance());
			}
		}
		
		
		if(context.direction.x < 0f){
			context.animator.Sprite.FlipX = true;
		} else {
			context.animator.Sprite.FlipX = false;
		}

		// rotate hack up when upside down
		if(context.gunSprite != null){
			// Local angles between 90 and 270 aim leftward; for example, 215 sets Y scale to -1 so
			// the gun sprite is not upside down, and 325 restores it.
			if(context.gunJoint.localRotation.eulerAngles.z > 90 && context.gunJoint.localRotation.eulerAngles.z < 270){
				context.gunJoint.transform.localScale = new Vector3 (1, -1, 1);
			} else {
				context.gunJoint.transform.localScale = Vector3.one;
			}
		}
	}
	
	public override void StateExit(EnemyGrayCop context){
	}
}
