/*
 * Drives the melee reptilian while it has a target. On each decision interval it turns to face the
 * target, starts a windup when the target is close enough, and flags the target as fading once it
 * moves beyond sight range. Entering sets the aggressive decision interval and plays the notice
 * sound. When fading has lasted longer than targetFadeDelay, control returns to the idle state.
 * Exit deactivates both strike zones so no hit box stays live after the state ends.
 */
using UnityEngine;

public class ActionStateReptilianAggressive : AbstractActionState<EnemyReptilianMib>
{
    public static ActionStateReptilianAggressive instance;

    public static ActionStateReptilianAggressive GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianAggressive();

        return instance;
    }


    public override void StateEnter(EnemyReptilianMib context)
    {
        context.decisionDelay = context.aggroDecisionDelay;
        if (context.noticeSound)
        {
            context.audioSourceSounds.PlayOneShot(context.noticeSound);
        }
    }

    public override void StateUpdate(EnemyReptilianMib context)
    {
        if (context.decisionTimer > context.decisionDelay)
        {
            if (context.target != null)
            {
                Vector3 difference = context.target.transform.position - context.transform.position;
                float sqrDistance = difference.sqrMagnitude;

                // The dot of the world-space facing with the normalized offset is zero or positive
                // when the target is ahead or exactly level. A target directly behind gives -1,
                // and the else branch then reverses both the motor input and the facing.
                float attackDot = Vector3.Dot(context.transform.TransformDirection(context.direction), difference.normalized);

                if (attackDot >= 0)
                {
                    context.characterMotor.ControlAxis = context.direction.x;
                }
                else
                {
                    context.characterMotor.ControlAxis = -context.direction.x;
                    context.direction.x = -context.direction.x;
                }

                // Squared distances avoid a square root. isAttacking stops a new windup from
                // restarting one that is already running.
                if (sqrDistance <= context.sqrAttackDistance && !context.isAttacking)
                {
                    context.Windup();
                }

                // A target that comes back within range clears the fade and restarts its timer, so
                // only continuous absence counts toward giving up.
                if (sqrDistance > context.sqrLosDistance)
                {
                    context.isTargetFading = true;
                }
                else
                {
                    context.isTargetFading = false;
                    context.targetFadeTimer = 0;
                }
            }
            context.decisionTimer = 0;
        }
        // The timer keeps counting when there is no target, so the next decision pass runs as soon
        // as one is set.
        context.decisionTimer += Time.deltaTime;

        if (context.isTargetFading)
        {
            // Returning right after the state change keeps the fade timer from advancing on a
            // state this object no longer runs.
            if (context.targetFadeTimer > context.targetFadeDelay)
            {
                context.isTargetFading = false;
                context.stateMachine.ChangeActionState(ActionStateReptilianIdle.GetInstance());
                return;
            }

            context.targetFadeTimer += Time.deltaTime;
        }
    }

    public override void StateExit(EnemyReptilianMib context)
    {
        context.leftStrikeZone.SetActive(false);
        context.rightStrikeZone.SetActive(false);
    }
}
