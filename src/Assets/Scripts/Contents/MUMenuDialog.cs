/*
 * Handles the main menu's button callbacks. Most of them change scene with the QuickStar
 * transition. OnTitle asks for confirmation first through a message dialog, and OnTakeOverTop
 * opens the takeover entry dialog, whose two buttons open the password input and password setting
 * dialogs. ShowMenu is a static helper that wraps a menu prefab in a content dialog.
 */
using System;
using UnityEngine;


public class MUMenuDialog : MUDialog {

	/// <summary>
	/// メニューダイアログの表示
	/// </summary>
	/// <param name="prefabContent">プレファブ</param>
	/// <param name="okAction">終了時の処理(プレファブ専用処理)</param>
	/// <param name="completion">アニメーション終了時の処理</param>
	public static void ShowMenu(GameObject prefabContent,Action okAction = null, Action completion = null)
	{
		// If the prefab has no MUDCMenuDialog component, menu is null and nothing is shown.
		MUDCMenuDialog menu = UUMonoBehaviour.InstantiateAndGetComponent<MUDCMenuDialog>(prefabContent);
	
		if (menu != null) 
		{
			// The single button is Cancel-typed, but it runs okAction when pressed.
			MUContentDialog.GetContentDialog().Show("メニュー",menu, 
				new[]
				{
					new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, "閉じる", MUDialogButton.ColorType.Yellow, okAction)
				}, completion);
		}
	}
		

	// Click action
	private static Action chb;
	private static Action chc;
	private static Action chd;
	private static Action che;

	public void Show() {
		Reset();

		PlayShow();
	}

	public void OnTitle()
	{
		// Show dialog : contents -> message
		MUMessageDialog
			.GetContentDialog(false)
			.ShowWithButton("タイトルへ", "タイトル画面へ戻りますか？",()=>{
				MUGame.ChangeScene(MUTitleID.value, MUSceneTransitionType.QuickStar);
			}, "戻る", ()=>{
			}, "キャンセル");			

	}

	//フレンドページに遷移
	public void OnFriend()
	{
		MUGame.ChangeScene(MUSceneID.Friend, MUSceneTransitionType.QuickStar);
	}

	//視聴ページに遷移
	public void OnMusic()
	{
		MUGame.ChangeScene(MUSceneID.ListenMusic, MUSceneTransitionType.QuickStar);
	}

	//ランキングページに遷移
	public void OnRanking()
	{
		MUGame.ChangeScene(MUSceneID.Ranking, MUSceneTransitionType.QuickStar);
	}

	//道具箱の遷移(未実装)
	public void OnItem()
	{
	}

	//引継ぎ(ユーザーデータ)ページに遷移
	public void OnTakeOverTop()
	{
		// The OK slot opens the input dialog, and the Cancel-typed slot opens the setting dialog;
		// each opens a new instance with default labels.
		MUDataTakeOverTopDialog.GetContentDialog().ShowWithButton(()=>
			{
				MUDataTakeOverPWInputDialog.GetContentDialog().ShowWithButton();
			}, "引き継ぎ入力", ()=>
			{
				MUDataTakeOverPWConfigDialog.GetContentDialog().ShowWithButton();
			}, "引き継ぎ設定");
	}
}
