/*
 * Drives one AstronautBehaviour with a state machine: AI states are swapped on broadcast messages,
 * two seconds after Start, and cleared on death. Movement is issued by building a ControlState and
 * passing it to HandleControls. Every completed animation clip resets the decision timer, the
 * action and the controls.
 */
using System;
using UnityEngine;
using TouchControlsKit;

public class AstronautAi : MonoBehaviour
{
    public float direction = 1.0f;
    internal StateMachine<AstronautAi> stateMachine;

    internal AstronautBehaviour astronaut;

    public float decisionDelay = 3f;
    public float decisionDelayAgro = 0.5f;
    internal float currentDelay = 1f;

    internal AAiActions action;

    internal float decisionTimer;

    public float losDistance = 2f;
    internal float sqrLosDistance;
    internal AstronautBehaviour target;

    internal ControlState controls = new ControlState();
    internal bool firstGo = true;

    internal int attackTicks = 3;



    void Awake()
    {
        astronaut = GetComponent<AstronautBehaviour>();
        stateMachine = new StateMachine<AstronautAi>(this);

        // Random.value lies in 0..1, so the delay shifts by up to half a second either way; 3
        // becomes somewhere in 2.5..3.5, which staggers astronauts.
        decisionDelay += UnityEngine.Random.value - 0.5f;
        currentDelay = decisionDelay;

        // Kept squared for comparison against sqrMagnitude values; 2 gives 4.
        sqrLosDistance = losDistance * losDistance;

        MessageSystem.AddListener("StartAstronautRumble", StartAstronautRumble);
        MessageSystem.AddListener("AstronautsToListen", AstronautsToListen);
    }

    void Start()
    {

        astronaut.animator.AnimationCompleted += DecisionReset;
        astronaut.animator.Play("Idle");

        // Invoke calls by method name, so renaming DelayedStart silently stops this call.
        Invoke("DelayedStart", 2f);
    }

    void DelayedStart()
    {
        stateMachine.ChangeActionState(AstronautStateIdle.GetInstance());

        controls = new ControlState();
        controls.axis = new Vector2((float)direction, 0);
        astronaut.HandleControls(controls);

        decisionTimer = decisionDelay - 0.04f;
    }

    void Update()
    {
        stateMachine.Update();

        // On death the state is cleared and the component disabled, so Update stops running.
        if (astronaut.IsDead)
        {
            stateMachine.ChangeActionState(null);
            enabled = false;
        }
    }

    /// <summary>
    /// Subscribed to AnimationCompleted in Start, so this runs after every clip, not just attack
    /// clips.
    /// </summary>
    void DecisionReset(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        decisionTimer = 0f;
        astronaut.animator.Play("Idle");
        action = AAiActions.NONE;
        ResetControls();
    }

    internal void ResetControls()
    {
        // A fresh ControlState clears all input, so handing it over stops the astronaut.
        controls = new ControlState();
        astronaut.HandleControls(controls);
    }

    internal void FindTarget()
    {
        AstronautBehaviour[] astronauts = UnityEngine.Object.FindObjectsOfType<AstronautBehaviour>();
        int closest = -1;
        // Sentinel squared distance; the nearest living astronaut other than this one wins, and if
        // there is none the target becomes null.
        float distance = 1000000000f;
        for (int counter = 0; counter < astronauts.Length; counter++)
        {
            if (!astronauts[counter].IsDead && astronauts[counter] != astronaut)//If not dead and not self...
            {
                float aDistance = (astronauts[counter].transform.position - transform.position).sqrMagnitude;
                if (aDistance < distance)
                {
                    closest = counter;
                    distance = aDistance;
                }
            }
        }
        if (closest >= 0)
            target = astronauts[closest];
        else
            target = null;
    }

    void StartAstronautRumble()
    {
        stateMachine.ChangeActionState(AstronautStateAgro.GetInstance());
    }

    void AstronautsToListen()
    {
        // Dead astronauts ignore this message, while the rumble message has no such check.
        if (!astronaut.IsDead)
            stateMachine.ChangeActionState(AstronautStateListen.GetInstance());
    }

    internal void AstronautsToIdle()
    {
        // The random 0 to 1.5 second delay staggers when astronauts stop.
        Invoke("ResetControls", UnityEngine.Random.Range(0f, 1.5f));
    }
}
