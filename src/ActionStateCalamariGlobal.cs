/*
 * Calamari state shared as one lazily created instance. Entry hooks OnGlobalTimer to the global
 * timer, each update refreshes the target direction, and exit stops that timer and clears its
 * events.
 */
using UnityEngine;

public class ActionStateCalamariGlobal : AbstractActionState<EnemyCalamari> {
	
	public static ActionStateCalamariGlobal instance;
	
	public static ActionStateCalamariGlobal GetInstance(){
		if( instance == null ){
			instance = new ActionStateCalamariGlobal();
		}
		return instance;
	}
	
	public override void StateEnter( EnemyCalamari context ){
		context.globalTimer.eventHandlers+=context.OnGlobalTimer;
		context.globalTimer.Start();
	}

	public override void StateUpdate( EnemyCalamari context ){
		context.UpdateTargetDirection();
		if( !context.squidMotor.ControlBurst )
		{
			// The limit 4 is squared speed, so idle plays at 2 units per second or less and only
			// when no controlled burst is active.
			if( context.GetComponent<Rigidbody>().velocity.sqrMagnitude <= 4f ){
				context.animator.Play("CalamariIdle");
			}
		}
	}

	public override void StateExit( EnemyCalamari context ){
		context.globalTimer.Stop();
		context.globalTimer.ClearEvents();
	}
}
