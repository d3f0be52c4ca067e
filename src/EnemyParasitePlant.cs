/*
 * A stationary plant that births parasite eggs and wakes one when the object named Astronaut comes
 * within the egg's range. Update decides by plantMode when a birth clip should start, but the
 * parasite is created in OnBirthAnimationTrigger when the clip raises its frame event, so spawn
 * holds the newest parasite only from then on. AnimationEnd returns the plant to its idle clip
 * after a birth or fire clip. On death the plant kills an unhatched egg and drops its animation
 * callbacks.
 */
using UnityEngine;

public class EnemyParasitePlant : EntityBase
{
    /// <summary>
    /// ONESHOT births only while spawn is null. ONEATTHETIME replaces the parasite after it dies.
    /// TIMED replaces it once it has become active or died, so several parasites can be alive at
    /// once.
    /// </summary>
    public enum PlantMode { ONESHOT, ONEATTHETIME, TIMED };
    public PlantMode plantMode = PlantMode.ONESHOT;
    public AudioSource loopSoundSource;
    public AudioSource soundFXSource;
    public AudioClip birthSound;
    public AudioClip fireSound;
    public AudioClip deathSound;

    EnemyParasite spawn;
    Vector3 spawnPoint;

    public float respawntime = 15.0f;
    /// <summary>
    /// The first respawn wait uses this starting value, and later waits use respawntime.
    /// </summary>
    private float spawnTimer = 15.0f;

    tk2dSpriteAnimator animator;
    
    GameObject target;

    protected override void Awake()
    {
        HurtBox hBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        hBox.hurtEvent += ProcessDamage;
        alliance = Alliance.EVIL;
        animator = gameObject.GetComponent<tk2dSpriteAnimator>();
        // The birth clip's frame event is what creates each parasite.
        animator.AnimationEventTriggered += OnBirthAnimationTrigger;
        animator.AnimationCompleted += AnimationEnd;
    }

    protected override void Update()
    {
        base.Update();

        if (!isDead)
        {
            switch (plantMode)
            {
                case PlantMode.ONESHOT:
                    {
                        if (spawn == null)
                        {
                            // spawn stays null until the birth animation event fires, so
                            // SpawnParasite may be called on several frames; calls made while
                            // the birth clip plays are ignored.
                            SpawnParasite();
                        }
                    }
                    break;
                case PlantMode.ONEATTHETIME:
                    {
                        if (spawn == null)
                        {
                            SpawnParasite();
                        }
                        else
                        {
                            // The countdown runs only while the current parasite is dead. It
                            // resets to respawntime just before the next birth starts.
                            if (spawn.IsDead == true)
                            {
                                spawnTimer -= Time.deltaTime;
                                if (spawnTimer < 0.0f)
                                {
                                    spawnTimer = respawntime;
                                    SpawnParasite();
                                }
                            }
                        }
                    }
                    break;
                case PlantMode.TIMED:
                    {
                        if (spawn == null)
                        {
                            SpawnParasite();
                        }
                        else
                        {
                            // isActivated is set when the parasite enters its Aggressive state, so
                            // the countdown begins once it has hatched and is attacking.
                            if (spawn.isActivated == true || spawn.IsDead == true)
                            {
                                spawnTimer -= Time.deltaTime;
                                if (spawnTimer < 0.0f)
                                {
                                    spawnTimer = respawntime;
                                    SpawnParasite();
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        if (!isDead)
        {
            if (target == null)
            {
                // The name lookup repeats every frame until an object named Astronaut exists.
                target = GameObject.Find("Astronaut");
            }
            else
            {
                if (spawn != null)
                {
                    // Only a live egg that is not already hatching can be woken, which keeps the
                    // wake and fire clip from repeating for the same egg.
                    if ((spawn.isEgg) && (spawn.isHatching == false) && (spawn.IsDead == false))
                    {
                        // No wake happens while the birth clip plays, so the fire clip never cuts
                        // off a birth.
                        if (animator.IsPlaying("ParasitePlantBirth") == false)
                        {
                            Vector3 direction = target.transform.position - transform.position;
                            // The distance is measured from the plant, but the range limit and the
                            // ignore flag come from the egg.
                            if (!spawn.enemyIgnore && direction.sqrMagnitude <= spawn.sqrLosDistance)
                            {
                                spawn.WakeUpParasite(target);
                                animator.Play("ParasitePlantFire");
                                if (fireSound)
                                {
                                    soundFXSource.PlayOneShot(fireSound);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void EndFireAnimation()
    {
        animator.Play("ParasitePlantIdle");
    }

    void SpawnParasite()
    {
        // A repeated call during a birth is ignored, so the Update modes cannot restart the clip
        // on every frame.
        if (animator.IsPlaying("ParasitePlantBirth"))
        {
            return;
        }
        animator.Play("ParasitePlantBirth");
        if (birthSound)
        {
            soundFXSource.PlayOneShot(birthSound);
        }
    }

    /// <summary>
    /// Every animation event raised on this animator creates a parasite, whatever the clip or
    /// frame.
    /// </summary>
    void OnBirthAnimationTrigger(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame)
    {
        // load a parasite from the resources
        GameObject parasiteBank = Resources.Load<GameObject>("Prefabs/Enemies/Parasite");
        spawn = GameObject.Instantiate(parasiteBank).GetComponent<EnemyParasite>();
        // move him into position
        Vector3 offset = transform.position + transform.up * 0.6f + new Vector3(0, 0, -transform.position.z); // move in the direction of our up
        offset.z = 0;
        // The offset is added to the prefab's own position, which is not replaced.
        spawn.transform.position += offset;
        spawn.transform.rotation = transform.rotation;
        // An object named DynamicEnemies must exist, or Find returns null and the parent
        // assignment throws.
        spawn.transform.parent = GameObject.Find("DynamicEnemies").transform;
    }

    void EndBirthAnimation()
    {
        animator.Play("ParasitePlantIdle");
    }

    void AnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        switch (clip.name)
        {
            case "ParasitePlantBirth":
                EndBirthAnimation();
                break;
            case "ParasitePlantFire":
                EndFireAnimation();
                break;
            default:
                break;
        }
    }

    protected override void ReactDeath(DamageData dData)
    {
        if (deathSound)
        {
            soundFXSource.PlayOneShot(deathSound);
        }
        base.ReactDeath(dData);
        MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
        // Only an unhatched egg dies with the plant. A hatched parasite keeps living.
        if (spawn != null && spawn.isEgg == true)
        {
            spawn.SendMessage("ProcessDamage", new DamageData(gameObject, Alliance.GOOD, 100, 0.0f));
        }
        animator.Play("ParasitePlantDead");
        // Clearing both delegates stops any further births and idle returns after the dead clip.
        animator.AnimationCompleted = null;
        animator.AnimationEventTriggered = null;
        loopSoundSource.Stop();
        loopSoundSource.loop = false;
        // The plant's own collider is turned off, so it can no longer be touched or hit through
        // it.
        GetComponent<Collider>().enabled = false;
    }
}
