/*
 * Runs as the flying saucer's global state, next to its action state. Every sightCheckDelay
 * seconds it finds the "Astronaut" object if it has no target yet. Once it has one, it measures
 * the target's angle and squared distance in the saucer's local space and switches the action
 * state to aggressive or idle. While no attack runs, it also keeps the idle or move clip in step
 * with the floater input.
 */
using UnityEngine;

public class ActionStateFlyingSaucerGlobal : AbstractActionState<EnemyFlyingSaucer>
{
	#region implemented abstract members of AbstractActionState
	public static ActionStateFlyingSaucerGlobal instance;

	public static ActionStateFlyingSaucerGlobal GetInstance()
	{
		if (instance == null)
		{
			instance = new ActionStateFlyingSaucerGlobal();
		}
		return instance;
	}

	public override void StateEnter (EnemyFlyingSaucer context)
	{

	}

	public override void StateUpdate (EnemyFlyingSaucer context)
	{
		if(context.sightCheckTimer > context.sightCheckDelay)
		{
			if(context.target == null)
			{
				context.target = GameObject.Find("Astronaut");
			}
			else
			{
				Vector3 tVec = context.target.transform.position - context.transform.position;
				tVec = context.transform.InverseTransformDirection(tVec);
				float angle = Mathf.Atan2(tVec.y, tVec.x) * Mathf.Rad2Deg;
				// Example: a target straight below the saucer gives local (0, -1), atan2 yields
				// -90, and wrapping makes it 270, which lies inside the default 225 to 315 attack
				// zone.
				if(angle < 0f) angle += 360f;
				if(angle > 360f) angle -= 360f;

				if(context.enemyIgnore == false && angle > context.attackZoneLeft && angle < context.attackZoneRight)
				{
					// Switches only when closer than attackDistance and not already aggressive, so
					// the aggressive state is not re-entered on every check.
					if(tVec.sqrMagnitude < context.sqrAttDist && context.stateMachine.CurrentState.GetType() != typeof(ActionStateFlyingSaucerAggressive))
					{
						context.stateMachine.ChangeActionState(ActionStateFlyingSaucerAggressive.GetInstance());
					}
				}
				else
				{
					if(context.stateMachine.CurrentState.GetType() != typeof(ActionStateFlyingSaucerIdle))
					{
						context.stateMachine.ChangeActionState(ActionStateFlyingSaucerIdle.GetInstance());
					}
				}
			}
			context.sightCheckTimer = 0f;
		}
		context.sightCheckTimer += Time.deltaTime;

		if(!context.isAttacking)
		{
			if(context.characterFloater.ControlAxis == 0f)
			{
				context.animator.Play("FlyingSaucerIdle");
			}
			else
			{
				context.animator.Play("FlyingSaucerMove");
			}
		}
	}

	public override void StateExit (EnemyFlyingSaucer context)
	{

	}
	#endregion
}
