using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class RegularLiveTests : LivesTest
{
	// J14a: footer Story → 通常公演 → the second song (a click on the right cell), NORMAL → the cast canvas → 公演確認 →
	// 公演スタート: ActionPart gets the start data built from the song, its stage for the chosen singer and the performer.
	[Fact]
	public void PrepareAndStartARegularLive()
	{
		ReachStoryTop();
		Open("_normal", "StoryRegular");
		Assert.Equal("はじまりのステージ", TextOf("MusicCell2/_title"));
		Click("MusicCell3");
		Assert.True(StepUntil(() => TextOf("_musicName") == "星屑のミラージュ", 200));
		Click("MusicCell2/Normal");
		Assert.Equal("x10", TextOf("_cost"));
		Click("_decideButton");
		// idol 1 (her base 15) in 百の制服 (rhythm 100)
		Assert.True(StepUntil(() => TextOf("_selectCastCanvas/_rhythm") == "115", 300));
		Click("_performanceButton");
		WaitShows("公演確認");
		Click("公演スタート");

		var start = WaitStartData();
		Assert.Equal(2, start.repertoireId);
		Assert.Equal(MUStageDifficulty.Type.Normal, start.difficulty);
		Assert.Equal(4, start.singerId);
		Assert.Equal("st_002_n_04", start.stageName);
		Assert.Equal("星屑のミラージュ", start.stageDisplayName);
		Assert.Equal(MUChara.ID.Momo, start.performerId);
	}
}

public class SongMissionTests : LivesTest
{
	// J17: the first song's missions (NORMAL): play/mission → 楽曲マイソロジー with the score, combo and play targets.
	[Fact]
	public void ShowTheSongMissions()
	{
		ReachStoryTop();
		Open("_normal", "StoryRegular");
		Click("MusicCell2/Normal");
		Click("MissionButton");
		WaitShows("楽曲マイソロジー");
		Assert.Equal("600,000", TextOf("Score2/_target"));
		Assert.Equal("400", TextOf("Combo3/_target"));
	}
}
