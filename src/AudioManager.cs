/*
 * Plays sound effects and music through pooled AudioSources, mostly in response to MessageSystem
 * messages registered in Awake. Effects reuse idle sources on this object, or idle child objects
 * placed at world positions. Music uses currentAudio plus a queued nextAudio, both taken from a
 * separate pool. Update advances whichever fade flags are set, and each fade clears its own flag
 * when done. fadeDownSpeed and tempVolume are shared by several fades, so starting one can change
 * the rate or target of another already running.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    
    List<AudioSource> soundSources;
    List<AudioSource> musicSources;
    List<GameObject> soundObjects;


	// Use this for initialization
	void Awake()
    {


        // Registration happens in Awake, so messages sent from other objects' Start methods are
        // already handled.
        MessageSystem.AddListener<AudioClip, bool, float, float>("PlaySoundWithFadeUp", PlaySoundWithFadeUp);
        MessageSystem.AddListener<AudioClip, float, float> ("PlaySound", PlaySound);
		MessageSystem.AddListener<AudioClip, float, float, bool> ("PlaySoundLooped", PlaySoundLooped);
		MessageSystem.AddListener<AudioClip,float> ("PlaySoundOneShot", PlaySoundOneShot);
		MessageSystem.AddListener<AudioClip,float,float> ("PlaySoundPanned", PlaySoundPanned);
		MessageSystem.AddListener<AudioClip,Vector3,float> ("PlaySoundFrom", PlaySoundFrom);
        MessageSystem.AddListener<AudioClip, Vector3, float>("PlaySoundFrom2", PlaySoundFrom2);
        MessageSystem.AddListener<AudioClip,float>("EMP", EMP);
        MessageSystem.AddListener<AudioClip>("StartFadingSound", StartFadingSound);
        MessageSystem.AddListener<AudioClip>("FadeDownSound", FadeDownSound);



        MessageSystem.AddListener<float>("SetSoundVolume", setSoundVolume);
        MessageSystem.AddListener<float>("SetMasterVolume", SetMasterVolume);
        
        MessageSystem.AddListener<AudioClip>("StopSound", StopSound);
        soundSources = new List<AudioSource>();
        soundObjects = new List<GameObject>();
        musicSources = new List<AudioSource>();
 	}
	
	void Start ()
    {

	}

    /// <summary>
    /// masterVolume scales both categories. musicVolume and soundVolume hold the scaled values,
    /// while currMusicVolume and currSoundVolume keep the unscaled levels.
    /// </summary>
    float masterVolume = 1;
    /// <summary>
    /// Target level shared by FadeUpMusic, the selected-clip fades and the all-music fades.
    /// </summary>
    float tempVolume = 1.0f;

    float musicVolume = 1;
    float currMusicVolume = 1f;
    bool fadeDownPrevious;
    bool fadeUp;
    bool fadeUpSound;
    
    /// <summary>
    /// Volume change per second used by most fades. Several of them reset it to 0.21 when they
    /// finish.
    /// </summary>
    float fadeDownSpeed = 0.21f;
    AudioClip tempClip;
    AudioClip tempClip2;
    bool fadeDownSelected;
    bool fadeUpSelected;


    bool fadeDownAllMusic;
    bool fadeUpAllMusic;

    float soundVolume = 1;
    float currSoundVolume = 1f;
    
    

    AudioSource currentAudio;
    AudioSource nextAudio;
    AudioSource personalMusic;
    bool muted;
    /// <summary>
    /// Set by PlaySingleMusic. It is reused as the delay of the additional-music methods and as
    /// extra wait before the loop in PlayConsecutiveMusic.
    /// </summary>
    float startDelay = 0;

    bool isPaused = false;

    void Update()
    {
        // While paused no fade advances, so each one resumes where it stopped.
        if (isPaused)
        {
            return;
        }

        if (fadeDownPrevious)
        {
            FadeDownPrevious();
        }

        if (fadeUp)
        {
            FadeUpMusic();
        }

        if (fadeUpSound)
        {
            FadeUpSound();
        }

        // The downward fade takes precedence; FadeSelectedMusic sets only one of the two flags.
        if (fadeDownSelected)
        {
            FadeDownSelectedMusic();
        }
        else if (fadeUpSelected)
        {
            FadeUpSelectedMusic();
        }

        // A non-null tempClip2 is itself the flag for this fade.
        if(tempClip2 != null)
        {
            FadeDownSelectedMusic2();
        }

        if (fadeSound)
        {
            FadeDownSound(soundToFade);
        }

        if (fadeDownAllMusic)
        {
            FadeDownAllMusic();
        }

        if (fadeUpAllMusic)
        {
            FadeUpAllMusic();
        }
    }

    /// <summary>
    /// Takes the first idle effect source, or adds a new one to this object. It then resets the
    /// settings, so nothing from the last use carries over.
    /// </summary>
    AudioSource getSoundFXSource()
    {
        bool isNewSource = false;
        AudioSource source = new AudioSource();
        foreach(AudioSource audio in soundSources)
        {
            if (!audio.isPlaying)
            {
                source = audio;
                isNewSource = true;
                break;
            }
        }
        if (!isNewSource)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.rolloffMode = AudioRolloffMode.Linear;
            soundSources.Add(source);
        }
        source.volume = soundVolume;
        source.pitch = 1;
        source.loop = false;
        source.spatialBlend = 0;
        source.panStereo = 0;
        source.playOnAwake = false;
        return source;
    }


	
	/// <summary>
	/// While muted, a source whose time is 0 counts as free. Otherwise only a non-playing source is
	/// reused, or a new one is added.
	/// </summary>
	AudioSource getMusicSource()
	{
		bool isNewSource = false;
		AudioSource source = currentAudio;
		foreach(AudioSource audio in musicSources)
		{
            if(muted && audio.time == 0)
            {
                source = audio;
                isNewSource = true;
                break;
            }
			if(!audio.isPlaying)
			{
				source = audio;
				isNewSource = true;
				break;
			}
		}
		if(!isNewSource)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.rolloffMode = AudioRolloffMode.Linear;
			musicSources.Add(source);
		}
		source.volume = musicVolume;
		source.pitch = 1;
		source.loop = false;
		source.spatialBlend = 0;
		source.panStereo = 0;
		source.playOnAwake = false;
        // Music ignores AudioListener.volume, which setSoundVolume uses to scale effects.
        source.ignoreListenerVolume = true;
		return source;
	}

	/// <summary>
	/// Pools child objects that each carry one AudioSource, reusing one once it stops playing. New
	/// objects are parented to this transform, and callers set clip, position and maxDistance.
	/// </summary>
	GameObject getAudioObject()
	{
		GameObject go = null;
		foreach(GameObject audio in soundObjects)
		{
			var source = audio.GetComponent<AudioSource>();
			if(!source.isPlaying)
			{
				go = audio;
				break;
			}
		}
		if(go == null)
		{
			go = new GameObject();
			var source = go.AddComponent<AudioSource>();
			source.rolloffMode = AudioRolloffMode.Linear;
			source.volume = 1;
			source.pitch = 1;
			source.loop = false;
			source.spatialBlend = 0;
			source.panStereo = 0;
			source.playOnAwake = false;
			go.transform.parent = transform;
			soundObjects.Add(go);
		}	
		return go;
	}

	/// <summary>
	/// Example: level 0.8 with master 0.5 applies 0.4 to the current and queued music.
	/// </summary>
	void SetMusicVolume(float newVolume)
	{

        musicVolume = newVolume * masterVolume;
        currMusicVolume = newVolume;

        if (currentAudio)
        {
            currentAudio.volume = musicVolume;
        }

        if (nextAudio)
        {
            nextAudio.volume = musicVolume;
        }
    }

	void setSoundVolume(float newVolume)
	{
		soundVolume = newVolume * masterVolume;
        currSoundVolume = newVolume;

        AudioListener.volume = soundVolume;
	}

    /// <summary>
    /// Mutes every music source but pauses or resumes only currentAudio. isPaused also freezes all
    /// fades and blocks PlayConsecutiveMusic. Without a currentAudio nothing changes, including
    /// isPaused.
    /// </summary>
    void PauseMusic(bool newValue)
    {
        if (!currentAudio)
        {
            return;
        }

        foreach (AudioSource audio in musicSources)
        {
            audio.mute = newValue;
        }

        if (newValue)
        {
            currentAudio.Pause();
        }
        else
        {
            currentAudio.Play();
        }

        isPaused = newValue;
    }

	void SetMuteMusic(bool newValue)
	{
        muted = newValue;
        if (muted)
        {
            if (currentAudio)
            {
                currentAudio.Pause();
                // The playback position is saved before anything else is paused.
                audioTimePosition = currentAudio.time;
                if (nextAudio)
                {
                    nextAudio.Pause();
                }
            }
        }
        else
        {
            if (currentAudio)
            {
               

                currentAudio.PlayScheduled(audioTimePosition);
            }
        }
        

        // PauseMusic then mutes or unmutes every music source and sets isPaused.
        PauseMusic(newValue);
    }
    float audioTimePosition =0;
    /// <summary>
    /// Plays an intro clip now and queues a looping clip on a second source. The loop starts after
    /// delay, plus startDelay if music was already playing. For example, delay 3 with startDelay 1
    /// gives 4 s. Older music fades through fadeDownPrevious, which skips currentAudio.
    /// </summary>
    void  PlayConsecutiveMusic(AudioClip introMusic, AudioClip loopingMusic, float delay)
	{
        float stopDelay = 0;


        if (isPaused)
        {
            return;
        }

        if (currentAudio && currentAudio.isPlaying)
        {
            stopDelay = startDelay;
        }

        currentAudio = getMusicSource();
        currentAudio.loop = false;
        currentAudio.clip = introMusic;

        // Cancels any pending delayed start so it does not fire later.
        CancelInvoke("StartAudio");

        fadeDownPrevious = true;
        if ( nextAudio)
		{
			CancelInvoke("PlayLoopMusic");
		}

		StartAudio();
		// The intro is already playing, so while unmuted this request gets a different source.
		nextAudio =  getMusicSource();
		nextAudio.loop = true;
		nextAudio.clip = loopingMusic;
		Invoke("PlayLoopMusic",delay + stopDelay);
	}
    
	/// <summary>
	/// Replaces current music with one clip, started after _startDelay, and drops any queued loop.
	/// The old source is not stopped or faded here.
	/// </summary>
	void PlaySingleMusic(AudioClip newClip,bool looping,float _startDelay)
	{
        startDelay = _startDelay;
		
		currentAudio = getMusicSource();
		currentAudio.loop = looping;
		currentAudio.clip = newClip;

        CancelInvoke("StartAudio");

        if (nextAudio)
		{
			CancelInvoke("PlayLoopMusic");
            nextAudio = null;
		}



        Invoke("StartAudio",startDelay);
    }

    /// <summary>
    /// Starts a non-looping clip on a free source after startDelay, beside music already playing,
    /// and drops any queued loop.
    /// </summary>
    void PlayAdditionalMusic(AudioClip newAudio)
    {
        currentAudio = getMusicSource();
       
         
        currentAudio.loop = false;
        currentAudio.clip = newAudio;

        CancelInvoke("StartAudio");

        if (nextAudio)
        {
            CancelInvoke("PlayLoopMusic");
            nextAudio = null;
        }
        
        Invoke("StartAudio", startDelay);
    }

    /// <summary>
    /// Like PlayAdditionalMusic but with a chosen loop setting. Any queued loop stays scheduled.
    /// </summary>
    void PlayAdditionalMusic2(AudioClip newAudio, bool looping)
    {
        currentAudio = getMusicSource();

        currentAudio.loop = looping;
        currentAudio.clip = newAudio;
        
        CancelInvoke("StartAudio");
        Invoke("StartAudio", startDelay);
       
    }

    /// <summary>
    /// Lowers every playing music source except currentAudio by fadeDownSpeed per second, stopping
    /// each at 0.005 or below. The flag stays set while any source is still above that. For
    /// example, at 0.21 per second a source at 1 takes about 4.8 s.
    /// </summary>
    void FadeDownPrevious()
	{
        bool isPlaying = false;

        foreach (AudioSource audio in musicSources)
		{
           
            // When currentAudio is null, as after StopMusic or FadeDownMusic, every playing source
            // fades.
            if (audio != currentAudio || !currentAudio)
            {
                if (audio.isPlaying)
                {
                    if (audio.volume > 0.005f)
                    {
                        audio.volume -= fadeDownSpeed * Time.deltaTime;
                        isPlaying = true;
                    }
                    else
                    {
                        audio.Stop();
                    }
                }
            }
        }

        fadeDownPrevious = isPlaying;
    }

    /// <summary>
    /// Starts at volume 0. FadeUpMusic then raises it by fadeDownSpeed per second until it reaches
    /// tempVolume, sets it to musicVolume and clears fadeUp.
    /// </summary>
    void PlayMusicWithFadeUp(AudioClip newMusic, bool looping)
    {
        currentAudio = getMusicSource();
        currentAudio.volume = 0;
        currentAudio.loop = looping;
        currentAudio.clip = newMusic;
        fadeUp = true;

        currentAudio.Play();
    }

    /// <summary>
    /// Starts an effect at startVolume, and FadeUpSound raises matching sources toward 1. fadeSpeed
    /// goes into the shared fadeDownSpeed, which also changes any music fade in progress.
    /// soundToFade is shared with StartFadingSound.
    /// </summary>
    void PlaySoundWithFadeUp(AudioClip newSound, bool looping, float startVolume, float fadeSpeed)
    {
        AudioSource newSource;
        newSource = getSoundFXSource();
        newSource.volume = startVolume;
        newSource.loop = looping;
        newSource.clip = newSound;
        soundToFade = newSound;
        fadeUpSound = true;
        
        fadeDownSpeed = fadeSpeed;
        newSource.Play();
        
    }

    void FadeUpMusic()
    {
        if (!currentAudio)
        {
            return;
        }

        if (currentAudio.volume < tempVolume)
        {
            currentAudio.volume += fadeDownSpeed * Time.deltaTime;
        }
        else
        {
            currentAudio.volume = musicVolume;
            fadeUp = false;
        }
        

    }

    /// <summary>
    /// Releases currentAudio so FadeDownPrevious fades all playing music at fadeSpeed. Any queued
    /// loop is dropped as well. Does nothing if there is no current music.
    /// </summary>
    void FadeDownMusic(float fadeSpeed)
    {
        if (!currentAudio)
        {
            return;
        }

       
       
        fadeDownSpeed = fadeSpeed;
        if (currentAudio)
        {
            
            currentAudio = null;
            fadeDownPrevious = true;
        }
        if (nextAudio)
        {
            CancelInvoke("PlayLoopMusic");
            nextAudio = null;
        }

        
    }

    /// <summary>
    /// Called after the intro delay. The queued looping source becomes current and starts.
    /// </summary>
    void PlayLoopMusic()
	{
        
        if (nextAudio)
        {
            
            currentAudio = nextAudio;
            nextAudio = null;
            StartAudio();

        }
    }

    /// <summary>
    /// Fades all music out at the default 0.21 per second rather than stopping it. The all-music
    /// fades are cancelled first.
    /// </summary>
    void StopMusic()
    {
        fadeUpAllMusic = false;
        fadeDownAllMusic = false;

        fadeDownSpeed = 0.21f;
        if (currentAudio)
        {
            currentAudio = null;
            fadeDownPrevious = true;
        }
        if (nextAudio)
        {
            CancelInvoke("PlayLoopMusic");
            nextAudio = null;
        }
    }

    /// <summary>
    /// Stops every music source at once and restores each to musicVolume, so a reused source starts
    /// at the set level.
    /// </summary>
    void StopMusicBrutal()
    {
        fadeUpAllMusic = false;
        fadeDownAllMusic = false;
        foreach (AudioSource audio in musicSources)
        {      
            audio.Stop();
            audio.volume = musicVolume;
        }

        currentAudio = null;
        if (nextAudio)
        {
            CancelInvoke("PlayLoopMusic");
            nextAudio = null;
        }
    }



	void StartAudio()
	{
		if( currentAudio && !currentAudio.isPlaying)
		{
			currentAudio.Play();
		}

        // When music is muted the source is paused right after starting.
        if (muted)
        {
            currentAudio.Pause();
        }
	}

    void PlaySound(AudioClip newSound, float newVolume, float newPitch)
	{
		AudioSource newSource;
        newSource = getSoundFXSource();
        // The message's volume replaces the soundVolume set by getSoundFXSource.
        newSource.volume = newVolume;
		newSource.pitch = newPitch;
		newSource.loop = false;
		newSource.playOnAwake = false;
		newSource.clip = newSound;
		newSource.Play();
	}

	void PlaySoundLooped(AudioClip newSound, float newVolume,float newPitch, bool loop)
	{
		AudioSource newSource = getSoundFXSource(); 
		newSource.volume = newVolume;
		newSource.pitch = newPitch;
		newSource.loop = loop;
		newSource.playOnAwake = false;
		newSource.clip = newSound;
		newSource.Play(); 
	}

	void PlaySoundOneShot(AudioClip newSound, float newVolume)
	{
		AudioSource newSource = getSoundFXSource(); 
		// PlayOneShot does not set the source's clip, so clip-matched stops and fades cannot find
		// this sound.
		newSource.PlayOneShot(newSound, newVolume);
	}

	void PlaySoundPanned(AudioClip newSound, float newVolume, float newPan)
	{
		AudioSource newSource = getSoundFXSource(); 
		newSource.volume = newVolume;
		// panStereo runs from -1 (left) to 1 (right); pitch stays 1 from the pool reset.
		newSource.panStereo = newPan;
		newSource.loop = false;
		newSource.playOnAwake = false;
		newSource.clip = newSound;
		newSource.Play(); 
	}

	/// <summary>
	/// Volume and pan are not reset here and keep their values from the object's last use.
	/// </summary>
	void PlaySoundFrom(AudioClip newSound, Vector3 newPos, float newPitch)
	{
		GameObject go = getAudioObject();
		go.transform.position = newPos;
		AudioSource source = go.GetComponent<AudioSource>();
		source.pitch = newPitch;
		source.clip = newSound;
        source.maxDistance = 1;
        source.Play(); 
	}

    /// <summary>
    /// Unlike PlaySoundFrom, this sets volume and leaves pitch from the last use.
    /// </summary>
    void PlaySoundFrom2(AudioClip newSound, Vector3 newPos, float newVolume)
    {
        GameObject go = getAudioObject();
        go.transform.position = newPos;
        AudioSource source = go.GetComponent<AudioSource>();
        source.clip = newSound;
        source.volume = newVolume;
        source.maxDistance = 5;
        source.Play();
    }

    /// <summary>
    /// Scans the effect pool, not musicSources. Each playing source holding tempClip and above
    /// tempVolume drops by fadeDownSpeed per second. The flag clears once a match is at or below
    /// the target. If none is playing, the speed is reset as well.
    /// </summary>
    void FadeDownSelectedMusic()
    {

        if (isPaused)
        {
            return;
        }
        if (tempClip == null)
        {
            
            fadeDownSelected = false;
            return;
            
        }

        bool somePlaying = false;

        foreach (AudioSource audio in soundSources)
        {
            
            if (audio.isPlaying && audio.clip == tempClip)
            {
                somePlaying = true;

                if (audio.volume > tempVolume)
                {
                    audio.volume -= fadeDownSpeed * Time.deltaTime;
                }
                else
                {
                    fadeDownSelected = false;
                }
            }
        }

        if (!somePlaying)
        {
            fadeDownSelected = false;
            fadeDownSpeed = 0.21f;
        }
    }

    /// <summary>
    /// Fades music sources holding tempClip2. The first to reach 0.05 is stopped and clears
    /// tempClip2, which ends the fade for all of them.
    /// </summary>
    void FadeDownSelectedMusic2()
    {
        bool somePlaying = false;

        foreach (AudioSource audio in musicSources)
        {
            
            if (audio.isPlaying && audio.clip == tempClip2)
            {
                somePlaying = true;

                if (audio.volume > 0.05f)
                {
                    audio.volume -= fadeDownSpeed * Time.deltaTime;
                }
                else
                {
                    audio.Stop();
                    tempClip2 = null;
                }
            }
        }

        if (!somePlaying)
        {
            tempClip2 = null;
            fadeDownSpeed = 0.21f;
        }
    }

    /// <summary>
    /// Lowers each playing music source above tempVolume until none remains above it. For example,
    /// 1 to 0.3 at FadeMusicTo's 0.3 per second takes about 2.3 s.
    /// </summary>
    void FadeDownAllMusic()
    {
        bool somePlaying = false;

        foreach (AudioSource audio in musicSources)
        {
            
            if (audio.isPlaying && audio.volume > tempVolume)
            {
                somePlaying = true;
                audio.volume -= fadeDownSpeed * Time.deltaTime;
            }
        }

        if (!somePlaying)
        {
            fadeDownAllMusic = false;
            fadeDownSpeed = 0.21f;
        }
    }

    /// <summary>
    /// Raises each playing music source below tempVolume until none remains below it, then resets
    /// the speed.
    /// </summary>
    void FadeUpAllMusic()
    {
        bool somePlaying = false;

        foreach (AudioSource audio in musicSources)
        {
            
            if (audio.isPlaying && audio.volume < tempVolume)
            {
                somePlaying = true;
                audio.volume += fadeDownSpeed * Time.deltaTime;
            }
        }

        if (!somePlaying)
        {
            fadeUpAllMusic = false;
            fadeDownSpeed = 0.21f;
        }
    }
    
    /// <summary>
    /// Raises each playing effect source holding tempClip toward tempVolume. When none is left
    /// below the target, the speed is reset.
    /// </summary>
    void FadeUpSelectedMusic()
    {
        if (tempClip == null)
        {

            fadeDownSelected = false;
            return;

        }

        bool somePlaying = false;

        foreach (AudioSource audio in soundSources)
        {
            
            if (audio.isPlaying && audio.clip == tempClip && audio.volume < tempVolume)
            {
                audio.volume += fadeDownSpeed * Time.deltaTime;
                somePlaying = true;
            }
        }

        if (!somePlaying)
        {
            fadeDownSelected = false;
            fadeDownSpeed = 0.21f;
        }
    }

    /// <summary>
    /// Stores the clip and target level, and sets exactly one direction flag.
    /// </summary>
    void FadeSelectedMusic(AudioClip currClip,bool fadeUp, float newVolume)
    {
        tempClip = currClip;
        tempVolume = newVolume;
        if (fadeUp)
        {
            fadeUpSelected = true;
            fadeDownSelected = false;
        }
        else
        {
            fadeUpSelected = false;
            fadeDownSelected = true;
        }
    }

    /// <summary>
    /// The direction comes from comparing the target with the previous tempVolume, not with actual
    /// source volumes. For example, previous 1 and target 0.4 fade down. An equal target selects
    /// the downward fade.
    /// </summary>
    void FadeMusicTo(float target)
    {
        fadeDownSpeed = 0.3f;
        fadeUpAllMusic = (target > tempVolume);
        fadeDownAllMusic = !fadeUpAllMusic;
        tempVolume = target;
    }


    /// <summary>
    /// Setting tempClip2 starts FadeDownSelectedMusic2 on the next unpaused Update.
    /// </summary>
    void StopSelectedMusic(AudioClip _tempClip)
    {
        tempClip2 = _tempClip;
        
    }

    /// <summary>
    /// Stops effect sources on this object only; the positioned child sources are not searched.
    /// </summary>
    void StopSound(AudioClip soundClip)
    {
        foreach (AudioSource source in soundSources)
        {
            if (source.clip == soundClip)
            {
                if (source.isPlaying)
                {
                    source.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Recomputes both scaled levels from the stored unscaled ones. For example, sound 0.8, music
    /// 0.5 and master 0.5 give listener 0.4 and music 0.25.
    /// </summary>
    void SetMasterVolume(float newVolume)
    {
        AudioListener.volume = currSoundVolume * newVolume;
        soundVolume = currSoundVolume * newVolume;
        musicVolume = currMusicVolume * newVolume;
        masterVolume = newVolume;

        SetMusicVolume(currMusicVolume);
    }

    bool EMPActivated = false;

    /// <summary>
    /// Ignored while an effect is running. It plays the clip at full volume and sets each audible
    /// music source to volume 0.5 with pitch 0.25. After 0.1 s, StartEMP then runs every 0.05 s.
    /// </summary>
    void EMP(AudioClip soundEffect, float effectTime)
    {
        if (EMPActivated)
        {
            return;
        }
        EMPActivated = true;
        PlaySound(soundEffect, 1, 1);
        foreach (AudioSource source in musicSources)
        {
            if (source.isPlaying)
            {
                if (source.volume > 0)
                {
                    source.volume = 0.5f;
                    source.pitch = source.volume / 2;
                }
            }
        }

        InvokeRepeating("StartEMP", 0.1f, 0.05f);
    }

    /// <summary>
    /// Each tick lowers volume by Time.deltaTime and sets pitch to half the volume. When a source
    /// reaches 0, the repeat switches to EndEMP after 0.5 s.
    /// </summary>
    void StartEMP()
    {

        // With no music source playing, the effect ends here.
        if (!musicSources.Exists(s => s.isPlaying))
        {
            CancelInvoke("StartEMP");
            EMPActivated = false;
        }

        foreach (AudioSource source in musicSources)
        {
            if (source.isPlaying)
            {
                if (source.volume > 0)
                {
                    source.volume -= Time.deltaTime;
                    source.pitch = source.volume/2;
                }
                else
                {
                    source.volume = 0;
                    source.pitch = 0;
                    CancelInvoke("StartEMP");
                    InvokeRepeating("EndEMP", 0.5f, 0.05f);
                }
            }
        }
    }

    /// <summary>
    /// Raises each playing source toward musicVolume, with pitch equal to volume. At the target,
    /// volume and pitch are restored and the repeat stops. EMPActivated clears on the first tick,
    /// so a new effect can start during this restore.
    /// </summary>
    void EndEMP()
    {

        foreach (AudioSource source in musicSources)
        {
            if (source.isPlaying)
            {
                if (source.volume < musicVolume)
                {
                    source.volume += Time.deltaTime;
                    source.pitch = source.volume;
                }
                else
                {
                    source.volume = musicVolume;
                    source.pitch = 1;
                    CancelInvoke("EndEMP");
                }
            }
        }
        EMPActivated = false;
    }

    bool fadeSound = false;
    AudioClip soundToFade;

    /// <summary>
    /// Update then calls FadeDownSound every frame until a matching source reaches 0.
    /// </summary>
    void StartFadingSound(AudioClip newSound)
    {
        soundToFade = newSound;
        fadeSound = true;



    }

    /// <summary>
    /// Lowers each playing effect source with this clip by one full volume per second, stopping it
    /// at 0. A "FadeDownSound" message applies a single step.
    /// </summary>
    void FadeDownSound(AudioClip newSound)
    {
        foreach (AudioSource source in soundSources)
        {
            if (source.clip == newSound)
            {
                if (source.isPlaying)
                {
                    if (source.volume > 0)
                    {
                        source.volume -= Time.deltaTime;
                    }
                    else
                    {
                        source.Stop();
                        fadeSound = false;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Raises each playing effect source holding soundToFade toward 1 by fadeDownSpeed per second.
    /// At 1 it only resets the speed.
    /// </summary>
    void FadeUpSound()
    {
        foreach (AudioSource source in soundSources)
        {
            if (source.clip == soundToFade)
            {
                if (source.isPlaying)
                {
                    if (source.volume < 1)
                    {
                        source.volume += Time.deltaTime * fadeDownSpeed;
                    }
                    else
                    {
                        fadeDownSpeed = 0.21f;

                    }
                }
            }
        }
    }
}
