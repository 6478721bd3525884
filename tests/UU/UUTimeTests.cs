using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// UUAudioHandler's one-cycle play (fade in, hold, fade out) runs on the time object it is given: a UUPrivateTime
// that its owner updates each frame and pauses with enabled = false (as MUACScene does), or the standard time,
// which follows Time.timeScale.
public class UUTimeTests : EngineTest
{
	const float Dt = 0.05f;

	static UUAudioHandler NewHandler()
	{
		return new GameObject("audio").AddComponent<UUAudioHandler>();
	}

	[Fact]
	public void PrivateTimePausesTheFadeAndResumesIt()
	{
		var time = new UUPrivateTime();
		var handler = NewHandler();
		Action startFadeOut = null;
		var results = new List<bool>();
		handler.PlayOneCycle<UULoopHandle>(new AudioClip(), 0, 1f, 1f, ref startFadeOut, true, results.Add, time);
		// The owner's part: the private time only advances when Update is called, so each frame
		// updates it before the engine steps.
		Action<int> run = n => { for (int i = 0; i < n; i++) { time.Update(Time.deltaTime); Engine.Step(Dt); } };

		run(10);                                         // 0.5 s into the 1 s fade-in
		Assert.InRange(handler.volume, 0.4f, 0.6f);
		float paused = handler.volume;
		// Disabled, the time still gets Update calls but reports a deltaTime of 0, so 20 frames (1
		// s) leave the volume where it was.
		time.enabled = false;
		run(20);
		Assert.Equal(paused, handler.volume);
		Assert.Equal(0f, time.deltaTime);
		time.enabled = true;
		// 0.5 s plus 12 frames of 0.05 s is 1.1 s, past the 1 s fade-in, so the volume is exactly
		// 1.
		run(12);
		Assert.Equal(1f, handler.volume);                // faded in, holding while it plays
		run(10);
		Assert.Equal(1f, handler.volume);
		Assert.Empty(results);
		// PlayOneCycle fills startFadeOut through the ref; until it is called the hold lasts and
		// the completion stays silent.
		startFadeOut();
		// 22 frames is 1.1 s, past the 1 s fade-out; the completion comes once, with true.
		run(22);
		Assert.Equal(0f, handler.volume, 4);
		Assert.Equal(new List<bool> { true }, results);
	}

	[Fact]
	public void StandardTimeFollowsTimeScaleAndPausesWhenDisabled()
	{
		var handler = NewHandler();
		Action startFadeOut = null;
		handler.PlayOneCycle<UULoopHandle>(new AudioClip(), 0, 1f, 1f, ref startFadeOut);
		Time.timeScale = 0.5f;
		Frames(10, Dt);                                  // 0.5 s of frames, 0.25 s of scaled time
		Assert.InRange(handler.volume, 0.2f, 0.35f);
		try
		{
			UUTime.standard.enabled = false;
			float paused = handler.volume;
			Frames(10, Dt);
			Assert.Equal(paused, handler.volume);
		}
		finally
		{
			UUTime.standard.enabled = true;
		}
		// 32 frames at half scale are 0.8 s; with the earlier 0.25 s that passes the 1 s fade-in.
		Frames(32, Dt);
		Assert.Equal(1f, handler.volume);
	}
}
