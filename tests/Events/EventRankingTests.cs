using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The event ranking and giving gifts from it as user 1 of the seed (1200 event pt: 10th of the players
/// with pt; 12 gifts, item 303), entered by the event exchange's ranking button (the exchange by the event top's).</summary>
public class EventRankingTests : EventTest
{
	const string List = "_topMenuCanvas/_lvc/_listView/m_Content";

	void EnterRanking()
	{
		EnterEventTop();
		ClickTo("TradeButton", MUSceneID.StoryEventTrade);
		ClickTo("EventRankingButton", MUSceneID.StoryEventRanking);
		// The calls and the scene dump go into the message so that a list that never fills can be
		// traced.
		Assert.True(StepUntil(() => Rows().Length > 0), string.Join("\n", Calls) + Engine.Dump());
	}

	static MUStoryEventRankingListitem[] Rows()
	{
		var content = Engine.Find(List);
		// Before the list exists this returns an empty array, so StepUntil can poll it without a
		// null check.
		return content == null ? new MUStoryEventRankingListitem[0] : content.GetComponentsInChildren<MUStoryEventRankingListitem>().OrderBy(r => r.index).ToArray();
	}

	static string RowText(MUStoryEventRankingListitem row, string child)
	{
		var t = row.transform.Find(child);
		// Returns null for a hidden text, which is how the medal rows read for the place text.
		return t.gameObject.activeInHierarchy ? t.GetComponent<Text>().text : null;
	}

	static bool DialogShows()
	{
		return MUDialog.dialogRoot.GetComponentsInChildren<MUContentDialog>().Any();
	}

	// The own place, pt and gifts; the first ten in order (the first three by their medals, equal pt sharing a place,
	// the own row marked); a row → the player's detail (profile/get), closed by back; the reward view: the rank ranges with
	// their rewards, the own place, the ranking costume's detail; back to the top, back to the exchange.
	[Fact]
	public void EventRankingAndAPlayersDetail()
	{
		EnterRanking();
		Assert.Equal(new[] { "10", "x1200", "12" }, new[] { "_userrank", "_usergetpoint", "_itemValue" }.Select(n => TextOf("_selfRankingWindow/" + n)));
		Assert.Equal(new[] { "トップスター x12000", "あおい x8200", "ひなた x5400", "あやりん x4500", "ゆうき x3900", "さくら x3900", "れん x2600", "みお x2100", "そら x1500", "ももファン x1200" },
			Rows().Select(r => RowText(r, "_playernname") + " " + RowText(r, "_points")));
		// The top three show medals instead of a place; the two rows with 3900 share 5th, and the
		// next row reads 7.
		Assert.Equal(new[] { null, null, null, "4", "5", "5", "7", "8", "9", "10" }, Rows().Select(r => RowText(r, "_rankobj/_ranktextobject")));
		// Only index 9, the 10th row, is the own row at 1200 pt.
		Assert.Equal(new[] { 9 }, Rows().Select((r, i) => r.transform.Find("myrankbg").GetComponent<Image>().enabled ? i : -1).Where(i => i >= 0));

		Assert.True(Engine.Click(Rows()[1].transform.Find("_button").gameObject));
		Assert.True(StepUntil(() => TextOf("_playerDetail/_userName") == "あおい"), string.Join("\n", Calls));
		Assert.Equal("chm011003202", CostumeOf(Engine.Find("_playerDetail")));
		Assert.Equal("百ちゃん推しです！", TextOf("_playerDetail/_comment"));
		Assert.Contains("profile/get -> 0", Calls);
		Frames(20);
		Click("_goBackButton");
		Assert.Null(Engine.Find("_playerDetail"));
		Assert.Equal(MUSceneID.StoryEventRanking, MUGameManager.instance.currentScene);

		Click("ShowRewardButton");
		// The reward view replaces the top menu, so the wait is for both the reward canvas to
		// appear and the top menu to be gone.
		Assert.True(StepUntil(() => Engine.Find("_rewardCanvas") != null && Engine.Find("_topMenuCanvas") == null), Engine.Dump());
		Assert.Equal(new[] { "1位~1位", "2位~10位", "11位~100位" }, Engine.Find("_rewardCanvas/_viewContent").GetComponentsInChildren<MURankingRange>().Select(r => r.rankingRangeText));
		Assert.Equal(new[] { "タカラット <color=orange>×500</color>", "タカラット <color=orange>×200</color>", "タカラット <color=orange>×50</color>" },
			Engine.Find("_rewardCanvas/_viewContent").GetComponentsInChildren<MURankingReward>().Select(r => TextOf(r.name + "/Reward0/_rewardNameText") == null ? null : r.rewardInfoList[0].rewardNameText + " " + r.rewardInfoList[0].rewardValueText));
		Assert.Equal("現在の順位:<size=48><color=orange>10</color></size>位", TextOf("_currentRank"));
		Click("CostumeDetailButton");
		WaitShows("衣装詳細");
		Assert.Equal("百の夜桜ドレス", TextOf("_costumeName"));
		Click("閉じる");

		Click("_goBackButton");
		Assert.True(StepUntil(() => Engine.Find("_topMenuCanvas") != null && Engine.Find("_rewardCanvas") == null), Engine.Dump());
		ClickTo("_goBackButton", MUSceneID.StoryEventTrade);
	}

	// Gifts from the ranking: the gift button gives all 12 held gifts (play/event/donation {giveCount: 12}); the gift dialog
	// shows them; after it the held count reads 0 and the button is off. (The rewards the gifts reach, here those at 5 and
	// 10, are granted by the server; this scene shows no dialog of them: it reads only the answer's code.)
	[Fact]
	public void GivingTheHeldGifts()
	{
		EnterRanking();
		// Read from the server's user before giving, so the check is relative to whatever the seed
		// holds.
		int given = (int)User()["donations"]["1"];
		Assert.True(Engine.Find("_givedBtn").GetComponent<MUUIButton>().interactable);
		Click("_givedBtn");
		WaitShows("贈り物を渡しました");
		Assert.Equal("x12", TextOf("_devoteValue"));
		Assert.Equal(given + 12, (int)User()["donations"]["1"]);
		int mark = Calls.Count;
		Click("OK");
		// This waits for the held count to reach 0 and for exactly four server calls since OK, so
		// the reload after the dialog has finished.
		Assert.True(StepUntil(() => TextOf("_selfRankingWindow/_itemValue") == "0" && CallsSince(mark).Count == 4), string.Join("\n", Calls));
		// With 0 held the button turns off, as it does when the scene is entered with none.
		Assert.False(Engine.Find("_givedBtn").GetComponent<MUUIButton>().interactable);
		Assert.Equal(0, (int)User()["items"]["303"]);
	}

	// No gifts: with none held the gift button is off and sends nothing; gifts spent elsewhere after the scene showed them:
	// the server refuses the donation and the scene shows no dialog, its count unchanged.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NoDonationWithoutGifts(bool spentElsewhere)
	{
		// Set before entering, so the scene reads 0 held and shows the button off.
		if (!spentElsewhere) ChangeUser(u => u["items"]["303"] = 0);
		EnterRanking();
		// Set after entering, so the scene still shows 12 and the button stays on while the server
		// holds none.
		if (spentElsewhere) ChangeUser(u => u["items"]["303"] = 0);
		Assert.Equal(spentElsewhere ? "12" : "0", TextOf("_selfRankingWindow/_itemValue"));
		Assert.Equal(spentElsewhere, Engine.Find("_givedBtn").GetComponent<MUUIButton>().interactable);
		Click("_givedBtn");
		Frames(20);
		Assert.False(DialogShows(), Engine.Dump());
		// With none held nothing is sent; with gifts spent elsewhere one request goes out and is
		// answered with a nonzero code.
		Assert.Equal(spentElsewhere ? new[] { "play/event/donation -> 1301" } : new string[0], Calls.Where(c => c.StartsWith("play/event/donation")));
		Assert.Equal(spentElsewhere ? "12" : "0", TextOf("_selfRankingWindow/_itemValue"));
	}
}
