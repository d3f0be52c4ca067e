/*
 * Tests music, sound and volume handling through AudioManager messages, along with the iOS
 * recording button and its mode toggle. Sources are found by the clip they hold, and the static
 * recording callback is set per test and cleared at the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : World
{
	/// <summary>
	/// Both managers share one object, and a frame runs before any message is sent.
	/// </summary>
	static GameObject AudioObject() {
		GameObject go = new GameObject("AudioManager");
		go.AddComponent<AudioManager>();
		go.AddComponent<AudioManager2>();
		EngineLoop.Frame();
		return go;
	}

	static AudioSource SourceOf(GameObject go, AudioClip clip) {
		// Single throws unless exactly one source holds the clip, so each lookup also checks that
		// no clip got two sources.
		return go.GetComponents<AudioSource>().Single(s => s.clip == clip);
	}

	[Fact]
	public void MusicPlaysAtTheSavedMusicVolumeAndStops() {
		SettingsDataAccess.MusicVolume = 0.6f;
		GameObject go = AudioObject();
		AudioClip song = new AudioClip { name = "Music1" };

		MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", song, true);
		AudioSource source = SourceOf(go, song);
		Assert.True(source.isPlaying);
		Assert.True(source.loop);
		// The new music source takes the saved MusicVolume.
		Assert.Equal(0.6f, source.volume, 3);

		MessageSystem.Broadcast<AudioClip>("StopMusic", song);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void MusicFadesToItsTargetAndAFadeOutStopsIt() {
		SettingsDataAccess.MusicVolume = 1f;
		GameObject go = AudioObject();
		AudioClip song = new AudioClip { name = "Music2" };
		MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", song, true);
		AudioSource source = SourceOf(go, song);

		MessageSystem.Broadcast<AudioClip, float, float>("FadeVolume", song, 0.5f, 2f);
		// After 10 frames the volume should be partway from 1 to 0.5, and after 210 frames at 0.5
		// and still playing.
		EngineLoop.Run(10);
		Assert.InRange(source.volume, 0.55f, 0.95f);
		EngineLoop.Run(200);
		Assert.Equal(0.5f, source.volume, 3);
		Assert.True(source.isPlaying);

		// A fade-out should leave the source stopped and at 0.
		MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 2f);
		EngineLoop.Run(200);
		Assert.False(source.isPlaying);
		Assert.Equal(0f, source.volume, 3);

		// A clip that never played is neither stopped nor faded.
		AudioClip other = new AudioClip { name = "Music3" };
		MessageSystem.Broadcast<AudioClip, float, float>("FadeVolume", other, 0f, 1f);
		MessageSystem.Broadcast<AudioClip>("StopMusic", other);
		EngineLoop.Run(5);
		Assert.DoesNotContain(go.GetComponents<AudioSource>(), s => s.clip == other && s.isPlaying);
	}

	[Fact]
	public void SoundVolumeIsScaledByTheMasterVolumeWithoutCompounding() {
		GameObject go = AudioObject();
		// 0.5 × 0.8 gives 0.4. Sending both values again in the other order must still give 0.4,
		// not 0.32, so the listener volume is not multiplied into its current value.
		MessageSystem.Broadcast<float>("SetSoundVolume", 0.5f);
		MessageSystem.Broadcast<float>("SetMasterVolume", 0.8f);
		Assert.Equal(0.4f, AudioListener.volume, 3);
		MessageSystem.Broadcast<float>("SetMasterVolume", 0.8f);
		MessageSystem.Broadcast<float>("SetSoundVolume", 0.5f);
		Assert.Equal(0.4f, AudioListener.volume, 3);

		AudioClip boom = new AudioClip { name = "Boom" };
		AudioClip click = new AudioClip { name = "Click" };
		// Each sound plays on its own source with the volume and pitch it was sent.
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", boom, 0.7f, 1.2f);
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", click, 1f, 1f);
		AudioSource boomSource = SourceOf(go, boom);
		Assert.True(boomSource.isPlaying);
		Assert.Equal(0.7f, boomSource.volume);
		Assert.Equal(1.2f, boomSource.pitch);
		Assert.True(SourceOf(go, click).isPlaying);

		// Stopping one clip leaves the other playing.
		MessageSystem.Broadcast<AudioClip>("StopSound", boom);
		Assert.False(boomSource.isPlaying);
		Assert.True(SourceOf(go, click).isPlaying);
		// A stopped source is handed out again.
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", click, 1f, 1f);
		// The new click lands on boom's freed source, not on a new one.
		Assert.Same(click, boomSource.clip);
		Assert.True(boomSource.isPlaying);
	}

	/// <summary>
	/// Sets streamingMode while the object is inactive, so the recorder starts in that mode.
	/// </summary>
	static IosRecordingBehaviour Recorder(bool streaming) {
		GameObject go = new GameObject("Recorder");
		go.SetActive(false);
		IosRecordingBehaviour recorder = go.AddComponent<IosRecordingBehaviour>();
		recorder.streamingMode = streaming;
		go.SetActive(true);
		EngineLoop.Frame();
		return recorder;
	}

	[Fact]
	public void RecordingIsRefusedOffIosAndTheButtonIsReadyAgain() {
		int stops = 0;
		// OnStopRecording is static, so the test counts through it and sets it back to null at the
		// end.
		IosRecordingBehaviour.OnStopRecording = () => stops++;
		IosRecordingBehaviour recorder = Recorder(false);
		// Off iOS, each try should end not recording and call the stop callback once.
		recorder.Action();
		EngineLoop.Run(2);
		Assert.False(recorder.IsRecording);
		Assert.Equal(1, stops);
		recorder.Action();
		EngineLoop.Run(2);
		Assert.False(recorder.IsRecording);
		Assert.Equal(2, stops);

		// Broadcasting fails at choosing the service, and the listeners are not told.
		IosRecordingBehaviour streamer = Recorder(true);
		streamer.Action();
		EngineLoop.Run(2);
		Assert.False(streamer.IsRecording);
		Assert.Equal(2, stops);
		IosRecordingBehaviour.OnStopRecording = null;
	}

	[Fact]
	public void TheModeToggleChangesWhatTheRecordButtonStarts() {
		int stops = 0;
		IosRecordingBehaviour.OnStopRecording = () => stops++;
		IosRecordingBehaviour recorder = Recorder(false);
		GameObject go = new GameObject("RecordingType");
		tk2dUIToggleButton toggle = go.AddComponent<tk2dUIToggleButton>();
		RecordingModeSetter setter = go.AddComponent<RecordingModeSetter>();
		EngineLoop.Frame();
		// Turning the toggle on and passing it to the setter should set the static StreamingMode.
		// The next streaming attempt then fails without calling the stop callback.
		toggle.IsOn = true;
		setter.SetRecordingMode(toggle);
		Assert.True(IosRecordingBehaviour.StreamingMode && toggle.IsOn);
		recorder.Action();
		EngineLoop.Run(2);
		Assert.Equal(0, stops);

		// Clearing StreamingMode should also turn the toggle off, and the next attempt calls the
		// callback again.
		IosRecordingBehaviour.StreamingMode = false;
		Assert.False(toggle.IsOn);
		recorder.Action();
		EngineLoop.Run(2);
		Assert.Equal(1, stops);
		Object.Destroy(go);
		IosRecordingBehaviour.OnStopRecording = null;
	}

	[Fact]
	public void TheMusicSliderSetsThePlayingMusicToItsValue() {
		SettingsDataAccess.MusicVolume = 0.5f;
		GameObject go = AudioObject();
		AudioClip song = new AudioClip { name = "Music4" };
		MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", song, true);
		// SetMusicVolume alone should not change the playing source, which stays at 0.5.
		MessageSystem.Broadcast<float>("SetMusicVolume", 1f);
		EngineLoop.Run(200);
		AudioSource source = SourceOf(go, song);
		Assert.Equal(0.5f, source.volume, 3);

		GameObject sliderObject = new GameObject("MusicSlider");
		tk2dUIScrollbar scrollbar = sliderObject.AddComponent<tk2dUIScrollbar>();
		AudioSliderBehaviour slider = sliderObject.AddComponent<AudioSliderBehaviour>();
		slider.slider = scrollbar;
		slider.sliderType = AudioSliderBehaviour.SliderType.MUSIC;
		EngineLoop.Frame();
		// Setting Value raises OnScroll, and the MUSIC slider should bring the playing source to
		// that value and save it as MusicVolume.
		scrollbar.Value = 0.2f;
		EngineLoop.Run(200);
		Assert.Equal(0.2f, source.volume, 3);
		scrollbar.Value = 0.8f;
		EngineLoop.Run(200);
		Assert.Equal(0.8f, source.volume, 3);
		Assert.Equal(0.8f, SettingsDataAccess.MusicVolume);
	}
}
