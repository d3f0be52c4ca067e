/*
 * Runs every frame alongside the active action state and handles the melee reptilian's sight
 * checks, animation choice, jumping and sprite facing. On each sight interval it either looks up
 * the target by name or, when the target is within sight range, switches to the aggressive state.
 * Jumps start in three cases: when the slope is too steep, on a periodic timer while walking, or
 * when the body has barely moved despite input. A jump holds controlJump true for jumpOffDelay
 * seconds before releasing it.
 */
using UnityEngine;

public class ActionStateReptilianGlobal : AbstractActionState<EnemyReptilianMib>
{
    public static ActionStateReptilianGlobal instance;

    public static ActionStateReptilianGlobal GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianGlobal();

        return instance;
    }


    public override void StateEnter(EnemyReptilianMib context)
    {

    }

    public override void StateUpdate(EnemyReptilianMib context)
    {
        // While there is no target, an interval only searches for one. The range test begins on
        // the next interval after the target is found.
        if(context.sightCheckTimer > context.sightCheckDelay)
        {
            if (context.target == null)
            {
                context.target = GameObject.Find("Astronaut");
            }
            else
            {
                Vector3 difference = context.target.transform.position - context.transform.position;

                // The type check stops the aggressive state from being re-entered on every
                // interval, which would replay its notice sound and reset its decision delay.
                if (!context.enemyIgnore
                    && difference.sqrMagnitude < context.sqrLosDistance
                    && context.stateMachine.CurrentState.GetType() != typeof(ActionStateReptilianAggressive))
                {
                    context.stateMachine.ChangeActionState(ActionStateReptilianAggressive.GetInstance());
                }
            }

            context.sightCheckTimer = 0;
        }
        context.sightCheckTimer += Time.deltaTime;

        if (context.characterMotor.OnGround)
        {
            if (!context.isAttacking)
            {
                if (context.characterMotor.ControlAxis == 0f)
                {
                    context.animator.Play("Idle");
                }
                else
                {
                    context.animator.Play("Walk");
                }
            }

            if (!context.isJumping)
			{
				// A slope at or above the motor's maxSlope starts a jump, but only while the
				// reptilian is trying to move.
				if(context.characterMotor.RelativeSlope >= context.characterMotor.maxSlope && context.characterMotor.ControlAxis != 0)
				{
					context.isJumping = true;
					context.characterMotor.controlJump = true;
				}
				
				// jumpDecisionTimer advances only while walking on the ground and not jumping. It
				// is not reset on stopping, so with the default 3 s a reptilian that keeps walking
				// hops about every 3 seconds.
				if (context.characterMotor.ControlAxis != 0)
				{
					context.jumpDecisionTimer += Time.deltaTime;
					
					if (context.jumpDecisionTimer > context.jumpDecisionDelay)
					{
						context.jumpDecisionTimer = 0;
						context.isJumping = true;
						context.characterMotor.controlJump = true;
					}
				}
			}
        }
        else
        {
            if (!context.isAttacking)
            {
                context.animator.Play("Fall");
            }
        }

        if (context.isJumping)
        {
            if (context.characterMotor.RelativeVelocity.y > 0)
            {
                context.animator.Play("Jump");
            }
            // With jumpOffDelay 0.5, controlJump stays true for about half a second. Clearing
            // isJumping then allows the next jump to start.
            if (context.jumpOffTimer > context.jumpOffDelay)
            {
                context.isJumping = false;
                context.jumpOffTimer = 0;
                context.characterMotor.controlJump = false;
            }
            context.jumpOffTimer += Time.deltaTime;
        }
        
        // A direction.x of zero counts as facing left and shows the flipped sprite.
        if (context.direction.x > 0)
        {
            context.animator.Sprite.FlipX = false;
        }
        else
        {
            context.animator.Sprite.FlipX = true;
        }


        if (!context.isJumping && context.characterMotor.ControlAxis != 0)
        {
            // sqrMinMoveDist 0.000025 is 0.005 squared, so moving less than 0.005 units per frame
            // for more than isStuckDelay seconds triggers a jump.
            if ((context.lastPos - context.transform.position).sqrMagnitude < context.sqrMinMoveDist)
            {
                context.isStuckTimer += Time.deltaTime;
                if (context.isStuckTimer > context.isStuckDelay)
                {
                    context.isStuckTimer = 0;
                    context.isJumping = true;
                    context.characterMotor.controlJump = true;
                }
            }
            else
            {
                context.isStuckTimer = 0;
            }
        }

        // Recorded every frame, so the stuck check always compares against the previous frame.
        context.lastPos = context.transform.position;
    }

    public override void StateExit(EnemyReptilianMib context)
    {

    }
}
