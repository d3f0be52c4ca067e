/*
 * Combines target detection, random wandering and walk/idle animation for the shield reptilian.
 * Every idleEnemyCheckDelay seconds, if the target is within sight range and debug ignore is off,
 * it switches to the dash state when the target is ahead or to the turn state when it is behind.
 * Either switch returns at once, so nothing else runs that frame. Otherwise, on each grounded
 * decision interval it stops with a 40% chance or walks in a random direction.
 */
using UnityEngine;

public class ActionStateReptilianShieldIdle : AbstractActionState<EnemyReptilianShield>
{
    public static ActionStateReptilianShieldIdle instance;

    public static ActionStateReptilianShieldIdle GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianShieldIdle();

        return instance;
    }


    public override void StateEnter(EnemyReptilianShield context)
    {
        context.decisionDelay = context.idleDecisionDelay;
    }

    public override void StateUpdate(EnemyReptilianShield context)
    {
        if (context.target != null)
        {
            // This timer only advances while a target exists.
            if (context.idleEnemyCheckTimer > context.idleEnemyCheckDelay)
            {
                context.idleEnemyCheckTimer = 0;
                Vector3 difference = context.target.transform.position - context.transform.position;
                float sqrDistance = difference.sqrMagnitude;
                if (!context.enemyIgnore && sqrDistance < context.sqrLosDistance)
                {
                    // Zero or positive means the target is ahead or exactly level, so it counts as
                    // in front and triggers a dash.
                    float attackDot = Vector3.Dot(context.transform.TransformDirection(context.direction), difference.normalized);

                    if (attackDot >= 0)
                    {
                        context.stateMachine.ChangeActionState(ActionStateReptilianShieldDash.GetInstance());
                        return;
                    }
                    else
                    {
                        // Turn around to the other side first
                        context.stateMachine.ChangeActionState(ActionStateReptilianShieldTurn.GetInstance());
                        return;
                    }
                }
            }

            context.idleEnemyCheckTimer += Time.deltaTime;
        }

        if (context.decisionTimer > context.decisionDelay)
        {
            if (context.characterMotor.OnGround)
            {
                float rand = UnityEngine.Random.value;
                context.decisionTimer = 0;
                // Unlike the melee idle there is no band that keeps the current input: above 0.4,
                // a new random direction is always chosen.
                if (rand <= 0.4f)
                {
                    context.characterMotor.ControlAxis = 0;
                }
                else
                {
                    // Mathf.Sign makes the input and facing exactly ±1.
                    float controlAxis = Mathf.Sign(Random.Range(-1f, 1f));
                    context.characterMotor.ControlAxis = controlAxis;
                    context.direction.x = controlAxis;
                }
            }
        }
        context.decisionTimer += Time.deltaTime;

        // Walk and idle animations are chosen here rather than in the global state, so the dash
        // and turn states keep whatever animation they play.
        if (context.characterMotor.OnGround && !context.isAttacking)
        {
            if (context.characterMotor.ControlAxis == 0)
            {
                context.animator.Play("ShieldReptilianIdle");
            }
            else
            {
                context.animator.Play("ShieldReptilianWalk");
            }
        }
    }

    public override void StateExit(EnemyReptilianShield context)
    {

    }
}
