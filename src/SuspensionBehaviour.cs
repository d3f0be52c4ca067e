/*
 * Plays a hit sound when this part rises above a local height and reports a joint break through
 * OnBreak.
 */
using System;
using UnityEngine;

public class SuspensionBehaviour : MonoBehaviour
{
    public Action OnBreak;
    private bool isBroken = false;

    public AudioClip hitSound;
    private float suspensionBottom = -0.4f;
    bool playSound = true;

    private void Start()
    {
       
    }

    private void Update()
    {
        if (gameObject.transform.localPosition.y > suspensionBottom && !isBroken && hitSound && playSound)
        {
            playSound = false;
            // The second value grows with height; e.g. local y -0.2 gives 1.0.
            MessageSystem.Broadcast("PlaySound", hitSound, 1.2f + gameObject.transform.localPosition.y, 1f);
            // Invoke finds the method by name, so renaming EnableSound stops the sound from
            // re-arming.
            Invoke("EnableSound", 0.2f);
        }
    }

    private void EnableSound()
    {
        playSound = true;
    }

    private void OnJointBreak(float force)
    {
        // OnBreak runs before isBroken is set.
        if (OnBreak != null)
            OnBreak();

        isBroken = true;
    }
}
