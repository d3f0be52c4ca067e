/*
 * The spark cannon's aggressive state. On each update, unless an attack is under way, it finds the
 * astronaut by name and calls Attack once the target is within squared line-of-sight range.
 */
using UnityEngine;

public class ActionStateSparkCannonAgressive : AbstractActionState<EnemySparkCannon>
{
	public static ActionStateSparkCannonAgressive instance;

	public static ActionStateSparkCannonAgressive GetInstance()
	{
		if (instance == null) {
			instance = new ActionStateSparkCannonAgressive();
		}
		return instance;
	}

	public override void StateEnter (EnemySparkCannon context)
	{

	}

	public override void StateUpdate (EnemySparkCannon context)
	{
		if (context.isAttacking) {
			return;
		}

		if (context.target == null) {
			context.target = GameObject.Find("Astronaut");
			return;
		}

		// Range is measured from one unit below the cannon along its own up axis, not from its
		// pivot.
		Vector3 vec = context.target.transform.position - (context.transform.position - context.transform.up);
		if (!context.enemyIgnore && vec.sqrMagnitude <= context.sqrLosDistance) {
			context.Attack();
		}
	}

	public override void StateExit (EnemySparkCannon context)
	{

	}
}
