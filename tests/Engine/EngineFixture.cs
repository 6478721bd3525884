using System;
using System.IO;
using UnityEngine;

/// Starts the engine stand-in with the game's assembly and a fresh data folder; resets it afterwards.
public abstract class EngineTest : IDisposable
{
	protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "mu-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Engine.Log = TextWriter.Null;
		Engine.Start(DataFolder, typeof(MUGesture).Assembly);
	}

	protected static void Frames(int count, float dt = 0.1f)
	{
		for (int i = 0; i < count; i++) Engine.Step(dt);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
