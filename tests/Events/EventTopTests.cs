using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The event top and a gift given there from the program's start: Title → Home → Story → the event
/// banner, as user 1 of the seed (1200 event pt; 12 gifts given 3 so far; data/lives.json: pt rewards at 1000, 5000,
/// 20000, gift rewards at 5, 10 and 30; the event's three stories, the first open).</summary>
public class EventTopTests : EventTest
{
	static string[] Rows(string list)
	{
		// Rows sit three levels below the named list; only active ones count, in sibling order,
		// which is their order on screen.
		return Object.FindObjectsOfType<MUUIListItemView>().Where(r => r.gameObject.activeInHierarchy && r.transform.parent.parent.parent.name == list)
			.OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "_point").text).ToArray();
	}

	// Pt and the next reward (5000 − 1200), the pt rewards unachieved first, the event's stories: the first plays in
	// AdventurePart.
	[Fact]
	public void EventTopShowsPointsRewardsAndStories()
	{
		EnterEventTop();
		Assert.Equal("現在のイベントpt:1200pt", TextOf("_currentPointdevoteview"));
		// 5000 − 1200 = 3800, the next pt reward after the 1000 one already reached.
		Assert.Equal("3800pt", TextOf("_nextPoint"));
		// 1000 is already reached by 1200 pt, so it sorts after the two unreached rewards.
		Assert.Equal(new[] { "5,000pt", "20,000pt", "1,000pt" }, Rows("_rewardonationView"));
		Click("EventStoryButton");
		var first = Object.FindObjectsOfType<MUSelectPerformanceEventStoryItemListView>().Single(r => r.gameObject.activeInHierarchy && ((MUSelectPerformanceEventStoryItemListView.EventStoryInfo)r.info).data.name == "はじまりの夏祭り");
		Assert.True(Engine.Click(first.GetComponentInChildren<MUUIButton>().gameObject));
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.AdventurePart), string.Join("\n", Calls) + Engine.Dump());
	}

	// The gift view → all 12 gifts given (play/event/donation): given 3 → 15 passes the rewards at 5 and 10, each shown
	// in turn; the view's counts follow, its rewards re-sorted unachieved first (30, then 5 and 10); none left: "贈り物がありません".
	[Fact]
	public void GiftsGivenAtTheTopReachTheirRewards()
	{
		EnterEventTop();
		Click("DevoteRewardButton");
		// DevoteButton gives all 12 held gifts at once.
		Click("DevoteButton");
		WaitShows("贈り物を渡しました");
		Assert.Contains("play/event/donation -> 0", Calls);
		Click("OK");
		// 3 given before + 12 = 15 passes the rewards at 5 and 10 but not the one at 30; each is
		// shown in its own dialog, in order.
		WaitShows("贈った数累計 <color=orange>5</color>個達成報酬");
		Click("閉じる");
		WaitShows("贈った数累計 <color=orange>10</color>個達成報酬");
		Click("閉じる");
		Assert.Equal("15", TextOf("_donationrewardviewuserdevotecounttext"));
		Assert.Equal("0", TextOf("_donationrewardviewcurrentitemcounttext"));
		// 30 is still unreached, so it sorts before the reached rewards at 5 and 10.
		Assert.Equal(new[] { "30pt", "5pt", "10pt" }, Rows("_rewardevoteView"));
		Assert.Equal(15, (int)User()["donations"]["1"]);
		int mark = Calls.Count;
		Click("DevoteButton");
		WaitShows("贈り物がありません");
		// With none held no donation request is sent; the message comes without a server call.
		Assert.DoesNotContain(CallsSince(mark), c => c.StartsWith("play/event/donation"));
	}

	// The rules are the event's three slides; back goes from the stories to the top (state TOP), then to the story top.
	[Fact]
	public void RulesAndBackByState()
	{
		EnterEventTop();
		Click("_ruluButton");
		Assert.Equal("1/3", TextOf("_currentPauge"));
		CloseDialogs();
		Click("EventStoryButton");
		Assert.True(StepUntil(() => Object.FindObjectOfType<MUStoryEventTopTopMenu>().state == MUStoryEventTopTopMenu.STATE.STORY));
		Click("_goBackButton");
		Assert.True(StepUntil(() => Object.FindObjectOfType<MUStoryEventTopTopMenu>().state == MUStoryEventTopTopMenu.STATE.TOP && Engine.Find("_second") == null), Engine.Dump());
		Click("_goBackButton");
		Assert.True(StepUntil(() => Engine.Find("Story") != null && !MUGameManager.instance.isTransitioningScene), Engine.Dump());
	}
}
