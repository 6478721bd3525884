using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The missions (J07, J08) from Home's mission button: the seeded user has achieved はじめてのライブ and ランク5に到達
/// (normal) and 衣装を強化しよう (weekly); not 衣装を作ろう (normal), 今週のライブ (weekly, 4/10) nor the limited イベントに挑戦.</summary>
public class MissionJobTests : HomeTest
{
	const string Rows = "_topMenuCanvas/_lvc/_listView/m_Content";

	void OpenMissions()
	{
		EnterHome();
		Click("Mission");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Mission && !MUGameManager.instance.isTransitioningScene, 500));
		CloseDialogs();   // the missions' tutorial slide, shown once
	}

	static string[] Titles()
	{
		return Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>().Select(r => r.transform.Find("_title").GetComponent<Text>().text).ToArray();
	}

	void ClickRow(string title)
	{
		var row = Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>().First(r => r.transform.Find("_title").GetComponent<Text>().text == title);
		Assert.True(Engine.Click(row.transform.Find("_button").gameObject));
		Frames(5);
	}

	static string Badge(string tab)
	{
		return TextOf("_topMenuCanvas/" + tab + "/Badge/_text");
	}

	static string DialogTitle()
	{
		return TextOf("MUContentDialog(Clone)/_titleLabel") ?? TextOf("MUDCLabel(Clone)/_title");
	}

	// J07: the limited tab opens first while one is open; each tab lists its finished missions first (受け取り) and the
	// badge is the highest achievedCount; a finished row claims its reward (mission/accept: "課題達成", the reward goes to
	// the present box) and leaves the list; an unfinished row jumps to its jumpFor scene and claims nothing.
	[Fact]
	public void MissionRowsClaimWhenFinishedAndJumpOtherwise()
	{
		OpenMissions();
		Assert.True(Engine.Find("_topMenuCanvas/limited").GetComponent<Toggle>().isOn);
		Assert.Equal(new[] { "イベントに挑戦" }, Titles());
		Assert.Equal(new[] { "1", null, "1" }, new[] { Badge("normal"), Badge("daily"), Badge("weekly") });

		Click("_topMenuCanvas/normal");
		Assert.True(StepUntil(() => Titles().Length == 3, 100));
		Assert.Equal(new[] { "はじめてのライブ", "ランク5に到達", "衣装を作ろう" }, Titles());
		Assert.Equal(new[] { "受け取り", "受け取り", "チャレンジ" }, Engine.Find(Rows).GetComponentsInChildren<MUMissionInSceneListItem>().Select(r => r.transform.Find("_label").GetComponent<Text>().text));

		ClickRow("はじめてのライブ");
		WaitShows("課題達成");
		Assert.Equal("タカラット", TextOf("_itemname"));
		Assert.Equal("10", TextOf("_itemcount"));
		Assert.Contains(User()["presents"].AsArray(), p => (string)p["message"] == "ミッション報酬「はじめてのライブ」" && !(bool)p["received"]);
		Click("OK");
		Assert.True(StepUntil(() => Titles().Length == 2, 100));

		int mark = Calls.Count;
		ClickRow("衣装を作ろう");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.MakeCostume && !MUGameManager.instance.isTransitioningScene, 500));
		Assert.DoesNotContain(CallsSince(mark), c => c.StartsWith("mission/accept"));
		Assert.False((bool)User()["missions"]["5"]["received"]);
	}

	// J08: claim all sums the rewards per name (エンヌ 1000; タカラット 10 + 20 once 今週のライブ is done too; shoes 2), the
	// badges clear; a second claim finds nothing.
	[Fact]
	public void ClaimAllSumsPerNameThenFindsNothing()
	{
		ChangeUser(user => user["missions"]["6"]["count"] = 10);
		OpenMissions();
		Click("AllGetRewardButton");
		WaitShows("課題報酬受け取り");
		Assert.Equal("\nタカラット × <color=orange>30</color>\nエンヌ × <color=orange>1000</color>\nステージシューズ × <color=orange>2</color>\n\n報酬はプレゼントボックスに送られます",
			TextOf("_getItemText"));
		Assert.Contains("mission/acceptAll -> 0", Calls);
		Assert.Equal(4, User()["presents"].AsArray().Count(p => ((string)p["message"]).StartsWith("ミッション報酬")));
		Click("閉じる");
		Assert.True(StepUntil(() => Badge("normal") == null && Badge("weekly") == null, 100));

		Click("AllGetRewardButton");
		WaitShows("達成したミッションがありません");
	}

	// Claiming with the present box full is refused (3001): claim all shows "受け取り失敗", a row shows no "課題達成" (the
	// completion runs only on success), nothing is claimed.
	[Fact]
	public void AFullPresentBoxRefusesTheClaim()
	{
		ChangeUser(user => {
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
		Frames(30);
		Assert.False(Shows("課題達成"));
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
		Assert.NotNull(WaitFor("_uiRight/Present"));
	}
}
