/*
 * Shows a confirmation dialog with a material text and a centred row of buttons. ShowWithButton
 * writes the label and hands a cancel and an ok entry to Show. Show resets the dialog, builds a
 * button for each entry that is not of type Close, lays the buttons out in a row and plays the
 * show animation.
 */
using System;
using Weltavan;
using UnityEngine;
using uTools;
using UU;
using UnityEngine.UI;

public class MUMakeCostumeMakeCheckDialog : MUDialog {
	[SerializeField]
	private RectTransform _buttonContainer = null;

	[SerializeField]
	private Text _materialInfo = null;


	private MUDialogButton[] _buttons;

	/// <summary>
	/// The systemDialog flag is passed through at load time, and Show later reads it to give
	/// buttons an empty id.
	/// </summary>
	public static MUMakeCostumeMakeCheckDialog GetContentDialog(bool systemDialog = false) {
		var dialog = LoadAndInstantiate<MUMakeCostumeMakeCheckDialog>("MUMakeCostumeMakeCheckDialog", systemDialog);
		return dialog;
	}



	/// <summary>
	/// A null label falls back to the built-in default text. Cancel is listed first, so after
	/// layout it sits on the left.
	/// </summary>
	public void ShowWithButton(string materialInfo, Action changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, Action completion = null) {
		SetupDialog(materialInfo);
		Show(
			new ButtonInfo[] {
			new ButtonInfo(ButtonInfo.Type.Cancel, closeText != null? closeText : "いいえ", MUDialogButton.ColorType.Red, closeAction),
			new ButtonInfo(ButtonInfo.Type.Ok, changeText != null? changeText : "はい", MUDialogButton.ColorType.Green, changeAction),
			},
			completion
		);
	}

	private void SetupDialog(string materialInfo){
		// The given material text comes first, followed by a line break and a fixed sentence.
		_materialInfo.text = materialInfo + "\nを消費して作製します";
	}


	public void Show(ButtonInfo[] buttonInfos, Action completion) {
		Reset();

		_completion = completion;

		// p counts the buttons actually created. It is the next free slot in _buttons and, once
		// incremented, the suffix of the button id, so the first button gets "dialogButton1".
		var p = 0;
		var hasClose = false;

		if(buttonInfos != null) {
			// The array is sized for every entry, and the slots left empty by Close entries are
			// trimmed by Array.Resize below.
			_buttons = new MUDialogButton[buttonInfos.Length];

			foreach(var bInfo in buttonInfos) {
				if(bInfo.type == ButtonInfo.Type.Close) {
					hasClose = true;
				}
				else {
					var b = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");

					_buttons[p] = b;
					p++;

					SetupButton(b, bInfo);
					b.buttonId = isSystemDialog? string.Empty : "dialogButton" + p;

					if(bInfo.type == ButtonInfo.Type.Cancel) {
						hasClose = true;
					}
				}
			}

			Array.Resize(ref _buttons, p);
			var margin = 75f;
			// For example, two buttons 200 wide give totalWidth 75 + 400 = 475. The offset starts
			// at -237.5, so the buttons are centred at -137.5 and 137.5.
			var totalWidth = (_buttons.Length - 1) * margin;
			foreach(var b in _buttons) {
				totalWidth += b.width;
			}

			var offset = - totalWidth * 0.5f;

			foreach(var b in _buttons) {
				var halfWidth = b.width * 0.5f;
				offset += halfWidth;

				b.transform.localPosition = new Vector3(offset, 0, 0);
				b.height = 112f;
				offset += halfWidth + margin;
			}

			_buttonContainer.SetWidth(totalWidth);
		}

		// When buttonInfos is null no buttons are built, but the container is still activated.
		_buttonContainer.SetActive(true);

		PlayShow();
	}

}
