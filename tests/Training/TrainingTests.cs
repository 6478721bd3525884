using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Training through the game's own code: the program starts at Title and reaches Home, the idol's training
/// is opened from Home (the idol, then her Training balloon), then the user clicks what MUTrainingScene shows. The list's rows: the groups
/// リズム, テクニック, フィジカル, カリスマ, スペシャル; a group's trainings open under it.</summary>
public abstract class TrainingTest : GameTest
{
	protected const string Device = "mu-standin-user-1";
	const string Rows = "_listview/_listview/_listView/m_Content";
	protected readonly List<string> Calls = new List<string>();

	protected TrainingTest() : base(Device)
	{
		// Locked because the server logs from its own thread while the test counts.
		Server.Log = line => { lock (Calls) Calls.Add(line); };
	}

	/// Before the start: the seeded user changed in the server's state.
	protected void Seed(Action<JsonObject> change)
	{
		Server.Stop();
		var users = JsonNode.Parse(File.ReadAllText(Path.Combine(Server.RepositoryRoot(), "stubs", "server", "data", "users.json"))).AsObject();
		change(users[Device].AsObject());
		// The state file holds only the seeded users, the changed one among them; the restarted
		// server starts from it.
		File.WriteAllText(StateFile, new JsonObject { ["users"] = users }.ToJsonString());
		RestartServer();
	}

	/// Home, then momo's training as the user opens it (her footer figure, then her Training balloon), or (false) as a
	/// mission's jump opens it, without an idol; the first visit's tutorial slide is closed.
	protected void Enter(bool fromHome = true)
	{
		ReachHome();
		if (fromHome) {
			Click("momo");
			Assert.True(StepUntil(() => Engine.Find("Training/_button") != null && Engine.Find("_lockUICover") == null, 100), Engine.Dump());
			Click("Training/_button");
		}
		else
			MUGame.ChangeScene(MUSceneID.Training, null);
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Training && !MUGameManager.instance.isTransitioningScene));
		WaitFor("MUTutorialSlideDialog(Clone)");
		// The slide dialog is stepped with Next until its last page, where only 閉じる is left.
		while (Engine.Find("MUTutorialSlideDialog(Clone)") != null) {
			Engine.Click(Engine.Find("_nextButton") ?? Engine.Find("MUTutorialSlideDialog(Clone)/_buttonContainer/閉じる"));
			Frames(5);
		}
		// Waits for the first row and for the status window to be filled.
		StepUntil(() => Row(0) != null && StatusValues()[0] != "");
	}

	static GameObject Row(int i)
	{
		var content = Engine.Find(Rows);
		// Null when the list has fewer than i + 1 rows.
		return content != null && content.transform.childCount > i ? content.transform.GetChild(i).gameObject : null;
	}

	/// Clicks the i-th row of the list (a group opens its trainings under it, a training is checked and confirmed).
	protected static void ClickRow(int i)
	{
		Assert.True(StepUntil(() => Row(i) != null, 100), "row " + i + "\n" + Engine.Dump());
		Assert.True(Engine.Click(Row(i).transform.Find("_button").gameObject));
		Frames(5);
	}


	protected new static void WaitShows(string text)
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
			// The change's info is read from the transition as soon as it exists, before the new
			// scene loads.
			var transition = typeof(MUGameManager).GetField("_sceneTransition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MUGameManager.instance);
			if (transition != null)
				info = (MUGameManager.ChangeSceneInfo)transition.GetType().GetField("_info", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(transition);
			return info != null;
		}, 100);
		// Null when no change began within 100 steps.
		return info;
	}
}

public class TrainingJobTests : TrainingTest
{
	// Idol 1's リズム 中級 (1500 Enne, +60 rhythm exp) is confirmed and run: the animation's end shows the result, the
	// gauges fill, the status-up dialog shows rhythm from 15 to 20 (level 2) and the story that waits for rhythm Lv2 is unlocked; "ストーリーへ"
	// opens idol 1's character stories. Enne is what the server answered.
	[Fact]
	public void TrainingRaisesAStatusAndUnlocksAStory()
	{
		Enter();
		Assert.Equal(new[] { "15", "15", "15", "15" }, StatusValues());
		ClickRow(0);
		ClickRow(2);
		WaitShows("トレーニング実行確認");
		Assert.True(Shows("リズムレッスン 中級"));
		Click("実行");
		WaitShows("トレーニング結果");
		Assert.True(Shows("+60Exp"));
		Click("閉じる");
		// 60 exp from level 1: 50 fills it and 10 carries into level 2, whose next is 80; hence
		// level 2, exp 10 and "あと 70".
		WaitShows("15 → 20");
		Assert.Equal("20", StatusValues()[0]);
		Assert.Equal("あと 70", Gauge(0));
		Click("閉じる");
		WaitShows("新規ストーリー解放");
		Assert.True(Shows("新たなストーリー\\n百のリズム\\nが解放されました。"));
		// The seeded 12000 Enne less the 1500 price.
		Assert.Equal(10500, MUGameManager.instance.ownUserData.enne);
		Assert.Equal(20, MUGameManager.instance.ownUserData.GetActorData(1).rhythm);
		var user = User();
		Assert.Equal(10500, (int)user["money"]);
		// The unlocked story is recorded as not yet read.
		Assert.Equal("yet", (string)user["novels"]["104"]);
		var rhythm = Actor(1)["rhythm"];
		Assert.Equal(new[] { 20, 2, 10, 80 }, new[] { (int)rhythm["param"], (int)rhythm["level"], (int)rhythm["exp"], (int)rhythm["nextExp"] });

		Click("ストーリーへ");
		var change = ChangeBegun();
		Assert.Equal("CharacterStory", change.scene);
		Assert.Equal(1, ((MUCharacterStoryManager.SetupData)change.data).characterId);
	}

	// Special: スペシャル's 宙 lesson loads the coach's costume (costume/masterList unless cached) and shows the coach on the
	// confirmation; run, it raises all four statuses by 20 and counts once of the group's two a day.
	[Fact]
	public void SpecialTrainingBringsItsCoach()
	{
		Enter();
		ClickRow(4);
		ClickRow(5);
		WaitShows("トレーニング実行確認");
		Assert.True(Shows("宙のスペシャルレッスン"));
		Assert.Equal(11, UnityEngine.Object.FindObjectOfType<TrainingAnimator>().transform.Find("_coachactor").GetComponent<MUActorController>().actor.appearances[0].chara);
		Click("実行");
		WaitShows("トレーニング結果");
		Assert.Equal(4, Engine.Dump().Split('\n').Count(l => l.Contains("\"+20Exp\"")));
		Click("閉じる");
		Frames(30);
		// From the seeded 12000, the special lesson costs 5000.
		Assert.Equal(7000, MUGameManager.instance.ownUserData.enne);
		Assert.Equal(1, (int)User()["training"]["counts"]["5"]);
		Assert.Equal(new[] { 20, 20, 20, 20 }, new[] { "rhythm", "technique", "physical", "charisma" }.Select(s => (int)Actor(1)[s]["exp"]));
		// Technique at exp 20 of level 1's 50.
		Assert.Equal("あと 30", Gauge(1));
	}
}

public class TrainingRuleTests : TrainingTest
{
	// The client's checks before a training: the status it raises is full (exp == nextExp), the idol's favor is short of the
	// training's, Enne is short of its price: "トレーニング実行不可" says which, and nothing is sent.
	[Theory]
	[InlineData("full", 1, "これ以上<color=red>リズム</color>のステータスは上がりません。")]
	[InlineData("favor", 3, "まだこのトレーニングを行うことはできません")]
	[InlineData("enne", 2, "必要な<color=red>エンヌ</color>が不足しています")]
	public void ClientChecksStopATraining(string shortOf, int row, string message)
	{
		Seed(user => {
			if (shortOf == "full")
				user["actors"][0]["rhythm"] = new JsonObject { ["param"] = 60, ["level"] = 10, ["exp"] = 500, ["nextExp"] = 500 };
			if (shortOf == "enne")
				user["money"] = 1000;
		});
		Enter();
		ClickRow(0);
		ClickRow(row);
		WaitShows("トレーニング実行不可");
		Assert.True(Shows(message));
		Assert.False(Shows("トレーニング実行確認"));
		// The client stopped the training before any request.
		Assert.Equal(0, Count("training/actor/exe"));
	}

	// The group's count of the day at its max: the server answers 8001, the game says so and neither plays the training
	// nor shows a result (the API layer skips the batch's completion); nothing is spent. A new server day starts afresh.
	[Fact]
	public void CountAtTheMaxIsRefusedUntilTheNextDay()
	{
		// The group's count for the day is already at its max of two.
		Seed(user => user["training"] = new JsonObject { ["day"] = "2026-04-01", ["counts"] = new JsonObject { ["5"] = 2 } });
		Enter();
		ClickRow(4);
		ClickRow(5);
		Click("実行");
		WaitShows("実行可能回数を超えています");
		Frames(30);
		Assert.False(Shows("トレーニング結果"));
		// Nothing was spent: the seeded 12000 stays on client and server.
		Assert.Equal(12000, MUGameManager.instance.ownUserData.enne);
		Assert.Equal(12000, (int)User()["money"]);

		Click("閉じる");
		Now = Now.AddDays(1);
		// The group stays open after the refusal, so its training row is clicked directly.
		ClickRow(5);
		Click("実行");
		WaitShows("トレーニング結果");
		// The new day's count starts over with this one run.
		Assert.Equal(1, (int)User()["training"]["counts"]["5"]);
	}

	// The cast button opens the actor selector; turned one idol on and chosen, the scene shows her (name, status) and her
	// list; her training is remembered: opened without an idol (a mission's jump), the scene asks training/actor/get and
	// shows her again.
	[Fact]
	public void CastButtonSwitchesTheIdol()
	{
		Enter();
		int lists = Count("training/actor/list");
		Click("_selectCastButton");
		WaitShows("キャスト選択");
		Click("_leftButton");
		Frames(20);
		Assert.True(Shows("紗曲 なな瀬"));
		Click("選択");
		Assert.True(StepUntil(() => StatusValues()[0] == "11", 100));
		// Choosing the idol fetches her training list once.
		Assert.Equal(lists + 1, Count("training/actor/list"));
		ClickRow(0);
		ClickRow(1);
		Click("実行");
		WaitShows("トレーニング結果");
		Assert.Equal(30, (int)Actor(3)["rhythm"]["exp"]);
		// The server remembers the last trained idol; WithoutAnIdolTheLastTrainedShows relies on
		// that.
		Assert.Equal(3, (int)User()["training"]["actorId"]);
	}

	[Fact]
	public void WithoutAnIdolTheLastTrainedShows()
	{
		Seed(user => user["training"] = new JsonObject { ["actorId"] = 3 });
		Enter(false);
		// Opened without an idol, the scene asks the server once which idol to show.
		Assert.Equal(1, Count("training/actor/get"));
		Assert.Equal("11", StatusValues()[0]);
	}
}

/// <summary>The status rule (MUOutputStatus.Status) on the user's own costumes: per costume, in turn, the sum so far plus the
/// costume's status × its series bonus × 1.3 when its star attribute matches the stage's, rounded up; then the idol's own
/// status. Followers: the same on their favourite idol; a follower's costumes of one series get its bonus (from
/// costume/masterSeriesList), others none.</summary>
public class OutputStatusTests : TrainingTest
{
	/// <summary>
	/// A new list at each use, so no status can alter another's pair.
	/// </summary>
	static List<int> Pair { get { return new List<int> { 3003, 3004 }; } }

	static MUCostumeSettingJWData.CostumeSettingSeriesListInfo Series6()
	{
		return UU.JWData.CreateWithJsonString<MUCostumeSettingJWData.CostumeSettingSeriesListInfo>(
			"{\"costumeSeriesId\":6,\"bonusRhythm\":1.1,\"bonusTechnique\":1.1,\"bonusPhysical\":1.1,\"bonusCharisma\":1.1}");
	}

	static int[] Of(MUOutputStatus.Status s) { return new[] { s.rhythm, s.technique, s.physical, s.charisma }; }

	[Fact]
	public void StatusAddsCostumesWithBonusesToTheIdol()
	{
		// the series-6 pair (hibiki): 80/70/75/85 and 75/80/70/80
		Seed(user => {
			foreach (var c in new[] { new[] { 3003, 80, 70, 75, 85 }, new[] { 3004, 75, 80, 70, 80 } })
				user["costumes"].AsArray().Add(new JsonObject { ["costumeId"] = c[0], ["level"] = 1, ["maxLevel"] = 30, ["exp"] = 0, ["nextExp"] = 100,
					["rhythm"] = c[1], ["technique"] = c[2], ["physical"] = c[3], ["charisma"] = c[4] });
		});
		ReachHome();
		var idol = MUGameManager.instance.ownUserData.GetActorData(1);

		var match = new MUOutputStatus.Status(idol, Pair, Series6(), MUStarAttr.Hibiki);
		// Rhythm with the stage match: 80 × 1.1 × 1.3 = 114.4 → 115; 115 + 75 × 1.43 = 222.25 →
		// 223; plus the idol's 15 = 238.
		Assert.Equal(new[] { 238, 231, 224, 252 }, Of(match));
		Assert.True(match.isStageMatchBonus);
		var other = new MUOutputStatus.Status(idol, Pair, Series6(), MUStarAttr.Sora);
		// The series bonus alone: 88, then 88 + 82.5 = 170.5 → 171; plus 15 = 186.
		Assert.Equal(new[] { 186, 180, 175, 197 }, Of(other));
		Assert.False(other.isStageMatchBonus);
		// No series given: plain sums, 80 + 75 + 15 = 170.
		Assert.Equal(new[] { 170, 165, 160, 180 }, Of(new MUOutputStatus.Status(idol, Pair)));

		var follower = UU.JWData.CreateWithJsonString<MUFriendJWData.FollowerData.FavoriteActor>(
			"{\"actorId\":2,\"rhythm\":13,\"technique\":12,\"physical\":11,\"charisma\":10,\"costumes\":[3003,3004]}");
		// A follower's costumes get no bonus here: 13 + 80 + 75 = 168.
		Assert.Equal(new[] { 168, 162, 156, 175 }, Of(new MUOutputStatus.Status(follower, follower.costumes)));

		var worn = new MUOutputStatus.FollowerCostumeStatusData { seriesid = 6 };
		worn.rhythm.AddRange(new[] { 80, 75 }); worn.technique.AddRange(new[] { 70, 80 }); worn.physical.AddRange(new[] { 75, 70 }); worn.charisma.AddRange(new[] { 85, 80 });
		MUOutputStatus.Status shared = null, apart = null;
		new MUOutputStatus.Status(13, 12, 11, 10, Pair, worn, s => shared = s);
		// This form answers through its callback, which the steps wait for.
		Assert.True(StepUntil(() => shared != null, 100));
		// Series 6 is shared by both costumes: 88, then 170.5 → 171, plus 13 = 184.
		Assert.Equal(new[] { 184, 177, 171, 192 }, Of(shared));
		worn.seriesid = 0;
		new MUOutputStatus.Status(13, 12, 11, 10, Pair, worn, s => apart = s);
		// With no series the result is read at once, with no steps; 168, as without any bonus.
		Assert.Equal(new[] { 168, 162, 156, 175 }, Of(apart));
	}
}
