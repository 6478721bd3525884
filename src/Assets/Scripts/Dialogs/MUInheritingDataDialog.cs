/*
 * Provides static helpers that build the data-takeover dialogs and the training result dialogs.
 * Each helper gets a content component and wraps it in the shared MUContentDialog with a set of
 * ButtonInfo entries. Each button first calls the content's own OnOk or OnCancel, then any action
 * the caller supplied. Two helpers keep their OK button inactive until the content reports,
 * through onTextChanged and decidebuttonActive, that it can be confirmed.
 */
using System;
using UnityEngine;
using static UUResources;
using UnityEngine.UI;

public class MUInheritingDataDialog : MUDialogs {

	/// <summary>
	/// 引き継ぎダイアログ:入力時
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="oktext">OKボタンのテキスト</param>
	/// <param name="canceltext">Cancelボタンのテキスト</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="cancelAction">Cancelが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowInheritingDataDialogInputTop(string title,string oktext = null,string canceltext = null,Action okAction = null, Action cancelAction = null,
		Action completion = null) 
	{

		// A new content instance is fetched for each dialog, so the button closures below refer
		// only to this one.
		var content = MUDCInheritingDataTop.GetContent();

		var cancel = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Cancel, canceltext ?? "閉じる", MUDialogButton.ColorType.Red, () => 
			{
				// The content's handler always runs first; the caller's cancelAction runs after
				// it, and only if one was given.
				content.OnCancel();

				if (cancelAction != null) 
				{
					cancelAction();
				}

			});

		var ok = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Ok, oktext, MUDialogButton.ColorType.Green, () => 
			{
				content.OnOk();

				if (okAction != null) 
				{
					okAction();
				}

			});
		// Cancel is listed before OK, which is the button order passed to the content dialog.
		MUContentDialog.GetContentDialog().Show(title, content, new [] { cancel,  ok }, completion);
	}

	/// <summary>
	/// 引き継ぎダイアログ:入力時
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="code"> ユーザーネーム</param>
	/// <param name="pass">パスワード</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="cancelAction">Cancelが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowInheritingDataDialogTakeDataInput(string title,string code = null, string pass = null,Action okAction = null, Action cancelAction = null,
		Action completion = null) 
	{

		// The same MUDCInheritingData content is read by SetContent, the OK closure and the
		// text-change handler, so all three act on one instance.
		var content = MUDCInheritingData.GetContent();

		// code and pass fill the content's fields before the dialog is shown; both default to
		// null.
		content.SetContent (code, pass);

		var cancel = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Cancel, "閉じる", MUDialogButton.ColorType.Red, () => 
			{
				content.OnCancel();

				if (cancelAction != null) 
				{
					cancelAction();
				}

			});

		var okButtonInfo = new MUDialog.ButtonInfo(
			                   MUDialog.ButtonInfo.Type.Ok, "引き継ぎ", MUDialogButton.ColorType.Green, () => 
			{
				content.OnOk();
				// Decide runs after OnOk and before the caller's okAction.
				content.Decide();

				if (okAction != null) 
				{
					okAction();
				}

			});

		// The OK entry starts inactive, so the takeover cannot be confirmed until the input
		// satisfies decidebuttonActive.
		okButtonInfo.SetActive (false);

		// The handler changes the same ButtonInfo object that is passed to Show, setting it active
		// or inactive after each text change.
		content.onTextChanged += () => 
		{
			if (content.decidebuttonActive()) 
			{
				okButtonInfo.SetActive(true);
			} 
			else 
			{
				okButtonInfo.SetActive(false);
			}
		};

		MUContentDialog.GetContentDialog().Show(title, content, new [] { cancel,  okButtonInfo }, completion);
	}

	/// <summary>
	/// Builds a three-button takeover dialog on the same top content as the other takeover helpers,
	/// with English fallback labels for Cancel and OK.
	/// </summary>
	public static void ShowInheritingDataDialogTop(string title,string oktext = null,string canceltext = null,Action okAction = null, Action cancelAction = null,
		Action completion = null) 
	{

		var content = MUDCInheritingDataTop.GetContent();

		var cancel = new MUDialog.ButtonInfo(
			             MUDialog.ButtonInfo.Type.Cancel, canceltext ?? "Cancel", MUDialogButton.ColorType.Red, () => 
			{
				content.OnCancel();

				if (cancelAction != null) 
				{
					cancelAction();
				}

			});

		var ok = new MUDialog.ButtonInfo(
			         MUDialog.ButtonInfo.Type.Ok, oktext ?? "OK", MUDialogButton.ColorType.Green, () => 
			{
				content.OnOk();

				if (okAction != null) 
				{
					okAction();
				}

			});

		// A second Cancel-typed button, yellow and labelled close. It calls only content.OnCancel
		// and never cancelAction.
		var tt = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Cancel, "閉じる", MUDialogButton.ColorType.Yellow, () => 
			{
				content.OnCancel();

			});
			
		// Order here is red cancel, yellow close, then green OK.
		MUContentDialog.GetContentDialog().Show(title, content, new [] { cancel, tt, ok }, completion);
	}

	/// <summary>
	/// 引き継ぎダイアログ:引き継ぎコードの生成と表示
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="oktext">OKボタンのテキスト</param>
	/// <param name="canceltext">Cancelボタンのテキスト</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="cancelAction">Cancelが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowInheritingDataDialog(string title,string oktext = null,string canceltext = null,Action okAction = null, Action cancelAction = null,
		Action completion = null) 
	{

		// Builds the same top content and the same two buttons as the input-top helper; only the
		// doc summary differs.
		var content = MUDCInheritingDataTop.GetContent();

		var cancel = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Cancel, canceltext ?? "閉じる", MUDialogButton.ColorType.Red, () => 
			{
				content.OnCancel();

				if (cancelAction != null) 
				{
					cancelAction();
				}

			});

		var ok = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Ok, oktext, MUDialogButton.ColorType.Green, () => 
			{
				content.OnOk();

				if (okAction != null) 
				{
					okAction();
				}


			});
		MUContentDialog.GetContentDialog().Show(title, content, new [] { cancel,  ok }, completion);
	}

	/// <summary>
	/// 引き継ぎダイアログ:引き継ぎIDとパスワードを設定し、コードの生成をリクエストする
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="id">設定したID</param>
	/// <param name="oktext">OKボタンのテキスト</param>
	/// <param name="canceltext">Cancelボタンのテキスト</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="cancelAction">Cancelが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowInheritingDataDialogCreate(string title,string id, string oktext = null, string canceltext = null, Action okAction = null, Action cancelAction = null,
		Action completion = null) 
	{

		// MUDCInheritingDataCreate content; SetContent(id) prefills the ID before any button or
		// handler is attached.
		var content = MUDCInheritingDataCreate.GetContent();
		content.SetContent(id);

		var cancel = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Cancel, canceltext ?? "戻る", MUDialogButton.ColorType.Red, () => 
			{
				content.OnCancel();

				if (cancelAction != null) 
				{
					cancelAction();
				}

			});

		var okButtonInfo = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Ok, oktext ?? "設定", MUDialogButton.ColorType.Green, () => 
			{
				content.OnOk();
				// TestCall follows OnOk and comes before okAction, so whatever it starts is
				// already under way when the caller's action runs.
				content.TestCall();

				if (okAction != null) 
				{
					okAction();
				}

			});

		// Like the takeover input dialog, OK starts hidden and is switched by onTextChanged
		// through decidebuttonActive.
		okButtonInfo.SetActive (false);

		content.onTextChanged += () => 
		{
			if (content.decidebuttonActive()) 
			{
				okButtonInfo.SetActive(true);
			} 
			else 
			{
				okButtonInfo.SetActive(false);
			}
		};

		MUContentDialog.GetContentDialog().Show(title, content, new [] { cancel,  okButtonInfo }, completion);
	}

	/// <summary>
	/// 引き継ぎダイアログ:保存完了時に表示
	/// </summary>
	/// <param name="id_">設定したID</param>
	/// <param name="pass_">設定したパスワード</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowInheritingDataDialogCreateSucces(string id_,string pass_,Action okAction = null,Action completion = null) 
	{

		// The result content shows the ID and password passed in; the dialog has a fixed title and
		// a single close button.
		var content = MUDCInheritingDataCreateResult.GetContent();

		content.SetContent (id_, pass_);

		// The Ok-typed button is yellow and labelled close, and it runs content.OnOk before
		// okAction.
		var ok = new MUDialog.ButtonInfo(
			MUDialog.ButtonInfo.Type.Ok, "閉じる", MUDialogButton.ColorType.Yellow, () => 
			{
				content.OnOk();

				if (okAction != null) 
				{
					okAction();
				}

			});
		MUContentDialog.GetContentDialog().Show("引き継ぎコード設定完了", content, new [] { ok }, completion);
	}
	/// <summary>
	/// 鍛錬時のボーナスイベント
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="oktext">OKボタンのテキスト</param>
	/// <param name="canceltext">Cancelボタンのテキスト</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="cancelAction">Cancelが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowTrainingFinishDialog(string groupname,MUTrainingJWData.TrainingExeResponceData data,MUTrainingJWData.TrainingDetailData selecttraining,MUActorData exeactordata,string title,string oktext = null,string canceltext = null,Action okAction = null, Action cancelAction = null, Action completion = null) 
	{
		// The training dialogs leave button building to ShowWithButton on the content dialog,
		// passing the caller's actions and labels straight through.
		var content = MUTrainingFinishDialogContent.GetContent();
		// Content is filled with the response, the selected training and the actor data before the
		// dialog is shown.
		content.SetContent(data,selecttraining,exeactordata);

		MUContentDialog.GetContentDialog().ShowWithButton(title, content,okAction,oktext,cancelAction,canceltext,completion);
	}
	
	/// <summary>
	/// 鍛錬時の訓練
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="oktext">OKボタンのテキスト</param>
	/// <param name="canceltext">Cancelボタンのテキスト</param>
	/// <param name="okAction">OKが押された時に行う処理</param>
	/// <param name="cancelAction">Cancelが押された時に行う処理</param>
	/// <param name="completion">終了時のコールバック</param>
	public static void ShowTrainingStatusUpDialog(MUTrainingJWData.TrainingExeResponceData data,string title,string actorname,string oktext = null,string canceltext = null,Action okAction = null, Action cancelAction = null, Action completion = null) 
	{
		var content = MUTrainingStatusUpDialogContent.GetContent();
		// The status-up content takes the response and the actor name.
		content.SetContent(data,actorname);

		MUContentDialog.GetContentDialog().ShowWithButton(title, content,okAction,oktext,cancelAction,canceltext,completion);
	}

}
