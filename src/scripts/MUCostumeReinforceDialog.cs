/*
 * Opens the reinforcement confirmation dialog. It builds a content panel filled with the selected
 * materials and the before and after costume stats. That panel is shown in a content dialog whose
 * confirm button runs okAction and whose back button runs cancelAction. completion is passed
 * through to ShowWithButton, and all three callbacks may be null.
 */
using UnityEngine;

/// <summary>
/// main window -> scene scale ui -> overay
/// </summary>
public class MUCostumeReinforceDialog : MUDialogs {
	#region - static methods
	public static void ShowCostumeReinforceDetailDialog(MUCostumeReinforceMaterialListItem.ItemInfo[] useitem , MUCostumeReinforceMaterialListWindow.CostumeStatus st, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null ){

		var dialogcontent = MUCostumeReinforceDialogContent.GetContent();
		dialogcontent.SetContent(useitem , st);
        

		var customdialog = MUContentDialog.GetContentDialog();
		customdialog.ShowWithButton(
			"強化確認",
			dialogcontent,
			okAction,
			"強化する",
			cancelAction,
			"戻る",
			completion  
		);
	}
	#endregion
}
