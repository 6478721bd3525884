using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The present box from Home's present button: the seeded user's box holds 100 Tacarat, 5 lesson notes,
/// 3000 Enne, a costume (百の夜桜ドレス) and 99 costume gacha tickets that would pass the limit (99, one held); the day's
/// login bonus (2000 Enne) comes on top.</summary>
public class PresentJobTests : HomeTest
{
	const string Rows = "MUPresentListDialogContent(Clone)/_listViewController/_listView/m_Content";

	void OpenBox()
	{
		EnterHome();
		Click("Present");
		CloseSlide();   // the box's tutorial slide, shown once
		// The bulk-receipt button shows once the box dialog is up.
		WaitShows("一括受取");
	}

	static int Enne()
	{
		// The status bar uses thousands separators, so "25,000" is parsed as 25000. int.Parse
		// throws when the text is absent or not a number.
		return int.Parse(TextOf("_userStatus/_enneNumberText").Replace(",", ""));
	}

	static string[] Titles()
	{
		return Engine.Find(Rows).GetComponentsInChildren<MUPresentBoxListView>().Select(v => v.transform.Find("_title").GetComponent<Text>().text).ToArray();
	}

	void ClickRow(string title, string value = null)
	{
		// value tells apart rows that share a title, such as the two エンヌ rows (×3000 and the login
		// bonus).
		var row = Engine.Find(Rows).GetComponentsInChildren<MUPresentBoxListView>().First(v => v.transform.Find("_title").GetComponent<Text>().text == title
			&& (value == null || v.transform.Find("_icon/_value").GetComponent<Text>().text == value));
		Assert.True(Engine.Click(row.transform.Find("_button").gameObject));
	}

	// A row is received (present/recieve of its id): the dialog names it, the status bar adds the Enne the game
	// counts itself, Home's badge takes the server's count, the box shows again without it; a costume is added to the
	// user's costumes (costume/userList).
	[Fact]
	public void ReceivingOnePresentAddsItAndUpdatesTheBadge()
	{
		OpenBox();
		Assert.Equal(new[] { "エンヌ", "衣装ガチャチケット", "百の夜桜ドレス", "エンヌ", "レッスンノート", "タカラット" }, Titles());
		// Six presents: the five seeded ones plus the day's login bonus.
		Assert.Equal("6", TextOf("_presentNumberBadge/_text"));

		// shown is the status bar's Enne and held is the server's money. Both must rise by the
		// same 3000.
		int shown = Enne(), held = (int)User()["money"];
		ClickRow("エンヌ", "×3000");
		WaitShows("エンヌ×3000");
		Click("閉じる");
		WaitShows("一括受取");
		Assert.Equal(shown + 3000, Enne());
		Assert.Equal(held + 3000, (int)User()["money"]);
		Assert.Equal("5", TextOf("_presentNumberBadge/_text"));
		Assert.Equal(new[] { "エンヌ", "衣装ガチャチケット", "百の夜桜ドレス", "レッスンノート", "タカラット" }, Titles());

		ClickRow("百の夜桜ドレス");
		WaitShows("百の夜桜ドレス\\n建神 百");
		// Waits until the client's own user data holds costume 2003.
		Assert.True(StepUntil(() => MUGameManager.instance.ownUserData.costumes.AtId(2003) != null, 100));
		Assert.Contains(User()["costumes"].AsArray(), c => (int)c["costumeId"] == 2003);
	}

	// A present whose item is at the user's limit is refused (500): the error dialog names it, nothing is received,
	// closing it shows the box again.
	[Fact]
	public void APresentAtTheLimitIsRefused()
	{
		OpenBox();
		ClickRow("衣装ガチャチケット");
		WaitShows("衣装ガチャチケットは\\n所持上限に達しているため\\nこれ以上受け取ることが出来ません。");
		Assert.Contains("present/recieve -> 500", Calls);
		// The held count stays at one.
		Assert.Equal(1, (int)User()["items"]["401"]);
		Click("閉じる");
		WaitShows("一括受取");
		Assert.Equal(6, Titles().Length);
	}

	// "一括受取": every present that fits is received, summed per kind (Enne, Tacarat, items, costumes), the one over
	// the limit stays (the note says so) and the badge counts it; a second bulk receipt finds nothing to take (501).
	[Fact]
	public void BulkReceiptSumsPerKindAndLeavesWhatDoesNotFit()
	{
		// Present 7 adds 500 Enne, so the bulk receipt sums 3000 + 2000 (login bonus) + 500 =
		// 5500.
		ChangeUser(user => user["presents"].AsArray().Add(new JsonObject {
			["presentId"] = 7, ["itemId"] = 1, ["num"] = 500, ["message"] = "追加", ["createdAt"] = "2025-12-26 12:00:00",
			["receiveLimit"] = null, ["received"] = false }));
		OpenBox();
		int enne = Enne();
		Click("一括受取");
		Click("受け取る");
		WaitShows("プレゼント受け取り");
		Assert.Equal("5500", TextOf("_ennucomponentobj/_ennuvalue"));
		Assert.Equal("100", TextOf("_takarattocomponentobj/_takarattovalue"));
		Assert.Equal("5", TextOf("_itemcomponentobj/_itemvalue"));
		Assert.Equal("1", TextOf("_costumecomponentobj/_costumevalue"));
		// No ticket line, because the tickets over the limit were not received.
		Assert.Null(Engine.Find("_tickektcomponentobj"));
		Assert.True(Shows("※受け取れないプレゼントがありました"));
		// The badge counts the one ticket present that stays.
		Assert.Equal("1", TextOf("_presentNumberBadge/_text"));
		Assert.Equal(enne + 5500, Enne());
		Assert.Equal("350", TextOf("_userStatus/_tacaratNumberText"));

		Click("閉じる");
		WaitShows("一括受取");
		Assert.Equal(new[] { "衣装ガチャチケット" }, Titles());
		Click("一括受取");
		Click("受け取る");
		WaitShows("一括受け取りの対象外\\nもしくは、所持上限のため\\n受け取れるプレゼントが\\nありませんでした\\n");
		Assert.Contains("present/recieve -> 501", Calls);
	}

	// The box is read ten at a time: the last row of a page, once it shows, asks for the next ten (present/list 11-20,
	// 21-30, 31-40) until a page comes back empty: 21 presents are four calls.
	[Fact]
	public void TheLastRowOfAPageFetchesTheNextTen()
	{
		// 15 more presents make 6 + 15 = 21 rows, indices 0 to 20. Pages of 10, 10 and 1, then an
		// empty page, make four present/list calls.
		ChangeUser(user => {
			for (int i = 0; i < 15; i++) {
				user["presents"].AsArray().Add(new JsonObject {
					["presentId"] = 10 + i, ["itemId"] = 1, ["num"] = 100 + i, ["message"] = "まとめて" + i,
					["createdAt"] = "2026-01-01 12:00:00", ["receiveLimit"] = null, ["received"] = false });
			}
		});
		OpenBox();
		// Opening the box reads only the first page.
		Assert.Equal(1, Calls.Count(c => c == "present/list -> 0"));
		var list = Engine.Find("MUPresentListDialogContent(Clone)").GetComponentInChildren<MUUIListView>();
		Assert.True(StepUntil(() => {
			// Set again on every step, because each loaded page lengthens the list and moves the
			// end.
			list.verticalNormalizedPosition = 0f;   // scrolled to the end
			return Engine.Find(Rows).GetComponentsInChildren<MUPresentBoxListView>().Any(v => v.index == 20)
				&& Calls.Count(c => c == "present/list -> 0") == 4;
		}, 200));
		// Extra frames, so a fifth request after the empty page would be counted.
		Frames(20);
		Assert.Equal(4, Calls.Count(c => c == "present/list -> 0"));
		var rows = Engine.Find(Rows).GetComponentsInChildren<MUPresentBoxListView>();
		Assert.Equal("×3000", rows.First(v => v.index == 18).transform.Find("_icon/_value").GetComponent<Text>().text);
		Assert.Equal("タカラット", rows.First(v => v.index == 20).transform.Find("_title").GetComponent<Text>().text);
		// Nothing beyond the 21st row is shown.
		Assert.DoesNotContain(rows, v => v.index > 20);
	}
}
