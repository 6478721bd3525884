/*
 * Shows a message dialog: a title given as text or as a sprite, a summary line, and a row of
 * buttons. The ShowWithButton overloads and ShowWithOneButton first fill in the text through
 * SetupDialog. They then build ButtonInfo entries from optional actions and labels, falling back
 * to fixed labels, and call Show. Show adds a MUDialogButton for each entry that is not Close,
 * numbers them, centres the row in _buttonContainer and plays the inherited show animation. The
 * base MUDialog provides Reset, SetupButton, PlayShow, isSystemDialog and _completion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUMessageDialog : MUDialog {

	/// <summary>
	/// Gets the content dialog.
	/// </summary>
	/// <returns>The content dialog.</returns>
	/// <param name="systemDialog">If set to <c>true</c> system dialog.</param>
	public static MUMessageDialog GetContentDialog(bool systemDialog = false) {
		// Each call loads and instantiates a new dialog from the prefab of the same name.
		return LoadAndInstantiate<MUMessageDialog>("MUMessageDialog", systemDialog);
	}

	/// <summary>
	/// ボタン付きで表示
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="summary">概要</param>
	/// <param name="changeAction">変更アクション</param>
	/// <param name="changeText">変更テキスト</param>
	/// <param name="closeAction">閉じるアクション</param>
	/// <param name="closeText">閉じるテキスト</param>
	/// <param name="completion">完了処理</param>
	public void ShowWithButton(string title, string summary, Action changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, Action completion = null) {
		// title goes in the text slot and no sprite is passed, so the title image is hidden.
		SetupDialog(summary, title);

		var button1 = new ButtonInfo(ButtonInfo.Type.Cancel, closeText ?? "いいえ", MUDialogButton.ColorType.Red, closeAction);
		// button1 has just been constructed, so the OK button gets White here.
		var button2 = new ButtonInfo(ButtonInfo.Type.Ok, changeText ?? "はい", button1 != null ? MUDialogButton.ColorType.White : MUDialogButton.ColorType.Green, changeAction);
		// Cancel comes first, so it is placed on the left and OK on the right.
		var infos = new ButtonInfo[] { button1, button2 };

		Show(infos, completion);
	}

	/// <summary>
	/// ボタン付きで表示(OKのみ)
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="summary">概要</param>
	/// <param name="changeAction">変更アクション</param>
	/// <param name="changeText">変更テキスト</param>
	/// <param name="closeAction">閉じるアクション</param>
	/// <param name="closeText">閉じるテキスト</param>
	/// <param name="completion">完了処理</param>
	public void ShowWithOneButton(string title, string summary, Action changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, Action completion = null) {
		SetupDialog(summary, title);

		var button1 = new ButtonInfo(ButtonInfo.Type.Cancel, closeText ?? "いいえ", MUDialogButton.ColorType.Red, closeAction);
		var button2 = new ButtonInfo(ButtonInfo.Type.Ok, changeText ?? "はい", button1 != null ? MUDialogButton.ColorType.White : MUDialogButton.ColorType.Green, changeAction);
		// Only the OK entry is passed on, so a single centred button is shown: with one button
		// there are no gaps, and it sits at x = 0.
		var infos = new ButtonInfo[] { button2 };

		Show(infos, completion);
	}

	/// <summary>
	/// ボタン付きで表示
	/// </summary>
	/// <param name="title">タイトル</param>
	/// <param name="summary">概要</param>
	/// <param name="changeAction">変更アクション</param>
	/// <param name="changeText">変更テキスト</param>
	/// <param name="closeAction">閉じるアクション</param>
	/// <param name="closeText">閉じるテキスト</param>
	/// <param name="completion">完了処理</param>
	public void ShowWithButton(Sprite title, string summary, Action changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, Action completion = null) {
		// Only the image is given, so titleText keeps its default empty string and the text title
		// is cleared.
		SetupDialog(summary, titleImage : title);

		var button1 = new ButtonInfo(ButtonInfo.Type.Cancel, closeText ?? "いいえ", MUDialogButton.ColorType.Red, closeAction);
		var button2 = new ButtonInfo(ButtonInfo.Type.Ok, changeText ?? "はい", button1 != null ? MUDialogButton.ColorType.White : MUDialogButton.ColorType.Green, changeAction);
		var infos = new ButtonInfo[] { button1, button2 };

		Show(infos, completion);
	}

	/// <summary>
	/// Called before Show on every path, so the title and summary are in place when the dialog
	/// animates in.
	/// </summary>
	private void SetupDialog(string summary, string titleText = "", Sprite titleImage = null) {
		_titleText.text = titleText;

		if(titleImage == null) {
			_titleImage.SetActive(false);
		} else {
			_titleImage.SetActive(true);
			_titleImage.sprite = titleImage;
			// Resizes the Image to the sprite's own pixel size, so the layout follows each
			// sprite's dimensions.
			_titleImage.SetNativeSize();
		}

		_summary.text = summary;
	}
		
	[SerializeField]
	private RectTransform _buttonContainer;

	[SerializeField]
	private Text _titleText;

	[SerializeField]
	private Image _titleImage;

	[SerializeField]
	private Text _summary;

	private MUDialogButton[] _buttons;

	/// <summary>
	/// ボタンを表示
	/// </summary>
	/// <param name="buttonInfos">ボタン情報</param>
	/// <param name="completion">完了処理</param>
	public void Show(ButtonInfo[] buttonInfos, Action completion) {
		Reset();

		_completion = completion;

		var buttonIndex = 0;
		var hasCloseButton = false;

		if(buttonInfos != null) {
			// Sized for all entries; Close entries are skipped, and the Array.Resize below removes
			// the unused trailing slots.
			_buttons = new MUDialogButton[buttonInfos.Length];

			foreach(var info in buttonInfos) {
				if(info.type == ButtonInfo.Type.Close) {
					hasCloseButton = true;
					continue;
				}

				var button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");

				_buttons[buttonIndex] = button;
				buttonIndex++;

				SetupButton(button, info);
				// buttonIndex was incremented just before this, so the first button gets
				// dialogButton1; in system dialogs the id stays empty.
				button.buttonId = isSystemDialog ? string.Empty : "dialogButton" + buttonIndex;

				if(info.type == ButtonInfo.Type.Cancel) {
					hasCloseButton = true;
				}
			}

			Array.Resize(ref _buttons, buttonIndex);

			// Set layout

			const float kMargin = 75.0f;
			// With three buttons of width 200, the width is 2 * 75 + 600 = 750. The centres are at
			// -275, 0 and 275, each placed half a width past the running x.
			var totalWidth = (_buttons.Length - 1) * kMargin;

			foreach(var button in _buttons) {
				totalWidth += button.width;
			}

			var x = -totalWidth * 0.5f;

			foreach(var button in _buttons) {
				var halfWidth = button.width * 0.5f;

				x += halfWidth;

				button.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
				button.height = 112;

				x += halfWidth + kMargin;
			}

			_buttonContainer.SetWidth(totalWidth);
		}

		_buttonContainer.SetActive(true);

		PlayShow();
	}
}
