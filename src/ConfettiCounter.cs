/*
 * Plays a bang sound when enabled, and again each time the attached particle system finishes one
 * duration cycle while playing, counting particleCycleAmount down. When the count reaches zero, it
 * stops the particles and disables itself.
 */
using UnityEngine;

public class ConfettiCounter : MonoBehaviour {

    public int particleCycleAmount;
    private float timer;
    public AudioClip bangSound;

	void Update () {
	    if(GetComponent<ParticleSystem>().isPlaying && particleCycleAmount > 0)
        {
            if(timer >= GetComponent<ParticleSystem>().duration)
            {
                if (bangSound)
                    MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", bangSound, 1, 1);

                timer = 0;
                particleCycleAmount--;
            }
            
            timer += Time.deltaTime;
        }

        // This also runs when the count starts at zero or below, so such a component stops its
        // particles on the first Update.
        if (particleCycleAmount <= 0)
        {
            GetComponent<ParticleSystem>().Stop();
            this.enabled = false;
        }
        
	}

    void OnEnable()
    {
        if (bangSound)
            MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", bangSound, 1, 1);
    }

}
