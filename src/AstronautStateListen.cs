/*
 * Holds the astronaut in an upward look while it listens. On entry it plays Idle, hands animation
 * over to the controls, sets an up axis that every update re-sends, and registers for the
 * AstronautsToIdle message.
 */
using UnityEngine;

public class AstronautStateListen : AbstractActionState<AstronautAi>
{
    public static AstronautStateListen instance;

    public static AstronautStateListen GetInstance()
    {
        if (instance == null)
        {
            instance = new AstronautStateListen();
        }
        return instance;
    }

    public override void StateEnter(AstronautAi context)
    {
        context.astronaut.animator.Play("Idle");
        context.astronaut.AiAnimationControl = false;
        context.ResetControls();
        context.controls.axis = new Vector2(0, 1);

        MessageSystem.AddListener("AstronautsToIdle", new Callback(context.AstronautsToIdle));
    }


    public override void StateUpdate(AstronautAi context)
    {
        context.astronaut.HandleControls(context.controls);
    }
    public override void StateExit(AstronautAi context)
    {
        // A new delegate over the same instance and method compares equal to the one added on
        // entry.
        MessageSystem.RemoveListener("AstronautsToIdle", new Callback(context.AstronautsToIdle));
    }
}
