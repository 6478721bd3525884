using System;
using System.IO;
using UnityEngine;

/// Starts the engine stand-in with the game's assembly and a fresh data folder; resets it afterwards.
/// With testLists, the scene and prefab lists come from tests/Engine/lists instead of stubs/UnityEngine.
public abstract class EngineTest : IDisposable
{
	protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "mu-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest(bool testLists = false)
	{
		Engine.Log = TextWriter.Null;
		if (testLists) Engine.ListFolder = Path.Combine(AppContext.BaseDirectory, "EngineLists");
		Engine.Start(DataFolder, typeof(MUGesture).Assembly);
		NewProcess();
	}

	/// The game keeps some statics for the life of the process (UUResources' asset caches and storage folder); one
	/// test process runs many games, so each starts as a fresh process would.
	static void NewProcess()
	{
		UUResources.CleanupAssetBundleCaches();
		// The field is private and static, so it is reached by reflection; if it is renamed,
		// GetField returns null and every test fails here.
		typeof(UUResources).GetField("s_assetBundleRootDirectory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	protected static void Frames(int count, float dt = 0.1f)
	{
		// Each frame is 0.1 s of game time by default, so Frames(5) is half a second.
		for (int i = 0; i < count; i++) Engine.Step(dt);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Engine.ListFolder = AppContext.BaseDirectory;
		Engine.Log = Console.Error;
		// An IOException is ignored so that a temp folder still in use leaves a leftover folder
		// instead of failing the test.
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
