/*
 * A not-found dialog, loaded from the MUFriendNotFindDialog prefab, that shows one yellow OK-type
 * button with a default label when no text is given. Show builds the buttons, lays them out in a
 * centered row and plays the show animation.
 */
using System;
using UnityEngine;

public class MUFriendNotFindDialog : MUDialog
{
	[SerializeField]
	private RectTransform _buttonContainer;

	private MUDialogButton[] _buttons;

	public static MUFriendNotFindDialog GetContentDialog (bool systemDialog = false)
	{
		return LoadAndInstantiate<MUFriendNotFindDialog> ("MUFriendNotFindDialog", systemDialog);
	}

	public void ShowWithButton(Action changeAction = null, string changeText = null,
		Action closeAction = null, string closeText = null, Action completion = null)
	{
		var changeInfo = new ButtonInfo (ButtonInfo.Type.Ok, (changeText != null)? changeText:"検索", MUDialogButton.ColorType.Yellow, changeAction);

		var infos = new ButtonInfo[]{ changeInfo};
		Show (infos, completion);

	}

	public void Show(ButtonInfo[] buttonInfos, Action completion)
	{	
		Reset ();
		_completion = completion;
		var buttonIndex =  0;
		var isCancelButton = false;

		if (buttonInfos != null)
		{
			_buttons = new MUDialogButton[buttonInfos.Length];

			foreach (var	info in buttonInfos)
			{
				// Close-type entries get no button; the array is later trimmed to the buttons
				// actually created.
				if (info.type == ButtonInfo.Type.Close) {
					isCancelButton = true;
					continue;
				}

				var	buttonView = _buttonContainer.AddChild<MUDialogButton> ("Dialog/MUDialogButton");
				_buttons [buttonIndex] = buttonView;
				buttonIndex++;
				SetupButton (buttonView, info);
				// Ids run from dialogButton1 in creation order; a system dialog gets an empty id.
				buttonView.buttonId = isSystemDialog? string.Empty:"dialogButton" + buttonIndex;

				if (info.type == ButtonInfo.Type.Cancel) {
					isCancelButton = true;
				}
			}

			Array.Resize (ref _buttons, buttonIndex);
			float spacing = 75f;
			float totalWidth = (_buttons.Length - 1) * spacing;
			foreach (var buttonView in _buttons)
			{
				totalWidth += buttonView.width;
			}
			// Buttons are centered with 75 between them: two buttons 200 wide give a total width
			// of 475 and centers at -137.5 and 137.5.
			float offset = -totalWidth * 0.5f;

			//ボタンの位置を計算・設定する
			foreach (var buttonView in _buttons) {
				var halfWidth = buttonView.width * 0.5f;
				offset += halfWidth;
				buttonView.transform.localPosition = new Vector3 (offset, 0, 0);
				buttonView.height = 112;
				offset += halfWidth + spacing;
			}

			_buttonContainer.SetWidth (totalWidth);
		}

		_buttonContainer.SetActive (true);

		PlayShow (null);
	}
}
