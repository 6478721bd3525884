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
		ButtonInfo okButtonInfo2 = new ButtonInfo(ButtonInfo.Type.Cancel, (closeText != null) ? closeText : " 閉じる", MUDialogButton.ColorType.Red, closeAction);
		ButtonInfo[] buttonInfos = new ButtonInfo[2] { okButtonInfo2, okButtonInfo };
		Show(buttonInfos, completion);
	}

	public void Show(ButtonInfo[] buttonInfos, Action completion)
	{
		Reset();
		_completion = completion;
		int num = 0;
		bool flag = false;
		if (buttonInfos != null)
		{
			_buttons = new MUDialogButton[buttonInfos.Length];
			foreach (ButtonInfo buttonInfo in buttonInfos)
			{
				if (buttonInfo.type == ButtonInfo.Type.Close)
				{
					flag = true;
					continue;
				}
				MUDialogButton mUDialogButton = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
				_buttons[num] = mUDialogButton;
				num++;
				SetupButton(mUDialogButton, buttonInfo);
				mUDialogButton.buttonId = ((!isSystemDialog) ? ("dialogButton" + num) : string.Empty);
				if (buttonInfo.type == ButtonInfo.Type.Cancel)
				{
					flag = true;
				}
			}
			Array.Resize(ref _buttons, num);
			float num2 = 75f;
			float num3 = (float)(_buttons.Length - 1) * num2;
			MUDialogButton[] buttons = _buttons;
			foreach (MUDialogButton mUDialogButton2 in buttons)
			{
				num3 += mUDialogButton2.width;
			}
			float num4 = (0f - num3) * 0.5f;
			MUDialogButton[] buttons2 = _buttons;
			foreach (MUDialogButton mUDialogButton3 in buttons2)
			{
				float num5 = mUDialogButton3.width * 0.5f;
				num4 += num5;
				mUDialogButton3.transform.localPosition = new Vector3(num4, 0f, 0f);
				mUDialogButton3.height = 112f;
				num4 += num5 + num2;
			}
			_buttonContainer.SetWidth(num3);
		}
		_buttonContainer.SetActive(true);
		PlayShow();
	}
}
