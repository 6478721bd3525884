/*
 * Static helpers that open dialogs for performance selection and event items. Each one builds its
 * content, fills it, then passes a title, that content and button actions and labels to a content
 * dialog. The singer pickers wrap the OK callback so it receives the id chosen in the content. The
 * boost item helpers chain into each other: confirming use calls the server, then shows a result
 * dialog. Declining goes back to the boost item list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceDialogs : MUDialogs
{
	public static void ShowSelectSinger (List<int> singerIdList, int currentSingerId, Action<int> okAction = null, Action cancelAction = null, Action completion = null)
	{
		var content = MUSelectPerformanceSingerDialogContent.GetContent ();
		content.SetContent (singerIdList, currentSingerId);

		// The chosen id is read from the content when OK is pressed, not when the dialog opens, so
		// it reflects the user's final pick. A null okAction makes OK just close.
		Action ok = delegate() {
			if (okAction != null) {
				okAction (content.selectSingerId);
			}
		};

		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("シンガー選択",
			                 content,
			                 ok,
			                 "決定",
			                 cancelAction,
			                 "閉じる",
			                 completion);
	}

	/// <summary>
	/// ファン数順位照会で使用
	/// </summary>
	public static void ShowSelectSingerRankingScene (List<int> singerIdList, int currentSingerId, Action<int> okAction = null, Action cancelAction = null, Action completion = null)
	{
		var content = MUSelectPerformanceSingerDialogContent.GetContent ();
		content.SetContent (singerIdList, currentSingerId);

		Action ok = delegate() {
			if (okAction != null) {
				okAction (content.selectSingerId);
			}
		};

		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("キャスト選択",
            content,
            ok,
            "選択",
            cancelAction,
            "閉じる",
            completion);
	}

	/// <summary>
	/// cancelAction goes to the content, not to the close button, which gets an empty delegate. The
	/// OK button leaves for the costume creation scene and passes gachaid, which defaults to 0.
	/// </summary>
	public static void ShowSlayerCostume (Texture bannerImg, List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> list, Action cancelAction = null,int gachaid=0)
	{
		var content = MUSlayerCostumeDialogContent.GetContent ();
		content.SetContent (bannerImg, list, cancelAction);

		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("特効衣装リスト", 
			content, 
			delegate {
				MUGameManager.instance.ChangeScene(MUSceneID.CreateCostume,new MUCostumeGachaManager.SetupData(gachaid));
			}, 
			"ガチャで入手", 			
			delegate {
			},
			"閉じる");
	}

	/// <summary>
	/// The start button runs action. The back button runs nothing beyond the dialog's own closing.
	/// </summary>
	public static void ShowStart (MUSelectPerformanceMusicUnit unit, Action action)
	{
		var content = MUSelectPerformanceShowStartDialogContent.GetContent ();
		content.SetContent (unit);
		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("公演確認", 
			content, 
			delegate {
				action.Invoke();
			}, 
			"公演スタート", 			
			delegate {
			},
			"戻る");
	}

	public static void ShowStatusDetail (int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
	{
		var content = MUSelectPerformanceStatusDetailDialogContent.GetContent ();
		content.SetContent (performerId, seriesList, attr);

		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("ステータス詳細",
			content,
			delegate {
			},
			"閉じる");		
	}

	public static void ShowBoostItem (Action completion = null)
	{
		var content = MUEventStoryBoostItemDialogContent.GetContent ();
		content.SetContent ();
		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("ブーストアイテム確認",
			content,
			delegate {
			},
			"閉じる",
			null,
			null,
			completion);			
	}

	/// <summary>
	/// Yes sends UseBoostItem for the item id held in the content. When the request batch ends, the
	/// used-item dialog opens and callapi is passed on to it. The response callback takes no action
	/// for any code. No reopens the boost item list with no completion.
	/// </summary>
	public static void ShowUseBoostItem (MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp, Action callapi)
	{		
		MUEventStoryUseBoostItemDialogContent content = MUEventStoryUseBoostItemDialogContent.GetContent ();
		content.SetContent (data, sp);
		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("ブーストアイテム使用確認",
			content,
			delegate {

				// ブーストアイテムを使うAPI コール
				MUServerApi.instance.InvokeWWW (new MUServerApi.IApi[] {
					new Weltavan.ServerApi.SApis.Play.Event.UseBoostItem(content.GetItemId(), delegate(MUServerApi.IApi api, MUServerApi.Response responce) {
						if (responce.code == 0) {
						}
                })
				}, delegate {
					// ブーストアイテムを使いましたダイアログを表示する
					ShowUsedBoostItem(data,sp,callapi);
            });
			},
			"はい",
			delegate {
				// ブーストアイテム確認ダイアログに遷移する
				ShowBoostItem (null);
			},
			"いいえ");			
	}

	/// <summary>
	/// callapi is tied to the OK button, so it runs only after the user acknowledges the result.
	/// </summary>
	public static void ShowUsedBoostItem (MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp, Action callapi)
	{		
		MUEventStoryUsedBoostItemDialogContent content = MUEventStoryUsedBoostItemDialogContent.GetContent ();
		content.SetContent (data, sp);
		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("ブーストアイテム使用確認",
			content,
			callapi,
			"OK");			
	}

	/// <summary>
	/// The OK button does nothing itself. The caller's follow-up goes in completion, the last
	/// argument.
	/// </summary>
	public static void ShowDevoteItem (Sprite sp, int devoteVal, int currentPoint, Action completion)
	{		
		MUEventStoryDevoteItemDialogContent content = MUEventStoryDevoteItemDialogContent.GetContent ();
		content.SetContent (sp, devoteVal, currentPoint);
		MUContentDialog.GetContentDialog (false, true).ShowWithButton ("贈り物",
			content,
			delegate {
			},
			"OK",
			null,
			null,
			completion);			
	}
}
