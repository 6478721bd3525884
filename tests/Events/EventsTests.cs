using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The exchange from the program's start: Title → Home → menu "Trade", as user 1 of the seed (150 medals;
/// data/events.json: Momo's voices at 30 and 500 medals, Ayari's at 30; "other": lesson notes ×2 at 10, stock 5).</summary>
public class EventsTests : EventTest
{
	const string TradeList = "_listviewcontroller/_listView/m_Content";

	void EnterTrade()
	{
		EnterHome();
		Click("_menuButton");
		ClickTo("Trade", MUSceneID.Trade);
	}

	static GameObject[] Rows()
	{
		var content = Engine.Find(TradeList);
		return content == null ? new GameObject[0] : Enumerable.Range(0, content.transform.childCount).Select(i => content.transform.GetChild(i).gameObject).Where(g => g.activeSelf).ToArray();
	}

	static string RowText(GameObject row, string child)
	{
		return row.transform.Find(child).GetComponent<UnityEngine.UI.Text>().text;
	}

	// Momo's voices (the one at 500 medals off, its cost red: too few medals), Ayari's by her tab; "other": 3 lesson
	// note exchanges bought with the plus button (not past the stock left), medals −30, notes +6, the stock shown again.
	[Fact]
	public void ExchangeMedalsForItems()
	{
		EnterTrade();
		Assert.True(StepUntil(() => Rows().Length == 2), Engine.Dump());
		Assert.Equal("150", TextOf("_havemedal"));
		Assert.Equal(new[] { "ボイス「おはよう」", "ボイス「おやすみ」" }, Rows().Select(r => RowText(r, "_itemname")).ToArray());
		Assert.True(Rows()[0].GetComponentInChildren<MUUIButton>().interactable);
		Assert.False(Rows()[1].GetComponentInChildren<MUUIButton>().interactable);
		// 500 is more than the 150 medals held, so the cost is red and the row is off.
		Assert.Equal("<color=red>500</color>個", RowText(Rows()[1], "_itemvalue"));

		Click("_charactorTabButton/Ayari/_button");
		Assert.True(StepUntil(() => Rows().Length == 1 && RowText(Rows()[0], "_itemname") == "ボイス「こんにちは」"), Engine.Dump());

		Click("_itemTypeTab/Other/_button");
		Assert.True(StepUntil(() => Rows().Length == 2 && RowText(Rows()[0], "_itemname") == "レッスンノート"), Engine.Dump());
		// The "other" kind has no character tabs, so the tab bar is gone.
		Assert.False(Engine.Find("_charactorTabButton") != null);
		Assert.Equal("あと 5回", RowText(Rows()[0], "_itemcount"));
		Assert.True(Engine.Click(Rows()[0].GetComponentInChildren<MUUIButton>().gameObject));
		WaitShows("アイテム交換確認");
		Click("_plus");
		Click("_plus");
		// Starts at 1; two presses make 3, within the stock of 5; 3 × 10 = 30 medals, 150 − 30 =
		// 120.
		Assert.Equal("3", TextOf("_currentSelect"));
		Assert.Equal("120", TextOf("_medalafter"));
		Click("交換する");
		WaitShows("交換完了");
		// 3 exchanges × 2 notes each = 6.
		Assert.Equal("×6", TextOf("_valtext"));
		// Item 4 holds the medals, 120 after the exchange.
		Assert.Equal(120, (int)User()["items"]["4"]);
		// 18 is the notes held before plus 6.
		Assert.Equal(18, (int)User()["items"]["101"]);
		Click("閉じる");
		// Stock 5 − 3 = 2, once the list has read the new counts.
		Assert.True(StepUntil(() => TextOf("_havemedal") == "120" && Rows().Length == 2 && RowText(Rows()[0], "_itemcount") == "あと 2回"), Engine.Dump());
	}

	static GameObject[] StoryRows()
	{
		return Object.FindObjectsOfType<MUEventStorySelectListItem>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.index).Select(r => r.gameObject).ToArray();
	}

	static MUCastListJWData.StoryData.BUTTON_STATE[] StoryStates()
	{
		return Object.FindObjectsOfType<MUEventStorySelectListItem>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.index).Select(r => r.sdInfo.storydata.status).ToArray();
	}

	// The cast list's event row → the event's banners (one back press returns) → the event's stories (user 1: 1 key;
	// 9002 costs 1 after 9001, 9003 costs 3 after 9002): 9003 first says the story before is locked; 9002 opens for its
	// key; then 9003 lacks keys and leads to the exchange's "other" kind; back with 3 keys (got meanwhile), 9003 opens and
	// is read to its end with its first reward.
	[Fact]
	public void EventStoryUnlocksForKeysAfterThePreviousOne()
	{
		EnterHome();
		Click("_charaButton");
		void OpenEventStories()
		{
			MUCastListActorListItemView row = null;
			// The row is assigned inside the predicate so the click below can use the same row;
			// actor 8800 is the event's row in the cast list.
			Assert.True(StepUntil(() => (row = Object.FindObjectsOfType<MUCastListActorListItemView>().FirstOrDefault(r => r.gameObject.activeInHierarchy && ((MUCastListActorListItemView.ItemInfo)r.info).actorId == 8800)) != null && !MUGameManager.instance.isTransitioningScene));
			Frames(10);
			Assert.True(Engine.Click(row.transform.Find("_button").gameObject));
			Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.EventStory && !MUGameManager.instance.isTransitioningScene), MUGameManager.instance.currentScene + " " + string.Join("\n", Calls) + Engine.Dump());
			Assert.True(StepUntil(() => Object.FindObjectsOfType<MUEventStoryListItem>().Any(r => r.gameObject.activeInHierarchy)), Engine.Dump());
		}
		OpenEventStories();
		// A single back press returns to the cast setting; the stories are opened a second time to
		// check that the way in still works.
		ClickTo("_goBackButton", MUSceneID.CastSetting);
		OpenEventStories();
		Assert.Equal("1", TextOf("_keycountText"));
		Assert.True(Engine.Click(Object.FindObjectsOfType<MUEventStoryListItem>().First(r => r.gameObject.activeInHierarchy).transform.Find("_button").gameObject));
		Assert.True(StepUntil(() => StoryRows().Length == 3), Engine.Dump());
		var U = MUCastListJWData.StoryData.BUTTON_STATE.UNLOCK;
		var Y = MUCastListJWData.StoryData.BUTTON_STATE.YET;
		// 9001 starts open (YET); 9002 and 9003 are UNLOCK until they are bought with keys.
		Assert.Equal(new[] { Y, U, U }, StoryStates());

		// 9003 is tried first, so the refusal is because 9002 is still locked, not because of the
		// keys.
		Assert.True(Engine.Click(StoryRows()[2].transform.Find("_button").gameObject));
		Assert.True(StepUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.gameObject.activeInHierarchy && t.text.Contains("解放条件のストーリーが"))), Engine.Dump());
		Click("閉じる");

		Assert.True(Engine.Click(StoryRows()[1].transform.Find("_button").gameObject));
		WaitShows("イベントストーリー解放");
		Click("はい");
		// The 1 key held pays 9002's cost of 1, so the count reads 0 and 9002 becomes YET.
		Assert.True(StepUntil(() => StoryStates().SequenceEqual(new[] { Y, Y, U }) && TextOf("_keycountText") == "0"), Engine.Dump());
		Assert.Equal("yet", (string)User()["novels"]["9002"]);
		Assert.Equal(0, (int)User()["items"]["5"]);

		Assert.True(Engine.Click(StoryRows()[2].transform.Find("_button").gameObject));
		WaitShows("交換所へ");
		ChangeUser(user => user["items"]["5"] = 3);   // keys come in meanwhile: the exchange reads the items held again
		ClickTo("交換所へ", MUSceneID.Trade);
		// The exchange opens on the "other" kind, with its two rows.
		Assert.True(StepUntil(() => Rows().Length == 2 && RowText(Rows()[0], "_itemname") == "レッスンノート"), Engine.Dump());

		ClickTo("_goBackButton", MUSceneID.EventStory);
		Assert.True(StepUntil(() => StoryRows().Length == 3), Engine.Dump());
		// The 3 keys set meanwhile pay 9003's cost of 3.
		Assert.True(Engine.Click(StoryRows()[2].transform.Find("_button").gameObject));
		WaitShows("イベントストーリー解放");
		Click("はい");
		Assert.True(StepUntil(() => StoryStates().SequenceEqual(new[] { Y, Y, Y })), Engine.Dump());
		Assert.True(Engine.Click(StoryRows()[2].transform.Find("_button").gameObject));
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.AdventurePart && !MUGameManager.instance.isTransitioningScene), Engine.Dump());
		// Skipping runs the story to its end, which brings the first-read reward dialog.
		Click("Options/_skipButton");
		WaitShows("初回報酬");
		Click("閉じる");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.EventStory && !MUGameManager.instance.isTransitioningScene), Engine.Dump());
		// The server records 9003 as read to its end.
		Assert.Equal("finished", (string)User()["novels"]["9003"]);
	}
}
