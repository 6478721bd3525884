using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MUServerStandIn;
using UnityEngine;
using Xunit;

/// Asset bundles and persistent files through the game's own classes: MUGameManager asks the server stand-in for
/// assetbundle/list, MUAssetBundleInfos reads and saves it, UUResources loads with mode Both and falls back from
/// Resources to the pack downloaded over HTTP; errors reach UUResources.onError with their code.
public class StorageTests : EngineTest
{
	readonly string _serverData;
	readonly Server _server;
	/// <summary>
	/// Written by the server's Log callback and read by Downloads, both under a lock on the list
	/// itself.
	/// </summary>
	readonly List<string> _serverLog = new List<string>();
	readonly List<UUResources.ResultCode> _errors = new List<UUResources.ResultCode>();

	public StorageTests()
	{
		// the seed copied, so that a test can damage a served file
		string seed = Path.Combine(Server.RepositoryRoot(), "stubs", "server", "data");
		_serverData = Path.Combine(DataFolder, "server-data");
		foreach (var file in Directory.GetFiles(seed, "*", SearchOption.AllDirectories)) {
			string copy = Path.Combine(_serverData, Path.GetRelativePath(seed, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		_server = Server.Start(Server.FreePort(), Path.Combine(DataFolder, "server-state.json"), _serverData);
		_server.Log = line => { lock (_serverLog) _serverLog.Add(line); };
		var api = MUGameSetting.instance.serverApiInfo;
		api.apiDirections[api.selectedApiDirection].path = _server.ApiUrl;
		// UUResources keeps the storage root of the first run of the process
		typeof(UUResources).GetField("s_assetBundleRootDirectory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		UUResources.CleanupAssetBundleCaches();
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Core/mu_gameManager"));
		UUResources.onError += OnError;
	}

	void OnError(UUResources.ResultCode code, string message, Action finish, Action retry)
	{
		_errors.Add(code);
		finish();
	}

	public override void Dispose()
	{
		UUResources.onError -= OnError;
		_server.Stop();
		base.Dispose();
	}

	static void Until(Func<bool> done)
	{
		// Steps at most 100000 frames of 1/30 s each; if done is still false after that, the
		// assert below fails the test instead of letting it hang.
		for (int i = 0; i < 100000 && !done(); i++) Engine.Step(1 / 30f);
		Assert.True(done());
	}

	void UpdateAssetBundles()
	{
		bool? success = null;
		MUGameManager.instance.UpdateAssetBundleInfo(ok => success = ok, pv => { });
		Until(() => success != null);
		Assert.True(success.Value);
	}

	UUResources.Result<UnityEngine.Object> Load(string path)
	{
		UUResources.Result<UnityEngine.Object> result = null;
		UUResources.LoadAsync<UnityEngine.Object>(path, UUResources.LoadMode.Both, r => result = r, pv => { });
		Until(() => result != null);
		return result;
	}

	/// <summary>
	/// Counts log lines ending in "/&lt;pack&gt; -&gt; 200", for example "/icon_0001.uupk -&gt;
	/// 200", so only successful fetches of that exact pack file are counted.
	/// </summary>
	int Downloads(string pack) { lock (_serverLog) return _serverLog.Count(l => l.EndsWith("/" + pack + " -> 200")); }

	[Fact]
	public void ListIsSavedAndLoadsFallBackToTheDownloadedPackOnce()
	{
		UpdateAssetBundles();
		Assert.Equal(1, MUAssetBundleInfos.latestIncludeNumber);

		Assert.Equal(UUResources.ResultCode.Success, Load("icon/item_101").code);
		Assert.Equal(UUResources.ResultCode.Success, Load("icon/item_102").code);
		// Two icons load but there is a single download, so the second load reuses the pack
		// fetched for the first.
		Assert.Equal(1, Downloads("icon_0001.uupk"));
		Assert.Empty(_errors);
	}

	[Theory]
	[InlineData("ui/ui_label_profile_window_base_3", "ui/ui_label_profile_window_base_2", UUResources.ResultCode.CRCMismatch)]
	[InlineData("ui/ui_not_in_any_pack", null, UUResources.ResultCode.Error)]
	public void LoadErrorReachesOnErrorWithItsCode(string path, string damaged, UUResources.ResultCode expected)
	{
		UpdateAssetBundles();
		// The file in the per-test server copy is overwritten only after the list has been saved,
		// so just the later bundle download sees the changed bytes.
		if (damaged != null) File.WriteAllText(Path.Combine(_serverData, "assetbundles", damaged), "damaged in transfer");

		Assert.Equal(expected, Load(path).code);
		// Exactly one error reaches onError, and it carries the same code that the load returned.
		Assert.Equal(new[] { expected }, _errors);
	}

	[Fact]
	public void PreviousUserIdWrittenAtLoginIsReadBack()
	{
		File.WriteAllText(Path.Combine(DataFolder, "device-id"), "mu-standin-user-1");
		bool done = false;
		MUGameManager.instance.Init((code, policyVersion) => done = true, false);
		Until(() => done);
		int userId = MUGameManager.instance.ownUserData.userId;
		Assert.NotEqual(0, userId);

		Assert.Equal(userId, MUGameManager.prevUserId);
	}
}
