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

	/// The server's lines (each call and its code, errors), shown when a step fails.
	protected readonly System.Collections.Concurrent.ConcurrentQueue<string> ServerLog = new System.Collections.Concurrent.ConcurrentQueue<string>();

	protected LivesTest() : base(Device) { Server.Log = ServerLog.Enqueue; }

	protected string Explain() { return Engine.Dump() + "\n" + string.Join("\n", ServerLog); }

	/// Title → Home (the shared start path) → footer Story → the story top.
	protected void ReachStoryTop()
	{
		ReachHome();
		Frames(5);
		CloseSlides();
		Click("_storyButton");
		Assert.True(StepUntil(() => Engine.Find("Story") != null && !MUGameManager.instance.isTransitioningScene, 2000));
		CloseSlides();
	}

	/// The story top → the event banner → the event top's standby button: the event lives; or Home → the event lives, as a
	/// mission's jump (jumpFor "StoryEvent") changes the scene (the event top hides its standby once the lives are over).
	protected void ReachStoryEvent(bool byMissionJump = false)
	{
		if (byMissionJump) {
			ReachHome();
			Frames(5);
			CloseSlides();
			MUGameManager.instance.ChangeScene("StoryEvent", null, MUSceneTransitionType.QuickStar, true);
		} else {
			ReachStoryTop();
			Click("_event");
			Assert.True(StepUntil(() => Engine.Find("StoryEventTop") != null && !MUGameManager.instance.isTransitioningScene, 2000), Explain());
			Click("_standbyButton");
		}
		Assert.True(StepUntil(() => Engine.Find("StoryEvent") != null && !MUGameManager.instance.isTransitioningScene && (Engine.Find("MusicCell2") != null || Shows("イベント開催期間外")), 2000), Engine.Dump());
		Frames(5);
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


	protected new string TextOf(string nameOrPath)
	{
		var go = WaitFor(nameOrPath);
		Assert.True(go != null, nameOrPath + "\n" + Explain());
		return go.GetComponent<UnityEngine.UI.Text>().text;
	}

	protected new void WaitShows(string text)
	{
		Assert.True(StepUntil(() => Shows(text), 1500), text + "\n" + Explain());
	}

	/// The scene the game is changing to and the data it hands that scene (while the transition runs).
	protected static MUGameManager.ChangeSceneInfo Transition()
	{
		var transition = typeof(MUGameManager).GetField("_sceneTransition", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MUGameManager.instance);
		if (transition == null) return null;
		return (MUGameManager.ChangeSceneInfo)transition.GetType().GetField("_info", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transition);
	}

	/// The cast canvas's performance button → 公演確認 → 公演スタート.
	protected void ConfirmTheLive()
	{
		Click("_performanceButton");
		WaitShows("公演確認");
		Click("公演スタート");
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
		var state = File.Exists(StateFile) ? JsonNode.Parse(File.ReadAllText(StateFile)).AsObject() : new JsonObject();
		// a section not saved yet starts from its seed (a saved section overrides the seed on the next start)
		foreach (var section in new[] { "users", "lives" }) {
			if (state[section] == null) state[section] = JsonNode.Parse(File.ReadAllText(Path.Combine(SeedFolder(), section + ".json")));
		}
		change(state);
		File.WriteAllText(StateFile, state.ToJsonString());
		RestartServer();
	}

	protected static string SeedFolder()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "server", "data"))) dir = dir.Parent;
		return Path.Combine(dir.FullName, "stubs", "server", "data");
	}

}
