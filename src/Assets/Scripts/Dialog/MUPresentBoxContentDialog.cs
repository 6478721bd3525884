/*
 * Dialog that hosts a MUDialogContent and lays out a centered row of buttons beneath it.
 * ShowWithButton turns optional OK and cancel texts and actions into ButtonInfo entries and hands
 * them to Show. Show parents the content, builds one MUDialogButton per non-Close entry, spaces
 * them 20 units apart around the container's center, widens the dialog to fit, and starts the show
 * animation. Show and hide animation steps are forwarded to the current content, so Show must have
 * set it before either runs.
 */
using UU;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Content表示用ダイアログ。
/// </summary>
public class MUPresentBoxContentDialog : MUDialog
{
	private const int MIN_CONTENT_WIDT_WITH_CLOSE_BUTTON = 540;
	private const int MIN_CONTENT_WIDTH = 460;

	/// <summary>背景イメージ。</summary>
	[SerializeField] private Image _base;
	/// <summary>内容コンテナ。</summary>
	[SerializeField] private RectTransform _contentContainer;
	/// <summary>ボタンコンテナ。</summary>
	[SerializeField] private RectTransform _buttonContainer;

	/// <summary>ダイアログボタン一覧。</summary>
	private MUDialogButton[] _buttons;
	/// <summary>コンテンツ。</summary>
	private MUDialogContent _content;

	/// <summary>
	/// コンテンツダイアログを取得する。
	/// </summary>
	/// <param name="systemDialog">システム用ダイアログか。</param>
	/// <returns>コンテンツダイアログインスタンス。</returns>
	public static MUPresentBoxContentDialog GetContentDialog(bool systemDialog = false)
	{
		// Loads and instantiates the prefab of this name through the base class helper.
		return LoadAndInstantiate<MUPresentBoxContentDialog>("MUPresentBoxContentDialog", systemDialog);
	}

	/// <summary>
	/// コンテンツダイアログの表示。
	/// </summary>
	/// <param name="title">タイトル。</param>
	/// <param name="content">内容。</param>
	/// <param name="okAction">okアクション。</param>
	/// <param name="okText">okテキスト。</param>
	/// <param name="cancelAction">cancelアクション。</param>
	/// <param name="cancelText">cancelテキスト。</param>
	/// <param name="completion">コンプリートハンドラ。</param>
	public void ShowWithButton(string title, MUDialogContent content, Action okAction = null, string okText = null, Action cancelAction = null, string cancelText = null, Action completion = null)
	{
		// An OK button is always requested, labelled "OK" unless okText is given, even when
		// okAction is null.
		var okInfo = new ButtonInfo(ButtonInfo.Type.Ok, okText != null ? okText : "OK", MUDialogButton.ColorType.Green, okAction);
		// A cancel button is added only when a cancel action or a cancel text is given, so a text
		// alone yields an action-less cancel button.
		var cancelInfo = cancelAction != null || cancelText != null ? new ButtonInfo(ButtonInfo.Type.Cancel, cancelText != null ? cancelText : "Cancel", MUDialogButton.ColorType.Yellow, cancelAction) : null;
		Show(title, content, cancelInfo != null ? new ButtonInfo[] { okInfo, cancelInfo } : new ButtonInfo[] { okInfo }, completion);
	}

	/// <summary>
	/// 表示アニメーション更新。
	/// </summary>
	/// <param name="value">更新値。</param>
	protected override void UpdateShowAnimation(float value)
	{
		_content.UpdateShowAnimation(value);
	}

	/// <summary>
	/// 非表示アニメーション更新。
	/// </summary>
	/// <param name="value">更新値。</param>
	protected override void UpdateHideAnimation(float value)
	{
		_content.UpdateHideAnimation(value);
	}

	/// <summary>
	/// ダイアログ表示。
	/// </summary>
	/// <param name="title">タイトル。</param>
	/// <param name="content">内容。</param>
	/// <param name="buttonInfos">ダイアログに表示するボタン一覧情報。</param>
	/// <param name="completion">表示完了ハンドラ。</param>
	public void Show(string title, MUDialogContent content, ButtonInfo[] buttonInfos, Action completion)
	{
		Reset();

		_content = content;
		_completion = completion;
		// Passing false keeps the content's local layout when it moves under the content
		// container.
		content.transform.SetParent(_contentContainer.transform, false);

		var buttonIndex = 0;
		var isClosed = false;
		var size = _content.size;
		if (buttonInfos != null)
		{
			// Sized for every entry; Close entries get no button, so the array is trimmed to
			// buttonIndex after the loop.
			_buttons = new MUDialogButton[buttonInfos.Length];
			foreach (var buttonInfo in buttonInfos)
			{
				// A Close entry creates no button but marks the dialog as closable, which stops
				// the release-to-hide loop below.
				if (buttonInfo.type == ButtonInfo.Type.Close)
				{
					isClosed = true;
					continue;
				}

				var dialogButton = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
				_buttons[buttonIndex] = dialogButton;
				++buttonIndex;

				SetupButton(dialogButton, buttonInfo);

				// Ids are 1-based because they are built after the increment, so the first button
				// gets "dialogButton1"; system dialogs get an empty id.
				dialogButton.buttonId = isSystemDialog ? string.Empty : "dialogButton" + buttonIndex;

				if (buttonInfo.type == ButtonInfo.Type.Cancel)
				{
					isClosed = true;
				}
			}

			Array.Resize(ref _buttons, buttonIndex);
			var interval = 20f;
			// Total width is the sum of button widths plus one 20-unit gap per pair; two buttons
			// 200 wide give 200 + 200 + 20 = 420.
			var totalWidth = (_buttons.Length - 1) * interval;
			foreach (var dialogButton in _buttons)
			{
				totalWidth += dialogButton.width;
			}

			// Each center is found by starting at the left edge and stepping half a width, then
			// the other half plus the gap; for 420 wide, posX starts at -210 and the centers land
			// at -110 and 110.
			var posX = -totalWidth * 0.5f;
			foreach (var dialogButton in _buttons)
			{
				var halfWidth = dialogButton.width * 0.5f;
				posX += halfWidth;
				// Buttons sit at half the container's height on y.
				dialogButton.transform.localPosition = new Vector3(posX, _buttonContainer.sizeDelta.y * 0.5f, 0f);
				posX += halfWidth + interval;
			}

			_buttonContainer.SetWidth(totalWidth);
			// The dialog is widened to the button row when the content is narrower, never
			// narrowed.
			if (size.x < totalWidth)
			{
				size.x = totalWidth;
			}
		}

		// When buttonInfos is null the content's own size is used unchanged.
		_dialog.size = size;

		if (buttonIndex > 0)
		{
			_buttonContainer.SetActive(true);
		}
		else
		{
			_buttonContainer.SetActive(false);
		}

		// With no buttons and no Close entry nothing can dismiss the dialog, so a loop hides it
		// once no touch is active and the left mouse button is up; the callback returns false
		// after hiding and true while still waiting.
		if (buttonIndex == 0 && !isClosed)
		{
			this.Loop(() =>
			{
				if (Input.touchCount == 0 && !Input.GetMouseButton(0))
				{
					Hide();
					return false;
				}
				else
				{
					return true;
				}
			});
		}

		PlayShow();
	}

	/// <summary>
	/// ボタンを設定する。
	/// </summary>
	/// <param name="index">ボタンインデックス。</param>
	/// <param name="active">ボタン表示形式。</param>
	/// <param name="color">色。</param>
	public void SetButton(int index, bool active, MUDialogButton.ColorType color)
	{
		// The index counts only created buttons, not Close entries, and an index past the trimmed
		// array throws.
		var button = _buttons[index];
		button.colorType = color;
		button.buttonActive = active;
	}

	/// <summary>
	/// Costの設定。
	/// </summary>
	/// <param name="index">表示位置。</param>
	/// <param name="value">表示するCost値。</param>
	public void SetCost(int index, int value)
	{
	}
}
