/*
 * Makes the melee reptilian wander at random. When decisionTimer passes the idle delay while
 * grounded, it draws a value and either stops (0 to 0.4), keeps its current input (above 0.4 up to
 * 0.6), or walks in a random direction (above 0.6).
 */
using UnityEngine;

public class ActionStateReptilianIdle : AbstractActionState<EnemyReptilianMib>
{
    public static ActionStateReptilianIdle instance;

    public static ActionStateReptilianIdle GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianIdle();

        return instance;
    }


    public override void StateEnter(EnemyReptilianMib context)
    {
        context.decisionDelay = context.idleDecisionDelay;
    }

    public override void StateUpdate(EnemyReptilianMib context)
    {
        if (context.decisionTimer > context.decisionDelay)
        {
            if (context.characterMotor.OnGround)
            {
                float rand = UnityEngine.Random.value;
                // The timer resets only on the ground. A decision that falls due in the air waits
                // and fires on landing.
                context.decisionTimer = 0;
                if(rand <= 0.4f)
                {
                    context.characterMotor.ControlAxis = 0;
                }
                else if(rand > 0.6f)
                {
                    // Mathf.Sign gives 1 for zero or positive and -1 for negative, so the input
                    // and facing are always exactly ±1.
                    float controlAxis = Mathf.Sign(Random.Range(-1f, 1f));
                    context.characterMotor.ControlAxis = controlAxis;
                    context.direction.x = controlAxis;
                }
            }
        }
        context.decisionTimer += Time.deltaTime;
    }

    public override void StateExit(EnemyReptilianMib context)
    {

    }
}
