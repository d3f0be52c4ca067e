/*
 * Idle wandering for the flying saucer: once decisionDelay seconds pass it rerolls, stopping
 * horizontal input when Random.value is at most 0.4 (40%) and otherwise pushing along the stored
 * direction.
 */
using UnityEngine;

public class ActionStateFlyingSaucerIdle : AbstractActionState<EnemyFlyingSaucer>
{
	#region implemented abstract members of AbstractActionState

	public static ActionStateFlyingSaucerIdle instance;

	public static ActionStateFlyingSaucerIdle GetInstance()
	{
		if (instance == null)
		{
			instance = new ActionStateFlyingSaucerIdle();
		}
		return instance;
	}

	public override void StateEnter (EnemyFlyingSaucer context)
	{
		
	}
	
	public override void StateUpdate (EnemyFlyingSaucer context)
	{
		if(context.decisionTimer > context.decisionDelay)
		{
			float rand = Random.value;
			context.decisionTimer = 0f;
			if(rand <= 0.4f)
			{
				context.characterFloater.ControlAxis = 0f;
			}
			else
			{
				// direction.x is +1 or -1; Start sets it and OnAttack may flip it.
				context.characterFloater.ControlAxis = context.direction.x;
			}
		}
		context.decisionTimer += Time.deltaTime;
	}
	
	public override void StateExit (EnemyFlyingSaucer context)
	{
		
	}

	#endregion
}
