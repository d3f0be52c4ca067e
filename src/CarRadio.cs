/*
 * Switches between radio and action music. StartRadio starts the game music by broadcast, moves
 * the stored volume onto radioSource and mutes actionMusicSource; StopRadio reverses that. The
 * volume is computed once in Start as master volume times music volume, for example 0.8 × 0.5 =
 * 0.4. Message listeners let other code swap the game music clip and fade all music to 0.3 or back
 * to 1.
 */
using UnityEngine;

public class CarRadio : MonoBehaviour
{
    public AudioSource radioSource;
    public AudioSource actionMusicSource;

    public AudioClip gameMusic;
    private float currVolume;

    void Awake()
    {

        MessageSystem.AddListener("landerVisible", fadeDownGameMusic);
        MessageSystem.AddListener("landerInvisible", fadeUpGameMusic);
        MessageSystem.AddListener<AudioClip>("SetGameMusic", SetGameMusic);
    }


    void Start()
    {
        MessageSystem.Broadcast("RadioOn");

        currVolume = SettingsDataAccess.MasterVolume * SettingsDataAccess.MusicVolume;
        actionMusicSource.volume = currVolume;
    }

    public void StartRadio()
    {
        if (gameMusic)
        {
            MessageSystem.Broadcast("PlayMusicFadeIn", gameMusic, 1f);
            MessageSystem.Broadcast("SetMusicVolume", 0.3f);
        }

        radioSource.volume = currVolume;
        actionMusicSource.volume = 0f;
    }

    public void StopRadio()
    {
        MessageSystem.Broadcast("StopAllMusicFadeOut", 1f);

        radioSource.volume = 0f;
        actionMusicSource.volume = currVolume;
    }

    private void SetGameMusic(AudioClip newMusic)
    {
        gameMusic = newMusic;
    }

    public void fadeDownGameMusic() { // when the player sits in the lander
        MessageSystem.Broadcast("FadeAllMusic", 0.3f, 1f);
    }

    public void fadeUpGameMusic(){ // when you first eject from the lander
        MessageSystem.Broadcast("FadeAllMusic", 1f, 1f);
    }

}
