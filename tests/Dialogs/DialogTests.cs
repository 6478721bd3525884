using System.Linq;
using UnityEngine;
using Xunit;

/// Dialogs as the game's code shows them (MUDialogs, MUDCRefund, ...) under a dialog root, clicked by their buttons' names.
public class DialogTests : EngineTest
{
	// the dialogs under MUGameManager's dialog roots (the normal one, then the system one)
	static MUContentDialog[] Dialogs()
	{
		var manager = MUGameManager.instance;
		// The normal root comes first, so a system dialog always comes after the screen's own.
		return manager.dialogRoot.GetComponentsInChildren<MUContentDialog>()
			.Concat(manager.systemDialogRoot.GetComponentsInChildren<MUContentDialog>()).ToArray();
	}

	static string[] Buttons(MUDialog dialog) { return dialog.GetComponentsInChildren<MUDialogButton>().Select(b => b.name).ToArray(); }

	static void Click(string name)
	{
		Assert.True(Engine.Click(Engine.Find(name)), "click " + name);
	}

	// MUDialogs.Show: a label with Cancel left of OK; OK and Cancel run their own action, a close by the code (Hide)
	// runs neither; each ends the dialog and then calls the completion.
	[Theory]
	[InlineData("はい", "ok ", "ok done")]
	[InlineData("いいえ", "cancel ", "cancel done")]
	[InlineData(null, "", "done")]
	public void ShowRunsTheClickedButtonThenCompletes(string click, string atClick, string atClose)
	{
		var log = "";
		MUDialogs.Show("確認", "保存しますか？", () => log += "ok ", "はい", () => log += "cancel ", "いいえ", () => log += "done");
		Frames(5);

		var dialog = Dialogs().Single();
		// Cancel comes before OK in the hierarchy, which is the left-to-right order.
		Assert.Equal(new[] { "いいえ", "はい" }, Buttons(dialog));
		Assert.Contains("\"確認\"", Engine.Dump());
		Assert.Contains("\"保存しますか？\"", Engine.Dump());

		if (click != null) Click(click);
		else dialog.Hide();
		// The button's action runs at the click; the completion runs only once the dialog has
		// ended a few frames later.
		Assert.Equal(atClick, log);
		Frames(5);

		Assert.Equal(atClose, log);
		Assert.Empty(Dialogs());
	}

	// The refund form (TitleEnd's refund job): "次へ" is off until the content's fields are filled (the content reaches
	// its dialog's button), OK hands the fields to the content (OnOk) and the next page replaces the first; "戻る"
	// (Cancel) goes back with what was typed.
	[Fact]
	public void RefundPagesPassTheirFieldsOnOkAndGoBackOnCancel()
	{
		MUDCRefund.Show(123, 4500);
		Frames(5);
		var first = Dialogs().Single();
		Assert.Equal(new[] { "閉じる", "次へ" }, Buttons(first));
		// Index 1 is 次へ.
		Assert.False(first.GetComponentsInChildren<MUDialogButton>()[1].buttonInteractable);

		Engine.Type(Engine.Find("_fullNameInput"), "山田花子");
		Engine.Type(Engine.Find("_mailAddressInput"), "hanako@mail.example");
		// Two of the three fields are not enough.
		Assert.False(first.GetComponentsInChildren<MUDialogButton>()[1].buttonInteractable);
		Engine.Type(Engine.Find("_phoneNumberInput"), "0123456789");
		Assert.True(first.GetComponentsInChildren<MUDialogButton>()[1].buttonInteractable);

		Click("次へ");
		Frames(5);
		var second = Dialogs().Single();
		// The next page is a new dialog, not the first one changed.
		Assert.NotSame(first, second);
		Assert.Contains("\"振り込みに関する情報(2/2)\"", Engine.Dump());
		Assert.Equal(new[] { "戻る", "次へ" }, Buttons(second));

		Click("戻る");
		Frames(5);
		Assert.Contains("\"振り込みに関する情報(1/2)\"", Engine.Dump());
		Assert.Contains("[input \"山田花子\"]", Engine.Dump());
		Assert.True(Dialogs().Single().GetComponentsInChildren<MUDialogButton>()[1].buttonInteractable);
	}

	// A progress dialog opens over the message under it; closing it leaves the message; a new message (only one at a
	// time) closes both, each calling its completion.
	[Fact]
	public void ProgressOpensOverAMessageAndANewMessageReplacesBoth()
	{
		var log = "";
		MUDialogs.Show("ダウンロード", "開始します", null, "OK", null, null, () => log += "first ");
		System.Action<float> setProgress;
		var progress = MUDialogs.ShowProgress("ダウンロード", "ダウンロード中...", out setProgress, () => log += "cancel ", "キャンセル");
		Frames(5);
		Assert.Equal(2, Dialogs().Length);
		// The progress dialog is the later one, over the message.
		Assert.Same(progress, Dialogs()[1]);
		setProgress(0.5f);
		Frames(1);
		// 0.5 is shown as 50 %.
		Assert.Contains("\"50<size=30>%</size>\"", Engine.Dump());

		progress.Hide();
		Frames(5);
		Assert.Single(Dialogs());

		MUDialogs.ShowProgress("ダウンロード", "再開中...", out setProgress, null, null);
		MUDialogs.Show("完了", "終わりました", null, "OK", null, null, () => log += "last");
		Frames(5);
		// The new message closed both dialogs: the first message's completion has run, and the
		// progress dialog had none.
		Assert.Equal("first ", log);
		Assert.Contains("\"終わりました\"", Engine.Dump());
		Assert.Single(Dialogs());
		Click("OK");
		Frames(5);
		Assert.Equal("first last", log);
	}

	// HideDialogs (a scene change) closes the screen's dialogs but not a system one: the network error stays and its
	// retry button retries.
	[Fact]
	public void HideDialogsKeepsTheNetworkErrorWhoseRetryRetries()
	{
		var retries = 0;
		MUDialogs.Show("お知らせ", "メンテナンスがあります");
		MUDialogs.ShowNetworkError(0, "通信エラーになりました。", () => retries++);
		Frames(5);
		// The network error goes under the system root.
		Assert.Equal(2, Dialogs().Length);

		MUDialog.HideDialogs();
		Frames(5);
		var left = Dialogs().Single();
		// Only the system dialog is left.
		Assert.True(left.isSystemDialog);
		Assert.Contains("\"通信エラーになりました。\"", Engine.Dump());

		Click("リトライ");
		Frames(5);
		// Retry runs its action once and closes the dialog.
		Assert.Equal(1, retries);
		Assert.Empty(Dialogs());
	}

	// The player-name dialog at the first start: no name, no decision; the typed name is what OK hands over.
	[Fact]
	public void CreateUserNameDecidesOnlyWithAName()
	{
		string created = null;
		// An empty starting name: 決定 stays off until something is typed.
		MUDialogs.ShowCreateUserName(string.Empty, name => created = name);
		Frames(5);
		var decide = Dialogs().Single().GetComponentsInChildren<MUDialogButton>().Single();
		Assert.Equal("決定", decide.name);
		Assert.False(decide.buttonInteractable);

		Engine.Type(Engine.Find("_nameInput"), "ミュウ");
		Assert.True(decide.buttonInteractable);
		Click("決定");
		Frames(5);
		Assert.Equal("ミュウ", created);
		Assert.Empty(Dialogs());
	}
}
