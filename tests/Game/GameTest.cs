using System;
using System.IO;
using MUServerStandIn;
using UnityEngine;

/// The engine stand-in with the game's assembly and the server stand-in started in-process on a free loopback port
/// (a fresh state file from the seed data), the game's GameSetting pointed at it. A device id can be chosen.
public abstract class GameTest : EngineTest
{
	protected readonly string StateFile = Path.Combine(Path.GetTempPath(), "mu-state-" + Guid.NewGuid().ToString("N") + ".json");
	protected Server Server;
	protected DateTime Now = new DateTime(2026, 4, 1, 10, 0, 0);

	protected GameTest(string deviceId = null) : base()
	{
		Server = Server.Start(Server.FreePort(), StateFile);
		Server.Clock = () => Now;
		PointGameAt(Server.ApiUrl);
		if (deviceId != null) File.WriteAllText(Path.Combine(DataFolder, "device-id"), deviceId);
	}

	protected static void PointGameAt(string url)
	{
		MUGameSetting.instance.serverApiInfo.apiDirections[0].path = url;
	}

	/// Steps frames until the condition holds (at most the given count).
	protected static bool StepUntil(Func<bool> condition, int maxFrames = 600, float dt = 0.1f)
	{
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return true;
			Engine.Step(dt);
		}
		return condition();
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Stop();
		try { File.Delete(StateFile); } catch (IOException) { }
	}
}
