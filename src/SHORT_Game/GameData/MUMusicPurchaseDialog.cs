/*
 * Purchase confirmation dialog for a music item. It fills in the title, the detail and the balance
 * before and after buying. It then centres its buttons in a row and plays the show animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUMusicPurchaseDialog : MUDialog
{
	public static MUMusicPurchaseDialog GetContentDialog (bool systemDialog = false) {
		return MUDialog.LoadAndInstantiate <MUMusicPurchaseDialog> ("MUMusicPurchaseDialog",systemDialog);
	}

	public void ShowWithButton (string title,MUMusicPurchaseListItem.MUMusicPurchaseListItemViewInfo data ,Action changeAction = null, string changeText = null,Action closeAction = null,string closeText = null,  Action completion = null)
	{
        SetupDialog(data);
		// Cancel is placed first and OK second. A null text falls back to the built-in label.
		MUDialog.ButtonInfo secondButtonInfo = new MUDialog.ButtonInfo (MUDialog.ButtonInfo.Type.Ok, changeText != null ? changeText : "購入する", MUDialogButton.ColorType.Green, changeAction);
		MUDialog.ButtonInfo firstButtonInfo = new MUDialog.ButtonInfo (MUDialog.ButtonInfo.Type.Cancel, closeText != null ? closeText : " いいえ ", MUDialogButton.ColorType.Red, closeAction);
		MUDialog.ButtonInfo[] buttonInfos = new MUDialog.ButtonInfo[] { firstButtonInfo, secondButtonInfo };

		Show (title, buttonInfos, completion);
	}

    private void SetupDialog (MUMusicPurchaseListItem.MUMusicPurchaseListItemViewInfo data)
    {
        _musicTitle.text = data.musictitle;
        _musicDetail.text = data.musicdetail;
        // The before balance is fixed at 6000 and the after balance subtracts musicvalue, so a
        // value of 1500 shows 4500.
        _beforeTakaratto.text = "6000";
        _afterTakaratto.text = (6000 - data.musicvalue).ToString();
    }

	public void Show (string title, MUDialog.ButtonInfo[] buttonInfos,Action completion)
	{
		Reset();
		_completion = completion;

		// Close-type entries make no button. The array is sized for every entry, then shrunk to
		// bi, the number of buttons actually made.
		int bi = 0;
		bool hasCancel = false;
		if (buttonInfos != null) {
			_buttons = new MUDialogButton[buttonInfos.Length];
			foreach (MUDialog.ButtonInfo info in buttonInfos) {
				if (info.type == MUDialog.ButtonInfo.Type.Close) {
					hasCancel = true;
					continue;
				}

				MUDialogButton button = UUExt.AddChild <MUDialogButton> (_buttonContainer, "Dialog/MUDialogButton");
				_buttons[bi] = button;
				bi++;
				SetupButton(button, info);
				// Ids run dialogButton1, dialogButton2 in creation order because bi is incremented
				// first. System dialogs get empty ids.
				button.buttonId = isSystemDialog ? string.Empty : "dialogButton"+bi;

				if (info.type == MUDialog.ButtonInfo.Type.Cancel) {
					hasCancel = true;
				}
			}

		Array.Resize(ref _buttons, bi);
		//arrange buttons
		float butonMargin = 75f;
		// Row width is the sum of the button widths plus 75 between each pair. Two 300-wide
		// buttons give 675, start at -337.5 and are centred at -187.5 and 187.5.
		float totalWidth = (_buttons.Length - 1) * butonMargin;
		foreach (MUDialogButton button in _buttons) {
			totalWidth += button.width;
		}
		float posX = -totalWidth * 0.5f;
		foreach (MUDialogButton button in _buttons) {
			float currentButtonW = button.width * 0.5f;
			posX += currentButtonW;
			button.transform.localPosition = new Vector3(posX, 0f,0f);
			button.height = 112f;
			posX += currentButtonW + butonMargin;
		}
		UUExt.SetWidth(_buttonContainer, totalWidth);
		}

		// When buttonInfos is null, no buttons are made or arranged, but the container is still
		// shown.
		UUExt.SetActive (_buttonContainer, true);
		PlayShow ();
	}

	[SerializeField] private RectTransform _buttonContainer;
    [SerializeField] private Text _musicTitle;
    [SerializeField] private Text _musicDetail;
    [SerializeField] private Text _beforeTakaratto;
    [SerializeField] private Text _afterTakaratto;
	private MUDialogButton[] _buttons;
}
