/*
 * Binds a tk2d scrollbar to one of three saved volume settings, chosen by sliderType. Start loads
 * the saved value into the slider without raising its scroll event, and only then subscribes, so
 * the initial value is not echoed back. Each later scroll broadcasts the matching volume message
 * and stores the value. When the menu navigator asks this track for its LEFT or RIGHT neighbour,
 * the getters step the slider by 0.1 and return null instead, so focus stays on the slider.
 */
using UnityEngine;

public class AudioSliderBehaviour : MenuNavigatorTrack {
    public tk2dUIScrollbar slider;
    public AudioSource audioSource;
    public AudioClip effectTest;

    public SliderType sliderType;

    public enum SliderType {
        MASTER,
        EFFECTS,
        MUSIC
    }

    void Start() {
        switch (sliderType) {
            case SliderType.EFFECTS:
                slider.SetScrollPercentWithoutEvent(SettingsDataAccess.SoundVolume);
                break;
            case SliderType.MUSIC:
                slider.SetScrollPercentWithoutEvent(SettingsDataAccess.MusicVolume);
                break;
            case SliderType.MASTER:
                slider.SetScrollPercentWithoutEvent(SettingsDataAccess.MasterVolume);
                break;
        }

        slider.OnScroll += OnSliderScroll;
    }

    void OnSliderScroll(tk2dUIScrollbar scrollbar) {
        switch (sliderType) {
            case SliderType.EFFECTS:
                MessageSystem.Broadcast<float>("SetSoundVolume", slider.Value);
                SettingsDataAccess.SoundVolume = slider.Value;
                break;
            case SliderType.MUSIC:
                // Saved first: music tracks scale by the saved volume, so 1 is the new level.
                SettingsDataAccess.MusicVolume = slider.Value;
                MessageSystem.Broadcast<float>("SetMusicVolume", 1f);
                break;
            case SliderType.MASTER:
                MessageSystem.Broadcast<float>("SetMasterVolume", slider.Value);
                SettingsDataAccess.MasterVolume = slider.Value;
                break;
        }
    }

    public void OnSliderButtonUp() {
        switch (sliderType) {
            case SliderType.EFFECTS:
                // Only the EFFECTS slider plays a sample on release, so the player hears the new
                // effect level.
                audioSource.PlayOneShot(effectTest);
                break;
            case SliderType.MUSIC:
                break;
            case SliderType.MASTER:
                break;
        }
    }

    /// <summary>
    /// This getter has side effects: each navigator read lowers the value by 0.1, clamps it to 0–1
    /// (so 0.05 becomes 0), then runs OnSliderButtonUp. The setter still stores the link in the
    /// base field.
    /// </summary>
    public override MenuNavigatorTrack LEFT {
        get {
            slider.Value = Mathf.Clamp01(slider.Value - 0.1f);
            OnSliderButtonUp();
            return null;
        }
        set { base.LEFT = value; }
    }

    public override MenuNavigatorTrack RIGHT {
        get {
            slider.Value = Mathf.Clamp01(slider.Value + 0.1f);
            OnSliderButtonUp();
            return null;
        }
        set { base.RIGHT = value; }
    }
}
