/*
 * Opens dialogs that hold a list by filling a content object and handing it to the shared content
 * dialog with buttons.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 一覧を持つダイアログ(一覧から選ぶ、仲良しボーナス)。
/// </summary>
public partial class MUDialogs {
	/// <summary>文字列の一覧から選ぶ。ok には選んだ番号と項目を渡す。</summary>
	public static void ShowList(string title, string[] items, int selectedIndex, Action<int, MUUIListItemView.Info> ok, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		var content = MUDCList.GetContent();
		content.SetContent(items, selectedIndex);
		// The ok callback reads the content's selection when the button is pressed, not when the
		// dialog opens, so it reports the user's final choice.
		MUContentDialog.GetContentDialog().ShowWithButton(title, content, () => {
			if(ok != null) {
				ok(content.selectedIndex, content.selectedItem);
			}
		}, okText, cancel, cancelText, completion);
	}

	public static void ShowFriendBonus(MULoginBonusJWData.HomeSetupData data) {
		var content = MUDCFriendBonus.GetContent();
		content.SetContent(data.arr, data.iteminfo);
		// Only a close button, with no callback.
		MUContentDialog.GetContentDialog().ShowWithButton("仲良しボーナス", content, null, CloseText);
	}
}
