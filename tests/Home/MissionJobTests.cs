using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The missions from Home's mission button: the seeded user has achieved はじめてのライブ and ランク5に到達
/// (normal), 衣装を強化しよう (weekly) and, by logging in, 毎日ログイン (daily); not 衣装を作ろう (normal), 今週のライブ (weekly,
/// 4/10) nor the limited イベントに挑戦.</summary>
public class MissionJobTests : HomeTest
{
	/// <summary>
	/// The content object that holds the rows of the selected tab. Titles, ClickRow and
	/// AssertUnfinishedRowsLead all read their rows from here.
	/// </summary>
	const string Rows = "_topMenuCanvas/_lvc/_listView/m_Content";

	void OpenMissions()
	{
		EnterHome();
		Click("Mission");
		// Waits for both the scene id and the end of the transition, so the next click reaches the
		// loaded Mission scene. Gives up after 500 steps.
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Mission && !MUGameManager.instance.isTransitioningScene, 500));
		CloseDialogs();   // the missions' tutorial slide, shown once
	}

	static string[] Titles()
	{
		// Titles come in hierarchy order, which the tests compare as the order on screen.
		return Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>().Select(r => r.transform.Find("_title").GetComponent<Text>().text).ToArray();
	}

	void ClickRow(string title)
	{
		// First throws when no row has this title, so a missing row fails the test here.
		var row = Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>().First(r => r.transform.Find("_title").GetComponent<Text>().text == title);
		Assert.True(Engine.Click(row.transform.Find("_button").gameObject));
		// A few frames let the click be handled. Callers still wait for whatever the click leads
		// to.
		Frames(5);
	}

	/// Each unfinished row's jumpFor names a scene of the scene list (an empty one leaves the user on the loading screen).
	static void AssertUnfinishedRowsLead()
	{
		foreach (var row in Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>()) {
			// Assumes every row's info is a MissionInfo; any other type throws
			// InvalidCastException.
			var data = ((MUMissionInSceneListItem.MissionInfo)row.info).missionData;
			// Must start as null. When a row is finished, CanLoadScene is never called, yet the
			// assertion message still reads problem.
			string problem = null;
			// Finished rows (count == max) are skipped. Only the part of jumpFor before the first
			// ':' is checked as a scene name.
			Assert.True(data.count == data.max || Engine.CanLoadScene(data.jumpFor.Split(':')[0], out problem), data.title + ": " + problem);
		}
	}

	static string Badge(string tab)
	{
		// TextOf gives null when the tab shows no badge, which the claim-all test relies on.
		return TextOf("_topMenuCanvas/" + tab + "/Badge/_text");
	}

	static string DialogTitle()
	{
		return TextOf("MUContentDialog(Clone)/_titleLabel") ?? TextOf("MUDCLabel(Clone)/_title");
	}

	// The limited tab opens first while one is open; each tab lists its finished missions first (受け取り) and the
	// badge is the highest achievedCount; the login has achieved 毎日ログイン; a finished row claims its reward
	// (mission/accept: "課題達成", the reward goes to the present box) and leaves the list; an unfinished row (ランク5に到達,
	// as for a new account) jumps to its jumpFor scene, claims nothing, and go-back returns; no unfinished row of a tab
	// leads nowhere.
	[Fact]
	public void MissionRowsClaimWhenFinishedAndJumpOtherwise()
	{
		// Setting mission 5's count to 0 makes ランク5に到達 unfinished. The normal tab is then left
		// with one finished row, はじめてのライブ.
		ChangeUser(user => user["missions"]["5"]["count"] = 0);
		OpenMissions();
		Assert.True(Engine.Find("_topMenuCanvas/limited").GetComponent<Toggle>().isOn);
		Assert.Equal(new[] { "イベントに挑戦" }, Titles());
		AssertUnfinishedRowsLead();
		// One finished row per tab: はじめてのライブ, 毎日ログイン and 衣装を強化しよう.
		Assert.Equal(new[] { "1", "1", "1" }, new[] { Badge("normal"), Badge("daily"), Badge("weekly") });

		Click("_topMenuCanvas/weekly");
		// 衣装を強化しよう (finished) and 今週のライブ (4/10).
		Assert.True(StepUntil(() => Titles().Length == 2, 100));
		AssertUnfinishedRowsLead();
		Click("_topMenuCanvas/daily");
		Assert.True(StepUntil(() => Titles().SequenceEqual(new[] { "毎日ログイン" }), 100));
		// Finding by path takes the first row, which is the only row on the daily tab.
		Assert.Equal("受け取り", Engine.Find(Rows + "/_itemViewPrefab(Clone)/_label").GetComponent<Text>().text);

		Click("_topMenuCanvas/normal");
		Assert.True(StepUntil(() => Titles().Length == 3, 100));
		Assert.Equal(new[] { "はじめてのライブ", "衣装を作ろう", "ランク5に到達" }, Titles());
		Assert.Equal(new[] { "受け取り", "チャレンジ", "チャレンジ" }, Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>().Select(r => r.transform.Find("_label").GetComponent<Text>().text));
		AssertUnfinishedRowsLead();

		ClickRow("はじめてのライブ");
		WaitShows("課題達成");
		Assert.Equal("タカラット", TextOf("_itemname"));
		Assert.Equal("10", TextOf("_itemcount"));
		Assert.Contains(User()["presents"].AsArray(), p => (string)p["message"] == "ミッション報酬「はじめてのライブ」" && !(bool)p["received"]);
		Click("OK");
		// The claimed row leaves the list, so three rows become two.
		Assert.True(StepUntil(() => Titles().Length == 2, 100));

		// Only calls made after this mark are checked for mission/accept.
		int mark = Calls.Count;
		ClickRow("ランク5に到達");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Story && !MUGameManager.instance.isTransitioningScene, 500));
		Assert.DoesNotContain(CallsSince(mark), c => c.StartsWith("mission/accept"));
		Assert.False((bool)User()["missions"]["5"]["received"]);
		// Closes what Story shows on entry, so the go-back click reaches its button.
		CloseDialogs();
		Click("_goBackButton");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Mission && !MUGameManager.instance.isTransitioningScene, 500));
	}

	// Claim all sums the rewards per name (エンヌ 500 + 1000; タカラット 10 + 20 once 今週のライブ is done too; shoes 2),
	// the badges clear; a second claim finds nothing.
	[Fact]
	public void ClaimAllSumsPerNameThenFindsNothing()
	{
		// A count of 10 completes 今週のライブ, so claim all takes five missions. Its タカラット adds to
		// はじめてのライブ's: 10 + 20 = 30.
		ChangeUser(user => user["missions"]["6"]["count"] = 10);
		OpenMissions();
		Click("AllGetRewardButton");
		WaitShows("課題報酬受け取り");
		Assert.Equal("\nタカラット × <color=orange>30</color>\nエンヌ × <color=orange>1500</color>\nステージシューズ × <color=orange>2</color>\n\n報酬はプレゼントボックスに送られます",
			TextOf("_getItemText"));
		Assert.Contains("mission/acceptAll -> 0", Calls);
		// Five claimed missions: はじめてのライブ, ランク5に到達, 衣装を強化しよう, 毎日ログイン and 今週のライブ.
		Assert.Equal(5, User()["presents"].AsArray().Count(p => ((string)p["message"]).StartsWith("ミッション報酬")));
		Click("閉じる");
		// The badges disappear rather than showing 0.
		Assert.True(StepUntil(() => Badge("normal") == null && Badge("daily") == null && Badge("weekly") == null, 100));

		Click("AllGetRewardButton");
		WaitShows("達成したミッションがありません");
	}

	// Claiming with the present box full is refused (3001): claim all shows "受け取り失敗", a row shows no "課題達成" (the
	// completion runs only on success), nothing is claimed.
	[Fact]
	public void AFullPresentBoxRefusesTheClaim()
	{
		ChangeUser(user => {
			// 100 more unreceived presents, on top of the seeded ones, make the box full.
			for (int i = 0; i < 100; i++) {
				user["presents"].AsArray().Add(new JsonObject {
					["presentId"] = 100 + i, ["itemId"] = 1, ["num"] = 1, ["message"] = "満杯" + i,
					["createdAt"] = "2026-01-01 12:00:00", ["receiveLimit"] = null, ["received"] = false });
			}
		});
		OpenMissions();
		Click("AllGetRewardButton");
		WaitShows("受け取り失敗");
		Assert.Contains("mission/acceptAll -> 3001", Calls);
		Click("閉じる");

		Click("_topMenuCanvas/normal");
		Assert.True(StepUntil(() => Titles().Length == 3, 100));
		ClickRow("はじめてのライブ");
		Assert.True(StepUntil(() => Calls.Contains("mission/accept -> 3001"), 100));
		// Gives a success dialog time to appear before asserting that none did.
		Frames(30);
		Assert.False(Shows("課題達成"));
		// missions["1"] is the row just clicked.
		Assert.False((bool)User()["missions"]["1"]["received"]);
	}

	// The footer changes scene (its story button: Story) and the go-back button returns through the scene history:
	// Story → Mission → Home.
	[Fact]
	public void FooterChangesSceneAndGoBackReturnsThroughHistory()
	{
		OpenMissions();
		Click("_storyButton");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Story && !MUGameManager.instance.isTransitioningScene, 500));
		CloseDialogs();
		Click("_goBackButton");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Mission && !MUGameManager.instance.isTransitioningScene, 500));
		CloseDialogs();
		Click("_goBackButton");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Home && !MUGameManager.instance.isTransitioningScene, 500));
		// Home is back once its present button exists.
		Assert.NotNull(WaitFor("_uiRight/Present"));
	}
}
