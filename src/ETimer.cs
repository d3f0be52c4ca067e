/*
 * A timer component that calls its handlers after a delay, either once or repeatedly, using
 * Unity's Invoke scheduling by method name. GetETimer creates a child GameObject that carries the
 * timer under a shared "Timers" root, and StartTimer must be called before it runs. IsRunning and
 * CurrentTime report its state.
 */
using UnityEngine;

public class ETimer : MonoBehaviour {

    public event System.Action eventHandlers;
    private float startTime;
    private bool isRunning = false;

    public float delay;
    public bool isOneShot = false;
    public bool IsRunning{
        get { return isRunning; }
    }
    public float CurrentTime{
        get { 
            // Counts from the last start or the last firing, so with a 2-second repeating delay it
            // goes back to near 0 at each tick. A stopped timer reports 0.
            if(isRunning)
                return Time.time - startTime; 
            else
            return 0;
        }
    }

    public static ETimer GetETimer(float delaySec, bool isOneShot, System.Action eventHandler){
        // Reuses any existing root object named "Timers", so all timers share one parent in the
        // hierarchy.
        GameObject root = GameObject.Find("Timers");
        if (root == null)
        {
            root = new GameObject("Timers");
        }
        GameObject timerObject = new GameObject("Timer");
        ETimer timer = timerObject.AddComponent<ETimer>();
        timerObject.transform.parent = root.transform;
        timer.delay = delaySec;
        timer.isOneShot = isOneShot;
        timer.eventHandlers += eventHandler;
        return timer;
    }
    /// <summary>
    /// This overload always makes a repeating timer.
    /// </summary>
    public static ETimer GetETimer(float delaySec, System.Action eventHandler)
    {
        return GetETimer(delaySec, false, eventHandler);
    }

    public void StartTimer () {
        // Calling it while the timer is running does nothing, so no second schedule is stacked on
        // the first.
        if (!isRunning)
        {
            if (!isOneShot)
            {
                // The invoke calls name RunEvent as a string, so renaming that method stops the
                // timer from firing.
                InvokeRepeating("RunEvent", delay, delay);
            }
            else
            {
                Invoke("RunEvent", delay);
            }
            isRunning = true;
            startTime = Time.time;
        }
	}

    public void StopTimer()
    {
        CancelInvoke("RunEvent");
        isRunning = false;
    }

    void RunEvent()
    {
        if (isOneShot)
        {
            isRunning = false;
        }
        eventHandlers();
        // Resets the start time so that CurrentTime measures from this firing.
        startTime = Time.time;
    }

}
