/*
 * Follow behaviour for a ghost bound to an object: nothing happens until a target is set. Every
 * sightCheckDelay seconds it then turns its facing toward the target and swaps the target to the
 * player when the player is within lineOfSight. Each frame it refreshes vec, which
 * EnemyGhost.HandleMovement follows. It kills the ghost once the attached object is gone or
 * inactive, and falls back to that object when the current target dies.
 */
using UnityEngine;

public class ActionStateGhostIdle : AbstractActionState<EnemyGhost>
{
	#region implemented abstract members of AbstractActionState
	
	public static ActionStateGhostIdle instance;
	
	public static ActionStateGhostIdle GetInstance()
	{
		if (instance == null)
		{
			instance = new ActionStateGhostIdle();
		}
		return instance;
	}
	
	public override void StateEnter (EnemyGhost context)
	{
		context.isFollowing = true;
	}
	
	public override void StateUpdate (EnemyGhost context)
	{
		if (context.playerTarget == null)
		{
			context.playerTarget = GameObject.Find("Astronaut").GetComponent<EntityBase>();
		}

		if(context.target != null)
		{
			if(context.sightCheckTimer > context.sightCheckDelay)
			{
				context.sightCheckTimer = 0f;

				// A negative dot means the facing, turned by the child's transform, points away
				// from the target, so the sign of direction.x is flipped.
				float dot = Vector3.Dot (context.ghostChild.transform.TransformDirection (context.direction), context.vec.normalized);

				if(dot < 0f)
				{
					context.direction.x = -context.direction.x;
				}

				Vector3 tVec = context.playerTarget.transform.position - context.transform.position;
				// Squared comparison: the default lineOfSight of 5.5 becomes 30.25.
				if(tVec.sqrMagnitude <= context.sqrLineOfSight)
				{
					context.target = context.playerTarget;
				}
			}
			context.sightCheckTimer += Time.deltaTime;

			context.vec = context.target.transform.position - context.transform.position;
			
			if(context.isFollowing)
			{
				float angle = (Mathf.Atan2(context.vec.y, context.vec.x) * Mathf.Rad2Deg);
				if(context.vec.sqrMagnitude > 1)
				{
					angle = context.ghostChild.transform.eulerAngles.z;
					context.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0f, 0f, Mathf.LerpAngle(context.transform.eulerAngles.z, angle, 0.2f * Time.deltaTime)));
				}
			}
			
			if(context.attachedObject == null || context.attachedObject.activeSelf == false)
			{
				context.DoDeath();
			}
			else if(context.target.IsDead && context.target.gameObject != context.attachedObject)
			{
				context.target = context.attachedObject.GetComponent<EntityBase>();
			}
			
			if(context.direction.x > 0)
			{
				context.animator.Sprite.FlipX = false;
			}
			else
			{
				context.animator.Sprite.FlipX = true;
			}
		}
	}
	
	public override void StateExit (EnemyGhost context)
	{
		context.isFollowing = false;
	}
	#endregion
}
