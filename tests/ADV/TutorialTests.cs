using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// A new player's tutorial from the title, as the server stand-in's steps give it: the batch download declined,
/// the opening movie tapped away, the first scenario in the AdventurePart scene, then the one over Home, whose skip
/// question ends the tutorial ("する") or goes on ("しない"); either way it is cleared and its reward shown.
public class TutorialTests : GameTest
{
	const string Device = "adv-tutorial-device";

	public TutorialTests() : base(Device) { }

	static void Click(string nameOrPath)
	{
		Assert.True(Engine.Click(WaitFor(nameOrPath)), "click " + nameOrPath);
	}

	static string Said()
	{
		var text = Engine.Find("TalkWindow/_text");
		return text == null ? null : text.GetComponent<Text>().text;
	}

	/// Taps the scenario's screen until the line shows.
	static void TapUntilSaid(string line)
	{
		// 3000 steps, because the scenario can need many taps and scene loads before the line
		// shows.
		Assert.True(StepUntil(() => {
			// The line is checked before tapping, so a tap never goes past the line the test
			// wants.
			if (Said() == line) return true;
			var tap = Engine.Find("_tapArea");
			if (tap != null) Engine.Click(tap);
			return false;
		}, 3000), "said " + line + "\n" + Engine.Dump());
	}


	[Theory]
	[InlineData("する", false)]
	[InlineData("しない", true)]
	public void TutorialPlaysItsScenariosAndItsSkipQuestionEndsOrGoesOn(string answer, bool goesOn)
	{
		SceneManager.LoadScene(Engine.FirstScene);
		Click("_tapToStartButton");
		Click("同意する");
		Engine.Type(WaitFor("_nameInput"), "はじめ");
		Click("決定");
		// the batch download is declined ("しない"), or told done ("OK") where an earlier test in this process downloaded
		// (the asset bundle list outlives the engine's reset)
		Assert.True(StepUntil(() => Engine.Find("しない") != null || Engine.Find("OK") != null), "the batch download");
		Click(Engine.Find("しない") != null ? "しない" : "OK");

		Assert.True(StepUntil(() => SceneManager.GetActiveScene().name == "SplashMovie"), "the opening movie");
		Click("SplashMovie/_tapArea");

		Assert.True(StepUntil(() => SceneManager.GetActiveScene().name == "AdventurePart"), "the first scenario");
		TapUntilSaid("はじめまして！　建神百です。\n今日からよろしくお願いします！");
		Assert.Equal("百", Engine.Find("NameLabel").GetComponent<Text>().text);
		TapUntilSaid("まずはホーム画面を案内しますね。");

		// the next step plays over Home
		TapUntilSaid("ここがホーム画面です！");
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
		Assert.NotNull(Engine.Find("_advRoot/mu_adManager(Clone)"));
		Engine.Click(Engine.Find("_tapArea"));
		WaitFor("する");
		Assert.Contains("\"チュートリアルをスキップする？\"", Engine.Dump());

		Click(answer);
		bool wentOn = false;
		Assert.True(StepUntil(() => {
			// |= records whether the going-on line showed at any point while the test tapped
			// through to the reward.
			wentOn |= Said() == "それじゃあ、さっそくレッスンを始めましょう！";
			var tap = Engine.Find("_tapArea");
			if (tap != null) Engine.Click(tap);
			// The loop ends when the clear reward's _condText shows.
			return Engine.Find("_condText") != null;
		}), "the clear reward");
		Assert.Equal(goesOn, wentOn);
		Assert.Equal("チュートリアルクリア報酬", Engine.Find("_condText").GetComponent<Text>().text);
		// Once the tutorial is cleared, the player over Home has been removed.
		Assert.Null(Engine.Find("_advRoot"));

		var user = User();
		Assert.True((bool)user["tutorial"]["cleared"]);
		Assert.Equal(150, (int)user["freeGem"]);
		Assert.Equal(3, (int)user["items"]["201"]);
	}
}
