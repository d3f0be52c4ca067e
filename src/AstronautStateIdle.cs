/*
 * Gives AstronautAi a random idle routine. One shared instance serves every astronaut, so all
 * timing and choices live on the context. Each update adds frame time to decisionTimer. Once the
 * timer reaches currentDelay, the controls are reset and the delay restarts at decisionDelay. A
 * random action is then picked: look up, duck and jump are fed through HandleControls, while the
 * other actions play a pose straight on the animator.
 */
using UnityEngine;

public class AstronautStateIdle : AbstractActionState<AstronautAi>
{
    public static AstronautStateIdle instance;

    public static AstronautStateIdle GetInstance()
    {
        if (instance == null)
        {
            instance = new AstronautStateIdle();
        }
        return instance;
    }

    public override void StateEnter(AstronautAi context)
    {

    }


    public override void StateUpdate(AstronautAi context)
    {
        // A jump is pressed only on the decision update. Every later update while JUMP is the
        // current action calls ResetControls.
        if (context.action == AAiActions.JUMP)
        {
            context.ResetControls();
        }
        context.decisionTimer += Time.deltaTime;

        if (context.decisionTimer >= context.currentDelay)
        {
            context.ResetControls();

            context.decisionTimer = 0;
            context.currentDelay = context.decisionDelay;

            context.astronaut.AiAnimationControl = true;
            // With int arguments the upper bound is excluded, so randNum is 0 to 7. A value that
            // matches no case changes nothing, but it still clears firstGo.
            int randNum = UnityEngine.Random.Range(0, 8);

            switch ((AAiActions)randNum)
            {
                case AAiActions.NONE:
                    context.astronaut.animator.Play("Idle");
                    context.action = AAiActions.NONE;
                    break;
                case AAiActions.LOOKUP:
                    context.astronaut.AiAnimationControl = false;
                    context.controls.axis = new Vector2(0, 1);
                    context.astronaut.HandleControls(context.controls);
                    context.action = AAiActions.LOOKUP;
                    break;
                case AAiActions.DUCK:
                    context.astronaut.AiAnimationControl = false;
                    context.controls.axis = new Vector2(0, -1);
                    context.astronaut.HandleControls(context.controls);
                    context.action = AAiActions.DUCK;
                    break;
                case AAiActions.JUMP:

                    // While firstGo is true, a JUMP roll does nothing. firstGo is cleared after
                    // each decision, so only a decision taken while it is set skips the jump.
                    if (!context.firstGo)
                    {
                        context.astronaut.AiAnimationControl = false;
                        context.controls.buttonJumpThrottle = true;
                        context.astronaut.HandleControls(context.controls);
                        context.action = AAiActions.JUMP;
                    }

                    break;
                case AAiActions.JUMPPOSE:
                    // Holds this pose for 2 seconds instead of decisionDelay. The next decision
                    // restores decisionDelay.
                    context.currentDelay = 2f;
                    context.astronaut.animator.Play("Jump");
                    context.action = AAiActions.JUMPPOSE;
                    break;
                case AAiActions.FIGHTPOSE:
                    context.astronaut.animator.PlayFromFrame("Strike", 4);
                    context.action = AAiActions.FIGHTPOSE;
                    break;
                case AAiActions.HURTPOSE:
                    context.astronaut.animator.Play("Hurt");
                    context.action = AAiActions.HURTPOSE;
                    break;
                case AAiActions.CARRYPOSE:
                    context.astronaut.animator.Play("Carry idle");
                    context.action = AAiActions.JUMPPOSE;
                    break;
                default:
                    break;

            }

            context.firstGo = false;
        }

    }
    public override void StateExit(AstronautAi context)
    {

    }
}
