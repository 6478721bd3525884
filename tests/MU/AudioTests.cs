using System.Reflection;
using UnityEngine;
using Xunit;

public class AudioTests : EngineTest
{
	// A BGM handler playing at volume 0.5: its AudioSource plays at volume × config volume × base coefficient, and
	// follows a change of either while it plays; mute silences it and is kept by Apply.
	[Fact]
	public void AudioVolumeAndMuteAppliedToPlayingSource()
	{
		// The volume, coefficient and mute are statics shared with other tests. The finally block
		// resets them even when an assertion fails.
		try
		{
			MUAudio<MUAudioBGM>.BaseVolumeCoef = 0.4f;
			var bgm = new GameObject("bgm").AddComponent<MUAudioBGM>();
			var source = bgm.GetComponent<AudioSource>();
			bgm.Play(Resources.Load<AudioClip>("sound/bgm_02"), 0.5f, true);
			Frames(1);
			Assert.True(source.isPlaying);
			// 0.5 × 1 (config volume) × 0.4 = 0.2.
			Assert.Equal(0.5f * 1f * 0.4f, source.volume, 4);

			MUAudio<MUAudioBGM>.ConfigVolume = 0.5f;
			Assert.Equal(0.5f * 0.5f * 0.4f, source.volume, 4);
			MUAudio<MUAudioBGM>.BaseVolumeCoef = 1f;
			Assert.Equal(0.5f * 0.5f, source.volume, 4);

			Assert.False(source.mute);
			MUAudio<MUAudioBGM>.Mute = true;
			Assert.True(source.mute);
			// Each MUAudio<T> has its own statics, so muting or unmuting SE leaves BGM's mute as
			// it is.
			MUAudio<MUAudioSE>.Mute = false;
			Assert.True(source.mute);
			MUAudio<MUAudioBGM>.Apply();
			// Apply stores the mute as 1 and the config volume of 0.5.
			Assert.Equal(1, MUConfigParam.ReadInt("MUAudioBGMMute"));
			Assert.Equal(0.5f, MUConfigParam.ReadFloat("MUAudioBGMVolume"));
		}
		finally
		{
			MUAudio<MUAudioBGM>.Mute = false;
			MUAudio<MUAudioBGM>.ConfigVolume = 1f;
			MUAudio<MUAudioBGM>.BaseVolumeCoef = 1f;
		}
	}

	// MUCRIMusicFull (its cue sheet a 10 s track at 44.1 kHz, 120 bpm in 4/4) plays from its first section; the bar
	// and beat follow the playing time, and when the time reaches the next section's start the section changes.
	[Fact]
	public void MusicBarAndBeatFromPlayingTime()
	{
		var music = new GameObject("stagemusic").AddComponent<MUCRIMusicFull>();
		// A sample rate of 44100 and 441000 samples, which is the 10 s track.
		var acb = new TextAsset("music 44100 441000\n") { name = "music_test" };
		typeof(MUCRIMusicFull).GetField("_criAcbData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(music, acb);
		music.Sections.Add(new MUMusicBase.Section { Name = "A", StartBar = 0, StartTimeSamples = 0 });
		music.Sections.Add(new MUMusicBase.Section { Name = "B", StartBar = 2 });
		music.ConvertToRuntimeData();
		// At 120 bpm a beat is 0.5 s and a 4/4 bar is 2 s. Bar 2 therefore starts at 4 s, which is
		// 176400 samples.
		Assert.Equal(44100 * 4, music.Sections[1].StartTimeSamples);
		int changedTo = -1;
		System.Action onChanged = null;
		// The handler removes itself, so only the first section change is recorded.
		onChanged = () => { changedTo = music.CurrentSectionIndex; music.onSectionChanged -= onChanged; };
		music.onSectionChanged += onChanged;

		music.Play("A");
		// 13 frames of 0.25 s make 3.25 s. That is bar 1 (2–4 s) and beat 2 (1.25 s into the bar).
		Frames(13, 0.25f);
		Assert.Equal(0, music.CurrentSectionIndex);
		Assert.Equal(3.25f, music.AudioTimeSec, 3);
		Assert.Equal(1, music.Bar);
		Assert.Equal(2, music.Beat);
		Assert.Equal(-1, changedTo);

		// Four more frames reach 4.25 s, past B's start at 4 s. The time then counts from B's
		// start: 0.25 s, bar 2, beat 0.
		Frames(4, 0.25f);
		Assert.Equal(1, changedTo);
		Assert.Equal(0.25f, music.AudioTimeSec, 3);
		Assert.Equal(2, music.Bar);
		Assert.Equal(0, music.Beat);
	}
}
