/*
 * Attack state for the shield reptilian. It starts a windup whenever no attack is in progress, and
 * the shield reptilian's own attack timer then carries the dash through to EndAttack, which
 * returns to idle.
 */
using UnityEngine;

public class ActionStateReptilianShieldDash : AbstractActionState<EnemyReptilianShield>
{
    public static ActionStateReptilianShieldDash instance;

    public static ActionStateReptilianShieldDash GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianShieldDash();

        return instance;
    }


    public override void StateEnter(EnemyReptilianShield context)
    {
    }

    public override void StateUpdate(EnemyReptilianShield context)
    {
        // DoWindup sets isAttacking, so this triggers once per attack instead of every frame.
        if(!context.isAttacking)
        {
            context.DoWindup();
        }

    }

    public override void StateExit(EnemyReptilianShield context)
    {
    }
}
