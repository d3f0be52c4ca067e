/*
 * A static mine that explodes on trigger contact with a collider on the Vehicle layer. It plays
 * its explode clip, damages every HurtBox within radius 5, spawns one or two pooled explosion
 * effects, and broadcasts an EMP message when its damage type is EMP. The debug enemyIgnore flag
 * disables detonation, and the mine deactivates when the explode clip completes.
 */
using UnityEngine;

public class MineBehaviour : MonoBehaviour
{
    bool enemyIgnore = false;
    tk2dSpriteAnimator animator;
    public int damage;
    public float strikeForce;
    public DamageType damageType = DamageType.GENERAL;
    DamageData dData;
    GameObjectPoolHandle explosion;
    public GameObject explosionPrefab;
    GameObjectPoolHandle bigExplosion;
    public AudioClip empSound;

    void Awake()
    {
        MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
    }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        // The damage record is built once from the inspector values, with the mine itself as
        // source and EVIL alliance.
        dData = new DamageData(gameObject, Alliance.EVIL, damage, strikeForce, damageType);
        explosion = GameObjectPool.SetUpPool("Prefabs/Effects/Explosionx2");
        // bigExplosion stays null when no prefab is assigned, and OnTriggerEnter then skips it.
        if (explosionPrefab != null)
            bigExplosion = GameObjectPool.SetUpPool(explosionPrefab);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HandleDebugData(DebugSettingsData dData)
    {
        enemyIgnore = dData.enemyIgnore;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!enemyIgnore)
        {
            // Only the Vehicle layer sets off this mine, unlike the homing mine, which also reacts
            // to the Astronaut layer.
            if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
            {
                animator.Play("MineExplode");
                animator.AnimationCompleted = AnimationCompleted;
                // Turning off the collider before applying damage stops repeat triggers while the
                // explode clip plays.
                gameObject.GetComponent<Collider>().enabled = false;
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, 5.0f, 1 << LayerMask.NameToLayer("HurtBox"));
                foreach (Collider col in hitColliders)
                {
                    HurtBox hBox = col.GetComponent<HurtBox>();
                    if (hBox != null)
                    {
                        hBox.ProcessDamage(dData);
                    }
                }

                GameObject explosionInstance = explosion.Generate();
                explosionInstance.transform.position = transform.position;

                if (bigExplosion != null)
                {
                    GameObject bigExplosionInstance = bigExplosion.Generate();
                    bigExplosionInstance.transform.position = transform.position;
                }
                if (damageType == DamageType.EMP)
                {
                    // The EMP broadcast carries the clip and a 1.0 float, and it happens in
                    // addition to the normal area damage.
                    MessageSystem.Broadcast<AudioClip, float>("EMP", empSound, 1.0f);
                }
                
            }
        }
    }

    void AnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        gameObject.SetActive(false);
    }
}
