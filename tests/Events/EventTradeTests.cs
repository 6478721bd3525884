using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The event exchange as user 1 of the seed (event items 301 ×20, 302 ×5; data/events.json: exchange 6 for
/// 10 of 301, stock 5; 7 for 30 of 301; 8 for 10 of 302), entered by the event top's trade button.</summary>
public class EventTradeTests : EventTest
{
	const string TradeList = "_topMenuCanvas/_lvc/_listView/m_Content";

	void EnterEventTrade()
	{
		EnterEventTop();
		ClickTo("TradeButton", MUSceneID.StoryEventTrade);
		Assert.True(StepUntil(() => Rows().Length == 3), string.Join("\n", Calls) + Engine.Dump());
	}

	static GameObject[] Rows()
	{
		var content = Engine.Find(TradeList);
		// Reused rows can stay as hidden children, so only active ones count.
		return content == null ? new GameObject[0] : Enumerable.Range(0, content.transform.childCount).Select(i => content.transform.GetChild(i).gameObject).Where(g => g.activeSelf).ToArray();
	}

	static string RowText(GameObject row, string child)
	{
		return row.transform.Find(child).GetComponent<UnityEngine.UI.Text>().text;
	}

	static bool Tradeable(GameObject row)
	{
		return row.GetComponentInChildren<MUUIButton>().interactable;
	}

	// The held event items in the window (not the gift); the rows dearer than held are off with their cost red; two of
	// exchange 6 (the plus button stops at held/cost) for 20 of item 301, which the window then shows gone, the stock 3 left.
	[Fact]
	public void ExchangeEventItems()
	{
		EnterEventTrade();
		Assert.Equal(new[] { "20", "5" }, new[] { TextOf("_topMenuCanvas/EventItem1/_value"), TextOf("_topMenuCanvas/EventItem2/_value") });
		Assert.Equal(new[] { "スタミナドリンク", "衣装ガチャチケット", "ストーリーキー" }, Rows().Select(r => RowText(r, "_itemname")).ToArray());
		// 20 of item 301 pay for exchange 6 (cost 10) but not exchange 7 (cost 30); exchange 8
		// needs 10 of item 302, and only 5 are held.
		Assert.Equal(new[] { true, false, false }, Rows().Select(Tradeable).ToArray());
		Assert.Equal("<color=red>30</color>個", RowText(Rows()[1], "_itemvalue"));
		Assert.Equal("あと 5回", RowText(Rows()[0], "_itemcount"));

		Assert.True(Engine.Click(Rows()[0].GetComponentInChildren<MUUIButton>().gameObject));
		WaitShows("アイテム交換確認");
		Click("_plus");
		// The count starts at 1; 20 held / 10 each allows 2, so the second press finds plus
		// already off.
		Click("_plus");
		Assert.Equal("2", TextOf("_currentSelect"));
		Assert.False(Engine.Find("_plus").GetComponent<MUUIButton>().interactable);
		// 20 − 2 × 10 = 0 left after the exchange.
		Assert.Equal("0", TextOf("_medalafter"));
		Click("交換する");
		WaitShows("交換完了");
		Assert.Equal(0, (int)User()["items"]["301"]);
		// exchangeBuys counts exchanges made, 2, not the items received.
		Assert.Equal(2, (int)User()["exchangeBuys"]["6"]);
		Click("閉じる");
		// Stock 5 − 2 = 3, and the row turns off because 0 of item 301 is left.
		Assert.True(StepUntil(() => TextOf("_topMenuCanvas/EventItem1/_value") == "0" && RowText(Rows()[0], "_itemcount") == "あと 3回" && !Tradeable(Rows()[0])), Engine.Dump());
	}

	// The count stops at the stock left (3 bought of 5) though the items held would pay for more.
	[Fact]
	public void CountStopsAtStockLeft()
	{
		// 100 held would pay for 10 exchanges, but 3 of the stock of 5 are already bought, which
		// leaves 2.
		ChangeUser(u => { u["items"]["301"] = 100; u["exchangeBuys"] = new System.Text.Json.Nodes.JsonObject { ["6"] = 3 }; });
		EnterEventTrade();
		Assert.Equal("あと 2回", RowText(Rows()[0], "_itemcount"));
		Assert.True(Engine.Click(Rows()[0].GetComponentInChildren<MUUIButton>().gameObject));
		WaitShows("アイテム交換確認");
		Click("_plus");
		Click("_plus");
		Click("_plus");
		// Starts at 1; the stock of 2 stops the count after the first press, so the other two
		// presses change nothing.
		Assert.Equal("2", TextOf("_currentSelect"));
		// 100 − 2 × 10 = 80.
		Assert.Equal("80", TextOf("_medalafter"));
	}
}
