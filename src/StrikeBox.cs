using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Add this script to your game object and constantly update your damage
/// data as required eg Change weapons etc.
/// **You are required to set the collider to trigger mode yourself.**
/// </summary>
public class StrikeBox : MonoBehaviour
{
    /// <summary>
    /// Fields are copied into a new DamageData on every hit, so changes take effect on the next
    /// strike.
    /// </summary>
    public int damage;
    public float strikeForce;
    internal GameObject col;
    public Alliance alliance;
    public DamageType damageType;

    public float strikeDelay = 0.2f;
    // Kept for each collider, so every collider inside gets its own hit per strikeDelay.
    Dictionary<Collider, float> strikeTimers = new Dictionary<Collider, float>();
    Dictionary<Collider, float> previousTimes = new Dictionary<Collider, float>();

    public DamageData dData
    {
        get { return new DamageData(col, alliance, damage, strikeForce, damageType); }
        set
        {
            this.col = value.col;
            this.damage = value.damage;
            this.strikeForce = value.strikeForce;
            this.alliance = value.alliance;
            this.damageType = value.damageType;
        }
    }

    void OnEnable()
    {

        // Assigning the rotation to itself changes nothing.
        transform.rotation = transform.rotation;
        previousTimes.Clear();
        strikeTimers.Clear();
    }

    void Awake()
    {
        if (transform.parent != null)
        {
            // The parent is reported as the attacker; a box with no parent leaves col unset.
            col = transform.parent.gameObject;
        }


    }

    void Start()
    {
        Transform T = transform;
        while (T.parent != null)
        {
            T = T.parent;
        }

        // Trigger messages need a Rigidbody on one side; a kinematic one is added only when the
        // whole hierarchy has none.
        if (T.GetComponentInChildren<Rigidbody>() == null)
        {
            gameObject.AddComponent<Rigidbody>().isKinematic = true;
        }
    }

    //Retrieves the hurtbox component on the opponent object and
    //strikes it
    void OnTriggerEnter(Collider collider)
    {

        // Colliders sharing this box's parent belong to the same object and are not hit.
        if (collider.transform.parent != transform.parent)
        {
            DamageData dData = new DamageData(col, alliance, damage, strikeForce, damageType);
            HurtBox hurtbox = collider.GetComponent<HurtBox>();

            if (hurtbox != null)
            {
                hurtbox.ProcessDamage(dData);
                strikeTimers[collider] = strikeDelay;
                previousTimes[collider] = Time.timeSinceLevelLoad;
            }

        }

    }

    /// <summary>
    /// Repeat hits on a lingering collider come once per strikeDelay, e.g. 0.2 s gives about five
    /// hits per second.
    /// </summary>
    void OnTriggerStay( Collider collider)
    {
        float strikeTimer, previousTime;
        strikeTimers.TryGetValue(collider, out strikeTimer);
        previousTimes.TryGetValue(collider, out previousTime);

        if (strikeTimer > 0)
        {

            // Elapsed time since this collider's last stay call, measured with level time so it
            // follows the time scale.
            strikeTimer -= Time.timeSinceLevelLoad - previousTime;

        }
        else
        {
            strikeTimer = strikeDelay;
            if (collider.transform.parent != transform.parent)
            {
                DamageData dData = new DamageData(col, alliance, damage, strikeForce, damageType);
                HurtBox hurtbox = collider.GetComponent<HurtBox>();

                if (hurtbox != null)
                {

                    hurtbox.ProcessDamage(dData);
                }

            }
        }

        // Updated on every call, including the hit frame, so the next decrement covers only the
        // time since this call.
        strikeTimers[collider] = strikeTimer;
        previousTimes[collider] = Time.timeSinceLevelLoad;
    }
}
