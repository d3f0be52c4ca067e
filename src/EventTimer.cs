/*
 * A plain timer, not a component, that fires its handlers after delay seconds, once or repeatedly.
 * It only advances when the owner calls Update each frame. Start, Stop, Pause and ResetOneShot
 * control it, and a one-shot timer that has fired ignores Start until it is reset.
 */
using UnityEngine;

public class EventTimer {
    public event System.Action eventHandlers;
    private float time = 0;
    private bool isRunning = false;
    private bool isSpent = false;

	public float delay;
    public bool isOneShot = false;

    public bool IsRunning
    {
        get { return isRunning; }
    }
    public float CurrentTime
    {
        get { return time; }
    }

    public EventTimer(float delaySec, bool isOneShot, System.Action eventHandler)
    {
        delay = delaySec;
        this.isOneShot = isOneShot;
        eventHandlers += eventHandler;
    }
    public EventTimer(float delaySec, System.Action eventHandler)
        : this(delaySec, false, eventHandler){

        }

	public void Update () {
        if (isRunning)
        {
            // Time is checked before deltaTime is added. With delay 1 and frames of 0.4 seconds,
            // it fires on the fourth Update, when the total is 1.2, and then restarts at 0.4.
            if (time >= delay)
            {
                if (eventHandlers != null)
                    eventHandlers();
                // A fired one-shot is marked as spent, so a later Start has no effect until
                // ResetOneShot.
                if (isOneShot)
                {
                    isSpent = true;
                    isRunning = false;
                }
                time = 0;
            }
            time += Time.deltaTime;
        }
	}

    public void Start()
    {
        // A spent one-shot stays stopped here.
        if (!isSpent)
        {
            isRunning = true;
        }
    }
    public void Stop()
    {
        isRunning = false;
        time = 0;
    }
    /// <summary>
    /// Unlike Stop, this keeps the elapsed time, so a later Start resumes from it.
    /// </summary>
    public void Pause()
    {
        isRunning = false;
    }
    /// <summary>
    /// only applicable to oneshot timers
    /// </summary>
    public void ResetOneShot()
    {
        // This clears the spent flag and the elapsed time but does not restart the timer. Start
        // must still be called.
        isSpent = false;
        time = 0;
    }
    public void ClearEvents()
    {
        eventHandlers = null;
    }
}
