/*
 * Fires a one-shot explosion on the first Update after the component is enabled. OnEnable builds
 * the damage payload and the layer mask and arms a flag. The next Update may broadcast a camera
 * shake, then pushes physics bodies within the radius, with or without damage, and disarms the
 * flag. Re-enabling the object triggers the explosion again.
 */
using UnityEngine;

public class BigExplosionBehaviour : MonoBehaviour
{
    bool explode = false;
    public float radius, force;
    public string[] layers;
    public bool doDamage;
    public int damage;
    public Alliance alliance;
    public float camShakeMagnitude = 0.5f;
    public bool useCameraShake = true;
    public DamageType damageType = DamageType.GENERAL;
    DamageData dData;

    int layerMask;

    void OnEnable()
    {
        dData = new DamageData(this.gameObject, alliance, damage, 0, damageType);

        explode = true;

        if (layers.Length > 0)
        {
            layerMask = 0;
            // Each named layer sets its own bit. If the names resolve to layers 8 and 9, for
            // example, the mask becomes 1<<8 | 1<<9 = 768.
            foreach (string layer in layers)
                layerMask |= 1 << LayerMask.NameToLayer(layer);
        }
        else
            layerMask = 1838080;

    }
    void Update()
    {
        if (explode)
        {
            if (useCameraShake)
            {
                ShakeEffect shakeEffect = new ShakeEffect(camShakeMagnitude, 0, 0, 0.5f);
                MessageSystem.Broadcast<ShakeEffect>("ShakeCamera", shakeEffect);
            }

            if (doDamage)
                PhysicsEffects.CreateHurtingExpolsionAddForce(transform.position, radius, force, layerMask, dData);
            else
                PhysicsEffects.CreateExpolsionAddForce(transform.position, radius, force, layerMask);
        }

        // This is cleared outside the if, so the explosion fires on exactly one frame per enable.
        explode = false;

    }

}
