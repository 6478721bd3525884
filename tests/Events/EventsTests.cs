using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The exchange (J19) from the program's start: Title → Home → menu "Trade", as user 1 of the seed (150 medals;
/// data/events.json: Momo's voices at 30 and 500 medals, Ayari's at 30; "other": lesson notes ×2 at 10, stock 5).</summary>
public class EventsTests : HomeTest
{
	const string TradeList = "_listviewcontroller/_listView/m_Content";

	void EnterTrade()
	{
		EnterHome();
		Click("_menuButton");
		Click("Trade");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Trade && !MUGameManager.instance.isTransitioningScene), string.Join("\n", Calls) + Engine.Dump());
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

	// J19: Momo's voices (the one at 500 medals off, its cost red: too few medals), Ayari's by her tab; "other": 3 lesson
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
		Assert.Equal("<color=red>500</color>個", RowText(Rows()[1], "_itemvalue"));

		Click("_charactorTabButton/Ayari/_button");
		Assert.True(StepUntil(() => Rows().Length == 1 && RowText(Rows()[0], "_itemname") == "ボイス「こんにちは」"), Engine.Dump());

		Click("_itemTypeTab/Other/_button");
		Assert.True(StepUntil(() => Rows().Length == 2 && RowText(Rows()[0], "_itemname") == "レッスンノート"), Engine.Dump());
		Assert.False(Engine.Find("_charactorTabButton") != null);
		Assert.Equal("あと 5回", RowText(Rows()[0], "_itemcount"));
		Assert.True(Engine.Click(Rows()[0].GetComponentInChildren<MUUIButton>().gameObject));
		WaitShows("アイテム交換確認");
		Click("_plus");
		Click("_plus");
		Assert.Equal("3", TextOf("_currentSelect"));
		Assert.Equal("120", TextOf("_medalafter"));
		Click("交換する");
		WaitShows("交換完了");
		Assert.Equal("×6", TextOf("_valtext"));
		Assert.Equal(120, (int)User()["items"]["4"]);
		Assert.Equal(18, (int)User()["items"]["101"]);
		Click("閉じる");
		Assert.True(StepUntil(() => TextOf("_havemedal") == "120" && Rows().Length == 2 && RowText(Rows()[0], "_itemcount") == "あと 2回"), Engine.Dump());
	}
}
