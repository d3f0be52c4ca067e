/*
 * Action state that makes the carrier track a released object's angle around the level centre and
 * derive its angular speed from the change between steps.
 */
using UnityEngine;

public class TRACStateFollow2 : AbstractActionState<TRACBehaviour2>
{
	/// <summary>
	/// A single shared instance, so previousAngle is common to every carrier using this state.
	/// </summary>
	public static TRACStateFollow2 instance;
	
	private float previousAngle = 0;
	
	public static TRACStateFollow2 GetInstance()
	{
		if (instance == null)
		{
			instance = new TRACStateFollow2();
		}
		
		return instance;
	}
	
	#region implemented abstract members of AbstractActionState
	
	public override void StateEnter(TRACBehaviour2 context)
	{
		// Seeds from the carrier's current angle, so the first delta measures the gap to the
		// followed object.
		previousAngle = context.orbitAngle;
	}
	
	public override void StateUpdate(TRACBehaviour2 context)
	{
		if (context.FollowedObject != null)
		{
			Vector3 position = context.FollowedObject.transform.position;
			Vector3 levelCenter = context.LevelCenter;
			
			Vector2 direction = new Vector2(position.x - levelCenter.x, position.y - levelCenter.y);
			float angle = Mathf.Rad2Deg * (Mathf.Atan2(direction.y, direction.x));
			
			// Unwraps crossings of ±180° so the step stays small. Example: previous 179 and now
			// −179 sets previous to −181, giving a delta of 2 rather than −358.
			if ((angle < -90 && previousAngle > 90))
			{
				previousAngle -= 360;
			}
			else if (angle > 90 && previousAngle < -90)
			{
				previousAngle += 360;
			}
			
			float deltaAngle = angle - previousAngle;
			
			context.orbitAngle = angle;
			context.angularSpeed = deltaAngle / Time.deltaTime;
			// Direction follows the measured motion, so a later release or orbit uses the followed
			// object's sense of travel.
			context.direction = Mathf.Sign(context.angularSpeed);
			
			previousAngle = angle;
		}
	}
	
	public override void StateExit(TRACBehaviour2 context)
	{
	}
	
	#endregion
}
