/*
 * Idle calamari state shared as one lazily created instance. Entry hooks OnMakeDecision to the
 * decision timer, delays it by the motor's next burst delay and sets turn speed 0.5, half the
 * aggressive state's. Updates refresh the eye, and exit stops the timer and clears its events.
 */
using UnityEngine;

public class ActionStateCalamariIdle : AbstractActionState<EnemyCalamari> {
	
	public static ActionStateCalamariIdle instance;
	
	public static ActionStateCalamariIdle GetInstance(){
		if( instance == null ){
			instance = new ActionStateCalamariIdle();
		}
		return instance;
	}
	
	public override void StateEnter( EnemyCalamari context ){
		context.decisionTimer.eventHandlers += context.OnMakeDecision;
		context.decisionTimer.delay = context.squidMotor.nextBurstDelay;
		context.decisionTimer.Start();
		context.squidMotor.turnSpeed = 0.5f;
	}

	public override void StateUpdate( EnemyCalamari context ){
		context.UpdateEye();
	}

	public override void StateExit( EnemyCalamari context ){
		context.decisionTimer.Stop();
		context.decisionTimer.ClearEvents();
	}
}
