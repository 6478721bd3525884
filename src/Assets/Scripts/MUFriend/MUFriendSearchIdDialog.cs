/*
 * Dialog that asks for a numeric user id: it shows the player's own id, builds a cancel button and
 * a search button whose action receives the parsed input, and lays the buttons out centered in a
 * row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0109
public class MUFriendSearchIdDialog : MUDialog
{
	[SerializeField]
	private RectTransform _buttonContainer;

	private MUDialogButton[] _buttons;

	[SerializeField]
	private InputField _input;

	[SerializeField]
	private Text _myUserId;

	public int inputUserId
	{
		get
		{
			// TryParse leaves result at 0 on empty or non-numeric input, so the action sees 0
			// rather than an exception.
			int result;
			int.TryParse(_input.text, out result);
			return result;
		}
	}

	public static MUFriendSearchIdDialog GetContentDialog(bool systemDialog = false)
	{
		return LoadAndInstantiate<MUFriendSearchIdDialog>("MUFriendSearchIdDialog", systemDialog);
	}

	public void ShowWithButton(Action<int> changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, Action completion = null)
	{
		_myUserId.text = "自分のID:" + MUGameManager.instance.ownUserData.userId.ToString();
		Action closeFromButtonTap = delegate
		{
			changeAction(inputUserId);
		};
		ButtonInfo okButtonInfo = new ButtonInfo(ButtonInfo.Type.Ok, (changeText != null) ? changeText : "検索", MUDialogButton.ColorType.Green, closeFromButtonTap);
		ButtonInfo closeButtonInfo = new ButtonInfo(ButtonInfo.Type.Cancel, (closeText != null) ? closeText : " 閉じる", MUDialogButton.ColorType.Red, closeAction);
		// Cancel comes first in the array, so the layout below puts it on the left and search on
		// the right.
		ButtonInfo[] buttonInfos = new ButtonInfo[2] { closeButtonInfo, okButtonInfo };
		Show(buttonInfos, completion);
	}

	public void Show(ButtonInfo[] buttonInfos, Action completion)
	{
		Reset();
		_completion = completion;
		int buttonCount = 0;
		bool hasClose = false;
		if (buttonInfos != null)
		{
			_buttons = new MUDialogButton[buttonInfos.Length];
			foreach (ButtonInfo buttonInfo in buttonInfos)
			{
				// Close-type entries create no button, so they take no place in the layout.
				if (buttonInfo.type == ButtonInfo.Type.Close)
				{
					hasClose = true;
					continue;
				}
				MUDialogButton button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
				_buttons[buttonCount] = button;
				buttonCount++;
				SetupButton(button, buttonInfo);
				// Ids count from 1 in creation order, for example "dialogButton1" and
				// "dialogButton2"; system dialogs get an empty id.
				button.buttonId = ((!isSystemDialog) ? ("dialogButton" + buttonCount) : string.Empty);
				if (buttonInfo.type == ButtonInfo.Type.Cancel)
				{
					hasClose = true;
				}
			}
			// Shrinks the array to the buttons actually created, removing slots left for skipped
			// Close entries.
			Array.Resize(ref _buttons, buttonCount);
			float margin = 75f;
			float totalWidth = (_buttons.Length - 1) * margin;
			foreach (MUDialogButton button in _buttons)
			{
				totalWidth += button.width;
			}
			// Buttons of width 200 and 300 give a total of 575; starting at -287.5, their centers
			// land at -187.5 and 137.5, which centers the row on zero.
			float offset = -totalWidth * 0.5f;
			foreach (MUDialogButton button in _buttons)
			{
				float halfWidth = button.width * 0.5f;
				offset += halfWidth;
				button.transform.localPosition = new Vector3(offset, 0f, 0f);
				button.height = 112f;
				offset += halfWidth + margin;
			}
			_buttonContainer.SetWidth(totalWidth);
		}
		_buttonContainer.SetActive(true);
		PlayShow();
	}
}
