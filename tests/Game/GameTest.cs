using System;
using System.IO;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// The engine stand-in with the game's assembly and the server stand-in started in-process on a free loopback port
/// (a fresh state file from the seed data), the game's GameSetting pointed at it. A device id can be chosen.
public abstract class GameTest : EngineTest
{
	protected readonly string StateFile = Path.Combine(Path.GetTempPath(), "mu-state-" + Guid.NewGuid().ToString("N") + ".json");
	protected Server Server;
	protected DateTime Now = new DateTime(2026, 4, 1, 10, 0, 0);

	protected GameTest(string deviceId = null) : base()
	{
		// assets loaded by an earlier test stay cached in UUResources beyond the engine's reset (destroyed by it)
		UUResources.CleanupAssetBundleCaches();
		Server = Server.Start(Server.FreePort(), StateFile);
		Server.Clock = () => Now;
		PointGameAt(Server.ApiUrl);
		if (deviceId != null) File.WriteAllText(Path.Combine(DataFolder, "device-id"), deviceId);
	}

	protected static void PointGameAt(string url)
	{
		MUGameSetting.instance.serverApiInfo.apiDirections[0].path = url;
	}

	/// Steps frames until the condition holds (at most the given count). The game hands some work to background
	/// threads (UUResources' CRC and index parsing), so a frame gives them a turn of the processor.
	protected static bool StepUntil(Func<bool> condition, int maxFrames = 5000, float dt = 0.1f)
	{
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return true;
			Engine.Step(dt);
			System.Threading.Thread.Yield();
		}
		return condition();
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
		if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Title").isLoaded == false)
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		var start = WaitFor("_tapToStartButton");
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
			if (manager.currentScene == MUSceneID.Home && !manager.isTransitioningScene) return true;
			if (manager.isTransitioningScene) return false;
			var scene = manager.currentScene.ToString();
			if (!passed.Contains(scene)) passed.Add(scene);
			var tap = Engine.Find("TapScreen");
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
			var button = DialogButton("_nextButton") ?? DialogButton("閉じる") ?? DialogButton("OK");
			if (button == null) continue;
			var title = System.Linq.Enumerable.FirstOrDefault(MUDialog.dialogRoot.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.name == "_titleLabel");
			if (title != null && !titles.Contains(title.text)) titles.Add(title.text);
			Frames(10);
			Engine.Click(button.gameObject);
			idle = 0;
		}
		return titles;
	}

	/// An active button of that name in the dialogs (MUGameManager's dialog root).
	protected static UnityEngine.UI.Button DialogButton(string name)
	{
		return System.Linq.Enumerable.LastOrDefault(MUDialog.dialogRoot.GetComponentsInChildren<UnityEngine.UI.Button>(), b => b.name == name && b.IsInteractable());
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Stop();
		try { File.Delete(StateFile); } catch (IOException) { }
	}
}
