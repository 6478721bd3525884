using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class RegularLiveTests : LivesTest
{
	// Footer Story → 通常公演 → the second song (a click on the right cell), NORMAL, its other singer → the cast
	// canvas → 公演確認 → 公演スタート: ActionPart gets the start data built from the song, its stage for the chosen singer
	// and the performer.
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
		// the song's singers (4, 5): the other one
		Click("_selectSingerButton");
		Click("yura");
		Click("決定");
		Click("_decideButton");
		// idol 1 (her base 15) in 百の制服 (rhythm 100)
		Assert.True(StepUntil(() => TextOf("_selectCastCanvas/_rhythm") == "115", 300));
		ConfirmTheLive();

		var start = WaitStartData();
		Assert.Equal(2, start.repertoireId);
		Assert.Equal(MUStageDifficulty.Type.Normal, start.difficulty);
		Assert.Equal(5, start.singerId);
		Assert.Equal("st_002_n_05", start.stageName);
		Assert.Equal("星屑のミラージュ", start.stageDisplayName);
		Assert.Equal(MUChara.ID.Momo, start.performerId);
		Assert.Equal(115, start.actStatus.rhythm);
	}

	// The performer's status: Σ ceil(costume × series bonus (tops and bottoms of one series) × 1.3 (the costume's star is
	// the song's)) + the idol's own. Idol 1 (rhythm 15) in the stage jacket and skirt (series 6, ×1.1; hibiki; 80 and 75)
	// or the lesson shirt and pants (two series: no bonus; no star; 50 and 50); song 1 is sora, song 3 hibiki.
	[Theory]
	[InlineData("3003,3004", "MusicCell1", 238)]   // ceil(80×1.1×1.3)=115, ceil(115+75×1.1×1.3)=223, +15
	[InlineData("3003,3004", "MusicCell2", 186)]   // ceil(80×1.1)=88, ceil(88+75×1.1)=171, +15
	[InlineData("3001,3002", "MusicCell1", 115)]   // 50+50+15
	public void TheStatusFollowsSeriesAndStar(string wear, string cell, int rhythm)
	{
		var ids = wear.Split(',').Select(int.Parse).ToArray();
		ChangeState(state => {
			var user = state["users"][Device].AsObject();
			var master = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(SeedFolder(), "costumes.json"))).AsArray();
			foreach (int id in ids.Where(id => !user["costumes"].AsArray().Any(c => (int)c["costumeId"] == id))) {
				var m = master.First(c => (int)c["costumeId"] == id);
				user["costumes"].AsArray().Add(new JsonObject { ["costumeId"] = id, ["level"] = 1, ["maxLevel"] = 20, ["exp"] = 0, ["nextExp"] = 100,
					["rhythm"] = (int)m["rhythm"], ["technique"] = (int)m["technique"], ["physical"] = (int)m["physical"], ["charisma"] = (int)m["charisma"] });
			}
			user["actors"].AsArray().First(a => (int)a["actorId"] == 1)["costumes"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray());
		});
		ReachStoryTop();
		Open("_normal", "StoryRegular");
		if (cell != "MusicCell2") {
			Click(cell);
			Assert.True(StepUntil(() => !Engine.Find("_view").GetComponent<MUSelectPerformanceScrollView>().isMoving, 200));
			Frames(5);
		}
		Click("_decideButton");
		Assert.True(StepUntil(() => TextOf("_selectCastCanvas/_rhythm") == rhythm.ToString(), 300), TextOf("_selectCastCanvas/_rhythm") + "\n" + Explain());
	}

	// Mistake: fewer tickets than the stage costs (easy 5) → チケット不足, and no live starts.
	[Fact]
	public void TooFewTicketsStartNoLive()
	{
		ChangeState(state => {
			state["users"][Device]["stamina"] = 3;
			// the game recovers tickets by its own clock too: none recovered since now
			state["users"][Device]["staminaLastRecovery"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		});
		ReachStoryTop();
		Open("_normal", "StoryRegular");
		Click("_decideButton");
		ConfirmTheLive();
		WaitShows("チケット不足");
		Frames(20);
		Assert.Null(Transition());
		Assert.Equal(MUSceneID.StoryRegular, MUGameManager.instance.currentScene);
	}
}

public class RehearsalLiveTests : LivesTest
{
	// リハーサル公演: play/rehearsal/list, no singer (0), the chosen difficulty's first stage resource.
	[Fact]
	public void PrepareAndStartARehearsal()
	{
		ReachStoryTop();
		Open("_rehearsal", "StoryRehearsal");
		Assert.Equal("はじまりのステージ", TextOf("MusicCell2/_title"));
		Click("MusicCell2/Hard");
		Click("_decideButton");
		ConfirmTheLive();

		var start = WaitStartData();
		Assert.Equal(11, start.repertoireId);
		Assert.Equal(0, start.singerId);
		Assert.Equal(MUStageDifficulty.Type.Hard, start.difficulty);
		Assert.Equal("st_001_h_00", start.stageName);
	}

	// The last rehearsal played (play/rehearsal/list's lastPlayData: its repertoire, singer and difficulty) comes first, as
	// it was chosen: 公演スタート starts it without a choice.
	[Fact]
	public void TheLastPlayedSongComesBackAsChosen()
	{
		ChangeState(state => state["users"][Device]["lastPlay"] = new JsonObject {
			["rehearsal"] = new JsonObject { ["repertoireId"] = 12, ["singerId"] = 0, ["performerId"] = 1, ["difficulty"] = "normal" } });
		ReachStoryTop();
		Open("_rehearsal", "StoryRehearsal");
		Assert.Equal("星屑のミラージュ", TextOf("_musicName"));
		Click("_decideButton");
		ConfirmTheLive();

		var start = WaitStartData();
		Assert.Equal(12, start.repertoireId);
		Assert.Equal(MUStageDifficulty.Type.Normal, start.difficulty);
	}
}

public class EventLiveTests : LivesTest
{
	// The event's lives (a mission's jump): play/event/info, play/event/list, its NPC singer, the boost in use (none:
	// 1014); the cast screen shows the performer's status; 公演スタート hands over the event, its NPC and the song's first stage.
	[Fact]
	public void PrepareAndStartAnEventLive()
	{
		ReachStoryEvent();
		Assert.Equal("桜色メロディ", TextOf("MusicCell2/_title"));
		Click("_selectSingerButton");
		Assert.True(StepUntil(() => TextOf("_selectCastCanvas/_rhythm") == "115", 300), Engine.Dump());
		ConfirmTheLive();

		var start = WaitStartData();
		Assert.Equal(21, start.repertoireId);
		Assert.Equal(1, start.eventRenditionId);
		Assert.Equal(101, start.singerId);
		Assert.Equal("ミラ", start.singerOwnerName);
		Assert.Equal("st_004_e_ev", start.stageName);
		Assert.Equal(MUChara.ID.Momo, start.performerId);
	}

	// The event's last live played comes first.
	[Fact]
	public void TheLastPlayedEventSongComesFirst()
	{
		ChangeState(state => state["users"][Device]["lastPlay"] = new JsonObject {
			["event"] = new JsonObject { ["repertoireId"] = 22, ["singerId"] = 101, ["performerId"] = 1, ["difficulty"] = "easy" } });
		ReachStoryEvent();
		Assert.Equal("ミラージュ・ナイト", TextOf("_musicName"));
	}

	// Mistake: the event's live period has ended by the device's clock (the server still shows it until its close), or
	// no event is open at all (play/event/info: 1011) → イベント開催期間外, and its close button goes back to the story top.
	[Theory]
	[InlineData("endDate", "2026-06-01 00:00:00")]
	[InlineData("startDate", "2099-01-01 00:00:00")]
	public void AnEndedEventSendsBackToTheStoryTop(string date, string value)
	{
		ChangeState(state => state["lives"]["events"][0][date] = value);
		ReachStoryEvent(byMissionJump: true);
		WaitShows("イベント開催期間外");
		Click("閉じる");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.StoryTop && !MUGameManager.instance.isTransitioningScene, 1000));
	}

	// A donation event's cast canvas (no boost window while none runs): ブーストアイテム → item/useList (the user's 2 of
	// item 501; none of 502, whose buy button opens the event goods' shop list) → 使う → はい → item/itemUse spends one and
	// starts its effect; the scene asks item/itemInUse again.
	[Fact]
	public void UseABoostItem()
	{
		ChangeState(state => state["lives"]["events"][0]["eventType"] = "donation");
		ReachStoryEvent();
		Click("_selectSingerButton");
		Assert.Null(Engine.Find("_boostitemwindow"));
		Click("_boostItemButton");
		WaitShows("ブーストアイテム確認");
		Assert.Equal("2個", TextOf("_have#1"));
		Assert.Equal("0個", TextOf("_have#2"));
		Assert.Null(Engine.Find("_mask"));
		Assert.True(Engine.Click(Row("_lvc/_listView/m_Content", 1, "_buyButton")));
		WaitShows("イベント限定アイテム購入");
		Click("閉じる");
		Click("_boostItemButton");
		WaitShows("ブーストアイテム確認");
		Click("_itemViewPrefab(Clone)/_button");
		WaitShows("ブーストアイテム使用確認");
		Click("はい");
		Assert.True(StepUntil(() => Engine.Find("OK") != null, 300), Engine.Dump());
		Click("OK");
		Frames(20);

		var user = User();
		Assert.Equal(1, (int)user["items"]["501"]);
		Assert.Equal(501, (int)user["itemsInUse"]["fever"]["itemId"]);
	}
}

public class SongMissionTests : LivesTest
{
	// The first song's missions (NORMAL): play/mission → 楽曲マイソロジー with the score, combo and play targets; the
	// stage's record (best score 250,000, one play) stamps the missions it reached, and those only.
	[Fact]
	public void ShowTheSongMissions()
	{
		ChangeState(state => state["users"][Device]["stageRecords"] = new JsonObject { ["102"] = new JsonObject { ["maxScore"] = 250000, ["playCount"] = 1 } });
		ReachStoryTop();
		Open("_normal", "StoryRegular");
		Click("MusicCell2/Normal");
		Click("MissionButton");
		WaitShows("楽曲マイソロジー");
		Assert.Equal("600,000", TextOf("Score2/_target"));
		Assert.Equal("400", TextOf("Combo3/_target"));
		Assert.NotNull(Engine.Find("Score1/_achi"));
		Assert.NotNull(Engine.Find("Count1/_achiBase"));
		Assert.Null(Engine.Find("Score2/_achi"));
		Assert.Null(Engine.Find("Combo1/_achi"));
	}
}
