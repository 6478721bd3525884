/*
 * Static helpers that build and show the exchange confirmation and finish dialogs. The
 * confirmation's cancel and OK buttons call the content first and then the caller's optional
 * action. The OK button is hidden whenever the chosen count drops to zero. A successful exchange
 * reaches the finish dialog through the confirmation content's own OK handling.
 */
using UnityEngine;

public class MUStoryEventTradeDialogs : MUDialogs
{
    /// <summary>
    /// 消耗アイテム交換確認
    /// </summary>
    public static void ShowEventTradeConfirmDialog(MUStoryEventTradeListItemView.EventTradeItemInfo data, string devoteItemName, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null)
    {
        var content = MUDCEventTradeConfirmation.GetContent();
        // The content is filled before the buttons are made, so the dialog opens with a count of
        // one.
        content.SetContent(data, devoteItemName);

        var cancel = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, "いいえ", MUDialogButton.ColorType.Red, () => {
            content.OnCancel();
            if (cancelAction != null)
                cancelAction();
        });

        var ok = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, "交換する", MUDialogButton.ColorType.Green, () => {
            content.OnOk();
            if (okAction != null)
                okAction();
        });

        // Keeps OK unusable at a count of zero; the content fires this after each accepted change.
        content.oncountChanged += () => { 
            if (content.currentselect == 0)
            {
                ok.SetActive (false);
            }else
            {
                ok.SetActive (true);
            }
        };

        MUContentDialog.GetContentDialog()
                       .Show("アイテム交換確認", content, new MUDialog.ButtonInfo[] { cancel, ok }, completion );
    }

    /// <summary>
    /// 消耗アイテム交換完了
    /// </summary>
    public static void ShowEventTradeFinishDialog(MUStoryEventTradeListItemView.EventTradeItemInfo data, int tradeValue, System.Action okAction = null, System.Action completion = null)
    {
        var content = MUDCEventTradeFinsh.GetContent();
        content.SetContent(data, tradeValue);
        
        MUContentDialog.GetContentDialog()
                    .ShowWithButton("交換完了", content, okAction, "閉じる", null, null, completion );
    }
}
