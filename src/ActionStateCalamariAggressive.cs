/*
 * Aggressive calamari state shared as one lazily created instance. Entry hooks OnMakeDecisionAggro
 * to the decision timer with a 0.5 second delay and sets turn speed 1. Each update refreshes the
 * aggro eye, and exit stops the timer and calls ClearEvents.
 */
using UnityEngine;

public class ActionStateCalamariAggressive : AbstractActionState<EnemyCalamari> {
	
	public static ActionStateCalamariAggressive instance;
	
	public static ActionStateCalamariAggressive GetInstance(){
		if( instance == null ){
			instance = new ActionStateCalamariAggressive();
		}
		return instance;
	}
	
	public override void StateEnter( EnemyCalamari context ){
		context.decisionTimer.eventHandlers += context.OnMakeDecisionAggro;
		context.decisionTimer.delay = 0.5f;
		context.decisionTimer.Start();
		context.squidMotor.turnSpeed = 1f;
	}

	public override void StateUpdate( EnemyCalamari context ){
		context.UpdateAggroEye();
	}

	public override void StateExit( EnemyCalamari context ){
		context.decisionTimer.Stop();
		context.decisionTimer.ClearEvents();
	}
}
