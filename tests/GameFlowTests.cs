/*
 * Checks the countdown clock only through broadcasts: SetTimer loads a time, StartTimer and
 * PauseTimer run and stop it, and PauseTimerFor holds it briefly. TimesUp comes from the clock's
 * single scheduler entry, and Clock builds the clock inactive so its behaviour wakes with the text
 * mesh, audio and disabled blinker in place.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameFlowTests : World
{
	static CountTimeTimerBehaviour Clock() {
		GameObject go = new GameObject("Clock");
		go.SetActive(false);
		go.AddComponent<tk2dTextMesh>();
		go.AddComponent<AudioSource>();
		go.AddComponent<TextBlinker>().enabled = false;
		CountTimeTimerBehaviour clock = go.AddComponent<CountTimeTimerBehaviour>();
		clock.scheduler = new[] { new Schedule { messageName = "TimesUp", time = new TimeHelper() } };
		go.SetActive(true);
		return clock;
	}

	[Fact]
	public void TheClockCountsDownPausesAndCallsTimesUpOnce() {
		CountTimeTimerBehaviour clock = Clock();
		int timesUp = 0;
		MessageSystem.AddListener("TimesUp", () => timesUp++);

		MessageSystem.Broadcast<TimeHelper>("SetTimer", new TimeHelper { seconds = 1, milliseconds = 500 });
		// Before StartTimer the clock shows 1.5 s as 00:01:50 and does not run.
		EngineLoop.Run(30);
		Assert.Equal("00:01:50", clock.GetComponent<tk2dTextMesh>().text);
		MessageSystem.Broadcast("StartTimer");
		EngineLoop.Run(30);
		MessageSystem.Broadcast("PauseTimer");
		float paused = clock.TimeInSeconds;
		Assert.InRange(paused, 0.9f, 1.1f);
		EngineLoop.Run(120);
		Assert.Equal(paused, clock.TimeInSeconds);
		MessageSystem.Broadcast("StartTimer");
		MessageSystem.Broadcast<float>("PauseTimerFor", 1f);
		// Thirty frames took 1.5 s down to about 1 s, so a frame is near 1/60 s and 55 frames stay
		// inside the one-second hold.
		EngineLoop.Run(55);
		Assert.Equal(paused, clock.TimeInSeconds);
		Assert.Equal(0, timesUp);

		EngineLoop.Run(120);
		Assert.Equal(1, timesUp);
		Assert.Equal("00:00:00", clock.GetComponent<tk2dTextMesh>().text);
		EngineLoop.Run(120);
		Assert.Equal(1, timesUp);
	}
}
