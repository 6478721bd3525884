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
			+ "\"music\": [{\"musicId\": 1, \"stages\": [{\"stageId\": 101, \"difficulty\": \"easy\", \"cost\": 5}]}], \"missions\": [], \"events\": []}}");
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

	protected JsonObject User()
	{
		return (JsonObject)JsonNode.Parse(File.ReadAllText(StateFile))["users"][Device];
	}
}

public class RhythmStageTests : RhythmTest
{
	/// J15: the first song's easy stage (rhythm, red, yellow, a coin, green, a red hold, a box, rhythm) played through
	/// with every mark hit on time; the finish goes to the server; the result's pages are stepped with OK back to Home.
	[Fact]
	public void LivePlayedFromStartToResult()
	{
		ReachHome();
		var before = User();
		EnterLive(StartData());
		RunTo(10.2f); Tap("RhythmButton");
		RunTo(20.4f); Tap("ActionC");
		RunTo(30.6f); Tap("ActionL");
		RunTo(40.9f); Tap("ActionR");
		RunTo(51.1f); Assert.True(Engine.PressAndHold(Engine.Find("ActionC")));
		RunTo(61.4f); Assert.True(Engine.ReleaseHeld(Engine.Find("ActionC")));
		RunTo(76.7f); Tap("RhythmButton");
		var pd = MUACScene.instance.playData;
		Assert.Equal(7, Count(MUNotesHitLevel.Perfect));
		Assert.Equal(0, Count(MUNotesHitLevel.Miss));
		Assert.Equal(7, pd.maxCombo);
		var finish = JsonNode.Parse(pd.GetFinishJson());
		Assert.Equal("S", (string)finish["rank"]);
		Assert.Equal(pd.score, (int)finish["score"]);
		Assert.Equal(1, (int)finish["obtainMoney"]);

		Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f), "result shown");
		Assert.Null(User()["play"]);
		Assert.Equal((int)before["money"] + 1 + 150, (int)User()["money"]);	// the coin + easy's 100 × S's 150%
		Assert.Equal((int)before["userExp"] + 30, (int)User()["userExp"]);		// easy's 20 × 150%
		Assert.Equal((int)before["stamina"] - 5, (int)User()["stamina"]);
		for (int i = 0; i < 10 && MUGameManager.instance.currentScene == MUSceneID.ActionPart; i++) {
			var ok = Engine.Find("OkButton");
			if (ok != null) Engine.Click(ok);
			Frames(30);
		}
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Home && !MUGameManager.instance.isTransitioningScene, 600));
	}
}
