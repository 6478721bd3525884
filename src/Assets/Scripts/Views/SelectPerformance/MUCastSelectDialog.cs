/*
 * Shows a dialog with a title and two buttons, Cancel then OK, laid out in a centered row, and
 * runs showAction after that. Show resets the dialog and stores the completion. It then creates
 * each button from a prefab and sums the button widths and fixed gaps to place them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パフォーマー選択のダイアログ。
/// 選ぶのは画面のキャスト選択(表示時に showAction で出す)で、ダイアログはタイトルとボタンを持つ。
/// </summary>
public class MUCastSelectDialog : MUDialog
{
    [SerializeField]
    private Text _titleText;

    [SerializeField]
    private RectTransform _buttonContainer;

    private MUDialogButton[] _buttons;

    public static MUCastSelectDialog GetContentDialog(bool systemDialog = false)
    {
        return LoadAndInstantiate<MUCastSelectDialog>("MUCastSelectDialog", systemDialog);
    }

    public void ShowWithButton(string title, Action showAction, Action okAction = null, string okText = null, Action cancelAction = null, string cancelText = null, Action completion = null)
    {
        _titleText.text = title;

        // Default labels are used when the texts are null; cancel comes first, so it sits on the
        // left.
        var cancel = new ButtonInfo(ButtonInfo.Type.Cancel, cancelText ?? "戻る", MUDialogButton.ColorType.Red, cancelAction);
        var ok = new ButtonInfo(ButtonInfo.Type.Ok, okText ?? "OK", MUDialogButton.ColorType.Yellow, okAction);
        Show(new ButtonInfo[] { cancel, ok }, completion);

        // Runs after Show, so the caller's own display starts once the dialog is built.
        if (showAction != null)
        {
            showAction();
        }
    }

    private void Show(ButtonInfo[] buttonInfos, Action completion)
    {
        Reset();
        _completion = completion;

        const float space = 75.0f;
        _buttons = new MUDialogButton[buttonInfos.Length];
        // Starts with the gaps: n buttons have n - 1 gaps of 75.
        var totalWidth = (buttonInfos.Length - 1) * space;
        for (int i = 0; i < buttonInfos.Length; ++i)
        {
            var button = _buttonContainer.AddChild<MUDialogButton>("Dialog/MUDialogButton");
            SetupButton(button, buttonInfos[i]);
            // System dialogs get no id; others get dialogButton1, dialogButton2 in order.
            button.buttonId = isSystemDialog ? string.Empty : "dialogButton" + (i + 1);
            _buttons[i] = button;
            totalWidth += button.width;
        }

        // Centers the row: two buttons 200 wide give a total of 475, so x starts at -237.5 and the
        // centers land at -137.5 and 137.5.
        var x = -totalWidth * 0.5f;
        foreach (var button in _buttons)
        {
            var halfWidth = button.width * 0.5f;
            x += halfWidth;
            button.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
            button.height = 112;
            x += halfWidth + space;
        }
        _buttonContainer.SetWidth(totalWidth);
        _buttonContainer.SetActive(true);

        PlayShow();
    }
}
