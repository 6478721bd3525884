/*
 * Static entry points for the present box. ShowPresentListDialog fetches presents, first loading
 * item data when the user holds no items, shows a pending present box tutorial slide, then opens
 * the list dialog. Single and bulk receive send a request, show an error dialog leading back to
 * the list on their error code, otherwise parse the result, refresh owned costumes when costumes
 * arrived, and show a result dialog. Each step continues in InvokeWWW's completion callback, which
 * reads values the response handler stored in captured locals.
 */
using System;
using UU;
using Weltavan.ServerApi;
using static UUResources;
using System.Collections.Generic;
using UnityEngine;

public class MUPresentDialog : MUDialogs
{

	/// <summary>
	/// プレゼントリスト表示用コンテンツダイアログ表示。
	/// </summary>
	/// <param name="completion">成功時のコールバック。</param>
	public static void ShowPresentListDialog(Action completion = null)
	{
		// Captured by the response handler and read in the completion callbacks; they get this
		// empty instance if nothing was parsed.
		var responce = new MUPresentJWData.PresentListResponceDataList();

		//初回取得時に、リストを表示
		var send = new MUPresentJWData.PresentListSendData();
		// Only this fixed range is requested.
		send.range = "1-10";
		// An empty local item list triggers an item data request first, and the present list
		// request is issued from its completion callback.
		if(MUGameManager.instance.ownUserData.items.Count == 0)
		{
			// アイテムデータの取得
			MUServerApi.instance.InvokeWWW(
				new SApis.MakeCostume.ItemData(
					(UUServerApi.IApi api, UUServerApi.Response response) =>
					{
						//--アイテムデータ取得--
						var json1 = UU.JWData.Create<MUItemDataList>(response.data);
						//--ユーザーデータに格納をさせる--
						MUGameManager.instance.ownUserData.SetItems(json1.itemList);
					}),
				() =>
				{
					// プレゼント一覧データの取得
					MUServerApi.instance.InvokeWWW(
						new SApis.MUServerApisPresent.PresentList(
							send,
							(UUServerApi.IApi api, UUServerApi.Response responce_) =>
							{
							responce = UU.JWData.Create<MUPresentJWData.PresentListResponceDataList>(responce_.data);
							}),
						() =>
						{
							var viewRequests = new List<IRequest>();
							// A non-null result means a present box slide is still pending and its
							// resources were queued in viewRequests.
							var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.PresentBox, viewRequests);
							//---初回起動時---
							if(tutorialSlide != null)
							{
								// The progress indicator covers the resource load and ends before
								// the slide opens.
								MUGameManager.instance.BeginWWWProgress();
								RequestGroup.LoadGroup(viewRequests.ToArray(), result =>
								{
									MUGameManager.instance.EndWWWProgress();
									MUTutorialSlide.Show(tutorialSlide, () =>
									{
										// The list opens from the slide's completion callback,
										// after it closes.
										ShowPresentListDialog(responce, completion);
									}, true);
								});
							}
							else
							{
								ShowPresentListDialog(responce, completion);
							}
						});
				});
		}
		else
		{
			// プレゼント一覧データの取得
			MUServerApi.instance.InvokeWWW(
				new SApis.MUServerApisPresent.PresentList(
					send,
					(UUServerApi.IApi api, UUServerApi.Response responce_) =>
					{
					// Same flow as the branch above, without the item data step.
					responce = UU.JWData.Create<MUPresentJWData.PresentListResponceDataList>(responce_.data);
					}),
				() =>
				{
					var viewRequests = new List<IRequest>();
					var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.PresentBox, viewRequests);
					//---初回起動時---
					if(tutorialSlide != null)
					{
						MUGameManager.instance.BeginWWWProgress();
						RequestGroup.LoadGroup(viewRequests.ToArray(), result =>
						{
							MUGameManager.instance.EndWWWProgress();
							MUTutorialSlide.Show(tutorialSlide, () =>
							{
								ShowPresentListDialog(responce, completion);
							}, true);
						});
					}
					else
					{
						ShowPresentListDialog(responce, completion);
					}

				});
		}
	}

	/// <summary>
	/// プレゼント一覧表示
	/// </summary>
	/// <param name="data">レスポンス</param>
	/// <param name="completion">完了ハンドラ</param>
	private static void ShowPresentListDialog(MUPresentJWData.PresentListResponceDataList data, Action completion = null)
	{
		var listcontent = MUPresentListDialogContent.GetContent();
		listcontent.SetContent(data);

		//受け取るPresentがなければ一括受取も表示しない。
		if(data.list.Count == 0)
		{
			// With no presents bulk receive is left out, and the close label goes in the first
			// button slot with no action.
			MUContentDialog.GetContentDialog().ShowWithButton("プレゼント",listcontent
				, null, "閉じる"
				, null, null
				, completion);
		}
		else
		{
			// Otherwise the first button starts bulk receive and a second, action-less button
			// carries the close label.
			MUContentDialog.GetContentDialog().ShowWithButton("プレゼント",listcontent
				, () =>
					{
						ShowBulkReceivePresentDialog();
					} ,  "一括受取"
				, null, "閉じる"
				, completion);
		}
	}

	/// <summary>
	/// 受け取りエラー表示用コンテンツダイアログ表示。
	/// </summary>
	/// <param name="title">タイトル。</param>
	/// <param name="info">アイテム情報。</param>
	/// <param name="okAction">okアクション。</param>
	/// <param name="okText">okテキスト。</param>
	/// <param name="cancelaction">cancelアクション。</param>
	/// <param name="cancelText">cancelテキスト。</param>
	/// <param name="completion">コンプリートハンドラ。</param>
	public static void ShowErrorDialog(string title, MUPresentBoxListView.ItemInfo info = null, Action okAction = null, string okText = null, Action cancelaction = null, string cancelText = null, Action completion = null)
	{
		// info may be null, as the bulk path passes it.
		var content = MUPresentReceiveErrorDialogContent.GetContent();
		content.SetContent(info);
		MUContentDialog.GetContentDialog().ShowWithButton(title, content, okAction, okText, cancelaction, cancelText, completion);
	}

	/// <summary>
	/// プレゼントの受け取り表示用コンテンツダイアログ表示。
	/// </summary>
	/// <param name="title">タイトル。</param>
	/// <param name="iteminfo_">アイテム情報。</param>
	/// <param name="okAction">okアクション。</param>
	/// <param name="okText">okテキスト。</param>
	/// <param name="cancelaction">cancelアクション。</param>
	/// <param name="cancelText">cancelテキスト。</param>
	/// <param name="completion">コンプリートハンドラ。</param>
	public static void ShowReceivePresentDialog(string title, MUPresentBoxListView.ItemInfo iteminfo_, Action okAction = null, string okText = null, Action cancelaction = null, string cancelText = null, Action completion = null)
	{
		var responce = new MUPresentJWData.PresentRecieveSendData();
		// Single receive sends a one-element list holding this present's userBoxId.
		responce.list = new List<int>{iteminfo_.data.userBoxId};

		var receivereoponce = new MUPresentJWData.PresentReceiveResponceData();

		// プレゼントの受け取り
		MUServerApi.instance.InvokeWWW(
			new SApis.MUServerApisPresent.PresentRecieve(
				responce,
				(UUServerApi.IApi api, UUServerApi.Response responce_) =>
				{
				// Code 500 is treated as a receive failure: an error dialog whose close reopens
				// the list, and the handler returns before receivereoponce is filled.
				if(responce_.code == 500)
				{
					ShowErrorDialog("エラー",iteminfo_, () =>
						{
							ShowPresentListDialog();
						}, "閉じる");
					return;
				}
					// The payload is read under its result key.
					receivereoponce = UU.JWData.Create<MUPresentJWData.PresentReceiveResponceData>(UU.SafeValue.AsDictionary(responce_.data), "result");
				}),
			() =>
			{
				//ここからコンテンツダイアログに渡す。
				var listcontent = MUPresentReceiveDialogContent.GetContent();

				// An empty item list is taken as a costume receipt: owned costumes are refetched
				// without waiting and the first costume entry is shown; otherwise the first item
				// entry is shown.
				if(receivereoponce.receiveInfoList.items.item.Count == 0)
				{
					MUServerApi.instance.InvokeWWW(new SApis.Costume.UserList(false,
						(UUServerApi.IApi api, UUServerApi.Response responce_) =>
						{

							MUGameManager.instance.ownUserData.SafeAddCostumeRange(responce_.data as UU.JWDataList<MUCostumeData>);
						}), null);
					listcontent.SetContent(receivereoponce.receiveInfoList.items.cos[0]);
				}
				else
				{
					listcontent.SetContent(receivereoponce.receiveInfoList.items.item[0]);
				}

				// UpdateUI runs as the dialog's completion handler.
				MUContentDialog.GetContentDialog().ShowWithButton(title, listcontent, okAction, okText, cancelaction, cancelText, () =>
						{
							UpdateUI(receivereoponce);
						});
			});
	}

	private static void UpdateUI(MUPresentJWData.PresentReceiveResponceData receivereoponce_)
	{
		// Needs MUHomeUIUserStatus in the scene and a GameObject named Present with an MUUIBadge
		// child, whose number becomes the response count.
		UnityEngine.Object.FindObjectOfType<MUHomeUIUserStatus>().UpdateStatus();
		// HOME画面小メニューの新着更新します
		var test = UnityEngine.GameObject.Find("Present");
		test.GetComponentInChildren<MUUIBadge>().number = receivereoponce_.count;
	}

	/// <summary>
	/// プレゼント一括受け取り確認表示用コンテンツダイアログ表示。
	/// </summary>
	/// <param name="completion">成功時のコールバック。</param>
	public static void ShowBulkReceivePresentDialog(Action completion = null)
	{
		var listcontent = MUPresentBulkReceiveDialogContent.GetContent();
			// Confirmation step: OK runs the bulk receive and result dialog, while the close
			// button has no action.
			MUContentDialog.GetContentDialog().ShowWithButton("プレゼント一括受け取り",listcontent , 
				() =>
				{
					ShowBulkReceiveResultPresentDialog();
				}
				, "受け取る"
				, null, "閉じる"
				, completion);
	}

	/// <summary>
	/// プレゼント一括受け取り結果表示用コンテンツダイアログ表示。
	/// </summary>
	/// <param name="completion">成功時のコールバック。</param>
	public static void ShowBulkReceiveResultPresentDialog(Action completion = null)
	{
		var responce = new MUPresentJWData.PresentAllRecieveSendData();

		var receivereoponce = new MUPresentJWData.PresentReceiveResponceData();

		// プレゼントの受け取り
		MUServerApi.instance.InvokeWWW(
			new SApis.MUServerApisPresent.PresentRecieveAll(
				responce,
				(UUServerApi.IApi api, UUServerApi.Response responce_) =>
				{
					// Bulk receive checks code 501 rather than 500, and its error dialog gets no
					// item info.
					if(responce_.code == 501)
					{
						ShowErrorDialog("エラー",null, () =>
							{
								ShowPresentListDialog();
							}, "閉じる");
						return;
					}
					receivereoponce = UU.JWData.Create<MUPresentJWData.PresentReceiveResponceData>(UU.SafeValue.AsDictionary(responce_.data), "result");
				}),
			() =>
			{
				// Owned costumes are refetched only when costumes arrived, and the result dialog
				// opens without waiting for them.
				if(receivereoponce.receiveInfoList.items.cos.Count != 0)
				{
					MUServerApi.instance.InvokeWWW(new SApis.Costume.UserList(false,
						(UUServerApi.IApi api, UUServerApi.Response responce_) =>
						{

							MUGameManager.instance.ownUserData.SafeAddCostumeRange(responce_.data as UU.JWDataList<MUCostumeData>);
						}), null);
				}
				//ここからコンテンツダイアログに渡す。
				//先にコンテンツ受取
				var listcontent = MUPresentBulkReceiveResultDialogContent.GetContent();

				// SetContent also adds received money, Takaratto and known materials to local user
				// data and updates the header and badge.
				listcontent.SetContent(receivereoponce);
				MUContentDialog.GetContentDialog().ShowWithButton("プレゼント受け取り",listcontent, 
					() =>
					{
					// Closing the result reopens the present list with a fresh request.
					ShowPresentListDialog();
					} ,"閉じる" ,null, null, completion);
			});
	}
}
