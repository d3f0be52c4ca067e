/*
 * Drives an AI astronaut in an aggressive state: each decision tick it turns toward its target,
 * attacks when close, sometimes jumps, and feeds these controls to HandleControls as a player's
 * input would be. GetInstance returns one shared object, so all per-AI state (timers, direction,
 * attack ticks) lives on the context passed in.
 */
using UnityEngine;

public class AstronautStateAgro : AbstractActionState<AstronautAi>
{
    /// <summary>
    /// A singleton implementation.
    /// </summary>
    public static AstronautStateAgro instance;

    public static AstronautStateAgro GetInstance()
    {
        if (instance == null)
        {
            instance = new AstronautStateAgro();
        }

        return instance;
    }

    public override void StateEnter(AstronautAi context)
    {
        context.astronaut.AiAnimationControl = false;
        context.FindTarget();
        // Fix to make sure a roid hit this AI.
        context.astronaut.alliance = Alliance.NEUTRAL;
        // Need a small delay at the beginning so that the movement is smooth.
        context.decisionTimer = 0f;
        // The agro delay gets up to ±0.1 seconds of jitter, e.g. 0.5 becomes 0.4 to 0.6.
        context.currentDelay = context.decisionDelayAgro + (Random.value - 0.5f) * 0.2f;
    }

    public override void StateUpdate(AstronautAi context)
    {
        context.decisionTimer += Time.deltaTime;
        if (context.decisionTimer >= context.currentDelay)
        {
            context.decisionTimer = 0f;
            if (context.target != null && !context.target.IsDead)
            {
                // A fresh state each tick releases last tick's buttons, so setting one again gives
                // HandleControls a new press edge.
                context.controls = new ControlState();
                Vector3 distance = context.target.transform.position - context.transform.position;
                // Consistently keep updating direction.
                float dotProduct = Vector3.Dot(context.transform.TransformDirection(new Vector3(context.direction, 0f)), distance.normalized);
                // A negative dot means the target is behind the current facing, so the direction
                // flips.
                if (dotProduct < 0f)
                {
                    context.direction = -context.direction; 
                }
                context.controls.axis = new Vector2(context.direction, 0f);

                if (distance.sqrMagnitude < context.sqrLosDistance)
                {
                    // Attack when the target is close enough.

                    if (context.attackTicks <= 0)
                    {
                        // From 0 this attacks, resets to 3 and drops to 2 below, so it strikes
                        // every third in-range tick.
                        context.controls.buttonAttackEject = true;
                        context.attackTicks = 3;
                    }
                    context.attackTicks--;
                }

                // Jump randomly.
                float jumping = Random.value;
                // About a 5% chance per tick.
                if (jumping < 0.05)
                {
                    context.controls.buttonJumpThrottle = true;
                }

                // Pass the controls to the astronaut.
                context.astronaut.HandleControls(context.controls);
            }
            else
            {
                context.FindTarget();
                if (context.target == null)
                {
                    // With no target found, the state machine gets a null state and the controls
                    // are reset.
                    context.stateMachine.ChangeActionState(null);
                    context.ResetControls();
                }
            }
        }
    }

    public override void StateExit(AstronautAi context)
    {
    }
}
