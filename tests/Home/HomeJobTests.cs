using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Home's own jobs and the menu's pages, through MUHomeScene as the start path reaches it: the news,
/// the how-to list, an idol's selection and voice, the view mode, help and the legal pages.</summary>
public class HomeJobTests : HomeTest
{
	/// <summary>
	/// Console.Out is captured because Application.OpenURL prints the URLs it opens.
	/// </summary>
	readonly StringWriter _output = new StringWriter();
	readonly TextWriter _console = Console.Out;

	public HomeJobTests() { Console.SetOut(_output); }

	public override void Dispose()
	{
		// Restored before the base's dispose, so later tests write to the real console.
		Console.SetOut(_console);
		base.Dispose();
	}

	/// The URLs the device opened (Application.OpenURL prints them).
	string[] Opened()
	{
		// 9 is the length of "OpenURL: ". TrimEnd drops a '\r' left by CRLF line ends.
		return _output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9).TrimEnd('\r')).ToArray();
	}

	// The first Home of the device shows the tutorial slide, then the news (page/info's page in a web view, with the
	// once-a-day box), then the friend bonus of the login bonus; the news button shows the news again, without the box.
	[Fact]
	public void NewsShowsOnTheFirstHomeAndFromItsButton()
	{
		EnterHome(closeDialogs: false);
		var titles = CloseDialogs();
		// Dialogs without a title (the tutorial slide) give "" and are left out.
		Assert.Equal(new[] { "お知らせ", "仲良しボーナス" }, titles.Where(t => t != "").ToArray());
		// The news page is a static file outside the API path, so "api/" is cut from the API URL.
		Assert.Equal(new[] { Server.ApiUrl.Replace("api/", "") + "files/page/info.html" }, Opened());

		Click("Info");
		WaitShows("お知らせ");
		// The once-a-day box shows only with the news that comes by itself.
		Assert.Null(Engine.Find("MUDCInfo(Clone)/_onceADay"));
		// The button opens the page a second time.
		Assert.Equal(2, Opened().Length);
		Assert.Contains("page/info -> 0", Calls);
		// Fetches the opened URL to show the server really serves the page.
		Assert.Contains("<h1>お知らせ</h1>", new System.Net.Http.HttpClient().GetStringAsync(Opened()[1]).Result);
	}

	// An idol of the footer is selected: the layout's animator reaches its Select state, the camera moves to her, the
	// balloons come up, she wears her costume and says one of her home voices (voice/situationList "home"); go-back returns to the room.
	[Fact]
	public void SelectingAnIdolShowsHerBalloonsAndPlaysHerVoice()
	{
		EnterHome();
		Assert.Contains("voice/situationList -> 0", Calls);
		Click("ayari");
		// Waits until the costume button shows and the UI lock cover is gone, up to 100 frames.
		Assert.True(StepUntil(() => Engine.Find("ChangeCostume/_button") != null && Engine.Find("_lockUICover") == null, 100), Engine.Dump());
		Assert.True(UnityEngine.Object.FindObjectOfType<MUAudioVoice>().isPlaying);
		// The actor with charaId 2 is the one whose costume is checked.
		Assert.Equal("chm000012101", CostumeOf(UnityEngine.Object.FindObjectsOfType<MUHomeActor>().Single(a => a.charaId == 2).gameObject));
		// Home's side UI and home button hide while an idol is selected.
		Assert.Null(Engine.Find("_uiRight"));
		Assert.Null(Engine.Find("_homeButton"));

		Click("_goBackButton");
		Assert.True(StepUntil(() => Engine.Find("_homeButton") != null && Engine.Find("ayari") != null, 100));
		Assert.NotNull(Engine.Find("_uiRight/Present"));
		Assert.Null(Engine.Find("ChangeCostume"));
	}

	// The view mode hides Home's UI and the footer, the hide button hides its own menu (a tap on the room brings it
	// back), and its end brings everything back.
	[Fact]
	public void ViewModeHidesTheUiUntilItEnds()
	{
		EnterHome();
		Click("ViewMode");
		Assert.True(StepUntil(() => Engine.Find("_uiRight") == null && Engine.Find("EndViewMode") != null, 50));
		Assert.Null(Engine.Find("_homeButton"));
		Click("HideViewMenu");
		Assert.True(StepUntil(() => Engine.Find("EndViewMode") == null, 50));
		// A tap on the room brings the hidden view menu back.
		Click("_3DController");
		Assert.True(StepUntil(() => Engine.Find("EndViewMode") != null, 50));
		Click("EndViewMode");
		Assert.True(StepUntil(() => Engine.Find("_uiRight/Present") != null && Engine.Find("_homeButton") != null, 50));
		Assert.Null(Engine.Find("ViewMenu"));
	}

	// The how-to (tips/list): a row naming a slide type shows that slide; a movie row opens its URL; a row whose tips name no
	// slide type does nothing.
	[Fact]
	public void HowtoRowsShowTheirSlideOrMovie()
	{
		EnterHome();
		Click("Howto");
		WaitShows("遊び方");
		var rows = "MUDCHowto(Clone)/_listViewController/_listView/m_Content";
		Assert.Equal(new[] { "ホーム画面の見かた", "プレゼントの受け取りかた", "ミッションについて", "衣装を作る", "ライブの遊びかた", "よくある質問" },
			Enumerable.Range(0, 6).Select(i => Engine.Find(rows).transform.GetChild(i).Find("_label").GetComponent<UnityEngine.UI.Text>().text));

		// Row 5 names no slide type, so nothing shows even after 30 frames.
		Assert.True(Engine.Click(Engine.Find(rows).transform.GetChild(5).Find("_button").gameObject));
		Frames(30);
		Assert.Null(Engine.Find("MUTutorialSlideDialog(Clone)"));

		// A movie row opens its URL and has no slide button.
		Assert.True(Engine.Click(Engine.Find(rows).transform.GetChild(4).Find("_movieButton").gameObject));
		Assert.Equal("https://movie.example/howto/live", Opened().Last());
		Assert.False(Engine.Find(rows).transform.GetChild(4).Find("_button").gameObject.activeSelf);

		// Row 2 names a slide type and opens that slide.
		Assert.True(Engine.Click(Engine.Find(rows).transform.GetChild(2).Find("_button").gameObject));
		Assert.NotNull(WaitFor("MUTutorialSlideDialog(Clone)"));
	}

	// The menu's help opens the server's help page in a web view; the legal list opens each page (the two laws'
	// pages through page/fixed/*); contact opens a mail to support with the player's id and name.
	[Fact]
	public void MenuOpensHelpLegalPagesAndContact()
	{
		EnterHome();
		var api = Server.ApiUrl;
		Click("_menuButton");
		Click("Help");
		WaitShows("ヘルプ");
		Assert.Equal(api + "page/help", Opened().Last());
		var page = new System.Net.Http.HttpClient().GetStringAsync(Opened().Last()).Result;
		Assert.Contains("<h1>ヘルプ</h1>", page);
		Click("閉じる");

		Click("_menuButton");
		Click("ContactUs");
		// The player ID line must match exactly, spacing included, once escaped.
		Assert.StartsWith("mailto:support@contact.example?subject=", Opened().Last());
		Assert.Contains(Uri.EscapeDataString("プレイヤーID       : 1"), Opened().Last());

		Click("VariousList");
		// Each entry is opened and closed in turn, so the six URLs come in this order.
		foreach (var entry in new[] { "Policy", "Credit", "License", "Privacy", "SCP", "Settlement" }) {
			Click(entry);
			Frames(10);
			Click("閉じる");
		}
		// The first four go through the API's page routes. The last two are static files outside
		// the API path.
		Assert.Equal(new[] { api + "page/policy", api + "page/fixed/credit", api + "page/fixed/license", api + "page/fixed/privacy",
			api.Replace("api/", "") + "files/page/tokushoho.html", api.Replace("api/", "") + "files/page/shikin.html" }, Opened().Skip(Opened().Length - 6));
	}
}
