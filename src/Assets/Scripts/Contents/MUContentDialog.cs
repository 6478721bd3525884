/*
 * Hosts a caller-supplied MUDialogContent inside a dialog frame with an optional title and a row
 * of buttons. ShowWithButton builds OK and Cancel ButtonInfo entries and passes them to Show. Show
 * parents the content, sizes the frame to the widest of the content, the title and the button row,
 * centres the buttons, then plays the show animation. The stored content receives the show and
 * hide animation values and the OnWillShow, OnDidShow, OnWillHide, OnOk and OnCancel
 * notifications.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUDebug;

public class MUContentDialog : MUDialog {
	private const int MIN_CONTENT_WIDT_WITH_CLOSE_BUTTON = 540;
	private const int MIN_CONTENT_WIDTH = 460;

	[SerializeField]
	private Image _base = null;
	[SerializeField]
	private RectTransform _title = null;
	[SerializeField]
	private Text _titleLabel = null;
	[SerializeField]
	private RectTransform _contentContainer = null;
	[SerializeField]
	private RectTransform _buttonContainer = null;
	[SerializeField]
	private bool _adjustButtons = false;	// ボタンのサイズを合わせるか
	
	/// <summary>
	/// Buttons created by Show, in ButtonInfo order but without Close entries; SetButton indexes
	/// into this array.
	/// </summary>
	private MUDialogButton[] _buttons = null;
	private MUDialogContent _content = null;

	//
	// ==============================
	// properties
	// ==============================
	public MUDialogContent content {
		get {
			return _content;
		}
	}
	//
	// ==============================
	// class method
	// ==============================
	public static MUContentDialog GetContentDialog(bool systemDialog = false, bool only = true, GameObject dialogRoot = null) {
		return MUDialog.LoadAndInstantiate<MUContentDialog>("MUContentDialog", systemDialog, only, dialogRoot);
	}

	//
	// ==============================
	// public method
	// ==============================
	public void ShowWithButton(string title, MUDialogContent content, Action okAction = null, string okText = null, Action cancelAction = null, string cancelText = null, Action completion = null) {
		MUDialog.ButtonInfo cancelButton = null;
		// A Cancel button is added only when a cancel action or a cancel label is given, and its
		// label defaults to "Cancel".
		if(cancelAction != null || cancelText != null) {
			// The content's OnCancel runs before the caller's cancelAction.
			cancelButton = new MUDialog.ButtonInfo(ButtonInfo.Type.Cancel, cancelText ?? "Cancel", MUDialogButton.ColorType.Red, () => {
				content.OnCancel();
				if(cancelAction != null) {
					cancelAction();
				}
			});
		} 
		// OK is yellow when a Cancel button sits beside it and red when it is alone; the content's
		// OnOk runs before the caller's okAction.
		var okButton = new MUDialog.ButtonInfo(ButtonInfo.Type.Ok, okText ?? "OK", cancelButton != null ? MUDialogButton.ColorType.Yellow : MUDialogButton.ColorType.Red, () => {
			content.OnOk();
			if(okAction != null)
				okAction();
		});

		MUDialog.ButtonInfo[] buttonInfos;
		// Cancel comes first in the array, so it is laid out to the left of OK.
		if(cancelButton != null) {
			buttonInfos = new MUDialog.ButtonInfo[]{cancelButton, okButton};
		}
		else {
			buttonInfos = new MUDialog.ButtonInfo[]{okButton};
		}
		Show(title, content, buttonInfos, completion);
	}
	protected override void UpdateShowAnimation(float value) {
		_content.UpdateShowAnimation(value);
	}
	protected override void UpdateHideAnimation(float value) {
		_content.UpdateHideAnimation(value);
	}
	/// <summary>
	/// The content is notified before the base hide handling runs.
	/// </summary>
	protected override void OnWillHide(bool ok) {
		_content.OnWillHide();
		base.OnWillHide(ok);
	}
	/// <summary>
	/// The content is reparented into _contentContainer with its local position, rotation and scale
	/// kept; _content must be set before the animation overrides run, because they call into it.
	/// </summary>
	public void Show(string title, MUDialogContent content, ButtonInfo[] buttonInfos, Action completion = null) {
		Reset();

		_content = content;

		_completion = completion;

		// title
		bool closeButton = false;

		// content
		content.transform.SetParent(_contentContainer.transform, false);

		// buttons
		int buttonCount = 0;
		var contentSize = _content.size;
		if(_title != null) {
			// An empty or null title hides the title bar and sets the base image's top offset to
			// 80.
			if(string.IsNullOrEmpty(title)) {
				_title.SetActive(false);
				_base.rectTransform.SetOffsetMaxY(80);
			}
			else {
				_title.SetActive(true);
				if(_titleLabel != null) {
					_titleLabel.text = title;
					var textSize = _titleLabel.CalcSetSize(MUDialogContent.contentMaxSize);
					// A title wider than the content widens the content to the text width plus 40:
					// content 300 and text 400 give 440.
					if(contentSize.x < textSize.x) {
						contentSize.x = textSize.x + 40.0f;
					}
				}
			}
		}
		if(buttonInfos != null) {
			// The array is first sized for every info and is trimmed after the loop, because Close
			// entries are skipped.
			_buttons = new MUDialogButton[buttonInfos.Length];
			foreach(var buttonInfo in buttonInfos) {
				// Close entries get no button here.
				if(buttonInfo.type != ButtonInfo.Type.Close) {
					var button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
					_buttons[buttonCount++] = button;
					SetupButton(button, buttonInfo);
					if(buttonInfo.type == ButtonInfo.Type.Cancel) {
						closeButton = true;
					}
				}
			}

			Array.Resize(ref _buttons, buttonCount);

			// ボタンのサイズを合わせる場合
			if(_adjustButtons) {
				float buttonWidth = 0.0f;
				foreach(var button in _buttons) {
					if(buttonWidth < button.width) {
						buttonWidth = button.width;
					}
				}
				// Every button takes the widest button's width. A lone button is at least 40% of
				// the content width (content 800 gives 320), and every button is at least 240
				// wide.
				if(_buttons.Length == 1 && buttonWidth < contentSize.x * 0.4f) {
					buttonWidth = contentSize.x * 0.4f;
				}
				if(buttonWidth < 240.0f) {
					buttonWidth = 240.0f;
				}
				foreach(var button in _buttons) {
					button.adjustSizeX = false;
					button.width = buttonWidth;
				}
			}

			// ボタンの配置
			const float SPACE_WIDTH = 24.0f;
			// The row width is the sum of the button widths plus a 24 gap between each pair: two
			// 240-wide buttons give 504.
			float totalWidth = ((_buttons.Length - 1) * SPACE_WIDTH);
			foreach(var button in _buttons) {
				totalWidth += button.width;
			}
			// posX starts at the left edge and steps by half a width, so each assigned value is a
			// button centre; with a 504 row the centres are -132 and 132.
			float posX = -totalWidth / 2.0f;
			foreach(var button in _buttons) {
				var width = button.width / 2.0f;
				posX += width;
				button.transform.localPosition = new Vector3(posX, _buttonContainer.sizeDelta.y/2.0f, 0.0f);
				posX += width + SPACE_WIDTH;
			}

			// ボタンコンテナのサイズ調整
			_buttonContainer.SetWidth(totalWidth);
			// The content widens to fit the button row.
			if(contentSize.x < totalWidth) {
				contentSize.x = totalWidth;
			}
		}
		_dialog.size = contentSize;
		_content.size = contentSize;

		// The button container is shown only if at least one non-Close button was created.
		if(buttonCount > 0) {
			_buttonContainer.SetActive(true);
		}
		else {
			_buttonContainer.SetActive(false);
		}

		_dialog.SetLocalPositionY(-_base.transform.localPosition.y);

		// OnWillShow runs before the animation and OnDidShow after it ends. Each button then gets
		// the ID "dialogButton0", "dialogButton1" and so on, or an empty ID in a system dialog.
		_content.OnWillShow();
		PlayShow(()=>{
			_content.OnDidShow();
			if(_buttons != null) {
				int buttonIndex = 0;
				foreach(var button in _buttons) {
					button.buttonId = isSystemDialog ? string.Empty : "dialogButton" + buttonIndex;
					++buttonIndex;
				}
			}});
	}
	/// <summary>
	/// Changes a button by its index in _buttons. Nothing changes when SafeGet yields null, and a
	/// color of 0 keeps the current color.
	/// </summary>
	public void SetButton(int index, bool interactable, MUDialogButton.ColorType color = 0) {
		var button = _buttons.SafeGet(index);
		if(button != null) {
			if(color != 0)
				button.colorType = color;

			button.buttonInteractable = interactable;
		}
	}

	public void SetCost(int index, int value){
		// なんもしない
	}
}
