/*
 * Freezes the reptilian in a laugh for laughDelay worth of ticks and then returns it to idle.
 * Entry removes the global state, clears the attack flag and stops all movement. Exit restores the
 * global state and silences the audio, so the two must stay paired.
 */
using UnityEngine;

public class ActionStateRocketRepLaugh : AbstractActionState<EnemyRocketReptilian> {
	
	public static ActionStateRocketRepLaugh instance;

	public ActionStateRocketRepLaugh() {
		
	}

	public static ActionStateRocketRepLaugh GetInstance() {
		if(instance == null) {
			instance = new ActionStateRocketRepLaugh();
		}
		
		return instance;
	}


	public override void StateEnter(EnemyRocketReptilian context){
		context.stateMachine.ChangeGlobalState (null);//Disable global keys
		context.isAttacking = false;
		context.animator.Play ("RocketReptilianLaugh");
		context.characterMotor.ControlAxis = 0;
		context.characterMotor.controlJump = false;
		// laughSound only gates the sound; what plays is whatever clip audioSource already holds.
		if(context.laughSound) {
			context.audioSource.Play();
		}
	}

	public override void StateUpdate(EnemyRocketReptilian context){
		context.laughTimer += context.aiTickDelay;
		if(context.laughTimer > context.laughDelay) {
			// The timer is reset before leaving so the next laugh starts counting from zero.
			context.laughTimer = 0;
			context.stateMachine.ChangeActionState(ActionStateRocketRepIdle.GetInstance());
		}
	}

	public override void StateExit(EnemyRocketReptilian context){
		context.stateMachine.ChangeGlobalState (ActionStateRocketRepGlobal.GetInstance ());
		context.audioSource.Stop ();
	}

}
