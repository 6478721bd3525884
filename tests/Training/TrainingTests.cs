using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Training (J16) through the game's own code: the program starts at Title and reaches Home, the idol's training
/// is opened as Home's OnTraining opens it, then the user clicks what MUTrainingScene shows. The list's rows: the groups
/// リズム, テクニック, フィジカル, カリスマ, スペシャル; a group's trainings open under it.</summary>
public abstract class TrainingTest : GameTest
{
	protected const string Device = "mu-standin-user-1";
	const string Rows = "_listview/_listview/_listView/m_Content";
	protected readonly List<string> Calls = new List<string>();

	protected TrainingTest() : base(Device)
	{
		Server.Log = line => { lock (Calls) Calls.Add(line); };
	}

	/// Before the start: the seeded user changed in the server's state.
	protected void Seed(Action<JsonObject> change)
	{
		Server.Stop();
		var users = JsonNode.Parse(File.ReadAllText(Path.Combine(Server.RepositoryRoot(), "stubs", "server", "data", "users.json"))).AsObject();
		change(users[Device].AsObject());
		File.WriteAllText(StateFile, new JsonObject { ["users"] = users }.ToJsonString());
		Server = Server.Start(Server.FreePort(), StateFile);
		Server.Clock = () => Now;
		Server.Log = line => { lock (Calls) Calls.Add(line); };
		PointGameAt(Server.ApiUrl);
	}

	/// Home, then the idol's training as Home's OnTraining opens it (null: as a mission's jump opens it, without an idol);
	/// the first visit's tutorial slide is closed.
	protected void Enter(object idol)
	{
		ReachHome();
		MUGame.ChangeScene(MUSceneID.Training, idol);
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Training && !MUGameManager.instance.isTransitioningScene));
		WaitFor("MUTutorialSlideDialog(Clone)");
		while (Engine.Find("MUTutorialSlideDialog(Clone)") != null) {
			Engine.Click(Engine.Find("_nextButton") ?? Engine.Find("MUTutorialSlideDialog(Clone)/_buttonContainer/閉じる"));
			Frames(5);
		}
		StepUntil(() => Row(0) != null && StatusValues()[0] != "");
	}

	static GameObject Row(int i)
	{
		var content = Engine.Find(Rows);
		return content != null && content.transform.childCount > i ? content.transform.GetChild(i).gameObject : null;
	}

	/// Clicks the i-th row of the list (a group opens its trainings under it, a training is checked and confirmed).
	protected static void ClickRow(int i)
	{
		Assert.True(StepUntil(() => Row(i) != null, 100), "row " + i + "\n" + Engine.Dump());
		Assert.True(Engine.Click(Row(i).transform.Find("_button").gameObject));
		Frames(5);
	}

	protected static void Click(string nameOrPath)
	{
		Assert.True(Engine.Click(WaitFor(nameOrPath)), nameOrPath + "\n" + Engine.Dump());
		Frames(5);
	}

	protected static bool Shows(string text)
	{
		return Engine.Dump().Contains("\"" + text + "\"");
	}

	protected static void WaitShows(string text)
	{
		Assert.True(StepUntil(() => Shows(text), 300), text + "\n" + Engine.Dump());
	}

	/// The status window's rhythm, technique, physical and charisma values.
	protected static string[] StatusValues()
	{
		return UnityEngine.Object.FindObjectOfType<MUTrainingCharactorStatusWindow>().GetComponentsInChildren<Text>().Where(t => t.name == "_statusValue").Select(t => t.text).ToArray();
	}

	protected static string Gauge(int i)
	{
		return UnityEngine.Object.FindObjectOfType<MUTrainingCharactorStatusWindow>().GetComponentsInChildren<Text>().Where(t => t.name == "_valuetext").ElementAt(i).text;
	}

	protected JsonObject User()
	{
		return JsonNode.Parse(File.ReadAllText(StateFile))["users"][Device].AsObject();
	}

	protected JsonObject Actor(int actorId)
	{
		return User()["actors"].AsArray().First(a => (int)a["actorId"] == actorId).AsObject();
	}

	protected int Count(string call)
	{
		lock (Calls) return Calls.Count(c => c.StartsWith(call + " ->"));
	}

	/// The scene change the game has begun (the scene and its data), read as it starts.
	protected static MUGameManager.ChangeSceneInfo ChangeBegun()
	{
		MUGameManager.ChangeSceneInfo info = null;
		StepUntil(() => {
			var transition = typeof(MUGameManager).GetField("_sceneTransition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MUGameManager.instance);
			if (transition != null)
				info = (MUGameManager.ChangeSceneInfo)transition.GetType().GetField("_info", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(transition);
			return info != null;
		}, 100);
		return info;
	}
}

public class TrainingJobTests : TrainingTest
{
	// J16: idol 1's リズム 中級 (1500 Enne, +60 rhythm exp) is confirmed and run: the animation's end shows the result, the
	// gauges fill, the status-up dialog shows rhythm from 15 to 20 (level 2) and the story that waits for rhythm Lv2 is unlocked; "ストーリーへ"
	// opens idol 1's character stories. Enne is what the server answered.
	[Fact]
	public void TrainingRaisesAStatusAndUnlocksAStory()
	{
		Enter(1);
		Assert.Equal(new[] { "15", "15", "15", "15" }, StatusValues());
		ClickRow(0);
		ClickRow(2);
		WaitShows("トレーニング実行確認");
		Assert.True(Shows("リズムレッスン 中級"));
		Click("実行");
		WaitShows("トレーニング結果");
		Assert.True(Shows("+60Exp"));
		Click("閉じる");
		WaitShows("15 → 20");
		Assert.Equal("20", StatusValues()[0]);
		Assert.Equal("あと 70", Gauge(0));
		Click("閉じる");
		WaitShows("新規ストーリー解放");
		Assert.True(Shows("新たなストーリー\\n百のリズム\\nが解放されました。"));
		Assert.Equal(10500, MUGameManager.instance.ownUserData.enne);
		Assert.Equal(20, MUGameManager.instance.ownUserData.GetActorData(1).rhythm);
		var user = User();
		Assert.Equal(10500, (int)user["money"]);
		Assert.Equal("yet", (string)user["novels"]["104"]);
		var rhythm = Actor(1)["rhythm"];
		Assert.Equal(new[] { 20, 2, 10, 80 }, new[] { (int)rhythm["param"], (int)rhythm["level"], (int)rhythm["exp"], (int)rhythm["nextExp"] });

		Click("ストーリーへ");
		var change = ChangeBegun();
		Assert.Equal("CharacterStory", change.scene);
		Assert.Equal(1, ((MUCharacterStoryManager.SetupData)change.data).characterId);
	}

	// J16 special: スペシャル's 宙 lesson loads the coach's costume (costume/masterList) and shows the coach on the
	// confirmation; run, it raises all four statuses by 20 and counts once of the group's two a day.
	[Fact]
	public void SpecialTrainingBringsItsCoach()
	{
		Enter(1);
		int masterLists = Count("costume/masterList");
		ClickRow(4);
		ClickRow(5);
		WaitShows("トレーニング実行確認");
		Assert.True(Shows("宙のスペシャルレッスン"));
		Assert.Equal(masterLists + 1, Count("costume/masterList"));
		Assert.Equal(11, UnityEngine.Object.FindObjectOfType<TrainingAnimator>().transform.Find("_coachactor").GetComponent<MUActorController>().actor.appearances[0].chara);
		Click("実行");
		WaitShows("トレーニング結果");
		Assert.Equal(4, Engine.Dump().Split('\n').Count(l => l.Contains("\"+20Exp\"")));
		Click("閉じる");
		Frames(30);
		Assert.Equal(7000, MUGameManager.instance.ownUserData.enne);
		Assert.Equal(1, (int)User()["training"]["counts"]["5"]);
		Assert.Equal(new[] { 20, 20, 20, 20 }, new[] { "rhythm", "technique", "physical", "charisma" }.Select(s => (int)Actor(1)[s]["exp"]));
		Assert.Equal("あと 30", Gauge(1));
	}
}
