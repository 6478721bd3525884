/*
 * Support menu content: the download button raises onDownload for any subscriber, cache clearing
 * asks for confirmation before deletion starts, and contact opens the contact form. The two
 * interactable properties forward straight to their buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サポートメニュー
/// </summary>
public class MUDCSupportMenu : MUDialogContent
{
#region serialize
	[SerializeField] MUUIButton _downloadButton;
	[SerializeField] MUUIButton _clearCacheButton;
#endregion

#region event
	public event Action onDownload;
#endregion

#region public
	public static MUDCSupportMenu GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCSupportMenu>("Dialog/MUDCSupportMenu");
	}
	
	/// <summary>ダウンロードボタンの押下可能フラグ</summary>
	public bool downloadButtonInteractable
	{
		get { return _downloadButton.interactable; }
		set { _downloadButton.interactable = value; }
	}

	/// <summary>キャッシュ削除ボタンの押下可能フラグ</summary>
	public bool clearCacheButtonInteractable
	{
		get { return _clearCacheButton.interactable; }
		set { _clearCacheButton.interactable = value; }
	}

	public void OnDownload()
	{
		// Nothing happens when no handler is subscribed.
		if(onDownload != null)
		{
			onDownload();
		}
	}

	public void OnCacheClear()
	{
		// With no asset bundle storage the user only gets a notice, and no deletion starts.
		if(!UUResources.ExistsAssetBundleStorage())
		{
			MUDialogs.Show("キャッシュ削除", "キャッシュはありません", null, "OK");
			return;
		}

		MUDialogs.Show(
			"キャッシュ削除",
			"キャッシュ削除しますか？",
			() => MUAssetBundleInfos.StartDeleteStorageProcedure(), "はい", null, "いいえ");
	}

	public void OnContact()
	{
		MUContactUs.Show();
	}
#endregion
}
