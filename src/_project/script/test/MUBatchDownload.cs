/*
 * Checks which asset bundle packs are not yet downloaded, asks the user to confirm, then downloads
 * the confirmed packs. BatchDownload runs two stages under progress dialogs: it refreshes bundle
 * info, then collects the packs still missing. ShowBatchDownloadConfirm weighs their total size
 * against free storage and reports the choice through a (bool, list) callback. DoDownload then
 * loads the list either inside a progress dialog or by switching to the batch download scene.
 */
using UnityEngine;

using UU;
using System.Collections.Generic;

using static UUResources;

public class MUBatchDownload 
{
	/// <summary>
	/// Formats the progress line from the finished count and the total, so (3, 10) shows 3/10.
	/// </summary>
	private static System.Func<int, int, string> getProgressMessage = delegate(int i, int c) { return string.Format("ダウンロード中です... ({0}/{1})", i, c); };

	public static void StartFirstTime(System.Action completion, bool dialog = false)
	{
		// A null list, which means the user declined or nothing was missing, makes DoDownload
		// return false, so completion runs at once; a false flag (too little space) leaves
		// completion uncalled.
		BatchDownload("アプリ情報取得", delegate (bool success, List<MUAssetBundleInfos.PackInfo> packInfos) {
			if(success && !DoDownload("アプリ情報取得", packInfos, completion, dialog)) {
				completion();
			}
		});
	}

	public static void StartSupport(System.Action completion, bool dialog = false)
	{
		// Here completion is reached only through DoDownload, so a null list ends the flow without
		// calling it.
		BatchDownload("一括ダウンロード", delegate (bool success, List<MUAssetBundleInfos.PackInfo> packInfos) {
			if(success) {
				DoDownload("一括ダウンロード", packInfos, completion, dialog);
			}
		});
	}

	/// <summary>
	/// Returns false only for a null list; otherwise it starts the download and returns true.
	/// </summary>
	private static bool DoDownload(string title, List<MUAssetBundleInfos.PackInfo> packInfos, System.Action completion, bool dialog = false)
	{
		if(packInfos == null) return false;

		if(dialog) {
			var requests = new List<IRequest>();
			// Assigned later through ShowProgress's out parameter; the per-request delegates
			// capture the variable, so by the time they fire they call the dialog's setter.
			System.Action<string> setMessage = null;
			int count = 0;
			foreach(var packInfo in packInfos) {
				requests.Add(new Request<UnityEngine.Object>(System.IO.Path.Combine(packInfo.info.groupName, packInfo.info.name), delegate(Result<UnityEngine.Object> result) {
					++count;
					setMessage(getProgressMessage(count, packInfos.Count));
				}));
			}
			System.Action<float> setProgress = null;
			RequestGroup handle = null;
			var progressDialog = MUDialogs.ShowProgress(title, getProgressMessage(9999,9999), out setProgress, out setMessage, delegate () {
				handle.Cancel();
				setProgress = null;
			});
			setMessage(getProgressMessage(count, packInfos.Count));
			handle = RequestGroup.LoadGroup(requests.ToArray(), delegate (Result<UnityEngine.Object> result) {
				switch(result.code) {
				case ResultCode.Success:
					setProgress(1.0f);
					progressDialog.Hide();
					if(completion != null) completion();
					break;

				// Cancel shows a notice but neither hides the progress dialog nor calls
				// completion.
				case ResultCode.Cancel:
					MUDialogs.Show(title, "キャンセルされました", delegate() {});
					break;

				// Any other result hides the dialog and runs completion once the failure message
				// is closed.
				default:
					progressDialog.Hide();
					MUDialogs.Show(title, "ダウンロードに失敗しました", delegate() {
						if(completion != null) completion();
					});
					break;
				}
			}, delegate (float pv) {
				setProgress(pv);
			});
		} else {
			// Without a dialog, the batch download scene receives the list and the completion
			// callback.
			var setupData = new MUBatchDownloadScene.SetupData(packInfos, completion);
			MUGameManager.instance.ChangeScene(MUSceneID.BatchDownload, setupData);
		}

		return true;
	}

	/// <summary>
	/// setProgress and handle are shared by onCancel and both stages, so cancelling always targets
	/// whichever stage is current.
	/// </summary>
	private static void BatchDownload(string title, System.Action<bool, List<MUAssetBundleInfos.PackInfo>> completion)
	{
		System.Action<float> setProgress = null;
		UUAsyncHandle handle = null;

		System.Action onCancel = delegate 
		{
			handle.Cancel();
			setProgress = null;
		};

		var initializeProgressDialog = MUDialogs.ShowProgress(title, "更新情報取得中です...", out setProgress, onCancel);

		handle = MUGameManager.instance.UpdateAssetBundleInfo(delegate (bool success) 
		{
			if(success) {
				if(setProgress != null) setProgress(1);

				// Waits one second after the info update before the second stage starts.
				UUExtEventDelegator.DelayActionWithSeconds(MUGameManager.instance, delegate() { 
					var infos = new List<MUAssetBundleInfos.PackInfo>();

					// A fresh handle replaces the finished one, so onCancel now cancels the
					// storage check.
					handle = UUAsyncHandle.New();
					var checkProgressDialog = MUDialogs.ShowProgress(title, "更新情報照合中です...", out setProgress, onCancel);

					MUGameManager.instance.StartCoroutine
						(MUAssetBundleInfos.GetNotDownloadedStorageInfos
							( handle
							, infos
							, delegate (bool success2)
								{
									if(success2) {
										// Sums the pack sizes in ulong bytes for the confirmation
										// dialog.
										ulong totalSize = 0;
										foreach(var info in infos) {
											totalSize += (ulong)info.pack.size;
										}
										ShowBatchDownloadConfirm(infos, totalSize, completion);
									}
								}
							, delegate (float pv) 
								{
									if(setProgress != null) setProgress(pv);
								}
							)
						); 
				}, 1.0f);
			}
		}, delegate (float pv) {
			if(setProgress != null) setProgress(pv);
		});
	}

	private static void ShowBatchDownloadConfirm(List<MUAssetBundleInfos.PackInfo> packInfos, ulong totalSize, System.Action<bool, List<MUAssetBundleInfos.PackInfo>> completion)
	{
		if(packInfos.Count > 0) {
			var deviceFree = UU.DeviceInfo.availableStorage;
			// Keeps a margin of 50 << 21 = 104,857,600 bytes (100 MiB); 200 MiB of packs therefore
			// needs 300 MiB free.
			var needSize = totalSize + (50ul << 21);
			if(deviceFree >= needSize) {
				MUDialogs.Show("一括ダウンロード", 
					string.Format
					( "ゲーム内のデータを一括ダウンロードすることで\n快適にプレイできるようになります。\n\nファイルサイズ：{0}\n端末空容量：{1}\n\n<size=28>※データ量が多いため、Wi-Fi環境でのダウンロードをおすすめします。\n※通信環境の良い場所にてダウンロードしてください\n※ダウンロードは途中でキャンセルできます。</size>"
					, UU.ByteSize.GetDisplayString(totalSize)
					, UU.ByteSize.GetDisplayString(deviceFree)
					)
				, delegate()
				{
					if(completion != null) {
						completion(true, packInfos);
					}
				}, "する"
				, delegate()
				{
					if(completion != null) {
						completion(true, null);
					}
				}, "しない"
				);
			} else {
				// deviceFree < needSize here, so needSize - deviceFree is a positive shortfall.
				MUDialogs.ShowDetailedConfirmation("ダウンロード", "ゲームプレイに必要な端末空容量が\n不足しています。"
					, string.Format
					  ( "ファイルサイズ：{0}\n端末空容量：{1}\n\nあと<color=#FFBA27>{2}</color>が必要です。\n\n十分な端末空容量を確保の上\nダウンロードを再開してください。"
					  , UU.ByteSize.GetDisplayString(totalSize)
					  , UU.ByteSize.GetDisplayString(deviceFree)
					  , UU.ByteSize.GetDisplayString(needSize - deviceFree)
					  )
				  , delegate()
					{
						if(completion != null) {
							completion(false, packInfos);
						}
					}, "閉じる"
				);
			}
		} else {
			MUDialogs.Show("一括ダウンロード", "全てダウンロード済みです"
			, delegate()
			{
				if(completion != null) {
					completion(true, null);
				}
			}, "OK");
		}
	}
}
