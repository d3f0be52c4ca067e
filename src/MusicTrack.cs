/*
 * Holds the playback state of one music clip on one AudioSource and moves its volume and pitch
 * toward target values each time Update is called, which AudioManager2 does from FixedUpdate. The
 * volume setters scale the given value by the saved music volume setting and clamp it to 0 through
 * 1, while the fade works on private fields and copies them onto the source. A pending start delay
 * counts down in Update and then calls Play. StopWhenMuted stops the source once volume or pitch
 * settles near zero. Loop and the MusicClip and Volume getters read the source, so it must be
 * assigned first.
 */
using UnityEngine;

public class MusicTrack {
    AudioSource musicSource;
    AudioClip audioClip;
    /// <summary>
    /// Snap threshold: once a value is within 0.05 of its target it is set to the target, which
    /// ends the otherwise endless proportional fade.
    /// </summary>
    internal float accuracy = 0.05f;

    bool started;
    float targetVolume;
    float volume;
    float targetPitch;
    float pitch;
    float targetHighPassValue;
    float fadeSpeed;
    float spread;
    /// <summary>
    /// Both constructors overwrite this with 0, so a new track has no pending start.
    /// </summary>
    float timeTillStart = -1;
    bool stopWhenMuted;
    bool loop;
    string songName;
    float timeSeek;
    bool isPaused;
    bool isKilled;

    public MusicTrack() {
        TargetVolume = 1.0f;
        Volume = 1.0f;
        targetPitch = 1.0f;
        pitch = 1.0f;
        targetHighPassValue = 10.0f;
        fadeSpeed = 1.0f;
        loop = true;
        stopWhenMuted = false;
        started = false;
        timeSeek = 0.0f;
        spread = 180.0f;
        isPaused = false;
        timeTillStart = 0.0f;
    }

    /// <summary>
    /// Same defaults as the parameterless constructor, with the clip stored first; the source is
    /// still unset, so only the clip field and song name are filled.
    /// </summary>
    public MusicTrack(AudioClip newClip) {
        MusicClip = newClip;
        TargetVolume = 1.0f;
        Volume = 1.0f;
        targetPitch = 1.0f;
        pitch = 1.0f;
        targetHighPassValue = 10.0f;
        fadeSpeed = 1.0f;
        loop = true;
        stopWhenMuted = false;
        started = false;
        timeSeek = 0.0f;
        spread = 180.0f;
        isPaused = false;
        timeTillStart = 0.0f;
    }

    public AudioSource MusicSource {
        get { return musicSource; }
        set {
            musicSource = value;
            // A source assigned before any clip is left unconfigured; the MusicClip setter later
            // assigns the clip, but not the spread, doppler level or volume.
            if (audioClip) {
                musicSource.clip = audioClip;
                musicSource.spread = 180;
                musicSource.dopplerLevel = 0;
                musicSource.volume = volume;
            }
        }
    }

    public AudioClip MusicClip {
        get { return musicSource.clip; }
        set {
            audioClip = value;
            if (musicSource) {
                musicSource.clip = value;
            }
            songName = audioClip.name;
        }
    }

    public bool Started {
        get { return started; }
        set { started = value; }
    }

    public float TargetVolume {
        get { return targetVolume; }
        set {
            // With a music setting of 0.5, a target of 1 becomes 0.5, and a target of 3 becomes
            // 1.5, which is clamped to 1.
            var effectiveVolume = SettingsDataAccess.MusicVolume;
            targetVolume = Mathf.Clamp(value * effectiveVolume, 0.0f, 1.0f);
        }
    }

    public float Volume {
        // Reads the source's current volume, not the scaled field that the fade works on.
        get { return musicSource.volume; }
        set {
            var effectiveVolume = SettingsDataAccess.MusicVolume;
            volume = Mathf.Clamp(value * effectiveVolume, 0.0f, 1.0f);
            if (musicSource) {
                musicSource.volume = volume;
            }
        }
    }

    public float TargetPitch {
        get { return targetPitch; }
        set { targetPitch = value; }
    }

    public float Pitch {
        get { return pitch; }
        set {
            pitch = value;
            if (musicSource) {
                musicSource.pitch = value;
            }
        }
    }

    public float Spread {
        get { return spread; }
        set {
            spread = value;
            if (musicSource) {
                musicSource.spread = value;
            }
        }
    }

    public float TargetHighPassValue {
        get { return targetHighPassValue; }
        set { targetHighPassValue = value; }
    }

    public float FadeSpeed {
        get { return fadeSpeed; }
        set {
            fadeSpeed = value;
            // A speed of zero is replaced by 0.01, so a fade still moves, only slowly.
            if (fadeSpeed == 0.0f) {
                fadeSpeed = 0.01f;
            }
        }
    }

    public bool StopWhenMuted {
        get { return stopWhenMuted; }
        set { stopWhenMuted = value; }
    }

    public bool Loop {
        get { return musicSource.loop; }
        set { musicSource.loop = value; }
    }

    public bool IsKilled {
        get { return isKilled; }
        set { isKilled = value; }
    }

    public string SongName {
        get { return songName; }
        set { songName = value; }
    }

    public float TimeTillStart {
        get { return timeTillStart; }
        set {
            timeTillStart = value;
            // Negative delays become 0, which Update treats as no pending start.
            if (timeTillStart < 0) {
                timeTillStart = 0.0f;
            }
        }
    }



    //============================================================
    // Update the music track
    //============================================================
    public void Update() {
        UpdateVolume();
        UpdatePitch();
        if (timeTillStart > 0.0f) {
            UpdateTimeTillStart();
        }
    }

    //============================================================
    // Play music track
    //============================================================
    public void Play() {
        if (isPaused) {
            Resume();
        }
        // The started flag prevents a second AudioSource.Play on a running track; Stop and Reset
        // clear it.
        if (!started) {
            musicSource.Play();
            timeSeek = 0.0f;
            started = true;
        }
    }

    //============================================================
    // Stop music track and mark it as unused
    //============================================================
    public void Stop() {
        musicSource.Stop();
        started = false;
        timeSeek = 0.0f;
    }

    //============================================================
    // Update all volumes and fade to targetvolume
    //============================================================
    private void UpdateVolume() {
        if (Mathf.Abs(targetVolume - volume) >= accuracy) {
            // Proportional step toward the target: from volume 0 toward 1, with a 0.02 s step and
            // speed 1, volume rises by 0.02 and then by 0.0196, slowing as the gap shrinks.
            volume += (targetVolume - volume) * Time.deltaTime * fadeSpeed;
            musicSource.volume = volume;
        }
        else {
            volume = targetVolume;
            musicSource.volume = targetVolume;
        
            // Runs only after snapping, so a fade-out to 0 stops the source once the gap is under
            // 0.05; clearing the flag makes it stop only once.
            if (stopWhenMuted && volume < accuracy) {
                Stop();
                stopWhenMuted = false;
            }
        }
    }

    //============================================================
    //Update all pitches and fade to targetpitch
    //============================================================
    private void UpdatePitch() {
        if (Mathf.Abs(targetPitch - pitch) >= accuracy) {
            // Writes through the Pitch property so the source's pitch follows each step.
            Pitch += (targetPitch - pitch) * Time.deltaTime * fadeSpeed;

        }
        else {
            Pitch = targetPitch;
            // A pitch settling near zero also stops a track that is marked to stop when muted.
            if (stopWhenMuted && pitch < accuracy) {
                Stop();
                stopWhenMuted = false;
            }
        }
    }

    private void UpdateTimeTillStart() {
        // A paused track holds its remaining delay.
        if (isPaused) {
            return;
        }
        
        timeTillStart -= Time.deltaTime;
        if (timeTillStart <= 0.0f) {
            timeTillStart = 0.0f;
            Play();
        }
    }
    
    /// <summary>
    /// Resets levels and flags without stopping the source; isKilled, looping and the paused state
    /// are kept.
    /// </summary>
    public void Reset() {
        Volume = 1.0f;
        TargetVolume = 1.0f;
        Pitch = 1.0f;
        targetPitch = 1.0f;
        stopWhenMuted = false;
        started = false;
        timeSeek = 0.0f;
        timeTillStart = 0.0f;
    }

    public void Pause() {
        // Saves the playback position so Resume can restore it before playing again.
        timeSeek = musicSource.time;
        musicSource.Pause();
        isPaused = true;
    }

    public void Resume() {
        if (isPaused) {
            isPaused = false;
            musicSource.time = timeSeek;
            musicSource.Play();
        }
    }


}
