using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The monthly fan ranking from the program's start: Title → Home → menu "Ranking", as user 1 of the seed
/// (ももファン, 820 fans this month: 9th of 14; 200 last month: 7th of 7).</summary>
public class RankingTests : FriendTest
{
	/// <summary>
	/// Relative to the Ranking scene's root; FriendTest.FollowList is a different list.
	/// </summary>
	const string List = "_listViewController/_listView/m_Content";

	/// Home → menu "Ranking"; the scene's how-to slides (shown on the first visit) are paged through.
	void EnterRanking()
	{
		Enter("Ranking", MUSceneID.Ranking);
		while (StepUntil(() => Engine.Find("MUTutorialSlideDialog(Clone)/_nextButton") != null, 30)) Click("MUTutorialSlideDialog(Clone)/_nextButton");
		// The own-rank text stays empty until the first ranking answer arrives, so this marks the
		// data as loaded.
		Assert.True(StepUntil(() => TextOf("_self/_userrank") != ""), Engine.Dump());
	}

	/// The rows the list shows: name and points, top to bottom.
	static string[] Rows()
	{
		// Items are ordered by their list index rather than child order, because the order of
		// recycled items need not follow the list.
		return Engine.Find(List).transform.Cast<Transform>().Select(t => t.GetComponent<MURankingPointListItem>())
			.Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.index)
			.Select(r => r.transform.Find("_playernname").GetComponent<UnityEngine.UI.Text>().text + " " + r.transform.Find("_points").GetComponent<UnityEngine.UI.Text>().text).ToArray();
	}

	/// The place text of the rows shown (hidden for the first three, whose medals show).
	static GameObject[] Places()
	{
		// The same order as Rows(), so the two arrays line up row by row.
		return Engine.Find(List).transform.Cast<Transform>().Select(t => t.GetComponent<MURankingPointListItem>())
			.Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.index).Select(r => r.transform.Find("_rankobj/_ranktextobject").gameObject).ToArray();
	}

	// This month's ranking of all idols: the first ten, the user's own place, the period; a row's player detail
	// (profile/get) and following them from it.
	[Fact]
	public void ThisMonthsRankingAndAPlayersDetail()
	{
		EnterRanking();
		// The seed gives the user 820 fans this month, 9th of 14.
		Assert.Equal("9", TextOf("_self/_userrank"));
		Assert.Equal("820pt", TextOf("_self/_usergetpoint"));
		Assert.Equal("2026/04/01 00:00\n〜 2026/04/30 23:59", TextOf("_periodtext"));
		Assert.Equal(new[] { "トップスター 3000pt", "あおい 2400pt", "かえで 2100pt", "ひなた 1800pt", "みお 1500pt", "さくら 1200pt" }, Rows());
		// The first three rows show medals, so only rows four to six have their place text active.
		Assert.Equal(new[] { false, false, false, true, true, true }, Places().Select(p => p.activeInHierarchy));

		// Index 5 is the sixth shown row, counted from the top.
		Assert.True(Engine.Click(Row(List, 5, "_button")));
		Assert.True(StepUntil(() => TextOf("_playerDetail/_userName") == "さくら"), string.Join("\n", Calls));
		Assert.Equal("chm000014101", CostumeOf(Engine.Find("_playerDetail")));
		Assert.Equal("フォローする", TextOf("_playerDetail/ftext"));
		Click("_playerDetail/button");
		WaitShows("フォローしました");
		Assert.Equal("フォローを外す", TextOf("_playerDetail/ftext"));
		// The followed player's ID (104) is now in the server-side following.
		Assert.Contains(104, User()["following"].AsArray().Select(i => (int)i));
	}

	// The list reads ten at a time: dragged to its end, the last row shown asks for the next ten (here the four left);
	// equal fans share a place; the 11th row opens its player's detail.
	[Fact]
	public void TheLastRowShownLoadsTheNextTen()
	{
		EnterRanking();
		var list = Object.FindObjectOfType<MUUIListViewController>();
		// The first answer holds ten rows.
		Assert.Equal(10, list.itemInfosCount);
		// Dragging 600 up reaches the list's end, and the last row shown then asks for the rest.
		Assert.True(Engine.Drag(Engine.Find(List), new Vector2(0, 600)));
		// 10 + the 4 left = 14.
		Assert.True(StepUntil(() => list.itemInfosCount == 14, 200), string.Join("\n", Calls));
		Assert.True(Engine.Drag(Engine.Find(List), new Vector2(0, 600)));
		// The second drag shows the bottom rows; the frames let the layout settle before the rows
		// are read.
		Frames(5);
		Assert.Equal(new[] { "ももファン 820pt", "あやりん 740pt", "つばさ 700pt", "ことね 450pt", "れん 300pt", "そら 120pt" }, Rows());
		var ranks = list.itemInfos.Cast<MURankingJWData.RankingListItemInfo>().Select(i => i.info.rank).ToArray();
		// Two players tie at 7 and the next place is 9, not 8: equal fans share a place and the
		// following one is skipped.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 7, 9, 10, 11, 12, 13, 14 }, ranks);
		// One request for the first ten, one for the next four.
		Assert.Equal(2, Calls.Count(c => c.StartsWith("rankingMonthly/thisMonth")));

		// List index 10 is the 11th row, which only exists after the second load.
		var eleventh = Engine.Find(List).transform.Cast<Transform>().Select(t => t.GetComponent<MURankingPointListItem>()).First(r => r.gameObject.activeInHierarchy && r.index == 10);
		Assert.True(Engine.Click(eleventh.transform.Find("_button").gameObject));
		Assert.True(StepUntil(() => TextOf("_playerDetail/_userName") == "つばさ"), string.Join("\n", Calls));
	}

	// The idol tabs: last month's ranking of the chosen idol; an idol nobody was ranked for shows the empty text and
	// the user's place as "--".
	[Fact]
	public void AnIdolsRankingOfLastMonth()
	{
		EnterRanking();
		Click("LastMonthCastTab");
		// The default idol tab has nobody ranked last month.
		Assert.True(StepUntil(() => TextOf("_norankingtext") == "ランクインしているユーザーがいません"), string.Join("\n", Calls));
		Assert.Equal("--", TextOf("_self/_userrank"));
		Assert.Equal("--pt", TextOf("_self/_usergetpoint"));

		Click("_castselectbutton");
		Click("ayari");
		Click("選択");
		// Waits for both the cleared empty text and four rows, since either can arrive first.
		Assert.True(StepUntil(() => TextOf("_norankingtext") == "" && Rows().Length == 4), string.Join("\n", Calls));
		Assert.Equal(new[] { "あやりん 900pt", "ひなた 700pt", "ひかり 400pt", "ももファン 200pt" }, Rows());
		Assert.Equal("4", TextOf("_self/_userrank"));
	}
}
