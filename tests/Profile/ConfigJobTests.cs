using UnityEngine;
using Xunit;

/// The config options (OK saves them to the device's storage, cancel restores them) and the rhythm timing (five taps
/// against the beat give the offset the user can apply).
public class ConfigJobTests : ProfileTest
{
	// the options are the game's statics: put back what these tests change, for the tests that come after
	readonly float _offset, _bgm, _criBgm;
	readonly int _layout;

	/// <summary>
	/// xUnit builds a new instance for each test, so each test snapshots the options it may change.
	/// </summary>
	public ConfigJobTests()
	{
		_offset = MUACConfig.RhythmOffset.value;
		_layout = MUACConfig.ControllerPositionLayout.value;
		_bgm = MUAudio<MUAudioBGM>.ConfigVolume;
		_criBgm = MUCRIAudio<MUCRIAudioBGM>.ConfigVolume;
	}

	/// <summary>
	/// The options are restored before the base teardown runs.
	/// </summary>
	public override void Dispose()
	{
		MUACConfig.RhythmOffset.value = _offset;
		MUACConfig.ControllerPositionLayout.value = _layout;
		MUAudio<MUAudioBGM>.ConfigVolume = _bgm;
		MUCRIAudio<MUCRIAudioBGM>.ConfigVolume = _criBgm;
		base.Dispose();
	}

	[Fact]
	public void OkSavesTheOptions()
	{
		FromMenu("Config", "Config");
		// The volume is shown in tenths and the offset in hundredths. For example, 0.8 shows 8,
		// two minuses show 6, and 0.6 is saved.
		int bgm = Mathf.RoundToInt(MUAudio<MUAudioBGM>.ConfigVolume * 10);
		int offset = Mathf.RoundToInt(MUACConfig.RhythmOffset.value * 100);
		Click("BGMMinus");
		Click("BGMMinus");
		for (int i = 0; i < 3; i++) Click("RhythmOffsetPlus");
		Click("ControllerLeft");
		Assert.Equal((bgm - 2).ToString(), TextOf("_bgmVolumeText"));
		Assert.Equal((offset + 3).ToString(), TextOf("_rhythmOffsetText"));

		Click("OkButton");
		WaitShows("設定完了しました");
		Click("OK");
		WaitScene("Home");
		Assert.Equal((offset + 3) / 100f, MUConfigParam.ReadFloat("RhythmOffset"), 4);
		Assert.Equal((bgm - 2) / 10f, MUConfigParam.ReadFloat("MUAudioBGMVolume"), 4);
		// One BGM step sets both audio systems' saved volume.
		Assert.Equal((bgm - 2) / 10f, MUConfigParam.ReadFloat("MUCRIAudioBGMVolume"), 4);
		// ControllerLeft is saved as a layout number that GetPositionLeft reads as left.
		Assert.True(MUACUIActionController.GetPositionLeft(MUConfigParam.ReadInt("ControllerPositionLayout")));
	}

	[Fact]
	public void CancelRestoresTheOptions()
	{
		FromMenu("Config", "Config");
		float offset = MUACConfig.RhythmOffset.value;
		float bgm = MUAudio<MUAudioBGM>.ConfigVolume;
		Click("RhythmOffsetMinus");
		Click("BGMMinus");
		Assert.Equal(offset - 0.01f, MUACConfig.RhythmOffset.value, 4);

		Click("CancelButton");
		WaitScene("Home");
		Assert.Equal(offset, MUACConfig.RhythmOffset.value, 4);
		Assert.Equal(bgm, MUAudio<MUAudioBGM>.ConfigVolume, 4);
		// The default equals the old offset, so the check also holds when cancel writes nothing.
		Assert.Equal(offset, MUConfigParam.ReadFloat("RhythmOffset", offset), 4);
	}

	// Each tap's offset is its distance from the nearest beat (half the cue, 0.5 s): late is plus, early (past half a
	// beat) is minus; the mean in hundredths is offered, and applying it sets the offset that Config then shows.
	[Theory]
	[InlineData(0.1f, 10)]
	[InlineData(-0.15f, -15)]
	[InlineData(0.3f, -20)]
	public void TimingTapsGiveTheOffset(float late, int expected)
	{
		FromMenu("Config", "Config");
		Click("RhythmTimingButton");
		WaitScene("ConfigRhythmTiming");
		Click("はじめる");
		var button = WaitFor("ConfigRhythmTiming/_rhythmButton").GetComponent<MUUIButton>();
		// The button is enabled when the timing starts, and the Time.time read next counts as beat
		// 0.
		Assert.True(StepUntil(() => button.enabled, 200, 0.05f));
		float start = Time.time;
		for (int i = 1; i <= 5; i++) {
			// Tap i lands at i × 0.5 s + late. The −0.001 keeps float error from pushing a tap one
			// 0.05 s step later.
			Assert.True(StepUntil(() => Time.time - start >= i * 0.5f + late - 0.001f, 200, 0.05f));
			Assert.True(Engine.Click(button.gameObject));
		}
		// The mean is shown as coloured rich text. For example, 0.3 s late is past half a beat, so
		// 0.3 − 0.5 = −0.2 gives −20.
		Assert.True(StepUntil(() => Engine.Dump().Contains("<color=#FCAF04>" + expected + "</color>"), 200), Engine.Dump());

		Click("反映する");
		WaitScene("Config");
		Assert.Equal(expected / 100f, MUACConfig.RhythmOffset.value, 4);
		Assert.Equal(expected.ToString(), TextOf("_rhythmOffsetText"));
	}

	// Pausing the timing asks, then goes back to Config without changing the offset or the music's volume.
	[Fact]
	public void PauseGoesBackUnchanged()
	{
		FromMenu("Config", "Config");
		float offset = MUACConfig.RhythmOffset.value;
		// The timing scene changes the music's base coefficient while it runs, and the check is
		// that pausing restores it.
		float volume = MUCRIAudioBGM.BaseVolumeCoef;
		Click("RhythmTimingButton");
		WaitScene("ConfigRhythmTiming");
		Click("はじめる");
		Frames(30);
		Click("_pauseButton");
		WaitShows("調整中の内容を破棄して\n設定画面へ戻りますか？");
		Click("はい");
		WaitScene("Config");
		Assert.Equal(offset, MUACConfig.RhythmOffset.value, 4);
		Assert.Equal(volume, MUCRIAudioBGM.BaseVolumeCoef, 4);
	}
}
