using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// The program's start: Title → login → login bonus → intensive mission → Home, through the game's own
/// MUTitleScene and MUGameManager against the server stand-in.
public class StartTests : GameTest
{
	readonly List<string> _calls = new List<string>();

	public StartTests() : base("mu-standin-user-1")
	{
		// xUnit makes a new instance for each test, so each test's log starts empty.
		Server.Log = line => { lock (_calls) _calls.Add(line); };
	}


	[Fact]
	public void FirstStartOfTheDayPassesTheBonusAndTheAnnouncementThenHomeShowsTheUser()
	{
		var passed = ReachHome();

		// Title is left out since the path may record it before the login.
		Assert.Equal(new[] { "LoginBonus", "IntensiveMission" }, passed.Where(s => s != "Title").ToArray());
		Assert.Contains("loginbonus/aggregateResult -> 0", _calls);
		// every scene on the way needs init; the asset bundles are brought up to date once, and history holds them
		Assert.Single(_calls, c => c.StartsWith("assetbundle/list"));
		// Three transitions: to LoginBonus, to IntensiveMission, to Home.
		Assert.Equal(3, MUGameManager.instance.sceneTransitionCount);
		Assert.Equal(MUSceneID.IntensiveMission, MUGameManager.instance.prevScene);
		// Home shows the user as the server holds it; the day's bonus waits in the present box (five presents before)
		Assert.Equal("ももファン", TextOf("_userStatus/_userNameText"));
		Assert.Equal("5", TextOf("_userStatus/_rankNumberText"));
		Assert.Equal("12,000", TextOf("_userStatus/_enneNumberText"));
		// 6 = the five presents already there + the day's bonus.
		Assert.Equal("6", TextOf("_presentNumberBadge/_text"));
	}

	[Fact]
	public void SecondStartTheSameDayGoesStraightHome()
	{
		ReachHome();
		// Same Now, so the second start falls on the same day.
		MUGame.ChangeScene(MUTitleID.value);
		StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Title && !MUGameManager.instance.isTransitioningScene);
		// Cleared so only the second start's calls are checked.
		_calls.Clear();

		var passed = ReachHome();

		Assert.DoesNotContain(passed, s => s != "Title");
		// Both calls answer 800 on the second start, and neither scene is shown.
		Assert.Contains("loginbonus/get -> 800", _calls);
		Assert.Contains("mission/intensive -> 800", _calls);
	}

	[Fact]
	public void StartWhileTheServerIsDownShowsTheNetworkErrorAndRetryGoesOn()
	{
		// Nothing listens on that port, so the start's first request fails.
		PointGameAt("http://127.0.0.1:" + Server.FreePort() + "/api/");
		StartFromTitle();
		var retry = WaitFor("リトライ");
		Assert.NotNull(retry);
		// The failed start stays on Title.
		Assert.Equal(MUSceneID.Title, MUGameManager.instance.currentScene);

		PointGameAt(Server.ApiUrl);
		Engine.Click(retry);
		Assert.NotNull(WaitFor("TapScreen"));
	}

	[Fact]
	public void DateChangeSeenOnTheWayToAnotherSceneLeadsBackToTitleThenToTheNewDaysAnnouncement()
	{
		ReachHome();
		// The day changes while the game is at Home; the next scene change runs conversion/check,
		// which answers 700.
		Now = Now.AddDays(1);
		MUGame.ChangeScene(MUSceneID.Home);

		var ok = WaitFor("OK");
		Assert.Contains("conversion/check -> 700", _calls);
		Assert.Equal("日付が変わりました", TextOf("MUDCLabel(Clone)/_label"));
		Engine.Click(ok);
		StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Title && !MUGameManager.instance.isTransitioningScene);
		Assert.NotNull(Engine.Find("_tapToStartButton"));

		// the new day's announcement stamps 強化レッスン, completed (5/5) since yesterday's, and goes on to Home
		ChangeUser(user => user["missions"]["12"] = new JsonObject { ["count"] = 5, ["received"] = false });
		Assert.Contains("IntensiveMission", ReachHome());
		// Read from the saved state after the announcement.
		Assert.True((bool)User()["missions"]["12"]["received"]);
	}
}
