/*
 * On the "StartCounterGravity" message, raises global Physics.gravity.y at a constant rate, but
 * only while the clock's timer runs. Over the clock's TimeInSeconds the total rise equals
 * maxCounterGravity; 2 over 60 s adds about 0.033 per second.
 */
using UnityEngine;

public class CounterGravityEffect : MonoBehaviour
{
    public float maxCounterGravity = 2;
    public float changeTime = 10;
    private float changeAmount;

    private float timeExponent;

    private bool isCounterGravityOn;

    private CountTimeTimerBehaviour timer;

    void Awake()
    {
        MessageSystem.AddListener("StartCounterGravity", StartCounterGravity);
        // A GameObject named "Clock" carrying CountTimeTimerBehaviour must exist when Awake runs.
        timer = GameObject.Find("Clock").GetComponent<CountTimeTimerBehaviour>();
    }

    void Update()
    {
        if (isCounterGravityOn && timer.IsRunning)
        {
            timeExponent += Time.deltaTime;
            Physics.gravity = new Vector3(Physics.gravity.x, (Physics.gravity.y + changeAmount * Time.deltaTime), Physics.gravity.z);
        }
    }

    void StartCounterGravity()
    {
        isCounterGravityOn = true;
        // Replaces the inspector value with the clock's time at the moment the message arrives.
        changeTime = timer.TimeInSeconds;
        changeAmount = maxCounterGravity / changeTime;
    }
}
