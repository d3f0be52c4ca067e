/*
 * A mine that drifts toward the object named Astronaut while it is within losDistance. It lights
 * its six direction sectors toward the target and explodes on trigger contact with a collider on
 * the Vehicle or Astronaut layer. Update handles the chase, the sectors and the sound.
 * OnTriggerEnter sets isDead, which stops Update, damages hurt boxes within a radius of 5 and
 * starts the explode clip, whose completion deactivates the mine. The debug enemyIgnore flag
 * disables both chasing and detonation.
 */
using UnityEngine;

public class HomingMineBehaviour : MonoBehaviour
{
    /// <summary>
    /// Only detonation sets this, and it is never cleared, so a mine explodes at most once.
    /// </summary>
    private bool isDead = false;
    internal tk2dSpriteAnimator animator;
    internal bool enemyIgnore = false;

    /// <summary>
    /// Start fills this from losDistance. The default of 7.5 gives 56.25.
    /// </summary>
    internal float sqrLosDistance;

    public float losDistance = 7.5f;
    public float speed = 1.0f;
    internal GameObject target;
    internal bool isAttacking = false;
    public int damage;
    public float strikeForce;
    public DamageType damageType = DamageType.GENERAL;
    /// <summary>
    /// Start builds this from the inspector values, so edits to damage afterwards are not
    /// reflected.
    /// </summary>
    DamageData dData;
    GameObjectPoolHandle bigExplosion;
    /// <summary>
    /// Sectors 3 to 5 serve targets on the local +x side and 0 to 2 the -x side. Sectors 3 and 2
    /// light for y above 0, sectors 5 and 0 for y below 0, and sectors 4 and 1 for any y on their
    /// side.
    /// </summary>
    tk2dSpriteAnimator sectorAnim0;
    tk2dSpriteAnimator sectorAnim1;
    tk2dSpriteAnimator sectorAnim2;
    tk2dSpriteAnimator sectorAnim3;
    tk2dSpriteAnimator sectorAnim4;
    tk2dSpriteAnimator sectorAnim5;
    public AudioClip activationSound;
    public AudioClip moveSound;
    AudioSource audioSource;

    private bool activated = false;

    void Awake()
    {
        // The listener goes in during Awake so that it exists before any debug broadcast made in
        // Start.
        MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
    }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        sqrLosDistance = losDistance * losDistance;
        dData = new DamageData(gameObject, Alliance.EVIL, damage, strikeForce, damageType);
        bigExplosion = GameObjectPool.SetUpPool("Prefabs/Effects/Explosionx5");
        sectorAnim0 = transform.FindChild("Sector0").GetComponent<tk2dSpriteAnimator>();
        sectorAnim1 = transform.FindChild("Sector1").GetComponent<tk2dSpriteAnimator>();
        sectorAnim2 = transform.FindChild("Sector2").GetComponent<tk2dSpriteAnimator>();
        sectorAnim3 = transform.FindChild("Sector3").GetComponent<tk2dSpriteAnimator>();
        sectorAnim4 = transform.FindChild("Sector4").GetComponent<tk2dSpriteAnimator>();
        sectorAnim5 = transform.FindChild("Sector5").GetComponent<tk2dSpriteAnimator>();
        audioSource = GetComponent<AudioSource>();
    }

    void HandleDebugData(DebugSettingsData dData)
    {
        enemyIgnore = dData.enemyIgnore;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDead)
        {
            if (target == null)
            {
                target = GameObject.Find("Astronaut");
            }
            else
            {
                Vector3 direction = target.transform.position - transform.position;
                if (!enemyIgnore && direction.sqrMagnitude <= sqrLosDistance)
                {
                    // Each frame adds speed times deltaTime to the velocity, which acts as an
                    // acceleration with no cap. For example, speed 1 at 60 fps adds about 0.0167
                    // per frame.
                    GetComponent<Rigidbody>().AddForce(direction.normalized * speed * Time.deltaTime, ForceMode.VelocityChange);
                    animator.Play("HomingMineAggressive");

                    // The force above used the world direction, while sectors are picked in local
                    // space so they follow the mine's rotation.
                    direction = transform.InverseTransformDirection(direction);

                    // An x of exactly 0 fails both side tests and leaves all six sectors idle.
                    if (direction.x > 0.0f)
                    {
                        sectorAnim4.Play("HomingMineMove");
                        if (direction.y > 0.0f)
                        {
                            
                            sectorAnim3.Play("HomingMineMove");
                        }
                        else
                        {
                            
                            sectorAnim3.Play("HomingMineSectorIdle");
                        }
                        if (direction.y < 0.0f)
                        {
                            
                            sectorAnim5.Play("HomingMineMove");
                        }
                        else
                        {
                            
                            sectorAnim5.Play("HomingMineSectorIdle");
                        }
                    }
                    else
                    {
                        
                        sectorAnim4.Play("HomingMineSectorIdle");
                        sectorAnim3.Play("HomingMineSectorIdle");
                        sectorAnim5.Play("HomingMineSectorIdle");
                    }
                    if (direction.x < 0.0f)
                    {
                        sectorAnim1.Play("HomingMineMove");
                        if (direction.y > 0.0f)
                        {
                            
                            sectorAnim2.Play("HomingMineMove");
                        }
                        else
                        {
                            
                            sectorAnim2.Play("HomingMineSectorIdle");
                        }
                        if (direction.y < 0.0f)
                        {
                            
                            sectorAnim0.Play("HomingMineMove");
                        }
                        else
                        {
                            
                            sectorAnim0.Play("HomingMineSectorIdle");
                        }

                    }
                    else
                    {
                       
                        sectorAnim1.Play("HomingMineSectorIdle");
                        sectorAnim2.Play("HomingMineSectorIdle");
                        sectorAnim0.Play("HomingMineSectorIdle");
                    }
                    // The first frame in range plays the activation clip once, without looping.
                    // After that, the move loop starts only when nothing is playing, so it waits
                    // for the activation sound to end.
                    if (!activated)
                    {
                        if (activationSound)
                        {
                            audioSource.loop = false;
                            audioSource.clip = activationSound;
                            audioSource.Play();
                        }
                        activated = true;
                    }
                    else
                    {
                        if (moveSound)
                        {
                            if (!audioSource.isPlaying)
                            {
                                audioSource.loop = true;
                                audioSource.clip = moveSound;
                                audioSource.Play();
                            }
                        }
                    }

                }
                else
                {
                    // Leaving range resets activated, so the activation sound plays again on the
                    // next approach.
                    audioSource.Stop();
                    animator.Play("HomingMineIdle");
                    IdelizeSectors();
                    activated = false;
                }
            }
        }

    }

    void OnTriggerEnter(Collider collider)
    {
        if (!enemyIgnore)
        {
            if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle") || collider.gameObject.layer == LayerMask.NameToLayer("Astronaut"))
            {
                // Setting isDead stops Update from chasing and changing the sectors during the
                // explosion.
                isDead = true;
                animator.Play("MineExplode");
                IdelizeSectors();
                // Assignment replaces any other completion handler on this animator.
                animator.AnimationCompleted = AnimationCompleted;
                // The trigger collider is disabled at once, so later contacts cannot detonate the
                // mine again.
                gameObject.GetComponent<Collider>().enabled = false;
                // Only colliders on the HurtBox layer within radius 5 are collected. Each HurtBox
                // receives the same EVIL damage record and decides how to apply it.
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, 5.0f, 1 << LayerMask.NameToLayer("HurtBox"));
                foreach (Collider col in hitColliders)
                {
                    HurtBox hBox = col.GetComponent<HurtBox>();
                    if (hBox != null)
                    {
                        hBox.ProcessDamage(dData);
                    }
                }

                GameObject explosionInstance = bigExplosion.Generate();
                explosionInstance.transform.position = transform.position;
            }
        }
    }

    void AnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // The mine is deactivated rather than destroyed once the explode clip finishes.
        gameObject.SetActive(false);
        
    }

    void IdelizeSectors()
    {
        sectorAnim0.Play("HomingMineSectorIdle");
        sectorAnim1.Play("HomingMineSectorIdle");
        sectorAnim2.Play("HomingMineSectorIdle");
        sectorAnim3.Play("HomingMineSectorIdle");
        sectorAnim4.Play("HomingMineSectorIdle");
        sectorAnim5.Play("HomingMineSectorIdle");
    }
}
