/*
 * Drives the ring cannon each frame while this state is active. It finds a target by name and
 * starts a burst when the target is within sight range and on the cannon's up side. It keeps the
 * aim angle easing toward the target and copies that angle onto the barrel. Leaving the state
 * cancels any burst in progress.
 */
using UnityEngine;

public class ActionStateRingCannonAggressive : AbstractActionState<EnemyRingCannon> {

	public static ActionStateRingCannonAggressive instance;

	public ActionStateRingCannonAggressive() {

	}

	/// <summary>
	/// Creates the shared instance the first time it is asked for. Every cannon then uses that one
	/// stateless object and keeps its own data in the context it passes in.
	/// </summary>
	public static ActionStateRingCannonAggressive GetInstance() {
		if(instance == null) {
			instance = new ActionStateRingCannonAggressive();
		}

		return instance;
	}

	public override void StateEnter(EnemyRingCannon context){
	}

	public override void StateUpdate(EnemyRingCannon context){

		//Will poll for a player when one isn't selected.
		if(!context.isAttacking) {
			if(context.target == null) {
				context.target = GameObject.Find("Astronaut");
			}
			else {
				// The distance is measured from a point one unit below the cannon along its up
				// axis. Because of this, the dot test below also accepts targets that sit level
				// with the cannon.
				Vector3 dir  = context.target.transform.position - (context.transform.position - context.transform.up);
				if( !context.enemyIgnore && dir.sqrMagnitude <= context.sqrLosDistance) {

					dir.Normalize();
					float dirDot = Vector3.Dot(context.transform.up, dir);

					// A dot of zero or more means the target lies in the half-space above that
					// lowered point. A target directly behind the cannon's base gives a negative
					// dot and is ignored.
					if(dirDot >= 0) {
						//Attack
						context.Attack();
					}
				}
			}
		}

		// Always Aim if a target exists.
		if(context.target && !context.IsDead) {
			context.Aim();
		}

		// The barrel is rotated about z only, so fireAngle is a 2D angle in degrees.
		if(!context.IsDead) {
			//Move that cannon.
			context.barrelBase.transform.rotation = Quaternion.Euler(0.0f, 0.0f, context.fireAngle);
		}
	}

	public override void StateExit(EnemyRingCannon context){
		context.EndAttack();
	}
}
