using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// The shop's jobs from the program's start (Title, Home, the footer's Shop or the menu), against the server stand-in
/// and its seed users: mu-standin-user-1 (250 Tacarat), -2 (40 Tacarat, a ticket cap of 38: the shop's limit), -3 (no
/// Tacarat); their tickets are full by the test's day.
public class ShopTests : GameTest
{
	/// <summary>
	/// A "#n" suffix on these paths picks the n-th matching row, 1-based, as OpenBanner and
	/// Pictures use it.
	/// </summary>
	const string Rows = "_listViewController/_listView/m_Content/_itemViewPrefab(Clone)";
	const string Banners = "topListViewController/_listView/m_Content/_itemViewPrefab(Clone)";

	/// <summary>
	/// The device id is written before ReachHome, so the login picks up that seeded user; writing
	/// it later has no effect on the current session.
	/// </summary>
	void StartAs(string deviceId)
	{
		File.WriteAllText(Path.Combine(DataFolder, "device-id"), deviceId);
		ReachHome();
	}

	void ToShop(string deviceId)
	{
		StartAs(deviceId);
		Click("_shopButton");
		// Waits for the banners and for the scene transition to end, then steps five more frames
		// before the first click.
		Assert.True(StepUntil(() => Engine.Find(Banners) != null && !MUGameManager.instance.isTransitioningScene), "the shop's banners");
		Frames(5);
	}

	/// <summary>
	/// Waits for the target and asserts that the click landed, with the screen dump in the failure
	/// message. It then steps three frames so the UI reacts before the next step.
	/// </summary>
	static void Click(string nameOrPath)
	{
		var target = WaitFor(nameOrPath);
		Assert.True(target != null && Engine.Click(target), "click " + nameOrPath + "\n" + Engine.Dump());
		Frames(3);
	}

	/// Opens the shop dialog of the banner (1-based, as the top list shows them) and waits for its rows.
	static void OpenBanner(int banner)
	{
		Click(Banners + "/_button#" + banner);
		// Stops waiting once rows appear or the no-item text has been filled in, so an empty
		// dialog does not hold it up; the result is not asserted.
		StepUntil(() => Engine.Find(Rows) != null || Engine.Find("_noitemtext") != null && Engine.Find("_noitemtext").GetComponent<Text>().text != "", 100);
	}

	/// <summary>
	/// Probes "#1" to "#20" and stops at the first missing row, so at most twenty are read. Each
	/// row yields the texture name of its first RawImage that has a texture.
	/// </summary>
	static string[] Pictures(string rowsPath)
	{
		return Enumerable.Range(1, 20).Select(i => Engine.Find(rowsPath + "#" + i)).TakeWhile(r => r != null)
			.Select(r => r.GetComponentsInChildren<RawImage>().Select(x => x.texture != null ? x.texture.name : null).First(n => n != null)).ToArray();
	}

	/// <summary>
	/// Sees matches plain substrings, so callers wrap a text in quotes to match a whole Text rather
	/// than part of one.
	/// </summary>
	static string Shown() { return Engine.Dump(); }

	/// Steps until the screen shows the text (a Text's text in quotes, as the player's show prints it).
	static void Sees(string text)
	{
		Assert.True(StepUntil(() => Shown().Contains(text), 100), "shows " + text + "\n" + Shown());
	}

	/// Restarts the server stand-in (before the game starts) on a copy of its seed data, changed first.
	void RestartServer(Action<string> change)
	{
		Server.Stop();
		string seed = Path.Combine(Server.RepositoryRoot(), "stubs", "server", "data");
		string copy = Path.Combine(DataFolder, "server-data");
		foreach (var file in Directory.GetFiles(seed, "*", SearchOption.AllDirectories)) {
			string to = Path.Combine(copy, Path.GetRelativePath(seed, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		change(copy);
		RestartServer(copy);
	}

	/// Seed user 2 with 10 of 38 tickets, so that a recovery is possible.
	void WithTicketsToRecover()
	{
		RestartServer(data => {
			string file = Path.Combine(data, "users.json");
			var users = JsonNode.Parse(File.ReadAllText(file));
			// The last recovery is stamped with the test's own clock (Now).
			users["mu-standin-user-2"]["stamina"] = 10;
			users["mu-standin-user-2"]["staminaLastRecovery"] = State.Date(Now);
			File.WriteAllText(file, users.ToJsonString());
		});
	}

	/// <summary>
	/// The client's in-memory user data, read after each step to see what the game took from the
	/// server's answer.
	/// </summary>
	MUOwnUserData Own { get { return MUGameManager.instance.ownUserData; } }

	[Fact]
	public void BuyingEnneWithTacaratSpendsItAndUpdatesTheHoldings()
	{
		ToShop("mu-standin-user-1");
		// Holdings are read before buying: row 2 of banner 4 costs 45 Tacarat for 10000 enne, as
		// the confirmation says.
		int tacarat = Own.tacarat, enne = Own.enne;
		OpenBanner(4);
		Sees("\"エンヌ購入\"");
		Click(Rows + "/_button#2");
		// The expected text keeps the rich-text colour tags and the escaped newline exactly as the
		// dump prints them.
		Sees("タカラット<color=#33C0FFFF>45</color>個使用して\\n<color=yellow>10000</color>エンヌを購入しますか？");
		Click("購入する");
		Sees("\"購入完了\"");
		Sees("\"10000エンヌを購入しました\"");
		Assert.Equal(tacarat - 45, Own.tacarat);
		Assert.Equal(enne + 10000, Own.enne);
	}

	[Fact]
	public void TacaratIsNotSoldAndNoStoreIsAsked()
	{
		var calls = new System.Collections.Concurrent.ConcurrentQueue<string>();
		// Every API line the server logs is collected, so the test can show that no store id or
		// purchase was requested.
		Server.Log = line => calls.Enqueue(line);
		ToShop("mu-standin-user-1");
		OpenBanner(2);
		Sees("\"販売終了\"");
		Sees("\"タカラットの販売は終了しました。\"");
		Assert.DoesNotContain(calls, c => c.StartsWith("shop/getStoreId") || c.StartsWith("shop/buy"));
		Assert.Null(UnityPurchaseLib.UnityPurchase.main._unityPlatformPurchase);
	}

	[Theory]
	[InlineData("SCP", "特定商取引法", "page/tokushoho.html")]
	[InlineData("Settlement", "資金決済法", "page/shikin.html")]
	public void LegalPagesOpenFromTheMenuAndCloseBackToTheList(string button, string title, string page)
	{
		var console = Console.Out;
		var opened = new StringWriter();
		// Console output is captured to catch the game's "OpenURL: …" line; finally restores it
		// even when an assertion fails.
		Console.SetOut(opened);
		try {
			StartAs("mu-standin-user-1");
			Click("_menuButton");
			Click("VariousList");
			Click(button);
			Sees("\"" + title + "\"");
			string url = "OpenURL: http://127.0.0.1:" + Server.Port + "/files/" + page;
			Assert.True(StepUntil(() => opened.ToString().Contains(url), 50), opened.ToString());
			Click("閉じる");
			Sees("\"各種表記\"");
			Assert.NotNull(Engine.Find(button));
		}
		finally {
			Console.SetOut(console);
		}
	}

	[Fact]
	public void SongShopPreviewsAndBuysOnlyOnScreen()
	{
		ToShop("mu-standin-user-1");
		Click("MusicButton");
		Assert.True(StepUntil(() => Engine.Find("AuditionButton#2") != null), "the song list");
		Click("AuditionButton#1");
		Assert.Equal("停止", Engine.Find("currentStateText#1").GetComponent<Text>().text);
		Frames(15);  // the placeholder clip (1 s) has ended
		Assert.Equal("試聴", Engine.Find("currentStateText#1").GetComponent<Text>().text);

		Click("_buyButton#2");
		// 6000 before and 4200 after: the second song costs 1800 Tacarat on this screen.
		Assert.Equal("6000", Engine.Find("_beforeTakaratto").GetComponent<Text>().text);
		Assert.Equal("4200", Engine.Find("_afterTakaratto").GetComponent<Text>().text);
		Click("購入する");
		Frames(10);
		// After the purchase, row 2's buy button is gone and row 1's remains.
		Assert.NotNull(Engine.Find("_buyButton#1"));
		Assert.Null(Engine.Find("_buyButton#2"));
	}

	[Fact]
	public void TacaratHoldingsShowTotalFreeAndPaid()
	{
		StartAs("mu-standin-user-2");
		Click("_menuButton");
		Click("TakarattoInfo");
		// The expected strings come from the same GetDisplayString, so this checks which holding
		// goes to which field, not the format.
		Assert.Equal(MUTacarat.GetDisplayString(Own.tacarat), Engine.Find("_tacaratText").GetComponent<Text>().text);
		Assert.Equal(MUTacarat.GetDisplayString(Own.freeTacarat), Engine.Find("_freeTacaratText").GetComponent<Text>().text);
		Assert.Equal("0", Engine.Find("_paidTacaratText").GetComponent<Text>().text);
	}

	[Theory]
	[InlineData(0, "0")]
	[InlineData(1234, "1,234")]
	[InlineData(999999, "999,999")]
	[InlineData(1500000, "999,999")]
	[InlineData(-3, "0")]
	public void HoldingsAreGroupedByThousandsAndClamped(int value, string shown)
	{
		// Values are clamped to 0 through 999,999 and grouped with commas: 1500000 shows "999,999"
		// and -3 shows "0".
		Assert.Equal(shown, MUTacarat.GetDisplayString(value));
	}

	[Fact]
	public void BannersGroupTheLineupByKindAndRowsFollowDisplayOrder()
	{
		ToShop("mu-standin-user-1");
		// The first banner is the event goods; KindsWithoutOpenGoodsHaveNoBanner expects it gone
		// after the sale ends.
		Assert.Equal(new[] { "top_event", "top_takaratto", "top_ticket", "top_ennu", "top_limit" }, Pictures(Banners));
		OpenBanner(4);
		Assert.Equal(new[] { "shop_money_1000", "shop_money_10000", "shop_money_50000" }, Pictures(Rows));
	}

	[Fact]
	public void KindsWithoutOpenGoodsHaveNoBanner()
	{
		Now = new DateTime(2027, 4, 1, 10, 0, 0);  // the event goods' sale has ended
		ToShop("mu-standin-user-1");
		Assert.Equal(new[] { "top_takaratto", "top_ticket", "top_ennu", "top_limit" }, Pictures(Banners));
	}

	[Fact]
	public void SoldOutGoodsLeaveTheList()
	{
		WithTicketsToRecover();
		ToShop("mu-standin-user-2");
		OpenBanner(3);
		// With 10 of 38 tickets both recovery goods are listed, the once-only one first with one
		// use left.
		Assert.Equal(new[] { "shop_ticket_once", "shop_ticket" }, Pictures(Rows));
		Sees("\"残り1回\"");
		Click(Rows + "/_button#1");
		Click("回復する");
		Sees("\"購入完了\"");
		Assert.Equal(10 + 38, Own.ticket);  // the server's tickets after a recovery of a full set
		Click("OK");

		OpenBanner(3);
		// Reopened after the purchase, the once-only row is no longer listed.
		Assert.Equal(new[] { "shop_ticket" }, Pictures(Rows));
	}

	[Fact]
	public void GoodsWhoseBannerDoesNotLoadAreNotOffered()
	{
		// Without its banner image the 10000-enne row is left out, so three rows become two.
		RestartServer(data => File.Delete(Path.Combine(data, "files", "shop", "shop_money_10000.png")));
		ToShop("mu-standin-user-1");
		OpenBanner(4);
		Assert.Equal(new[] { "shop_money_1000", "shop_money_50000" }, Pictures(Rows));
	}

	/// <summary>
	/// The three refusals: user 3 has no Tacarat, user 1's tickets are already full, and user 2 is
	/// already at the ticket cap of 38.
	/// </summary>
	[Theory]
	[InlineData("mu-standin-user-3", 4, 1, "購入する", "タカラット不足", "タカラットが不足しています")]
	[InlineData("mu-standin-user-1", 3, 2, "回復する", "購入失敗", "これ以上は回復できません\\n<color=red>※タカラットは消費されていません</color>")]
	[InlineData("mu-standin-user-2", 5, 1, "拡張する", "購入失敗", "これ以上チケットの上限を増やすことはできません")]
	public void RefusedPurchasesSayWhyAndChangeNothing(string deviceId, int banner, int row, string confirm, string title, string message)
	{
		ToShop(deviceId);
		int tacarat = Own.tacarat, tickets = Own.ticket, ticketMax = Own.ticketMax;
		OpenBanner(banner);
		Click(Rows + "/_button#" + row);
		Click(confirm);
		Sees("\"" + title + "\"");
		Sees("\"" + message + "\"");
		// Each refusal must leave Tacarat, tickets and the ticket cap exactly as they were read
		// before.
		Assert.Equal(tacarat, Own.tacarat);
		Assert.Equal(tickets, Own.ticket);
		Assert.Equal(ticketMax, Own.ticketMax);
	}

	[Fact]
	public void GoodsSoldOutOrClosedSinceTheListWasShownCannotBeBought()
	{
		ToShop("mu-standin-user-1");
		OpenBanner(3);
		// the once-only recovery is bought on another device while this list is open: the server says sold out (2003)
		ChangeUser(user => user["shopBuys"]["302"] = 1, "mu-standin-user-1");
		Click(Rows + "/_button#1");
		Click("回復する");
		Sees("\"購入失敗\"");
		Sees("\"商品を購入できませんでした\"");
		Click("閉じる");

		// Banner 1 is the event goods, whose sale the clock change below ends.
		OpenBanner(1);
		Now = new DateTime(2027, 4, 1, 10, 0, 0);  // the event sale ends while its list is open (2001)
		Click(Rows + "/_button#1");
		Click("購入する");
		Sees("\"購入失敗\"");
		Sees("\"商品を購入できませんでした\"");
	}
}
