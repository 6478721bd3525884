using System;
using System.IO;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// The engine stand-in with the game's assembly and the server stand-in started in-process on a free loopback port
/// (a fresh state file from the seed data), the game's GameSetting pointed at it. A device id can be chosen.
public abstract class GameTest : EngineTest
{
	/// <summary>
	/// A new file per test instance, so no test sees another's changes to the seed.
	/// </summary>
	protected readonly string StateFile = Path.Combine(Path.GetTempPath(), "mu-state-" + Guid.NewGuid().ToString("N") + ".json");
	protected Server Server;
	/// <summary>
	/// The server reads the clock through a lambda, so moving Now moves the server's day without a
	/// restart.
	/// </summary>
	protected DateTime Now = new DateTime(2026, 4, 1, 10, 0, 0);
	/// The device the test starts the game as (null: a new device).
	protected readonly string DeviceId;

	protected GameTest(string deviceId = null) : base()
	{
		// assets loaded by an earlier test stay cached in UUResources beyond the engine's reset (destroyed by it)
		UUResources.CleanupAssetBundleCaches();
		// Starts on a fresh port with a state file built from the seed data.
		Server = Server.Start(Server.FreePort(), StateFile);
		Server.Clock = () => Now;
		PointGameAt(Server.ApiUrl);
		// Written before the game starts so the game reads it as its device id. With null, no file
		// is written and the game starts as a new device.
		if (deviceId != null) File.WriteAllText(Path.Combine(DataFolder, "device-id"), deviceId);
		DeviceId = deviceId;
	}

	/// Starts the stopped server again on its state file (and on a seed data folder, if given), its clock and log kept,
	/// and points the game at it (the game keeps its session).
	protected void RestartServer(string dataDir = null)
	{
		// Kept so Calls keeps filling across the restart.
		var log = Server.Log;
		// The new server is on a new port, so the game has to be pointed at it again.
		Server = Server.Start(Server.FreePort(), StateFile, dataDir);
		Server.Clock = () => Now;
		Server.Log = log;
		PointGameAt(Server.ApiUrl);
	}

	/// Restarts the server on its state (the seed, then what changed) with a device's user (this test's, unless named)
	/// changed; the game, started or not, keeps its session.
	protected void ChangeUser(Action<JsonObject> change, string deviceId = null)
	{
		// Stopped so the state file is edited while no server holds it.
		Server.Stop();
		// Loads the saved state on top of the seed data folder.
		var state = State.Load(Path.Combine(Server.RepositoryRoot(), "stubs", "server", "data"), StateFile);
		change(state.Users[deviceId ?? DeviceId].AsObject());
		state.Save();
		RestartServer();
	}

	/// This test's user as the server holds it now.
	protected JsonObject User()
	{
		// Reads the state file rather than the server's memory, so it shows what the server has
		// saved.
		return JsonNode.Parse(File.ReadAllText(StateFile))["users"][DeviceId].AsObject();
	}

	/// Whether a Text shows that text (in quotes, as the player's show prints it).
	protected static bool Shows(string text)
	{
		// Matching with the quotes keeps "フォロー" from matching inside "フォローする".
		return Engine.Dump().Contains("\"" + text + "\"");
	}

	protected static void WaitShows(string text)
	{
		Assert.True(StepUntil(() => Shows(text), 1500), text + "\n" + Engine.Dump());
	}

	/// The text of an active object (a Text on it).
	protected static string TextOf(string nameOrPath)
	{
		var go = Engine.Find(nameOrPath);
		// Null when nothing active has that name. A found object without a Text throws here.
		return go == null ? null : go.GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static void PointGameAt(string url)
	{
		// Only the first API direction is changed.
		MUGameSetting.instance.serverApiInfo.apiDirections[0].path = url;
	}

	/// Steps frames until the condition holds (at most the given count). The game hands some work to background
	/// threads (UUResources' CRC and index parsing), so a frame gives them a turn of the processor.
	protected static bool StepUntil(Func<bool> condition, int maxFrames = 5000, float dt = 0.1f)
	{
		// 5000 frames at 0.1 s each is 500 seconds of game time.
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return true;
			Engine.Step(dt);
			// Gives the game's background threads a turn between frames.
			System.Threading.Thread.Yield();
		}
		// Checked once more after the last step. A timeout gives false rather than throwing, so
		// callers assert on it.
		return condition();
	}

	/// Clicks an object (waiting until it shows), then lets frames pass.
	protected static void Click(string nameOrPath, int frames = 5)
	{
		Assert.True(Engine.Click(WaitFor(nameOrPath)), nameOrPath + "\n" + Engine.Dump());
		Frames(frames);
	}

	/// A row's child of a list (its content's i-th item).
	protected static GameObject Row(string content, int i, string child)
	{
		// The wait's result is ignored; if child i never comes, GetChild throws.
		StepUntil(() => Engine.Find(content) != null && Engine.Find(content).transform.childCount > i);
		return Engine.Find(content).transform.GetChild(i).Find(child).gameObject;
	}

	/// The costume an idol figure under that object wears once loaded: its model's body texture, named after the costume's
	/// model and colour (null while it wears none).
	protected static string CostumeOf(GameObject figure)
	{
		MUActorModel model = null;
		// Waits up to 100 frames for both the model and its body texture, since the texture loads
		// after the model.
		StepUntil(() => (model = figure.GetComponentInChildren<MUActorModel>()) != null && model.GetBodyTexture(0) != null, 100);
		return model == null || model.GetBodyTexture(0) == null ? null : model.GetBodyTexture(0).name;
	}

	/// Steps until an active object of that name or path shows, and returns it.
	protected static GameObject WaitFor(string nameOrPath)
	{
		GameObject found = null;
		StepUntil(() => (found = Engine.Find(nameOrPath)) != null);
		return found;
	}

	/// Boots the Title scene (as the player does) and presses its start button once the title is ready.
	protected void StartFromTitle()
	{
		// Loads Title only when it is not loaded already, so a test that has just returned to
		// Title does not load it twice.
		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Title").isLoaded == false)
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		var start = WaitFor("_tapToStartButton");
		// The start button is pressed only once the white cover is gone.
		StepUntil(() => Engine.Find("_white") == null);
		Engine.Click(start);
	}

	/// From the start button to Home as a user does: the login bonus is tapped away once its animation has run, the
	/// intensive-mission announcement is stepped through with its next button; then (unless asked not to) the dialogs Home
	/// shows by itself (tutorial slide, the day's news, the friend bonus) are closed as they come. Returns the scenes passed
	/// on the way.
	protected System.Collections.Generic.List<string> ReachHome(bool closeDialogs = true)
	{
		var passed = new System.Collections.Generic.List<string>();
		StartFromTitle();
		StepUntil(() => {
			var manager = MUGameManager.instance;
			// Nothing is clicked while a scene transition runs.
			if (manager.currentScene == MUSceneID.Home && !manager.isTransitioningScene) return true;
			if (manager.isTransitioningScene) return false;
			var scene = manager.currentScene.ToString();
			// Each scene is recorded once, in the order first seen.
			if (!passed.Contains(scene)) passed.Add(scene);
			var tap = Engine.Find("TapScreen");
			// The 20 frames let the bonus animation run before the tap.
			if (manager.currentScene == MUSceneID.LoginBonus && tap != null) { Frames(20); Engine.Click(tap); }
			var next = Engine.Find("_nextButton");
			if (manager.currentScene == MUSceneID.IntensiveMission && next != null) { Frames(20); Engine.Click(next); }
			return false;
		}, 20000);
		Assert.Equal(MUSceneID.Home, MUGameManager.instance.currentScene);
		if (closeDialogs) CloseDialogs();
		return passed;
	}

	/// Closes the dialogs of MUGameManager's dialog root as they come, each once it has shown for a second (a slide's next
	/// page first), until none has come for 30 frames; returns their titles.
	protected static System.Collections.Generic.List<string> CloseDialogs()
	{
		var titles = new System.Collections.Generic.List<string>();
		for (int idle = 0; idle < 30; idle++) {
			Engine.Step(0.1f);
			// The next button is tried first, so a slide is paged through before its close button
			// counts.
			var button = DialogButton("_nextButton") ?? DialogButton("閉じる") ?? DialogButton("OK");
			if (button == null) continue;
			// Dialogs without a title label add nothing; repeated titles are kept once.
			var title = System.Linq.Enumerable.FirstOrDefault(MUDialog.dialogRoot.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.name == "_titleLabel");
			if (title != null && !titles.Contains(title.text)) titles.Add(title.text);
			Frames(10);
			Engine.Click(button.gameObject);
			// The idle count resets after every click, so the loop ends only after 30 quiet
			// frames.
			idle = 0;
		}
		return titles;
	}

	/// An active button of that name in the dialogs (MUGameManager's dialog root).
	protected static UnityEngine.UI.Button DialogButton(string name)
	{
		// The last match is taken: the newest, topmost dialog's button. Buttons that are inactive
		// or not interactable are skipped.
		return System.Linq.Enumerable.LastOrDefault(MUDialog.dialogRoot.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name == name && b.IsInteractable());
	}

	public override void Dispose()
	{
		// The engine is reset before the server stops; a state file still held open is left behind
		// rather than failing the test.
		base.Dispose();
		Server.Stop();
		try { File.Delete(StateFile); } catch (IOException) { }
	}
}
