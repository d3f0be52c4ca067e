/*
 * Extends the capsule with passengers and leg effects. The Passengers count decides each frame
 * whether the passenger sprite is shown, and while the legs are out their sprites jitter around
 * rest positions captured in Awake. The base leg logic calls the overridden LegsOut and LegsIn
 * hooks, which start and stop the left and right smoke systems. On death the passenger count is
 * broadcast and then reset to zero.
 */
using UnityEngine;

public class CapsuleBussBehaviour : CapsuleBehaviour
{
    private int passengers;
    private GameObject passengerSprite;
    private GameObject leftLegSprite;
    private GameObject rightLegSprite;

    /// <summary>
    /// Rest positions of the leg sprites, captured in Awake. ShakeLegs offsets from these values,
    /// so the jitter never accumulates.
    /// </summary>
    private Vector3 leftLegSpritePos = Vector3.zero;
    private Vector3 rightLegSpritePos = Vector3.zero;

    public ParticleSystem leftSmokeBurst;
    public ParticleSystem leftSmokeContinuous;
    public ParticleSystem rightSmokeBurst;
    public ParticleSystem rightSmokeContinuous;

    public int Passengers
    {
        get { return passengers; }
        set { passengers = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake, which overrides the base value of 3; MaxHealt is updated to match.
        MAX_HEALTH = 4;
        MaxHealt = MAX_HEALTH;

        this.passengerSprite = transform.FindChild("PassengerSprite").gameObject;
        this.leftLegSprite = transform.FindChild("LeftLeg/LegLeftSprite").gameObject;
        this.rightLegSprite = transform.FindChild("RightLeg/LegRightSprite").gameObject;
        leftLegSpritePos = leftLegSprite.transform.localPosition;
        rightLegSpritePos = rightLegSprite.transform.localPosition;
    }

    protected override void Start() 
    { 
        base.Start();
        // Applied after base.Start, so the hinge targets become -118 and +118 at the next
        // retraction.
        legRetractPosition = -118f;

        // Each smoke system is placed on the Vehicles sorting layer at order -1.
        this.leftSmokeBurst.GetComponent<Renderer>().sortingLayerName = "Vehicles";
        this.leftSmokeBurst.GetComponent<Renderer>().sortingOrder = -1;

        this.leftSmokeContinuous.GetComponent<Renderer>().sortingLayerName = "Vehicles";
        this.leftSmokeContinuous.GetComponent<Renderer>().sortingOrder = -1;

        this.rightSmokeBurst.GetComponent<Renderer>().sortingLayerName = "Vehicles";
        this.rightSmokeBurst.GetComponent<Renderer>().sortingOrder = -1;

        this.rightSmokeContinuous.GetComponent<Renderer>().sortingLayerName = "Vehicles";
        this.rightSmokeContinuous.GetComponent<Renderer>().sortingOrder = -1;
    }
    
    protected override void ReactDeath(DamageData dData)
    {
        base.ReactDeath(dData);

        // Runs after base.ReactDeath has already deactivated the object; the count is sent and
        // then cleared.
        MessageSystem.Broadcast("CapsuleBussDestroyed", passengers);
        passengers = 0;
    }

    protected override void UpdateAnimations()
    {
        base.UpdateAnimations();

        UpdateCrewAnimations();
        ShakeLegs();
    }

    private void UpdateCrewAnimations()
    {
        //crew
        if (passengers > 0f)
        {
            if (!this.passengerSprite.activeSelf)
            {
                this.passengerSprite.SetActive(true);
            }
        }
        else
        {
            if (this.passengerSprite.activeSelf)
            {
                this.passengerSprite.SetActive(false);
            }
        }

    }

    private void ShakeLegs()
    {
        if (legsOut)
        {
            // Random offsets fall in [0, 0.03] on x and y, so the sprites only shift up and right
            // of rest. For example, a rest position of (0.2, -0.5) moves to at most (0.23, -0.47).
            leftLegSprite.transform.localPosition = leftLegSpritePos + new Vector3(UnityEngine.Random.Range(0f, 0.03f), UnityEngine.Random.Range(0f, 0.03f), 0f);
            rightLegSprite.transform.localPosition = rightLegSpritePos + new Vector3(UnityEngine.Random.Range(0f, 0.03f), UnityEngine.Random.Range(0f, 0.03f), 0f);
        }
    }

    protected override void LegsOut()
    {
        // Burst and continuous smoke start together on each side, gated on the burst not already
        // playing.
        if (!leftSmokeBurst.isPlaying)
        {
            leftSmokeBurst.Play();
            leftSmokeContinuous.Play();
        }

        if (!rightSmokeBurst.isPlaying)
        {
            rightSmokeBurst.Play();
            rightSmokeContinuous.Play();
        }
    }

    protected override void LegsIn()
    {
        if (leftSmokeBurst.isPlaying)
        {
            leftSmokeBurst.Stop();
        }

        if (rightSmokeBurst.isPlaying)
        {
            rightSmokeBurst.Stop();
        }

        if (rightSmokeContinuous.isPlaying)
        {
            rightSmokeContinuous.Stop();
        }

        if (leftSmokeContinuous.isPlaying)
        {
            leftSmokeContinuous.Stop();
        }
    }

    public override void Eject()
    {
        base.Eject();
        // After ejecting, the driver sprite moves to the CurrentVehicle sorting layer.
        this.driverSpriteAnimator.GetComponent<Renderer>().sortingLayerName = "CurrentVehicle";
    }
}
