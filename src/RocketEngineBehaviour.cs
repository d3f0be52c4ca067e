/*
 * Cycles a rocket engine through wait, windup and fire stages with one EventTimer: each stage
 * handler stops the timer, sets the next delay, clears all handlers, registers the next stage and
 * starts it again. The two smoke systems play during windup regardless of visibility, while the
 * flame, strike box and sounds only start when visible. Particle systems and the strike box are
 * found under the parent transform.
 */
using UnityEngine;

public class RocketEngineBehaviour : MonoBehaviour 
{
    private EventTimer timer;
    private ParticleSystem flameParticles;
    private ParticleSystem SmokeLeft;
    private ParticleSystem SmokeRight;

    public float delay = 2.5f;
    public float windupDelay = 0.5f;
    public float eruptionDelay = 2f;
    private bool isVisible;

    private AudioSource audioSourceSounds;
    public AudioClip windupSound;
    public AudioClip fireSound;
    private GameObject strikeBox;

    void Awake()
    {
        audioSourceSounds = GetComponent<AudioSource>();
        // Both smoke systems are stopped at load so they only play during a windup.
        SmokeLeft = transform.parent.Find("SmokeLeft").GetComponent<ParticleSystem>();
        SmokeLeft.Stop();
        SmokeRight = transform.parent.Find("SmokeRight").GetComponent<ParticleSystem>();
        SmokeRight.Stop();
    }

	// Use this for initialization
	void Start () 
    {
        // A base delay of 2.5 lands between 2.2 and 2.8, and OnEruptionComplete reuses it every
        // cycle.
        delay += Random.Range(-0.3f, 0.3f);

        timer = new EventTimer(delay, HandleWindup);
        flameParticles = transform.parent.FindChild("FlameJetEffect").GetComponent<ParticleSystem>();
        strikeBox = transform.parent.FindChild("StrikeBox").gameObject;
        strikeBox.SetActive(false);
        timer.Start();
	}
	
	// Update is called once per frame
	void Update () 
    {
        timer.Update();
	}

    void HandleWindup()
    {
        timer.Stop();
        timer.delay = windupDelay;
        // ClearEvents drops every registered handler, so only the next stage's handler remains.
        timer.ClearEvents();
        timer.eventHandlers += OnWindupComplete;
        timer.Start();

        SmokeLeft.Play();
        SmokeRight.Play();

        // The windup sound needs both visibility and an assigned clip.
        if (isVisible && windupSound)
        {
            audioSourceSounds.PlayOneShot(windupSound);
        }
    }

    void OnWindupComplete()
    {
        timer.Stop();
        timer.delay = eruptionDelay;
        timer.ClearEvents();
        timer.eventHandlers += OnEruptionComplete;
        timer.Start();
        SmokeLeft.Stop();
        SmokeRight.Stop();

        if (isVisible)
        {
            // The strike box is only enabled when visible, so an off-screen firing leaves it
            // inactive.
            strikeBox.SetActive(true);
            flameParticles.Play();

            if (fireSound)
            {
                audioSourceSounds.PlayOneShot(fireSound);
            }
        }
    }

    void OnEruptionComplete()
    {
        timer.Stop();
        timer.delay = delay;
        timer.ClearEvents();
        timer.eventHandlers += HandleWindup;
        timer.Start();

        // Flame and strike box are stopped unconditionally, covering a firing that began while
        // visible.
        flameParticles.Stop();
        strikeBox.SetActive(false);
    }

    void OnBecameVisible()
    {
        if (gameObject.activeInHierarchy)
            isVisible = true;
    }

    void OnBecameInvisible()
    {
        if (gameObject.activeInHierarchy)
            isVisible = false;
    }
}
