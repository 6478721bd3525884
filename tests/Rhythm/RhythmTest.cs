using System;
using System.IO;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>The rhythm stage through the game's own code. The jobs start as the program does: Title, login as a
/// seeded user who has cleared the tutorial, Home, Story, the regular live's first song on EASY, "公演スタート"; the rule
/// tests enter the stage from Home with the start data that "公演スタート" builds. Then the user presses the stage's buttons.</summary>
public abstract class RhythmTest : LivesTest
{
	/// <summary>The start data as the regular live's "公演スタート" builds it (MUStoryRegularManager): the first song, easy,
	/// with round attributes.</summary>
	protected static MUACStartData StartData(string stage = "st_001_e_00")
	{
		return new MUACStartData {
			stageName = stage,
			singerType = MUSinger.Type.Npc,
			singerId = 0,
			actStatus = new MUActStatus { rhythm = 400, technique = 300, physical = 200, charisma = 100 },
			repertoireId = 1,
			difficulty = MUStageDifficulty.Type.Easy,
			stageDisplayName = "はじまりのステージ",
			isSingerFollowed = false,
			eventRenditionId = 0,
			performerId = MUChara.ID.Momo,
			announceVoiceId = "voice_announce_001",
		};
	}

	/// <summary>From Home into the live, until the stage runs (the start's performance has handed over).</summary>
	protected void EnterLive(MUACStartData data)
	{
		MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, data, MUSceneTransitionType.ActionPart);
		WaitStage();
	}

	/// <summary>Title → Home → Story → 通常公演 → the first song's EASY → the cast → 公演確認 → 公演スタート, until the stage runs.</summary>
	protected void StartLiveFromStory()
	{
		ReachStoryTop();
		Open("_normal", "StoryRegular");
		Click("MusicCell2/Easy");
		Click("_decideButton");
		Click("_performanceButton");
		WaitShows("公演確認");
		Click("公演スタート");
		WaitStage();
	}

	static void WaitStage()
	{
		// The actor is awaited too, since RunTo and the taps read it as soon as this returns.
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.ActionPart && !MUGameManager.instance.isTransitioningScene && Actor != null, 1000), "stage loaded");
	}

	protected static MUACActorController Actor { get { return MUACScene.instance.actor; } }

	/// <summary>Steps frames (a fixed 1/50 s) until the performer's rhythm position reaches x.</summary>
	protected static void RunTo(float x)
	{
		// At most 3000 frames of 0.02 s, 60 s of stage time.
		Assert.True(StepUntil(() => Actor.rhythmPosition >= x, 3000, 0.02f), "run to " + x);
	}

	protected static void Tap(string button)
	{
		Assert.True(Engine.Click(Engine.Find(button)), button);
	}

	protected static int Count(MUNotesHitLevel level)
	{
		return MUACScene.instance.playData.GetHitLevelCount(level);
	}

	protected static int Items(JsonNode user, string itemId)
	{
		// An item the user never held is absent from "items" and counts as 0.
		return (int?)user["items"][itemId] ?? 0;
	}
}

public class RhythmStageTests : RhythmTest
{
	/// The first song's easy stage (rhythm, red, a box, yellow, a coin, green, a red hold, rhythm) played through
	/// with every mark hit on time; the finish goes to the server and grants; the result's OK shows the song missions:
	/// the first play's count mission is stamped, then its reward; the rest is stepped through with OK back to
	/// the live's preparation.
	[Fact]
	public void LivePlayedFromStartToResult()
	{
		StartLiveFromStory();
		var before = User();
		Assert.NotNull(before["play"]);
		var pd = MUACScene.instance.playData;
		RunTo(10.2f); Tap("RhythmButton");
		RunTo(20.4f); Tap("ActionC");
		RunTo(30.6f); Tap("ActionL");
		RunTo(40.9f); Tap("ActionR");
		RunTo(51.1f); Assert.True(Engine.PressAndHold(Engine.Find("ActionC")));
		RunTo(61.4f); Assert.True(Engine.ReleaseHeld(Engine.Find("ActionC")));
		RunTo(76.7f); Tap("RhythmButton");
		var finish = JsonNode.Parse(pd.GetFinishJson());
		Assert.Equal("{\"perfect\":7,\"excellent\":0,\"good\":0,\"miss\":0}", finish["notes"].ToJsonString());
		Assert.Equal(7, (int)finish["combo"]);
		Assert.Equal(pd.score, (int)finish["score"]);
		Assert.Equal("S", (string)finish["rank"]);		// the idol's attributes in her costume pass easy's 1100
		Assert.Equal(1, (int)finish["obtainMoney"]);
		Assert.Equal("[\"gold\"]", finish["happyBox"].ToJsonString());

		// Stepping until the result shows also lets the finish reach the server, which the checks
		// below read.
		Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f), "result shown");
		var after = User();
		// The finish closes the open play on the server.
		Assert.Null(after["play"]);
		Assert.Equal((int)before["money"] + 1 + 150, (int)after["money"]);	// the coin + easy's 100 × S's 150%
		Assert.Equal(Items(before, "104") + 3, Items(after, "104"));	// the gold box of play 1 (rhythm.json)
		Frames(20, 0.05f);
		// The result screen shows the same 151 Enne the server granted.
		Assert.Contains("_enneAddText \"(+" + (1 + 150) + ")\"", Engine.Dump());
		Click("OkButton");
		WaitShows("報酬獲得");
		Assert.NotNull(Engine.Find("Count1/_achi"));
		Assert.Null(Engine.Find("Count2/_achi"));
		CloseDialogs();
		// At most 20 rounds of OK, 30 frames apart, while still on the stage; a screen that never
		// leaves fails at the next assertion with the dump.
		for (int i = 0; i < 20 && MUGameManager.instance.currentScene == MUSceneID.ActionPart; i++) {
			var ok = Engine.Find("OkButton") ?? Engine.Find("OK");
			if (ok != null) Engine.Click(ok);
			Frames(30);
		}
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.StoryRegular && !MUGameManager.instance.isTransitioningScene, 600), Engine.Dump());
	}

	/// With mistakes: the red mark tapped with the yellow button (nothing hits it; it passes: a miss that breaks the
	/// combo), the yellow mark tapped early (excellent), the green one let pass (a miss); the finish counts them.
	[Fact]
	public void LiveWithMissesAndWrongColours()
	{
		StartLiveFromStory();
		RunTo(10.2f); Tap("RhythmButton");
		RunTo(20.4f); Tap("ActionL");
		// The wrong button does not count as a miss by itself; only the mark's passing does.
		Assert.Equal(0, Count(MUNotesHitLevel.Miss));
		// The red mark sits at 20.4, so its scope ends at 20.4 + 4.096 = 24.496 and at 25 it has
		// passed.
		RunTo(25f);	// out of the target scope (4.096 past it)
		Assert.Equal(1, Count(MUNotesHitLevel.Miss));
		RunTo(29.4f); Tap("ActionL");
		RunTo(51.1f); Assert.True(Engine.PressAndHold(Engine.Find("ActionC")));
		RunTo(61.4f); Assert.True(Engine.ReleaseHeld(Engine.Find("ActionC")));
		RunTo(76.7f); Tap("RhythmButton");
		var pd = MUACScene.instance.playData;
		var finish = JsonNode.Parse(pd.GetFinishJson());
		Assert.Equal("{\"perfect\":4,\"excellent\":1,\"good\":0,\"miss\":2}", finish["notes"].ToJsonString());
		Assert.Equal(3, (int)finish["combo"]);
		Assert.Equal(pd.score, (int)finish["score"]);
		Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f), "result shown");
		Assert.Null(User()["play"]);
	}

	/// Pause: the stage stops; "ゲームを続ける" resumes it after the count; "リタイア" goes back to the live's preparation
	/// with no finish (the play stays open, its tickets spent).
	[Fact]
	public void PauseContinuesOrRetires()
	{
		StartLiveFromStory();
		// Read after the start, so the start's tickets are already spent in it; equal values below
		// mean retiring spends and grants nothing more.
		var before = User();
		RunTo(15f);
		Tap("PauseButton");
		// A few frames let the pause take hold before the position is sampled.
		Frames(10, 0.02f);
		float at = Actor.rhythmPosition;
		Frames(50, 0.02f);
		Assert.Equal(at, Actor.rhythmPosition);
		Tap("ゲームを続ける");
		RunTo(22f);

		Tap("PauseButton");
		Frames(10, 0.02f);
		Tap("リタイア");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.StoryRegular && !MUGameManager.instance.isTransitioningScene, 600));
		// Retiring sends no finish, so the play stays open.
		Assert.NotNull(User()["play"]);
		Assert.Equal((int)before["stamina"], (int)User()["stamina"]);
		Assert.Equal((int)before["money"], (int)User()["money"]);
	}
}
