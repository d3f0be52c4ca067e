/*
 * The shield reptilian's global state only mirrors the sprite to match direction.x each frame.
 * Positive x shows the sprite unflipped, while zero or negative shows it flipped.
 */
using UnityEngine;

public class ActionStateReptilianShieldGlobal : AbstractActionState<EnemyReptilianShield>
{
    public static ActionStateReptilianShieldGlobal instance;

    public static ActionStateReptilianShieldGlobal GetInstance()
    {
        if (instance == null) instance = new ActionStateReptilianShieldGlobal();

        return instance;
    }


    public override void StateEnter(EnemyReptilianShield context)
    {

    }

    public override void StateUpdate(EnemyReptilianShield context)
    {
        if (context.direction.x > 0)
        {
            context.animator.Sprite.FlipX = false;
        }
        else
        {
            context.animator.Sprite.FlipX = true;
        }
    }

    public override void StateExit(EnemyReptilianShield context)
    {

    }
}
