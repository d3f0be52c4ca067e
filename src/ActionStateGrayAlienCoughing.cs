/*
 * Cough pause for the gray alien: on entry it routes animation events to the cough sound, plays
 * the cough clip and stops movement. After coughingDelay seconds it returns to idle, and on exit
 * it unhooks the event callback and clears the timer.
 */
using UnityEngine;

public class ActionStateGrayAlienCoughing : AbstractActionState<EnemyGrayAlien>
{
	#region implemented abstract members of AbstractActionState

	public static ActionStateGrayAlienCoughing instance;

	public static ActionStateGrayAlienCoughing GetInstance()
	{
		if (instance == null)
		{
			instance = new ActionStateGrayAlienCoughing();
		}
		return instance;
	}

	public override void StateEnter (EnemyGrayAlien context)
	{
		//Coughing punchline!
		context.animator.AnimationEventTriggered = context.GrayAlienCoughSound;

		context.animator.Play("GreyCough");

		context.coughTimer = 0f;
		context.characterMotor.ControlAxis = 0f;
	}
	
	public override void StateUpdate (EnemyGrayAlien context)
	{
		if(context.coughTimer > context.coughingDelay)
		{
			context.coughTimer = 0f;
			context.stateMachine.ChangeActionState(ActionStateGrayAlienIdle.GetInstance());
		}
		context.coughTimer += Time.deltaTime;
	}
	
	public override void StateExit (EnemyGrayAlien context)
	{
		context.animator.AnimationEventTriggered = null;
		context.coughTimer = 0f;
	}

	#endregion
}
