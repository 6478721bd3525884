using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The event top (J48) and a gift given there (J20) from the program's start: Title → Home → Story → the event
/// banner, as user 1 of the seed (1200 event pt; 12 gifts given 3 so far; data/lives.json: pt rewards at 1000, 5000,
/// 20000, gift rewards at 5, 10 and 30; the event's three stories, the first open).</summary>
public class EventTopTests : LivesTest
{
	void EnterEventTop()
	{
		ReachStoryTop();
		Click("_event");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.StoryEventTop && !MUGameManager.instance.isTransitioningScene), Explain());
	}

	static string[] Rows(string list)
	{
		return Object.FindObjectsOfType<MUUIListItemView>().Where(r => r.gameObject.activeInHierarchy && r.transform.parent.parent.parent.name == list)
			.OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "_point").text).ToArray();
	}

	// J48: pt and the next reward (5000 − 1200), the pt rewards unachieved first, the event's stories: the first plays in
	// AdventurePart.
	[Fact]
	public void EventTopShowsPointsRewardsAndStories()
	{
		EnterEventTop();
		Assert.Equal("現在のイベントpt:1200pt", TextOf("_currentPointdevoteview"));
		Assert.Equal("3800pt", TextOf("_nextPoint"));
		Assert.Equal(new[] { "5,000pt", "20,000pt", "1,000pt" }, Rows("_rewardonationView"));
		Click("EventStoryButton");
		var first = Object.FindObjectsOfType<MUSelectPerformanceEventStoryItemListView>().Single(r => r.gameObject.activeInHierarchy && ((MUSelectPerformanceEventStoryItemListView.EventStoryInfo)r.info).data.name == "はじまりの夏祭り");
		Assert.True(Engine.Click(first.GetComponentInChildren<MUUIButton>().gameObject));
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.AdventurePart), Explain());
	}
}
