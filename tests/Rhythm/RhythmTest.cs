using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rhythm stage through the game's own code: the program starts at Title, logs in as a seeded user who
/// has cleared the tutorial and reaches Home; the live is entered as the live preparation screens enter it (the same
/// scene and MUACStartData, until those screens are in); then the user presses the stage's buttons.</summary>
public abstract class RhythmTest : GameTest
{
	protected const string Device = "mu-standin-user-1";

	protected RhythmTest() : base(Device) { }

	protected void ReachHome()
	{
		MUStorageParam<MUConfigParam>.Write("InfoOnceADayReaded", true);	// TEMP until page/info
		UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		Assert.True(Engine.Click(WaitFor("_tapToStartButton")));
		for (int i = 0; i < 40 && Engine.Find("Home") == null; i++) {
			var next = Engine.Find("TapScreen") ?? Engine.Find("_nextButton");
			if (next != null) Engine.Click(next);
			Frames(20);
		}
		Assert.NotNull(WaitFor("Home"));
		Assert.True(StepUntil(() => !MUGameManager.instance.isTransitioningScene));
	}

	/// <summary>The start data as the regular live's "公演スタート" builds it (MUStoryRegularManager).</summary>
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

	protected void EnterLive(MUACStartData data)
	{
		MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, data, MUSceneTransitionType.ActionPart);
	}

	protected static MUACActorController Actor { get { return MUACScene.instance.actor; } }

	/// <summary>Steps frames (a fixed 1/50 s) until the performer's rhythm position reaches x.</summary>
	protected static void RunTo(float x)
	{
		Assert.True(StepUntil(() => MUACScene.instance != null && Actor != null && Actor.rhythmPosition >= x, 3000, 0.02f), "run to " + x);
	}

	protected static void Tap(string button)
	{
		Assert.True(Engine.Click(Engine.Find(button)), button);
	}

	protected static string Counts()
	{
		var pd = MUACScene.instance.playData;
		return string.Format("P{0} E{1} G{2} M{3} combo{4} score{5}", pd.GetHitLevelCount(MUNotesHitLevel.Perfect), pd.GetHitLevelCount(MUNotesHitLevel.Excellent), pd.GetHitLevelCount(MUNotesHitLevel.Good), pd.GetHitLevelCount(MUNotesHitLevel.Miss), pd.maxCombo, pd.score);
	}
}

public class RhythmScratchTests : RhythmTest
{
	[Fact]
	public void Scratch()
	{
		var log = new StringWriter();
		Engine.Log = log;
		Server.Log = line => { lock (log) log.WriteLine("SERVER " + line); };
		try {
			ReachHome();
			EnterLive(StartData());
			Assert.True(StepUntil(() => MUACScene.instance != null && MUACScene.instance.playData != null, 600));
			RunTo(10.2f); Tap("RhythmButton"); log.WriteLine("HIT " + Counts());
			RunTo(20.4f); Tap("ActionC"); log.WriteLine("HIT " + Counts());
			RunTo(30.6f); Tap("ActionL"); log.WriteLine("HIT " + Counts());
			RunTo(40.9f); Tap("ActionR"); log.WriteLine("HIT " + Counts());
			RunTo(51.1f); Assert.True(Engine.PressAndHold(Engine.Find("ActionC"))); log.WriteLine("HIT " + Counts());
			RunTo(61.4f); Assert.True(Engine.ReleaseHeld(Engine.Find("ActionC"))); log.WriteLine("HIT " + Counts());
			RunTo(70f); log.WriteLine("HIT " + Counts());
			RunTo(76.7f); Tap("RhythmButton"); log.WriteLine("HIT " + Counts());
			var pd = MUACScene.instance.playData;
			log.WriteLine("PLAY score=" + pd.score + " combo=" + pd.maxCombo + " enne=" + pd.enne + " json=" + pd.GetFinishJson());
			Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f));
			File.WriteAllText("/tmp/rh/dump1.txt", Engine.Dump());
			for (int i = 0; i < 5 && Engine.Find("ActionPart") != null; i++) {
				var ok = Engine.Find("OkButton");
				if (ok != null) { log.WriteLine("OK click " + i); File.WriteAllText("/tmp/rh/dump_ok" + i + ".txt", Engine.Dump()); Engine.Click(ok); }
				Frames(30);
			}
			StepUntil(() => Engine.Find("Home") != null, 600);
			File.WriteAllText("/tmp/rh/dump2.txt", Engine.Dump());
			log.WriteLine("STATE " + File.ReadAllText(StateFile));
		} finally {
			File.WriteAllText("/tmp/rh/log.txt", log.ToString());
		}
	}
}


