/*
 * Coughing state for the gray cop: it stops the cop, plays the cough clip and points the gun down,
 * then returns to the previous state. coughingDelay holds the cough length (the inspector value)
 * while the cop is here, and StateExit rerolls it to an 8 to 15 second gap before the next cough.
 */
using UnityEngine;

public class ActionStateGrayCopCoughing : AbstractActionState<EnemyGrayCop> {
	
	//instance
	public static ActionStateGrayCopCoughing instance;
	
	public static ActionStateGrayCopCoughing GetInstance(){
		if (instance == null){
			instance = new ActionStateGrayCopCoughing();
		}
		return instance;
	}
	
	public override void StateEnter(EnemyGrayCop context){	
		context.animator.Play("GreyCough");
		context.coughTimer = 0f;
		context.characterMotor.ControlAxis = 0f;
		context.coughingDelay = context.coughingDelayStored;
		context.RotateGun(270f, true);
	}
	
	public override void StateUpdate(EnemyGrayCop context){
		context.coughTimer += context.aiTick;
		if (context.coughTimer > context.coughingDelay) {
			context.coughTimer = 0f;
			context.stateMachine.ReturnToPreviousState ();
			return;
		}
	}
	
	public override void StateExit(EnemyGrayCop context){
		context.coughTimer = 0f;
		context.coughingDelay = Random.Range(8f, 15f);
	}
}
