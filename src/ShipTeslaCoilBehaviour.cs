/*
 * Drives a floating tesla coil that follows a vehicle, picks the nearest hostile entity in range
 * and zaps it. Awake creates three objects: a trigger child, a coil parented to a scene object
 * rather than to the vehicle, and a node ring. Trigger enter and exit events keep the target list.
 * Each frame, Update recharges charges, chooses a target while charged, moves the coil according
 * to teslaMode and calls ZAP once zapDelay has passed. The CharacterBoard, CharacterEject and
 * PlayerReleased messages switch zapping on or off, change sorting layers and show the coil, which
 * stays inactive until PlayerReleased arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipTeslaCoilBehaviour : MonoBehaviour
{
    bool allowZapping = true;
    GameObject teslaTrigger;
    GameObject teslaCoil;
    ElectricArkBehaviour ark;
    List<EntityBase> targets;
    EntityBase currentTarget;
    EntityBase vehicle;
    Rigidbody rig;

    public int maxCharges = 1;
    /// <summary>
    /// Starts charged; Update raises it by one per chargeDelay up to maxCharges, and each
    /// successful zap lowers it by one.
    /// </summary>
    int charges = 1;
    /// <summary>
    /// Last value seen by CheckZizzle, so effects switch only when the coil goes between empty and
    /// charged.
    /// </summary>
    int lastCharges = 1;

    float chargeTimer = 0.0f;
    public float chargeDelay = 5.0f;
    float zapTimer = 0.0f;
    /// <summary>
    /// zapTimer grows only while a target is held and zapping is allowed, and only a successful zap
    /// resets it, so time built up against an earlier target carries over to the next one.
    /// </summary>
    float zapDelay = 1.5f;
    float distance = 0f;
    /// <summary>
    /// Radius of the ring node and distance of the attack point from the vehicle; also the range
    /// used for depth scaling.
    /// </summary>
    float maxDistance = 3f;
    float currentAngle = 0f;
    float targetAngle = 0f;
    float rotSpeed = 1f;

    /// <summary>
    /// START moves like RETURN but at the slower base speed of 2 instead of 8.
    /// </summary>
    TeslaMode teslaMode = TeslaMode.START;

    DamageData dData;

    Transform nodeRings;
    Transform ringNode;
    RotatorSpecific ringRotator;

    tk2dSprite teslaSprite;
    tk2dSprite teslaBottomSprite;

    ParticleSystem charging1;
    ParticleSystem charging2;
    ParticleSystem charging3;
    ParticleSystem charging4;
    ParticleSystem charging5;
    ParticleSystem charging6;
    ParticleSystem charging7;
    ParticleSystem charging8;
    ParticleSystem charged1;
    ParticleSystem charged2;
    ParticleSystem charged3;

    Renderer chargingRenderer1;
    Renderer chargingRenderer2;
    Renderer chargingRenderer3;
    Renderer chargingRenderer4;
    Renderer chargingRenderer5;
    Renderer chargingRenderer6;
    Renderer chargingRenderer7;
    Renderer chargingRenderer8;
    Renderer chargedRenderer1;
    Renderer chargedRenderer2;
    Renderer chargedRenderer3;


    void Awake()
    {
        MessageSystem.AddListener<GameObject>("CharacterBoard", CharacterBoard);
        MessageSystem.AddListener<GameObject>("CharacterEject", CharacterEject);
        MessageSystem.AddListener("PlayerReleased", PlayerReleased);


        vehicle = GetComponent<EntityBase>();
        rig = GetComponent<Rigidbody>();
        teslaTrigger = Instantiate(Resources.Load<GameObject>("Prefabs/Vehicles/Tesla/TeslaCoilTrigger")) as GameObject;
        teslaTrigger.transform.parent = transform;
        teslaTrigger.transform.localPosition = Vector3.zero;

        teslaCoil = Instantiate(Resources.Load<GameObject>("Prefabs/Vehicles/Tesla/TeslaCoilNew")) as GameObject;
        // The coil is not a child of the vehicle, so it does not move with it and
        // UpdateCoilPosition moves it in world space every frame.
        teslaCoil.transform.parent = GameObject.Find("Level/Asteroid/BriefingHide/Tracs").transform;
        teslaCoil.transform.position = transform.position;

        teslaSprite = teslaCoil.GetComponent<tk2dSprite>();
        teslaBottomSprite = teslaCoil.transform.FindChild("SpikesAnimation").GetComponent<tk2dSprite>();

        charging1 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle1").GetComponent<ParticleSystem>();
        charging2 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle2").GetComponent<ParticleSystem>();
        charging3 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle3").GetComponent<ParticleSystem>();
        charging4 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle4").GetComponent<ParticleSystem>();
        charging5 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle5").GetComponent<ParticleSystem>();
        charging6 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle6").GetComponent<ParticleSystem>();
        charging7 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle7").GetComponent<ParticleSystem>();
        charging8 = teslaCoil.transform.FindChild("TeslaCoilRechargeParticle8").GetComponent<ParticleSystem>();

        charged1 = teslaCoil.transform.FindChild("TeslaCoilChargedParticle1").GetComponent<ParticleSystem>();
        charged2 = teslaCoil.transform.FindChild("TeslaCoilChargedParticle2").GetComponent<ParticleSystem>();
        charged3 = teslaCoil.transform.FindChild("TeslaCoilChargedParticle3").GetComponent<ParticleSystem>();

        chargingRenderer1 = charging1.GetComponent<Renderer>();
        chargingRenderer2 = charging2.GetComponent<Renderer>();
        chargingRenderer3 = charging3.GetComponent<Renderer>();
        chargingRenderer4 = charging4.GetComponent<Renderer>();
        chargingRenderer5 = charging5.GetComponent<Renderer>();
        chargingRenderer6 = charging6.GetComponent<Renderer>();
        chargingRenderer7 = charging7.GetComponent<Renderer>();
        chargingRenderer8 = charging8.GetComponent<Renderer>();
        chargedRenderer1 = charged1.GetComponent<Renderer>();
        chargedRenderer2 = charged2.GetComponent<Renderer>();
        chargedRenderer3 = charged3.GetComponent<Renderer>();


        nodeRings = Instantiate(Resources.Load<GameObject>("Prefabs/Vehicles/Tesla/TeslaNodeRing2")).transform;
        nodeRings.transform.parent = transform;
        nodeRings.transform.localPosition = Vector3.zero;
        nodeRings.transform.localRotation = Quaternion.identity;
        ringNode = nodeRings.GetChild(0).GetChild(0);
        // Puts the node maxDistance along its parent's local x; the coil is moved toward this node
        // in START, RETURN and IDLE.
        ringNode.localPosition = new Vector3(maxDistance, 0f, 0f);
        ringRotator = ringNode.parent.GetComponent<RotatorSpecific>();
        // The rotator is left off here and is enabled only while the coil sits on the node in
        // IDLE.
        ringRotator.enabled = false;


        // These two handlers are the only code that adds entries to targets; ZAP and CheckTargets
        // only remove them.
        teslaTrigger.GetComponent<TriggerSensorEnter>().OnTriggerEnterEvent += TriggerEnter;
        teslaTrigger.GetComponent<TriggerSensorExit>().OnTriggerExitEvent += TriggerExit;

        ark = teslaCoil.GetComponent<ElectricArkBehaviour>();
        targets = new List<EntityBase>();

        // Built once and reused for every zap, with this vehicle's GameObject as source and
        // alliance GOOD.
        dData = new DamageData(base.gameObject, Alliance.GOOD, 3, 1f, DamageType.EXPLOSION);

        // Hidden until PlayerReleased activates it and moves it to the vehicle.
        teslaCoil.SetActive(false);
    }

    void Update()
    {
        if (charges < maxCharges)
        {
            // The leftover time above chargeDelay is dropped on reset. For example, with
            // chargeDelay 5 and charges 0, the first charge arrives on the first frame after 5 s.
            chargeTimer += Time.deltaTime;
            if (chargeTimer > chargeDelay)
            {
                chargeTimer = 0f;
                ++charges;
                CheckZizzle();
            }
        }

        // A new target is chosen only while charged and when none is held, so an existing target
        // is kept even when a nearer one enters.
        if (charges > 0 && currentTarget == null)
            CheckTargets();

        UpdateCoilPosition();

        if (currentTarget != null && allowZapping)
        {
            zapTimer += Time.deltaTime;
            // If ZAP finds the line blocked, the timer stays above the delay and ZAP runs again on
            // each later frame until it succeeds or the target is lost.
            if (zapTimer > zapDelay)
            {
                ZAP();
            }
        }

        if (vehicle.IsDead)
        {
            // The coil is only hidden here; targets and charges stay as they are.
            teslaCoil.SetActive(false);
        }
    }



    void CheckZizzle()
    {
        // Compares charged-ness, not counts. With maxCharges 3, going from 2 to 3 changes nothing,
        // but going from 1 to 0 starts the eight charging effects.
        if ((charges > 0) != (lastCharges > 0))
        {
            if (charges > 0)
            {
                charged1.Play();
                charged2.Play();
                charged3.Play();
                charging1.Stop();
                charging2.Stop();
                charging3.Stop();
                charging4.Stop();
                charging5.Stop();
                charging6.Stop();
                charging7.Stop();
                charging8.Stop();
            }
            else
            {
                charged1.Stop();
                charged2.Stop();
                charged3.Stop();
                charging1.Play();
                charging2.Play();
                charging3.Play();
                charging4.Play();
                charging5.Play();
                charging6.Play();
                charging7.Play();
                charging8.Play();
            }
            lastCharges = charges;
        }
    }

    void CheckTargets()
    {
        // Uses Unity's overloaded equality, so entities destroyed since they entered the trigger
        // are dropped as well.
        targets.RemoveAll(t => t == null);
        if (targets.Count > 0)
        {
            currentTarget = targets[0];
            // Picks the nearest by squared distance. On a tie the earlier list entry wins, because
            // only a strictly smaller distance replaces it.
            float minDist = (targets[0].transform.position - transform.position).sqrMagnitude;
            foreach (EntityBase go in targets)
            {
                float dist = (go.transform.position - transform.position).sqrMagnitude;
                if (dist < minDist)
                {
                    currentTarget = go;
                    minDist = dist;
                }
            }
            // When zapping is off the target is still stored, but the mode stays as it was and
            // Update does not zap.
            if (allowZapping)
                if (currentTarget != null)
                    teslaMode = TeslaMode.ATTACK;
        }
    }

    void UpdateCoilPosition()
    {
        // Cancels any rotation from the coil's scene parent so the sprite stays upright.
        teslaCoil.transform.rotation = Quaternion.identity;
        Vector3 targetPosition = Vector3.zero;
        if (teslaMode == TeslaMode.START || teslaMode == TeslaMode.RETURN)
            TeslaPositionReturn();
        else
        if (teslaMode == TeslaMode.ATTACK)
            TeslaPositionAttack();
        else
        if (teslaMode == TeslaMode.IDLE)
            TeslaPositionIdle();
        else
        if (teslaMode == TeslaMode.SHUTDOWN)
            TeslaPositionShutdown();

        // Scales from 1 at world z equal to -maxDistance down to 0.7 at +maxDistance. With
        // maxDistance 3 and z 0 the scale is 1 - 0.5 * 0.3 = 0.85.
        float depthScale = 1f - ((teslaCoil.transform.position.z + maxDistance) / (maxDistance * 2f) * 0.3f);
        teslaCoil.transform.localScale = new Vector3(depthScale, depthScale, depthScale);

        // If the coil has a larger z than the vehicle, every coil renderer is sorted at -10
        // (behind); otherwise at 20.
        if ((transform.position - teslaCoil.transform.position).z < 0f)
        {
            teslaSprite.SortingOrder = -10;
            teslaBottomSprite.SortingOrder = -10;
            chargingRenderer1.sortingOrder = -10;
            chargingRenderer2.sortingOrder = -10;
            chargingRenderer3.sortingOrder = -10;
            chargingRenderer4.sortingOrder = -10;
            chargingRenderer5.sortingOrder = -10;
            chargingRenderer6.sortingOrder = -10;
            chargingRenderer7.sortingOrder = -10;
            chargingRenderer8.sortingOrder = -10;
            chargedRenderer1.sortingOrder = -10;
            chargedRenderer2.sortingOrder = -10;
            chargedRenderer3.sortingOrder = -10;
        }
        else
        {
            teslaSprite.SortingOrder = 20;
            teslaBottomSprite.SortingOrder = 20;
            chargingRenderer1.sortingOrder = 20;
            chargingRenderer2.sortingOrder = 20;
            chargingRenderer3.sortingOrder = 20;
            chargingRenderer4.sortingOrder = 20;
            chargingRenderer5.sortingOrder = 20;
            chargingRenderer6.sortingOrder = 20;
            chargingRenderer7.sortingOrder = 20;
            chargingRenderer8.sortingOrder = 20;
            chargedRenderer1.sortingOrder = 20;
            chargedRenderer2.sortingOrder = 20;
            chargedRenderer3.sortingOrder = 20;
        }
    }

    void TeslaPositionIdle()
    {
        ringRotator.enabled = true;
        // Snaps to the node every frame, so the coil follows the node as the ring rotates and as
        // the vehicle moves.
        teslaCoil.transform.position = ringNode.position;
    }

    void TeslaPositionAttack()
    {
        if (currentTarget != null)
        {
            ringRotator.enabled = false;

            // The aim point lies on the line from the vehicle to the target, maxDistance from the
            // vehicle, so the coil moves toward the target but not onto it.
            Vector3 tPos = transform.position + (currentTarget.transform.position - transform.position).normalized * maxDistance;
            // Adding the vehicle's speed lets the coil keep up with a moving vehicle.
            rotSpeed = 8f + rig.velocity.magnitude;
            Vector3 dir = (tPos - teslaCoil.transform.position);
            // Beyond 1 unit the coil moves at full speed. Inside 1 unit the step shrinks with
            // distance, for example half speed at 0.5 units. Below 0.1 units it stops.
            if (dir.sqrMagnitude > 1)
            {
                dir.Normalize();
            }
            else if (dir.sqrMagnitude < 0.01f)
            {
                dir = Vector3.zero;
            }
            teslaCoil.transform.position = teslaCoil.transform.position + dir * rotSpeed * Time.deltaTime;
        }
    }

    void TeslaPositionReturn()
    {
        ringRotator.enabled = false;
        Vector3 tPos = ringNode.position;
        // Normalized, so the coil moves at constant speed until it arrives, with no slowing down.
        Vector3 dir = (tPos - teslaCoil.transform.position).normalized;
        rotSpeed = (teslaMode == TeslaMode.START ? 2f : 8f) + rig.velocity.magnitude;
        teslaCoil.transform.position = teslaCoil.transform.position + dir * rotSpeed * Time.deltaTime;
        float d = (ringNode.position - teslaCoil.transform.position).sqrMagnitude;
        // Arrival means within about 0.22 units (squared 0.05). The coil then attacks if a target
        // is already held, otherwise it idles on the ring.
        if (d < 0.05f)
        {
            if (allowZapping && currentTarget != null)
                teslaMode = TeslaMode.ATTACK;
            else
                teslaMode = TeslaMode.IDLE;
        }
    }

    void TeslaPositionShutdown()
    {
        ringRotator.enabled = false;
        // Parks the coil 1 unit along +z from the vehicle, snapping into place once within about
        // 0.32 units (squared 0.1).
        if ((transform.position + new Vector3(0f, 0f, 1f) - teslaCoil.transform.position).sqrMagnitude < 0.1f)
        {
            teslaCoil.transform.position = transform.position + new Vector3(0f, 0f, 1f);
        }
        else
        {
            Vector3 tPos = transform.position + new Vector3(0f, 0f, 1f);
            Vector3 dir = (tPos - teslaCoil.transform.position).normalized;
            rotSpeed = 2f + rig.velocity.magnitude;
            teslaCoil.transform.position = teslaCoil.transform.position + dir * rotSpeed * Time.deltaTime;
        }
    }

    void ZAP()
    {
        if (currentTarget.IsDead)
        {
            // A target that died before the zap is dropped and the coil returns to the ring
            // without using a charge.
            targets.Remove(currentTarget);
            currentTarget = null;
            if (allowZapping)
                teslaMode = TeslaMode.RETURN;
        }
        else
        {
            Vector3 teslaPos = teslaCoil.transform.position;
            // Only the arc's start point is flattened to z 0; the target end keeps its own z.
            teslaPos.z = 0f;
            // The line is cast from the vehicle, not from the coil, and checks only layer 12. When
            // that layer blocks it nothing happens this frame.
            if (!Physics.Linecast(transform.position, currentTarget.transform.position, 1 << 12))
            {
                zapTimer = 0f;
                ark.Zap(teslaPos, currentTarget.transform.position);
                currentTarget.ProcessDamage(dData);

                // A target that survives stays in targets, so CheckTargets can choose it again
                // once a charge is back.
                if (targets.Contains(currentTarget))
                    if (currentTarget.IsDead)
                        targets.Remove(currentTarget);
                currentTarget = null;

                --charges;
                // Going from 1 charge to 0 here switches from the charged effects to the charging
                // effects.
                CheckZizzle();
                teslaMode = TeslaMode.RETURN;
            }
        }
    }



    void TriggerEnter(Collider col)
    {
        EntityBase ebase = col.GetComponent<EntityBase>();
        if (ebase != null)
        {
            // Only colliders on layers 17, 18 or 26 count; dead or already listed entities are
            // ignored.
            if (col.gameObject.layer == 17 ||
                col.gameObject.layer == 18 ||
                col.gameObject.layer == 26)
            {
                if (!ebase.IsDead)
                    if (!targets.Contains(ebase))
                        targets.Add(ebase);
            }
        }
    }

    void TriggerExit(Collider col)
    {
        EntityBase ebase = col.GetComponent<EntityBase>();
        if (ebase != null)
            if (targets.Contains(ebase))
                targets.Remove(ebase);
        // Also runs when the leaving collider has no EntityBase while no target is held, since
        // both sides are then null; the mode is then set to RETURN.
        if (currentTarget == ebase)
        {
            currentTarget = null;
            if (allowZapping)
                teslaMode = TeslaMode.RETURN;
        }
    }

    /// <summary>
    /// Moves all coil renderers into the CurrentVehicle sorting layer and restarts the approach
    /// from START at slow speed.
    /// </summary>
    void CharacterBoard(GameObject go)
    {
        allowZapping = true;
        teslaMode = TeslaMode.START;
        teslaSprite.GetComponent<Renderer>().sortingLayerName = "CurrentVehicle";
        teslaBottomSprite.GetComponent<Renderer>().sortingLayerName = "CurrentVehicle";
        chargedRenderer1.sortingLayerName = "CurrentVehicle";
        chargedRenderer2.sortingLayerName = "CurrentVehicle";
        chargedRenderer3.sortingLayerName = "CurrentVehicle";
        chargingRenderer1.sortingLayerName = "CurrentVehicle";
        chargingRenderer2.sortingLayerName = "CurrentVehicle";
        chargingRenderer3.sortingLayerName = "CurrentVehicle";
        chargingRenderer4.sortingLayerName = "CurrentVehicle";
        chargingRenderer5.sortingLayerName = "CurrentVehicle";
        chargingRenderer6.sortingLayerName = "CurrentVehicle";
        chargingRenderer7.sortingLayerName = "CurrentVehicle";
        chargingRenderer8.sortingLayerName = "CurrentVehicle";
    }

    void CharacterEject(GameObject go)
    {
        // With zapping off, Update never calls ZAP and CheckTargets does not switch to ATTACK, so
        // the coil stays parked in SHUTDOWN.
        allowZapping = false;
        teslaMode = TeslaMode.SHUTDOWN;
        teslaSprite.GetComponent<Renderer>().sortingLayerName = "Vehicles";
        teslaBottomSprite.GetComponent<Renderer>().sortingLayerName = "Vehicles";
        chargedRenderer1.sortingLayerName = "Vehicles";
        chargedRenderer2.sortingLayerName = "Vehicles";
        chargedRenderer3.sortingLayerName = "Vehicles";
        chargingRenderer1.sortingLayerName = "Vehicles";
        chargingRenderer2.sortingLayerName = "Vehicles";
        chargingRenderer3.sortingLayerName = "Vehicles";
        chargingRenderer4.sortingLayerName = "Vehicles";
        chargingRenderer5.sortingLayerName = "Vehicles";
        chargingRenderer6.sortingLayerName = "Vehicles";
        chargingRenderer7.sortingLayerName = "Vehicles";
        chargingRenderer8.sortingLayerName = "Vehicles";
    }

    /// <summary>
    /// Re-enables zapping and restarts from START like boarding, but leaves the sorting layers as
    /// they are.
    /// </summary>
    public void AddPowerUp(int level)
    {
        allowZapping = true;
        teslaMode = TeslaMode.START;
    }

    public void PlayerReleased()
    {
        teslaCoil.SetActive(true);
        teslaCoil.transform.position = transform.position;
    }

    public enum TeslaMode
    {
        IDLE,
        ATTACK,
        RETURN,
        START,
        SHUTDOWN,
    }
}
