/*
 * Action state that eases the carrier's angular speed toward the orbital angular speed, signed by
 * direction, and advances the orbit angle by it.
 */
using UnityEngine;

public class TRACStateOrbit2 : AbstractActionState<TRACBehaviour2>
{
	public static TRACStateOrbit2 instance;
	
	private float targetAngularSpeed = 0;
	
	public static TRACStateOrbit2 GetInstance()
	{
		if (instance == null)
		{
			instance = new TRACStateOrbit2();
		}
		
		return instance;
	}
	
	#region implemented abstract members of AbstractActionState
	
	public override void StateEnter(TRACBehaviour2 context)
	{
		// The target is fixed on entry; a later change of direction takes effect only when the
		// state is entered again.
		targetAngularSpeed = context.OrbitAngularSpeed * Mathf.Sign(context.direction);
	}
	
	public override void StateUpdate(TRACBehaviour2 context)
	{
		// SmoothStep with t = 4 × step: at 0.02 s, t is 0.08 and the speed covers about 1.8% of
		// the remaining gap per step.
		context.angularSpeed = Mathf.SmoothStep(context.angularSpeed, targetAngularSpeed, TRACBehaviour2.orbitStateAcceleration * Time.deltaTime);
		context.orbitAngle += context.angularSpeed * Time.deltaTime;
	}
	
	public override void StateExit(TRACBehaviour2 context)
	{
	}
	
	#endregion

}
