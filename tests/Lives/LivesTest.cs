using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>The live preparations through the game's own code: the program starts at Title, logs in and reaches Home, the
/// footer's story button opens the story top, and the user clicks what the scenes show.</summary>
public abstract class LivesTest : GameTest
{
	protected const string Device = "mu-standin-user-1";

	protected LivesTest() : base(Device) { }

	/// Title → Home (the login bonus tapped away, the announcement stepped through) → footer Story → the story top.
	protected void ReachStoryTop()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		Assert.True(Engine.Click(WaitFor("_tapToStartButton")));
		Assert.True(StepUntil(() => {
			if (Engine.Find("Home") != null && !MUGameManager.instance.isTransitioningScene) return true;
			var next = Engine.Find("TapScreen") ?? Engine.Find("_nextButton");
			if (next != null) { Frames(10); Engine.Click(next); }
			return false;
		}, 3000), Engine.Dump());
		Frames(5);
		CloseSlides();
		Click("_storyButton");
		Assert.True(StepUntil(() => Engine.Find("Story") != null && !MUGameManager.instance.isTransitioningScene, 2000));
		CloseSlides();
	}

	/// Steps through a tutorial slide dialog (its next button) until it closes.
	protected static void CloseSlides()
	{
		for (int i = 0; i < 10 && Engine.Find("MUTutorialSlideDialog(Clone)") != null; i++) {
			var next = Engine.Find("MUTutorialSlideDialog(Clone)/_nextButton");
			if (next != null) Engine.Click(next);
			Frames(5);
		}
	}

	/// From the story top to a live preparation scene (its banner), once its songs show.
	protected void Open(string banner, string scene)
	{
		Click(banner);
		Assert.True(StepUntil(() => Engine.Find(scene) != null && !MUGameManager.instance.isTransitioningScene && Engine.Find("MusicCell2") != null, 2000), Engine.Dump());
		Frames(5);
	}

	protected static void Click(string nameOrPath)
	{
		Assert.True(Engine.Click(WaitFor(nameOrPath)), nameOrPath);
		Frames(5);
	}

	protected static string TextOf(string nameOrPath)
	{
		var go = WaitFor(nameOrPath);
		Assert.NotNull(go);
		return go.GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static bool Shows(string text)
	{
		return Engine.Dump().Contains("\"" + text + "\"");
	}

	protected static void WaitShows(string text)
	{
		Assert.True(StepUntil(() => Shows(text), 1500), text + "\n" + Engine.Dump());
	}

	/// The scene the game is changing to and the data it hands that scene (while the transition runs).
	protected static MUGameManager.ChangeSceneInfo Transition()
	{
		var transition = typeof(MUGameManager).GetField("_sceneTransition", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MUGameManager.instance);
		if (transition == null) return null;
		return (MUGameManager.ChangeSceneInfo)transition.GetType().GetField("_info", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transition);
	}

	/// Waits for the change to ActionPart and returns the data the preparation built for it.
	protected static MUACStartData WaitStartData()
	{
		MUGameManager.ChangeSceneInfo info = null;
		Assert.True(StepUntil(() => (info = Transition()) != null && info.scene == "ActionPart", 1000), Engine.Dump());
		return Assert.IsType<MUACStartData>(info.data);
	}

	/// Restarts the server on its state with this device's user (or the whole state) changed; the game keeps its session.
	protected void ChangeState(Action<JsonObject> change)
	{
		Server.Stop();
		var state = JsonNode.Parse(File.ReadAllText(StateFile)).AsObject();
		change(state);
		File.WriteAllText(StateFile, state.ToJsonString());
		Server = Server.Start(Server.FreePort(), StateFile);
		Server.Clock = () => Now;
		PointGameAt(Server.ApiUrl);
	}

	protected JsonObject User()
	{
		return JsonNode.Parse(File.ReadAllText(StateFile))["users"][Device].AsObject();
	}
}
