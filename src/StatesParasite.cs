/*
 * Three shared singleton states drive EnemyParasite through its state machine. Idle runs the egg's
 * hatch delay, Aggressive makes timed jump decisions, and Global runs alongside to choose
 * animation and facing and to push a hatched parasite that has a target into Aggressive. These
 * states keep no per-parasite data, and every timer and flag lives on the EnemyParasite context,
 * so one instance serves all parasites.
 */
using UnityEngine;

# region Aggressive
public class ActionStateParasiteAggressive : AbstractActionState<EnemyParasite>
{
    static ActionStateParasiteAggressive instance;

    private ActionStateParasiteAggressive()
    {

    }

    public static ActionStateParasiteAggressive GetInstance()
    {

        if (instance == null)
        {
            instance = new ActionStateParasiteAggressive();
        }

        return instance;
    }

    public override void StateEnter(EnemyParasite context)
    {
        // Entering the state turns on movement and the strike box, and isActivated starts the
        // parasite's lifetime countdown.
        context.characterMotor.enabled = true;
        context.strikeBox.SetActive(true);
        context.isActivated = true;
    }

    public override void StateUpdate(EnemyParasite context)
    {
        if (context.target != null)
        {
            // Decisions are made only on the ground. In the air, the inputs are cleared so the
            // walking jump is not repeated.
            if (context.characterMotor.OnGround == true)
            {
                context.decisionTimer += Time.deltaTime;

                // decisionTimer starts at 1.0, so with the default decisionDelay of 1.75 the first
                // decision comes after 0.75 seconds on the ground.
                if (context.decisionTimer > context.decisionDelay)
                {
                    context.decisionTimer = 0.0f;
                    Vector3 dirToTarget = (context.target.transform.position - context.transform.position).normalized;

                    // direction is local, so it is turned into world space before the dot test. A
                    // negative result means the target is behind, and the facing flips.
                    float testDir = Vector3.Dot(context.transform.TransformDirection(context.direction), dirToTarget);
                    if (testDir < 0.0f)
                    {
                        context.direction.x = -context.direction.x;
                    }

                    float testUp = Vector3.Dot(dirToTarget, context.transform.up);
                    if (context.isJumping == false)
                    {
                        // A dot above 0.3 means the target lies within about 72.5 degrees of local
                        // up. The parasite then launches straight at it with a physics impulse,
                        // and otherwise it makes a walking jump through the motor.
                        if (testUp > 0.3f)
                        {
                            // The motor is disabled so it does not override the impulse.
                            // EnemyParasite.Update turns it back on after jumpDelay.
                            context.characterMotor.enabled = false;
                            context.GetComponent<Rigidbody>().AddForce((dirToTarget * context.jumpSpeed), ForceMode.VelocityChange);
                        }
                        else
                        {
                            context.characterMotor.ControlAxis = context.direction.x;
                            context.characterMotor.controlJump = true;
                        }
                        // This flag blocks further jumps until EnemyParasite.Update clears it
                        // after jumpDelay.
                        context.isJumping = true;
                        if (context.jumpSound)
                        {
                            context.audioSourceSounds.PlayOneShot(context.jumpSound);
                        }
                    }
                }
            }
            else
            {
                context.characterMotor.controlJump = false;
                context.characterMotor.ControlAxis = 0;
            }
        }
    }

    public override void StateExit(EnemyParasite context)
    {
        context.characterMotor.enabled = false;
    }
}
#endregion

#region Global
public class ActionStateParasiteGlobal : AbstractActionState<EnemyParasite>
{
    public static ActionStateParasiteGlobal instance;

    public ActionStateParasiteGlobal()
    {

    }

    public static ActionStateParasiteGlobal GetInstance()
    {

        if (instance == null)
        {
            instance = new ActionStateParasiteGlobal();
        }

        return instance;
    }

    public override void StateEnter(EnemyParasite context)
    {
    }

    public override void StateUpdate(EnemyParasite context)
    {

        // An egg gets no animation or facing updates, which leaves the plant-stage sprite alone.
        if (context.isEgg == false)
        {
            if (context.target)
            {
                // Reference comparison with the singleton avoids re-entering Aggressive and
                // rerunning StateEnter on every frame.
                if (context.stateMachine.CurrentState != ActionStateParasiteAggressive.GetInstance())
                {
                    context.stateMachine.ChangeActionState(ActionStateParasiteAggressive.GetInstance());
                }
            }

            if (context.characterMotor.OnGround == true)
            {
                context.animator.Play("ParasiteRun");
            }
            else
            {
                // Upward velocity relative to the parasite selects the jump clip, and zero or
                // downward velocity selects the fall clip.
                if (context.characterMotor.RelativeVelocity.y > 0.0f)
                {
                    context.animator.Play("ParasiteJump");
                }
                else
                {
                    context.animator.Play("ParasiteFall");
                }
            }

            if (context.direction.x < 0.0f)
            {
                context.animator.Sprite.FlipX = true;
            }
            else
            {
                context.animator.Sprite.FlipX = false;
            }
        }

    }

    public override void StateExit(EnemyParasite context)
    {
    }

}
#endregion

#region Idle
public class ActionStateParasiteIdle : AbstractActionState<EnemyParasite>
{

    public static ActionStateParasiteIdle instance;

    public ActionStateParasiteIdle()
    {

    }

    public static ActionStateParasiteIdle GetInstance()
    {

        if (instance == null)
        {
            instance = new ActionStateParasiteIdle();
        }

        return instance;
    }

    public override void StateEnter(EnemyParasite context)
    {
    }

    public override void StateUpdate(EnemyParasite context)
    {

        // WakeUpParasite sets isHatching, and this state then counts hatchDelay (0.5 by default)
        // before hatching.
        if (context.isHatching)
        {
            context.hatchTimer += Time.deltaTime;
            if (context.hatchTimer > context.hatchDelay)
            {
                context.animator.Play("ParasiteHatch");
                // Assignment replaces any earlier completion handler, so the end of the hatch clip
                // moves the parasite into Aggressive.
                context.animator.AnimationCompleted = context.OnHatchAnimationCompleted;
                context.hatchTimer = 0.0f;
                context.isHatching = false;
                // Clearing isEgg here stops the plant from waking this parasite again and lets the
                // Global state start animating it.
                context.isEgg = false;
                if (context.birthSound)
                {
                    context.audioSourceSounds.PlayOneShot(context.birthSound);
                }
                context.SpawnShell();
            }
        }
    }

    public override void StateExit(EnemyParasite context)
    {
    }

}
#endregion
