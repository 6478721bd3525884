/*
 * Entry points that open the common dialogs: each method fetches a content object, fills it, and
 * passes it with a title, button labels and callbacks to a content dialog or the rank-up dialog.
 * All message variants funnel into ShowLabel, whose flag picks the system dialog. ShowProgress
 * returns the dialog and setter delegates, so the caller drives it and closes it. The name editor
 * keeps its confirm button enabled only while the name is non-empty. The constants supply default
 * button labels that the other partial parts share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// よく使うダイアログの表示。中身(MUDC*)を作って MUContentDialog に入れる。
/// 画面ごとのダイアログは派生クラスが持つ。一覧を持つダイアログは MUDialogs.Lists.cs、楽曲マイソロジーは MUDialogs.SongMissions.cs、サポートメニューは MUDialogs.Support.cs。
/// </summary>
public partial class MUDialogs {
	const string OkText = "OK";
	const string CloseText = "閉じる";
	const string CancelText = "キャンセル";

	//
	// ==============================
	// メッセージ
	// ==============================
	public static void Show(string title, string message, Action ok = null, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		ShowLabel(false, title, message, ok, okText, cancel, cancelText, completion);
	}

	public static void Show(string message, Action ok, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		ShowLabel(false, null, message, ok, okText, cancel, cancelText, completion);
	}

	/// <summary>システムダイアログ(画面遷移で閉じない)</summary>
	public static void ShowSystem(string title, string message, Action ok = null, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		ShowLabel(true, title, message, ok, okText, cancel, cancelText, completion);
	}

	public static void ShowSystem(string message, Action ok, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		ShowLabel(true, null, message, ok, okText, cancel, cancelText, completion);
	}

	/// <summary>通信エラー。リトライで retry を呼ぶ。</summary>
	public static void ShowNetworkError(int code, string message, Action retry) {
		// A code of 0 adds nothing; otherwise the code goes on a new line, so message "timeout"
		// with code 500 becomes "timeout" followed by "(エラーコード:500)".
		if(code != 0) {
			message = string.Format("{0}\n(エラーコード:{1})", message, code);
		}
		// Always a system dialog with a single retry button; no cancel callback or label is
		// passed.
		ShowLabel(true, "通信エラー", message, retry, "リトライ", null, null, null);
	}

	static void ShowLabel(bool systemDialog, string title, string message, Action ok, string okText, Action cancel, string cancelText, Action completion) {
		var content = MUDCLabel.GetContent();
		content.SetContent(message);
		// systemDialog is the only thing that differs between Show and ShowSystem.
		MUContentDialog.GetContentDialog(systemDialog).ShowWithButton(title, content, ok, okText, cancel, cancelText, completion);
	}

	public static void ShowDetailedConfirmation(string message, string detail, Action ok = null, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		ShowDetailedConfirmation(null, message, detail, ok, okText, cancel, cancelText, completion);
	}

	public static void ShowDetailedConfirmation(string title, string message, string detail, Action ok = null, string okText = null, Action cancel = null, string cancelText = null, Action completion = null) {
		var content = MUDCDetailedConfirmation.GetContent();
		// The detail is laid out within the shared maximum content size.
		content.SetContent(message, detail, MUDialogContent.contentMaxSize);
		MUContentDialog.GetContentDialog().ShowWithButton(title, content, ok, okText, cancel, cancelText, completion);
	}

	//
	// ==============================
	// 進捗
	// ==============================
	/// <summary>進捗ダイアログ。他のダイアログの上に出す。閉じるのは呼び出し側(Hide)。</summary>
	public static MUContentDialog ShowProgress(string title, string message, out Action<float> setProgress, Action cancel = null, string cancelText = null) {
		// Discarded; this overload exposes only the progress setter.
		Action<string> setMessage;
		return ShowProgress(title, message, out setProgress, out setMessage, cancel, cancelText);
	}

	public static MUContentDialog ShowProgress(string title, string message, out Action<float> setProgress, out Action<string> setMessage, Action cancel = null, string cancelText = null) {
		var content = MUDCProgress.GetContent();
		content.SetContent(message);
		// Both delegates capture this content object, so they keep writing to it for as long as
		// the caller holds them.
		setProgress = value => content.progress = value;
		setMessage = text => content.text = text;

		MUDialog.ButtonInfo[] buttonInfos = null;
		// A cancel button is added when either argument is given: a label alone gives a button
		// with no callback, and a callback alone gets the default label.
		if(cancel != null || cancelText != null) {
			buttonInfos = new MUDialog.ButtonInfo[] {
				new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, cancelText ?? CancelText, MUDialogButton.ColorType.Red, cancel),
			};
		}
		var dialog = MUContentDialog.GetContentDialog(false, false);
		// Uses Show with button infos rather than ShowWithButton; buttonInfos stays null when
		// neither cancel argument is given.
		dialog.Show(title, content, buttonInfos);
		return dialog;
	}

	//
	// ==============================
	// Web
	// ==============================
	/// <summary>サーバーのページ(page/(name))を Web ビューで表示する。</summary>
	public static void ShowWebView(string page, string title, Action close = null, string closeText = null) {
		var content = MUDCWebView.GetContent();
		// The page name becomes a full URL through MUWebPage.GetUrl.
		content.SetContent(MUWebPage.GetUrl(page));
		MUContentDialog.GetContentDialog().ShowWithButton(title, content, close, closeText ?? CloseText);
	}

	/// <summary>利用規約。同意で agree、同意しないで disagree。</summary>
	public static void ShowUserPolicy(Action agree, Action disagree) {
		var content = MUDCUserPolicy.GetContent();
		content.SetContent(MUWebPage.GetUrl("policy"));
		// agree goes in as the ok callback and disagree as the cancel callback, each with its own
		// label.
		MUContentDialog.GetContentDialog().ShowWithButton("利用規約", content, agree, "同意する", disagree, "同意しない");
	}

	public static void ShowDonationEventInfo() {
		var content = MUDCEventInfo.GetContent();
		content.SetContent(MUWebPage.GetUrl("event/donation"));
		MUContentDialog.GetContentDialog().ShowWithButton("イベント詳細", content, null, CloseText);
	}

	//
	// ==============================
	// プレイヤー名・サポート
	// ==============================
	/// <summary>プレイヤー名の登録。名前が空の間は決定できない。</summary>
	public static void ShowCreateUserName(string defaultName, Action<string> ok) {
		ShowUserName("プレイヤー名登録", defaultName, ok, null, null, null);
	}

	public static void ShowEditUserName(string name, Action<string> ok, Action cancel = null, Action completion = null) {
		ShowUserName("プレイヤー名変更", name, ok, cancel, CancelText, completion);
	}

	static void ShowUserName(string title, string name, Action<string> ok, Action cancel, string cancelText, Action completion) {
		var content = MUDCEditUserName.GetContent();
		content.editName = name;
		var dialog = MUContentDialog.GetContentDialog();
		dialog.ShowWithButton(title, content, () => {
			if(ok != null) {
				ok(content.editName);
			}
		}, "決定", cancel, cancelText, completion);

		// The confirm button is taken to be at index 1 when a cancel label is passed and at index
		// 0 otherwise, as on the create-name path.
		var okIndex = cancelText != null ? 1 : 0;
		// Re-evaluated on every text change: an empty or null name disables the confirm button.
		content.onTextChanged += () => dialog.SetButton(okIndex, !string.IsNullOrEmpty(content.editName));
		// Sets the initial state, since onTextChanged fires only after an edit; an empty default
		// name starts with the button disabled.
		dialog.SetButton(okIndex, !string.IsNullOrEmpty(content.editName));
	}

	//
	// ==============================
	// 報酬・ランク
	// ==============================
	/// <summary>報酬。続けて出すときのため、他のダイアログの上に重ねる。</summary>
	public static void ShowReward(string title, string message, MUGeneralItemData reward, Action ok = null, Action completion = null) {
		var content = MUDCReward.GetContent();
		content.SetContent(message, reward);
		// Only an OK button; the false, false arguments match the other dialogs that are shown
		// over existing ones.
		MUContentDialog.GetContentDialog(false, false).ShowWithButton(title, content, ok, OkText, null, null, completion);
	}

	public static void ShowRankUp(int rank, int newRank, Action ok = null, Action completion = null) {
		var content = MUDCRankUp.GetContent();
		content.SetContent(rank, newRank);
		// Uses the rank-up dialog instead of the shared content dialog.
		MURankUpDialog.GetRankUpDialog().ShowWithButton("ランクアップ", content, ok, OkText, null, null, completion);
	}
}
