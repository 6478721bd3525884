/*
 * Main menu dialog content whose button handlers switch scene, open another dialog or start the
 * takeover-code flow. Button ids are assigned while the dialog is shown and cleared before it
 * hides. The takeover flow starts in OnTakeOverTop, which may load and show a tutorial slide
 * before the inheriting-data dialog. That dialog's issue action calls CreateId, which requests a
 * code from the server and shows it in a second dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

using static Weltavan.ServerApi.SApis;

/// <summary>
/// メニュー用ダイアログ
/// </summary>
public class MUDCMenuDialog : MUDialogContent
{
#region serialize
	[SerializeField] List<MUUIButton> _buttons;
#endregion

#region public
	public override void OnDidShow()
	{
		base.OnDidShow();
		// Each button's id comes from its GameObject name, e.g. a button named Friend gets
		// menu_Friend; OnWillHide resets every id to null.
		foreach(var button in _buttons)
			button.buttonId = "menu_" + button.name;
	}

	public override void OnWillHide()
	{
		base.OnWillHide();
		foreach(var button in _buttons)
			button.buttonId = null;
	}

	public void OnTitle()
	{
		// The yes action returns to the title scene; the no action is an empty lambda, so choosing
		// it triggers nothing else.
		MUDialogs.Show(
			"タイトルへ",
			"タイトル画面へ戻りますか？",
			() => MUGame.ChangeScene(MUTitleID.value, MUSceneTransitionType.QuickStar),
			"はい",
			() => {},
			"いいえ",
			null
		);
	}

	public void OnFriend()
	{
		MUGame.ChangeScene(MUSceneID.Friend, MUSceneTransitionType.QuickStar);
	}

	public void OnMusic()
	{
		MUGame.ChangeScene(MUSceneID.ListenMusic, MUSceneTransitionType.QuickStar);
	}

	public void OnRanking()
	{
		MUGame.ChangeScene(MUSceneID.Ranking, MUSceneTransitionType.QuickStar);
	}

	public void OnConfig()
	{
		// Config and the waiting room use a fade transition; the other scene buttons here use
		// QuickStar.
		MUGame.ChangeScene(MUSceneID.Config, MUSceneTransitionType.Fade);
	}

	public void OnItem()
	{
		MUGame.ChangeScene(MUSceneID.Inventory, MUSceneTransitionType.QuickStar);
	}

	public void OnProfile()
	{
		MUGame.ChangeScene(MUSceneID.Profile, MUSceneTransitionType.QuickStar);
	}

	public void OnTrade()
	{
		MUGame.ChangeScene(MUSceneID.Trade, MUSceneTransitionType.QuickStar);
	}

	public void OnWaitingRoom()
	{
		MUGame.ChangeScene(MUSceneID.WaitingRoom, MUSceneTransitionType.Fade);
	}
	

	public void OnTakeOverTop()
	{
		System.Action dialog = () => MUInheritingDataDialog.ShowInheritingDataDialog("引き継ぎ設定", "コード発行", null, () => {CreateId();}, null, null);

		var requests = new List<UUResources.IRequest>();
		MUTutorialSlide slide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Takeover, requests);

		// A non-null slide means its resources were queued in requests; after loading, the slide
		// is shown with the dialog action to run after it.
		if(slide != null)
		{
			MUGameManager.instance.BeginWWWProgress();
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => 
				{	
					MUGameManager.instance.EndWWWProgress();
					MUTutorialSlide.Show(slide, dialog, true);
				});
		}
		else
			dialog();
	}

	void CreateId()
	{
		// re starts as an empty response and is replaced inside the API callback; the completion
		// callback then reads pid from whatever re holds.
		var re = new CreateIdReponce();
		MUServerApi.instance.InvokeWWW(new[] {
			new MUServerApisInheritingData.CreateId((api,responce) =>
				{
					re = UU.JWData.Create<CreateIdReponce> (responce.data);
				}),
		},
		() =>
		{
			MUInheritingDataDialog.ShowInheritingDataDialogCreate("引き継ぎコード発行", re.pid,null,null,null,null,null);
		});
	}

	public void OnHelp()
	{
		MUDialogs.ShowWebView("help", "ヘルプ", null);
	}

	public void OnContactUs()
	{
		MUContactUs.Show();
	}

	public void OnVariousList()
	{
		var content = MUDCVariousList.GetContent();
		MUContentDialog.GetContentDialog().ShowWithButton("各種表記", content);
	}

	/// <summary>
	/// タカラット所持数確認ダイアログを表示する
	/// </summary>
	public void OnTakarattoInfo()
	{
		var content = MUDCTacaratInfo.GetContent();
		// SetContent fills the counts from the current user data before the dialog is shown.
		content.SetContent();
		MUContentDialog.GetContentDialog().ShowWithButton("タカラット所持確認", content);
	}
#endregion
}
