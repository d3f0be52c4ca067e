/*
 * Raises an ambient source's volume over time once a "PlayAmbientSound" message arrives, using the
 * source's starting volume as a floor. Each frame, the seconds since the message times the master
 * volume become the new volume.
 */
using UnityEngine;

public class AmbientSoundPlayer : MonoBehaviour
{
    public AudioSource ambientSound;

    private float minVolume;
    private float startTimer;

    private bool playSound;

    void Awake()
    {
        MessageSystem.AddListener("PlayAmbientSound", new Callback(StartPlaying));
    }

    void Start()
    {
        if (ambientSound)
        {
            minVolume = ambientSound.volume;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!playSound)
        {
            return;
        }

        if (ambientSound)
        {
            startTimer += Time.deltaTime;
            RaiseAmbientVolume(startTimer * SettingsDataAccess.MasterVolume);
        }
	}

    /// <summary>
    /// A value is applied only if it exceeds the floor. For example, with floor 0.2 and master
    /// volume 0.5, nothing changes until 0.4 s have passed.
    /// </summary>
    void RaiseAmbientVolume(float newVolume)
    {
        if (newVolume > minVolume)
        {
            ambientSound.volume = newVolume;
        }
    }

    void StartPlaying()
    {
        playSound = true;
    }
}
