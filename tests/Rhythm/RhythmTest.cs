using System;
using System.IO;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>The rhythm stage through the game's own code: the program starts at Title, logs in as a seeded user who
/// has cleared the tutorial and reaches Home; the live is entered as the live preparation's "公演スタート" enters it
/// (the ActionPart scene with its MUACStartData); then the user presses the stage's buttons.</summary>
public abstract class RhythmTest : GameTest
{
	protected const string Device = "mu-standin-user-1";

	protected RhythmTest() : base(Device)
	{
		// the lives' data (stubs/server/data/lives.json) comes with the live preparation; until it is in, the one live
		// these tests play is given to the server as that file gives it
		if (File.Exists(Path.Combine(Server.RepositoryRoot(), "stubs", "server", "data", "lives.json"))) return;
		Server.Stop();
		File.WriteAllText(StateFile, "{\"lives\": {\"repertoires\": [{\"repertoireId\": 1, \"kind\": \"regular\", \"musicId\": 1, \"repertoireMissionId\": 1}], "
			+ "\"music\": [{\"musicId\": 1, \"stages\": [{\"stageId\": 101, \"difficulty\": \"easy\", \"cost\": 5}, {\"stageId\": 102, \"difficulty\": \"normal\", \"cost\": 10}]}], \"missions\": [], \"events\": []}}");
		Server = Server.Start(Server.FreePort(), StateFile);
		Server.Clock = () => Now;
		PointGameAt(Server.ApiUrl);
	}

	/// <summary>The start data as the regular live's "公演スタート" builds it (MUStoryRegularManager): the first song, easy.</summary>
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
		Assert.True(StepUntil(() => MUACScene.instance != null && MUACScene.instance.playData != null && Actor != null, 600), "stage loaded");
	}

	protected static MUACActorController Actor { get { return MUACScene.instance.actor; } }

	/// <summary>Steps frames (a fixed 1/50 s) until the performer's rhythm position reaches x.</summary>
	protected static void RunTo(float x)
	{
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
		return (int?)user["items"][itemId] ?? 0;
	}

	protected JsonObject User()
	{
		return (JsonObject)JsonNode.Parse(File.ReadAllText(StateFile))["users"][Device];
	}
}

public class RhythmStageTests : RhythmTest
{
	/// J15: the first song's easy stage (rhythm, red, a box, yellow, a coin, green, a red hold, rhythm) played through
	/// with every mark hit on time; the finish goes to the server; the result's pages are stepped with OK back to Home.
	[Fact]
	public void LivePlayedFromStartToResult()
	{
		ReachHome();
		var before = User();
		EnterLive(StartData());
		var pd = MUACScene.instance.playData;
		var scores = new System.Collections.Generic.List<int>();
		RunTo(10.2f); Tap("RhythmButton"); scores.Add(pd.score);
		RunTo(20.4f); Tap("ActionC"); scores.Add(pd.score);
		RunTo(30.6f); Tap("ActionL"); scores.Add(pd.score);
		RunTo(40.9f); Tap("ActionR"); scores.Add(pd.score);
		RunTo(51.1f); Assert.True(Engine.PressAndHold(Engine.Find("ActionC"))); scores.Add(pd.score);
		RunTo(61.4f); Assert.True(Engine.ReleaseHeld(Engine.Find("ActionC"))); scores.Add(pd.score);
		RunTo(76.7f); Tap("RhythmButton"); scores.Add(pd.score);
		// each note: its attribute (rhythm 400, red physical 200, yellow technique 300, green charisma 100) × the combo's
		// coefficient (combo / 7 notes: 1.2, 1.3, 1.4, 1.6, 1.6, 1.8, 2.0), rounded up (in floats: 400 × 1.2 makes 481)
		Assert.Equal(new[] { 481, 741, 1161, 1321, 1641, 2001, 2801 }, scores);
		Assert.Equal(7, Count(MUNotesHitLevel.Perfect));
		Assert.Equal(0, Count(MUNotesHitLevel.Miss));
		Assert.Equal(7, pd.maxCombo);
		var finish = JsonNode.Parse(pd.GetFinishJson());
		Assert.Equal("S", (string)finish["rank"]);
		Assert.Equal(pd.score, (int)finish["score"]);
		Assert.Equal(1, (int)finish["obtainMoney"]);
		Assert.Equal("[\"gold\"]", finish["happyBox"].ToJsonString());

		Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f), "result shown");
		Assert.Null(User()["play"]);
		Assert.Equal((int)before["money"] + 1 + 150, (int)User()["money"]);	// the coin + easy's 100 × S's 150%
		Assert.Equal((int)before["userExp"] + 30, (int)User()["userExp"]);		// easy's 20 × 150%
		Assert.Equal((int)before["stamina"] - 5, (int)User()["stamina"]);
		Assert.Equal(Items(before, "104") + 3, Items(User(), "104"));	// the gold box of play 1 (rhythm.json)
		Assert.Equal(Items(before, "101") + 3, Items(User(), "101"));	// easy's drop, once per rank above C
		Frames(20, 0.05f);
		Assert.Contains("_enneAddText \"(+151)\"", Engine.Dump());
		for (int i = 0; i < 10 && MUGameManager.instance.currentScene == MUSceneID.ActionPart; i++) {
			var ok = Engine.Find("OkButton");
			if (ok != null) Engine.Click(ok);
			Frames(30);
		}
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Home && !MUGameManager.instance.isTransitioningScene, 600));
	}

	/// J15 with mistakes: the red mark tapped with the yellow button (nothing hits it; it passes: a miss that breaks the
	/// combo), the yellow mark tapped early (excellent), the green one let pass (a miss); the finish counts them.
	[Fact]
	public void LiveWithMissesAndWrongColours()
	{
		ReachHome();
		EnterLive(StartData());
		RunTo(10.2f); Tap("RhythmButton");
		RunTo(20.4f); Tap("ActionL");
		Assert.Equal(0, Count(MUNotesHitLevel.Miss));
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
		// rhythm 481, red missed, yellow excellent at combo 1 (300 × .75 × 1.2), green missed, the hold from combo 1 again
		Assert.Equal(481 + 270 + 241 + 260 + 560, (int)finish["score"]);
		Assert.Equal("S", (string)finish["rank"]);
		Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f), "result shown");
		Assert.Null(User()["play"]);
	}

	/// Pause: the stage stops; "ゲームを続ける" resumes it after the count; "リタイア" goes back to the previous screen with
	/// no finish (the play stays open, its tickets spent).
	[Fact]
	public void PauseContinuesOrRetires()
	{
		ReachHome();
		var before = User();
		EnterLive(StartData());
		RunTo(15f);
		Tap("PauseButton");
		Frames(10, 0.02f);
		float at = Actor.rhythmPosition;
		Frames(50, 0.02f);
		Assert.Equal(at, Actor.rhythmPosition);
		Tap("ゲームを続ける");
		RunTo(22f);

		Tap("PauseButton");
		Frames(10, 0.02f);
		Tap("リタイア");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Home && !MUGameManager.instance.isTransitioningScene, 600));
		Assert.NotNull(User()["play"]);
		Assert.Equal((int)before["stamina"] - 5, (int)User()["stamina"]);
		Assert.Equal((int)before["money"], (int)User()["money"]);
	}
}
