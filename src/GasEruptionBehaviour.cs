/*
 * Drives a geyser through a cycle of wait, windup and eruption using one EventTimer whose delay
 * and handler are swapped at each stage: HandleWindup installs WindupComplete, WindupComplete
 * installs EruptionComplete, and EruptionComplete installs HandleWindup again. Stage changes
 * happen whether or not the geyser is on screen, but windup particles, smoke, the GasFlow child
 * and sounds only start while isVisible is true. Non-kinematic rigidbodies staying in this
 * object's trigger are pushed along its local up axis.
 */
using UnityEngine;

public class GasEruptionBehaviour : MonoBehaviour {

    private EventTimer timer;
    private EventTimer windupTimer;
    private GameObject eruption;

    public float delay = 2.5f;
    public float windupDelay = 0.5f;
    public float eruptionDelay = 2f;
    public float eruptionForce = 100f;
    /// <summary>
    /// Set only by the visibility callbacks; it gates effects, never the timer sequence.
    /// </summary>
    private bool isVisible;

    private ParticleSystem smokeParticles;
    private GameObjectPoolHandle windupPartc;
    internal AudioSource audioSourceSounds;
    public AudioClip windupSound;
    public AudioClip fireSound;

    void Awake()
    {
        audioSourceSounds = GetComponent<AudioSource>();
    }

	// Use this for initialization
	void Start () 
    {
        eruption = transform.FindChild("GasFlow").gameObject;

        eruption.SetActive(false);

        // Add slight variance to windup timing so that multiple
        // geysers don't erupt at the exact same time in the same level
        delay += Random.Range(-0.5f, 0.5f);

        // delay keeps its randomized value, for example 2.5 becoming somewhere between 2.0 and
        // 3.0, and EruptionComplete restores it, so each geyser's offset persists for every cycle.
        timer = new EventTimer(delay, HandleWindup);
        // Fires first after 0.1 s, after which GenerateWindupParticles lengthens it to 0.3 s;
        // WindupComplete resets it to 0.1 so the next windup emits its first particle quickly.
        windupTimer = new EventTimer(0.1f, GenerateWindupParticles);
        smokeParticles = transform.parent.FindChild("SmokeParticle").GetComponent<ParticleSystem>();
        windupPartc = GameObjectPool.SetUpPool("Prefabs/Effects/GEWindupParticle");

        timer.Start();
	}
	
	// Update is called once per frame
	void Update () 
    {
        timer.Update();
        windupTimer.Update();
	}

    void HandleWindup()
    {
        // The current handler is removed before the next is added, so exactly one stage handler
        // stays registered.
        timer.delay = windupDelay;
        timer.eventHandlers -= HandleWindup;
        timer.eventHandlers += WindupComplete;
        
        if (isVisible == true)
        {
            windupTimer.Start();
            if (windupSound)
            {
                audioSourceSounds.PlayOneShot(windupSound);
            }
        }
    }

    void GenerateWindupParticles()
    {
        windupTimer.delay = 0.3f;

        GameObject particle = windupPartc.Generate();
        particle.transform.position = transform.position + transform.up * 0.3f;
        
        // The random x tilts the launch sideways in local space, and the same x also sets spin
        // about z, so a particle drifting sideways also rotates.
        Vector3 force = new Vector3(Random.Range(-0.6f, 0.6f), 1);

        particle.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, force.x * 1);
        // With x = 0 the rotated direction equals transform.up, giving a velocity change of three
        // units straight up.
        particle.GetComponent<Rigidbody>().AddForce(transform.up + transform.TransformDirection(force) * 2.0f, ForceMode.VelocityChange);
    }

    void WindupComplete()
    {
        // Windup particles end as the eruption starts.
        windupTimer.Stop();
        windupTimer.delay = 0.1f;
        timer.delay = eruptionDelay;
        timer.eventHandlers -= WindupComplete;
        timer.eventHandlers += EruptionComplete;

        if (isVisible == true)
        {
            smokeParticles.Play();
            eruption.SetActive(true);
            if (fireSound)
            {
                audioSourceSounds.PlayOneShot(fireSound);
            }
        }
    }

    void EruptionComplete()
    {
        timer.delay = delay;
        timer.eventHandlers -= EruptionComplete;
        timer.eventHandlers += HandleWindup;

        // Effects are stopped unconditionally, since they may have started while visible even if
        // the geyser is now off screen.
        smokeParticles.Stop();
        eruption.SetActive(false);
    }

    void OnTriggerStay(Collider col)
    {
        if (col.GetComponent<Rigidbody>() != null && col.GetComponent<Rigidbody>().isKinematic == false)
        {
            col.GetComponent<Rigidbody>().AddForce(transform.up * eruptionForce * Time.deltaTime, ForceMode.Acceleration);
        }
    }

    void OnBecameVisible()
    {
        // Visibility changes while the object is inactive in the hierarchy are ignored, so
        // isVisible keeps its last value.
        if (gameObject.activeInHierarchy)
            isVisible = true;
    }

    void OnBecameInvisible()
    {
        if (gameObject.activeInHierarchy)
            isVisible = false;
    }
}
