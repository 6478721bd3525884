using System;
using System.IO;
using UnityEngine;
using Xunit;

/// The title's support menu (its download and cache-clear buttons).
public class DownloadJobTests : AccountTest
{
	const string PackSize = "196B";	// the two packs of stubs/server/data/assetbundles.json

	public DownloadJobTests() : base("mu-standin-user-1") { }

	static string AssetBundleFolder
	{
		get { return UU.FileUtility.GetPersistentFilePath(UU.DeviceInfo.assetBundleDirectory, UU.AssetBundle.Config.EncryptStorage); }
	}

	void OpenSupport()
	{
		Click("MenuButton");
		WaitShows("サポート");
	}

	void Download()
	{
		OpenSupport();
		Click("_downloadButton");
		Click("する");
		Assert.True(StepUntil(() => Engine.Find("BatchDownload/_finishButton") != null, 1000));
	}

	// The packs not stored yet (both), their size against the free storage → the download scene with the
	// "fulldownload" slides, 100 % and the size, "finish" → the title; again: nothing left to download.
	[Fact]
	public void BatchDownloadEveryPack()
	{
		Boot();
		OpenSupport();
		Click("_downloadButton");
		WaitFor("する");
		Assert.Contains("ファイルサイズ：" + PackSize + "\n", Engine.Find("MUDCLabel(Clone)/_label").GetComponent<UnityEngine.UI.Text>().text);
		Click("する");
		Assert.True(StepUntil(() => Engine.Find("BatchDownload/_finishButton") != null, 1000));
		Assert.True(Shows("100.0<size=36>%</size>"));
		Assert.True(Shows(PackSize + " / " + PackSize));
		Assert.Contains("[image loading_fulldownload_01]", Engine.Dump());
		Assert.Contains("[image loading_fulldownload_02]", Engine.Dump());
		// Once the download has finished, its cancel button is gone.
		Assert.Null(Engine.Find("BatchDownload/_cancelButton"));

		Click("_finishButton");
		// Finishing returns to Title; the support menu is opened again only after that transition
		// has ended.
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Title && !MUGameManager.instance.isTransitioningScene, 1000));
		WaitFor("_tapToStartButton");
		OpenSupport();
		Click("_downloadButton");
		WaitShows("全てダウンロード済みです");
	}

	// The download needs the packs' size and 100 MB more free: one byte less, and the game asks for room instead.
	[Theory]
	[InlineData(0, true)]
	[InlineData(-1, false)]
	public void DownloadNeedsItsSizeAndAMarginFree(long spare, bool offered)
	{
		var query = UU.DeviceInfo.queryAvailableStorage;
		// 196 + (100 << 20) = 196 + 104857600 = 104857796 bytes with spare 0. With spare -1 it is
		// one byte short, and the storage dialog shows instead.
		UU.DeviceInfo.queryAvailableStorage = () => (ulong)(196 + (100L << 20) + spare);
		try {
			Boot();
			OpenSupport();
			Click("_downloadButton");
			// Either outcome ends the wait; the asserts below tell which one came.
			Assert.True(StepUntil(() => Engine.Find("する") != null || Engine.Find("MUDCDetailedConfirmation(Clone)") != null, 1000));
			Assert.Equal(offered, Engine.Find("する") != null);
			Assert.Equal(!offered, Shows("ゲームプレイに必要な端末空容量が\n不足しています。"));
		}
		finally {
			// The hook is put back even on failure, so later tests see the real free storage.
			UU.DeviceInfo.queryAvailableStorage = query;
		}
	}

	// Cancelling the download: "キャンセルされました", then the title.
	[Fact]
	public void CancelTheDownload()
	{
		Boot();
		OpenSupport();
		Click("_downloadButton");
		Click("する");
		// Cancel is clicked only once the download screen shows its progress.
		Assert.True(StepUntil(() => Shows("0B / " + PackSize), 1000));
		Assert.True(Engine.Click(Engine.Find("BatchDownload/_cancelButton")));
		WaitShows("キャンセルされました");
		Click("OK");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.Title && !MUGameManager.instance.isTransitioningScene, 1000));
	}

	// The download button of the support menu is off for a device without a user.
	[Fact]
	public void NoDownloadWithoutAUser()
	{
		// A fresh device id, written before the boot, makes the title start as a device that has
		// no user.
		File.WriteAllText(Path.Combine(DataFolder, "device-id"), "new-device-" + Guid.NewGuid().ToString("N"));
		Boot();
		OpenSupport();
		Assert.False(IsOn("_downloadButton"));
		Assert.True(IsOn("_clearCacheButton"));
	}

	// No stored data → "キャッシュはありません"; after a download the cache is deleted ("キャッシュが削除されました").
	[Fact]
	public void ClearTheCache()
	{
		Boot();
		OpenSupport();
		Click("_clearCacheButton");
		WaitShows("キャッシュはありません");
		Click("OK");

		Download();
		Click("_finishButton");
		WaitFor("_tapToStartButton");
		// The download has created the bundle folder, so the clear below has something to delete.
		Assert.True(Directory.Exists(AssetBundleFolder));
		OpenSupport();
		Click("_clearCacheButton");
		WaitShows("キャッシュ削除しますか？");
		Click("はい");
		WaitShows("キャッシュが削除されました");
		Assert.False(Directory.Exists(AssetBundleFolder));
		// The clear leaves its flag at 0.
		Assert.Equal(0, MUStorageParam<MUGameParam>.ReadInt("CacheClear", 0));
	}

	// An interrupted cache clear (its flag left set) is resumed by the title before anything else.
	[Fact]
	public void TitleResumesAnInterruptedCacheClear()
	{
		Boot();
		Download();
		Click("_finishButton");
		WaitFor("_tapToStartButton");
		// The flag is set by hand over a stored cache, as if a clear had stopped midway.
		MUStorageParam<MUGameParam>.Write("CacheClear", 1);

		Click("_tapToStartButton");
		WaitShows("前回キャッシュ削除が中断されました。\nキャッシュ削除を続行します。");
		Click("OK");
		WaitShows("キャッシュが削除されました");
		Assert.False(Directory.Exists(AssetBundleFolder));
		Assert.Equal(0, MUStorageParam<MUGameParam>.ReadInt("CacheClear", 0));
		// The resumed clear keeps the game on the title.
		Assert.Equal(MUSceneID.Title, MUGameManager.instance.currentScene);
	}
}
