/*
 * Opens trade dialogs through the shared content dialog: a confirmation with cancel and exchange
 * buttons, and a completion dialog with a close button. The content is filled from the setup data.
 * Each confirmation button first notifies the content, then runs the caller's optional callback.
 */
using UnityEngine;
using Weltavan;
using UU;

public class MUTradeDialog : MUDialogs
{	
	
	public static void ShowTradeConfirmDialog (MUTradeData.DialogSetUpData data ,System.Action okAction = null , System.Action cancelAction = null ,System.Action completion = null )
	{
		
		var content = MUDCTradeConfirmation.GetContent();
		content.SetContent(data);
		var cancel = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel , "いいえ" , MUDialogButton.ColorType.Red ,() =>
		                               {
			
			content.OnCancel();
			if(cancelAction != null) cancelAction();
		});
		var ok = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok , "交換する" , MUDialogButton.ColorType.Green , () =>
		                                 {
			
			content.OnOk();
			if(okAction != null) okAction();
		});
		// Hides the exchange button while the selected count is 0, so a zero-quantity trade cannot
		// be confirmed; any nonzero count shows the button again.
		content.oncountChanged += () => {
			
			if(content.currentselect == 0)
			{
				ok.SetActive(false);
			}
			else
			{
				ok.SetActive(true);
			}
		};
		// Buttons are passed cancel first, then ok.
		MUContentDialog.GetContentDialog().Show("アイテム交換確認", content, new  MUDialog.ButtonInfo[]{cancel,ok}
		                                        , completion);
	}

	public static void ShowTradeFinishDialog(MUTradeData.DialogSetUpData data , int selectcount, System.Action okAction = null , System.Action completion = null)
	{

		var content = MUDCTradeFinsh.GetContent();
		content.SetContent(data,selectcount);

		MUContentDialog.GetContentDialog().ShowWithButton("交換完了",content ,okAction ,"閉じる", null, null, completion);
	}
}
