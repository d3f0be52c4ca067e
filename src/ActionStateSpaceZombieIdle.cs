/*
 * Drives a space zombie's patrol. It walks one way and reverses when its decision timer runs out
 * or it touches a wall, grunts at random intervals, and turns its sprite to match its heading.
 * Once the astronaut target is within range, it starts a windup. A single shared instance serves
 * every zombie, so all per-zombie state lives on the context passed in.
 */
using UnityEngine;

public class ActionStateSpaceZombieIdle : AbstractActionState<EnemySpaceZombie>
{
	public static ActionStateSpaceZombieIdle instance;

	public static ActionStateSpaceZombieIdle GetInstance()
	{
		if (instance == null) {
			instance = new ActionStateSpaceZombieIdle();
		}
		return instance;
	}

	public override void StateEnter (EnemySpaceZombie context)
	{
	}

	public override void StateUpdate (EnemySpaceZombie context)
	{
		// Touching a wall forces the timer to zero so the reversal below happens in this same
		// update.
		if (context.characterMotor.OnLeftWall || context.characterMotor.OnRightWall) {
			context.decisionTimer = 0f;
		}
		// With decisionDelay 10 and the timer starting at 0, the first update turns a right-facing
		// zombie left, and it turns again after 10 seconds or on reaching a wall. No turn happens
		// mid-attack.
		if (context.decisionTimer <= 0f && !context.isAttacking) {
			context.decisionTimer = context.decisionDelay;
			context.direction = -context.direction;
			context.characterMotor.ControlAxis = context.direction.x;
		}
		context.decisionTimer -= Time.deltaTime;

		if (context.gruntTimer > context.gruntDelay) {
			context.GruntRandomly();
			context.gruntTimer = 0f;
		}
		context.gruntTimer += Time.deltaTime;

		if (!context.isAttacking) {
			context.animator.Play ("SpaceZombieWalk");
		}
		if (context.direction.x > 0f) {
			context.animator.Sprite.FlipX = false;
		} else {
			context.animator.Sprite.FlipX = true;
		}

		// While no target is set, the astronaut is looked up by name, and that update skips the
		// range check.
		if (context.target == null) {
			context.target = GameObject.Find("Astronaut");
			return;
		}

		Vector3 vec = context.target.transform.position - context.transform.position;
		// Squared distances avoid a square root. For example, losDistance 1 gives 1, so a target
		// 0.8 units away (0.64) triggers Windup.
		if (!context.enemyIgnore && vec.sqrMagnitude <= context.sqrLosDistance && !context.isAttacking) {
			context.Windup();
		}
	}

	public override void StateExit (EnemySpaceZombie context)
	{
	}
}
