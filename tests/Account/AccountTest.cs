using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The account and system jobs through the game's own code: the program boots its title scene (Title or
/// TitleEnd) as the player does, or reaches Home through the start path; the user clicks and types what the game shows.</summary>
public abstract class AccountTest : GameTest
{
	protected string Device;

	protected AccountTest(string device) : base(device) { Device = device; }

	/// Boots a title scene and waits until its start button is ready (the white cover has faded).
	protected void Boot(string scene = "Title")
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		WaitFor("_tapToStartButton");
		// The start button appears before the white cover has gone, so a test goes on only once
		// both hold.
		Assert.True(StepUntil(() => Engine.Find("_white") == null, 200));
	}

	/// Home through the start path, its first-visit slides closed.
	protected void GoHome()
	{
		ReachHome();
		CloseSlides();
	}

	/// On to Home from a transition the game began (the day's login bonus tapped away, the announcement stepped through).
	protected void PassToHome()
	{
		// Done only when Home is current and its transition has ended; until then each step taps
		// away whatever the game shows on the way.
		Assert.True(StepUntil(() => {
			var manager = MUGameManager.instance;
			if (manager.currentScene == MUSceneID.Home && !manager.isTransitioningScene) return true;
			var tap = Engine.Find("TapScreen");
			// The login bonus waits for a tap on its screen; the short pause comes before the
			// click.
			if (manager.currentScene == MUSceneID.LoginBonus && tap != null) { Frames(20); Engine.Click(tap); }
			var next = Engine.Find("_nextButton");
			if (manager.currentScene == MUSceneID.IntensiveMission && next != null) { Frames(20); Engine.Click(next); }
			return false;
		}, 5000));
	}

	/// Steps through a tutorial slide dialog, if one shows, and closes it.
	protected void CloseSlides()
	{
		Frames(5);
		// Each slide is stepped with its next button; the last one has none and is closed instead,
		// which ends the loop.
		while (Engine.Find("MUTutorialSlideDialog(Clone)") != null) {
			var next = Engine.Find("MUTutorialSlideDialog(Clone)/_nextButton");
			Engine.Click(next != null ? next : Engine.Find("MUTutorialSlideDialog(Clone)/_buttonContainer/閉じる"));
			Frames(5);
		}
	}

	protected void Click(string nameOrPath)
	{
		Assert.True(Engine.Click(WaitFor(nameOrPath)), nameOrPath);
		Frames(3);
	}

	protected void Type(string nameOrPath, string text)
	{
		Assert.True(Engine.Type(WaitFor(nameOrPath), text), nameOrPath);
	}

	protected new static bool Shows(string text)
	{
		// A newline is searched in its escaped form, and the quotes make only a whole label match,
		// not a part of one.
		return Engine.Dump().Contains("\"" + text.Replace("\n", "\\n") + "\"");
	}

	protected new static void WaitShows(string text)
	{
		Assert.True(StepUntil(() => Shows(text), 1000), text + "\n" + Engine.Dump());
	}

	/// Whether the dialog button of that label (or the object of that name) can be pressed.
	protected static bool IsOn(string nameOrPath)
	{
		var found = WaitFor(nameOrPath);
		return found.GetComponent<UnityEngine.UI.Selectable>().IsInteractable();
	}

	/// The server's users (its state file; the seed until something changed).
	protected JsonObject Users()
	{
		// A state file without users falls back to the seed, just as ChangeState fills it.
		var state = File.Exists(StateFile) ? JsonNode.Parse(File.ReadAllText(StateFile)) : null;
		return (state != null && state["users"] != null ? state["users"] : SeedUsers()).AsObject();
	}

	static JsonNode SeedUsers()
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(MUServerStandIn.Server.RepositoryRoot(), "stubs", "server", "data", "users.json")));
	}

	/// Restarts the server on its state changed (before the game has talked to it, or between sessions).
	protected void ChangeState(Action<JsonObject> change)
	{
		// The server is stopped while its file is rewritten, then restarted so that it reads the
		// change.
		Server.Stop();
		var state = File.Exists(StateFile) ? JsonNode.Parse(File.ReadAllText(StateFile)).AsObject() : new JsonObject();
		// State without users gets the seed first, so change always receives a users object.
		if (state["users"] == null) {
			state["users"] = SeedUsers();
		}
		change(state["users"].AsObject());
		File.WriteAllText(StateFile, state.ToJsonString());
		RestartServer();
	}
}
