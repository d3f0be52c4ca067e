// Stand-in for 2D Toolkit's sprite animation: the animator plays clips by time (frames at the clip's fps, counted in Update) and fires its events and completion callbacks; it draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
    public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        Once,
    }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (tk2dSpriteAnimationClip clip in clips)
            if (clip != null && clip.name == name) return clip;
        return null;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // A clip that no library holds plays as a blank clip of that name: BlankFrames frames without
    // events at BlankFps, played once (0.25 s), so that what waits for it goes on.
    const int BlankFrames = 6;
    const float BlankFps = 24f;
    static readonly Dictionary<string, tk2dSpriteAnimationClip> blankClips = new Dictionary<string, tk2dSpriteAnimationClip>();

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimation library;
    tk2dSpriteAnimationClip currentClip;
    bool playing;
    float clipTime;        // in frames since the clip's first frame, not wrapped
    int lastFrame;         // the last frame reached (not wrapped); its event has fired
    int currentFrame;
    int playCount;         // changes on every Play and Stop, so a callback that plays another clip ends the current pass

    public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
    public bool Playing { get { return playing; } }
    public int CurrentFrame { get { return currentFrame; } }

    // The sprite this animator shows its frames on: the one on its object. As the animator requires
    // a sprite, one is added when the object has none.
    public tk2dBaseSprite Sprite
    {
        get
        {
            tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
            if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
            return sprite;
        }
    }

    public bool IsPlaying(string name)
    {
        return playing && currentClip != null && currentClip.name == name;
    }

    // Plays the clip, unless it is playing already.
    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = GetClip(name);
        if (playing && currentClip == clip) return;
        Begin(clip, 0f);
    }

    // Plays the current clip again from its start, or the library's first clip when none has played yet.
    public void Play()
    {
        tk2dSpriteAnimationClip clip = currentClip;
        if (clip == null)
            clip = library != null && library.clips.Length > 0 ? library.clips[0] : GetClip("");
        Begin(clip, 0f);
    }

    public void PlayFrom(float clipStartTime)
    {
        PlayFrom(currentClip != null ? currentClip.name : "", clipStartTime);
    }

    public void PlayFrom(string name, float clipStartTime)
    {
        tk2dSpriteAnimationClip clip = GetClip(name);
        Begin(clip, clipStartTime * Fps(clip));
    }

    public void PlayFromFrame(int frame)
    {
        PlayFromFrame(currentClip != null ? currentClip.name : "", frame);
    }

    public void PlayFromFrame(string name, int frame)
    {
        Begin(GetClip(name), frame);
    }

    public void Stop()
    {
        playing = false;
        playCount++;
    }

    void Update()
    {
        if (!playing) return;
        tk2dSpriteAnimationClip clip = currentClip;
        int count = FrameCount(clip);
        clipTime += Time.deltaTime * Fps(clip);
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            Advance(clip, (int)clipTime, count);
        }
        else if (clipTime < count)
        {
            Advance(clip, (int)clipTime, count);
        }
        else if (Advance(clip, count - 1, count))
        {
            playing = false;
            if (AnimationCompleted != null) AnimationCompleted(this, clip);
        }
    }

    // Moves to the given frame (not wrapped), firing the event of every frame passed on the way.
    // Returns false when a callback played or stopped a clip.
    bool Advance(tk2dSpriteAnimationClip clip, int target, int count)
    {
        int pass = playCount;
        while (lastFrame < target)
        {
            lastFrame++;
            currentFrame = lastFrame % count;
            if (currentFrame < clip.frames.Length && clip.frames[currentFrame] != null
                && !string.IsNullOrEmpty(clip.frames[currentFrame].eventInfo) && AnimationEventTriggered != null)
            {
                AnimationEventTriggered(this, clip, currentFrame);
                if (pass != playCount) return false;
            }
        }
        return true;
    }

    void Begin(tk2dSpriteAnimationClip clip, float startFrame)
    {
        playCount++;
        currentClip = clip;
        playing = true;
        clipTime = Mathf.Max(0f, startFrame);
        currentFrame = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop
            ? (int)clipTime % FrameCount(clip) : Mathf.Min((int)clipTime, FrameCount(clip) - 1);
        lastFrame = (int)clipTime - 1;
    }

    tk2dSpriteAnimationClip GetClip(string name)
    {
        tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
        if (clip != null) return clip;
        if (!blankClips.TryGetValue(name, out clip))
        {
            clip = new tk2dSpriteAnimationClip();
            clip.name = name;
            clip.fps = BlankFps;
            clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
            clip.frames = new tk2dSpriteAnimationFrame[BlankFrames];
            for (int i = 0; i < BlankFrames; i++) clip.frames[i] = new tk2dSpriteAnimationFrame();
            blankClips.Add(name, clip);
        }
        return clip;
    }

    static int FrameCount(tk2dSpriteAnimationClip clip)
    {
        return clip.frames.Length > 0 ? clip.frames.Length : BlankFrames;
    }

    static float Fps(tk2dSpriteAnimationClip clip)
    {
        return clip.fps > 0f ? clip.fps : BlankFps;
    }
}
