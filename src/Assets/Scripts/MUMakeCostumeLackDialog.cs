/*
 * Dialog that reports a material shortage and shows a row of buttons centred in a container.
 * ShowWithButton writes the message and builds a single OK-type button, using the change text and
 * action, then hands it to Show. Show resets the dialog and stores the completion callback. It
 * creates one button per entry that is not of Close type, lays them out horizontally with even
 * spacing, sizes the container to fit, and plays the show animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUMakeCostumeLackDialog : MUDialog
{
    [SerializeField] private RectTransform _buttonContainer;
    [SerializeField] private Text _materialInfo;

    private MUDialogButton[] _buttons;

    public static MUMakeCostumeLackDialog GetContentDialog(bool systemDialog = false)
    {
        return LoadAndInstantiate<MUMakeCostumeLackDialog>("MUMakeCostumeLackDialog", systemDialog);
    }

    public void ShowWithButton(string materialInfo, Action changeAction = null, string changeText = null, Action closeAction = null, string closeText = null, System.Action completion = null)
    {
        SetupDialog(materialInfo);
        // When no change text is given, a fixed default label is used.
        ButtonInfo b1 = new ButtonInfo(ButtonInfo.Type.Ok, changeText != null ? changeText : "閉じる", MUDialogButton.ColorType.Yellow, changeAction);
        ButtonInfo[] infos = {b1};
        this.Show(infos, completion);
    }

    private void SetupDialog(string materialInfo)
    {
        // The caller's material text comes first, then a blank line and a fixed shortage notice.
        _materialInfo.text = materialInfo + "\n\n素材が足りません";
    }

    /// <summary>
    /// <param name="buttonInfos">ダイアログに表示するボタン情報</param>
    /// <param name="completion">ダイアログ終了時に実行する処理</param>
    /// </summary>
    public void Show(ButtonInfo[] buttonInfos, System.Action completion)
    {
        // Reset runs before the completion is stored, so the new callback is the one kept.
        Reset();
        _completion = completion;

        int i = 0;
        bool closeButton = false;

        if (buttonInfos != null)
        {
            // The array is sized for every entry, and Array.Resize later trims it to the buttons
            // actually created, because Close entries are skipped.
            _buttons = new MUDialogButton[buttonInfos.Length];

            foreach (ButtonInfo buttonInfo in buttonInfos)
            {
                if (buttonInfo.type == ButtonInfo.Type.Close)
                {
                    closeButton = true;
                    continue;
                }

                MUDialogButton button = this._buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
                _buttons[i] = button;
                ++i;
                this.SetupButton(button, buttonInfo);
                // i is already incremented here, so ids start at "dialogButton1"; system dialogs
                // get an empty id.
                button.buttonId = (isSystemDialog) ? string.Empty : "dialogButton" + i;

                if (buttonInfo.type == ButtonInfo.Type.Cancel)
                {
                    closeButton = true;
                }
            }

            Array.Resize(ref _buttons, i);
            float space = 75;
            // With two buttons 300 wide, the total is 75 + 600 = 675. x starts at -337.5, so the
            // first centre is -187.5 and the second is 187.5, which keeps the row symmetric about
            // zero.
            float totalWidth = (_buttons.Length-1) * space;

            foreach (MUDialogButton button in _buttons)
            {
                totalWidth += button.width;
            }
            
            float x = -totalWidth * 0.5f;
            foreach (MUDialogButton button in _buttons)
            {
                float w = button.width * 0.5f;
                x += w;
                button.transform.localPosition = new Vector3(x, 0, 0);
                button.height = 112;
                x += w + space;
            }

            this._buttonContainer.SetWidth(totalWidth);
        }
        
        // The container is activated even when buttonInfos is null, in which case no buttons are
        // laid out.
        this._buttonContainer.SetActive(true);
        this.PlayShow(null);
    }
}
