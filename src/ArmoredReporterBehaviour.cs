using UnityEngine;

/// <summary>
/// Armoured enemy whose only reaction is announcing its death.
/// </summary>
public class ArmoredReporterBehaviour : EntityBase
{
    tk2dSpriteAnimator animator;

    // Use this for initialization
    void Start()
    {
        alliance = Alliance.EVIL;
        animator = GetComponent<tk2dSpriteAnimator>();
        HurtBox hBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        hBox.hurtEvent += this.ProcessDamage;
    }

    public override void ProcessDamage(DamageData dData)
    {
        // Once a hit kills it, the hurt box is disabled so the broadcast happens once.
        base.ProcessDamage(dData);
        if (isDead == true)
        {
            transform.FindChild("HurtBox").gameObject.SetActive(false);
            animator.Play("ArmoredReporterDead");
            MessageSystem.Broadcast("ReporterDeath");
        }
    }
}
