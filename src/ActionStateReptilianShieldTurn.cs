/*
 * Pauses the shield reptilian before it reverses. Entering stops movement and plays the stop
 * animation, and once decisionTimer exceeds turnDelay, Update flips direction and hands control
 * back to the idle state.
 */
using UnityEngine;

public class ActionStateReptilianShieldTurn : AbstractActionState<EnemyReptilianShield>
{
    public static ActionStateReptilianShieldTurn instance;

    public static ActionStateReptilianShieldTurn GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianShieldTurn();

        return instance;
    }


    public override void StateEnter(EnemyReptilianShield context)
    {
        // Entry does not reset decisionTimer, so any time already accumulated counts toward the
        // turn delay.
        context.decisionDelay = context.turnDelay;
        context.animator.Play("ShieldReptilianStop");
        context.characterMotor.ControlAxis = 0;
    }

    public override void StateUpdate(EnemyReptilianShield context)
    {
        if (context.decisionTimer > context.decisionDelay)
        {
            context.decisionTimer = 0;
            // Negating the whole vector turns a facing of (1,0,0) into (-1,0,0).
            context.direction = -context.direction;
            context.stateMachine.ChangeActionState(ActionStateReptilianShieldIdle.GetInstance());
        }
        context.decisionTimer += Time.deltaTime;
    }

    public override void StateExit(EnemyReptilianShield context)
    {

    }
}
