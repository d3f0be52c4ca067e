/*
 * Runs the rocket-firing behaviour of the reptilian enemy. On entry it plays the windup animation,
 * stops movement and clears the global state. While the state is active, it fires when allowed and
 * when a short raycast toward the target first hits layer 10 or 11. It also keeps the enemy facing
 * the target and drops back to idle once the target leaves the attack band. Exit clears the attack
 * flag and puts the global state back.
 */
using UnityEngine;

public class ActionStateRocketRepFire : AbstractActionState<EnemyRocketReptilian> {

	public static ActionStateRocketRepFire instance;

	public ActionStateRocketRepFire() {

	}

	public static ActionStateRocketRepFire GetInstance() {
		if(instance == null) {
			instance = new ActionStateRocketRepFire();
		}
		
		return instance;
	}

	public override void StateEnter(EnemyRocketReptilian context){
		// The windup animation's event callback is hooked to the enemy's AllowAttack before the
		// clip starts, so the hook is already in place when the event fires.
		context.animator.AnimationEventTriggered = context.AllowAttack;
		context.animator.Play ("RocketReptilianWindup");
		context.characterMotor.controlAxis = 0;
		context.characterMotor.controlJump = false;
		// With the global state removed, its jump, walk and idle handling cannot override the
		// windup clip or the zeroed movement.
		context.stateMachine.ChangeGlobalState (null);
	}

	public override void StateUpdate(EnemyRocketReptilian context){
		if (context.target == null) {
			context.target = GameObject.Find ("Astronaut");
		} else if(context.target != null && !context.enemyIgnore && !context.isAttacking) {

			//Fire a Rocket if possible(line of sight)
			RaycastHit losHit;
			// This is a layer mask for the raycast below. Only the final layer test decides
			// whether a rocket is fired.
			int layerMask = 203627520;
			Vector3 losDir = context.target.transform.position - context.transform.position;
			// The ray reaches only 10 units. A target that is inside sqrLosDistance but farther
			// than 10 units is never fired on. Only the first collider on the mask along the ray
			// counts.
			if(context.allowAttack && Physics.Raycast(context.transform.position, losDir, out losHit, 10.0f, layerMask)) {
				if(losHit.collider.gameObject.layer == 10 ||
				   losHit.collider.gameObject.layer == 11) {
					context.FireRocket ();
				}
			}

			//Always update direction.

			//direction
			float dirDot = Vector3.Dot(context.transform.TransformDirection(context.direction), losDir);
			// A negative dot means the facing direction points away from the target. Only x is
			// mirrored, which turns the enemy around.
			if(dirDot < 0) {
				context.direction.x = -context.direction.x;
			}

			//Flipx => dir.x > 0
			if(context.direction.x > 0) {
				context.animator.Sprite.FlipX = true;
			}
			else {
				context.animator.Sprite.FlipX = false;
			}

			//distance to attack
			if(losDir.sqrMagnitude < context.sqrAttackMinDist || losDir.sqrMagnitude > context.sqrLosDistance) {
				context.stateMachine.ChangeActionState(ActionStateRocketRepIdle.GetInstance());
			}
		}
	}

	public override void StateExit(EnemyRocketReptilian context){
		// isAttacking is cleared here so that idle, flee and the global jump animation all see the
		// enemy as free again.
		context.isAttacking = false;
		context.stateMachine.ChangeGlobalState (ActionStateRocketRepGlobal.GetInstance ());
	}

}
