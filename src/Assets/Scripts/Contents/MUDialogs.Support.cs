/*
 * Opens the title-screen support menu in the shared content dialog and routes its download action
 * through that dialog.
 */
using System;

/// <summary>
/// サポートメニュー(タイトル画面のメニュー)。
/// </summary>
public partial class MUDialogs {
	/// <summary>サポートメニュー。ダウンロードはユーザーがいるときだけ押せる。</summary>
	public static void ShowSupport(bool userExists, Action onDownload) {
		var content = MUDCSupportMenu.GetContent();
		content.downloadButtonInteractable = userExists;
		var dialog = MUContentDialog.GetContentDialog();
		// The download handler hides the dialog first, then runs onDownload if one was given.
		content.onDownload += () => {
			dialog.Hide();
			if(onDownload != null) {
				onDownload();
			}
		};
		dialog.ShowWithButton("サポート", content, null, CloseText);
	}
}
