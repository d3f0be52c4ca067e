/*
 * Two value types passed between strikers and receivers. DamageData bundles the striking object,
 * alliance, damage, force and type, and DamageResult says what was hit and whether damage was
 * dealt. Being structs, they are copied when passed.
 */
using UnityEngine;

public struct DamageData
{

    public GameObject col;
    public int damage;
    public float strikeForce;
    public Alliance alliance;
    public DamageType damageType;

    public DamageData(GameObject col, Alliance alliance, int damage, float strikeForce, DamageType damageType)
    {
        this.col = col;
        this.alliance = alliance;
        this.damage = damage;
        this.strikeForce = strikeForce;
        this.damageType = damageType;

    }
    /// <summary>
    /// Short form that sets damageType to GENERAL.
    /// </summary>
    public DamageData(GameObject col, Alliance alliance, int damage, float strikeForce)
    {
        this.col = col;
        this.alliance = alliance;
        this.damage = damage;
        this.strikeForce = strikeForce;
        this.damageType = DamageType.GENERAL;

    }
}

public struct DamageResult
{
    public GameObject whatGotHit;
    public bool didDamage;


    public DamageResult(GameObject hit, bool damage)
    {
        whatGotHit = hit;
        didDamage = damage;

    }

}
