/*
 * Static helpers that open the shop's dialogs. ShowShopItemListDialog sends a lineup request
 * filtered by display type, stores the response in the shared static field, then fills a purchase
 * content with it and shows that content in a content dialog; closing through the first button
 * deletes the downloaded banner images. The Takaratto type shows only a sale-ended notice.
 * ShowSCPDialog and ShowSettlementDialog fetch a page URL from the server and show it in web-view
 * content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Weltavan;
using UU;

using static Weltavan.ServerApi.SApis;

public class MUShopDialog : MUDialogs
{
	/// <summary>
	/// Shared by every call and overwritten by each lineup response; the completion delegate reads
	/// whatever the latest response stored.
	/// </summary>
	static MUShopJWData.MUShopLineUpDatas datas;

	/// <summary>
	/// Shows a list the caller already has, with no server request. The action passed in the button
	/// position is DeleteImages, so the content's textures are freed through that button.
	/// </summary>
	public static void ShowItemListDialog(string title, List<MUShopJWData.MUShopLineUpData> target, bool btnactive = false, Action okAction = null, string okText = null, Action cancelaction = null, string cancelText = null, Action completion = null)
	{
		var content = MUShopPurchaseDialogWithButtonContent.GetContent();
		content.SetContent( target,btnactive );

		MUContentDialog.GetContentDialog( false, true ).ShowWithButton( title, content, delegate()
																	   { content.DeleteImages(); }, okText, cancelaction, cancelText,
																	   completion );
	
	}

	//タカラット購入、エンヌ、上限購入、チケットなどショップ全部。
	//どれが選択されるかはここで選んで出し分ける
	public static void ShowShopItemListDialog(MUShopJWData.DisplayType type, Action okAction = null, string okText = "閉じる", Action cancelaction = null, string cancelText = null, Action completion = null)
	{
		// The title stays empty for any type the switch below does not handle.
		string title = string.Empty;
		bool btnactive = false;
		// Takaratto makes no server call and shows only the notice.
		if (type == MUShopJWData.DisplayType.Takaratto)
		{
			MUDialogs.Show("販売終了", "タカラットの販売は終了しました。", null, "閉じる", null, null, null);
		}
		else
		{
			// The send data carries the display type so that the server returns only that
			// category's lineup.
			MUShopJWData.ShopLineupSendData info = new MUShopJWData.ShopLineupSendData();
			info.displaytype = type;

			// Each handled case sets its own title; btnactive is false in every case, so the
			// content's buttons stay hidden.
			switch (type) {
			case MUShopJWData.DisplayType.Ennu:
				title = "エンヌ購入";
				btnactive = false;
				break;
			case MUShopJWData.DisplayType.Extension:
				title = "上限UP購入";
				btnactive = false;
				break;
					case MUShopJWData.DisplayType.Ticket:
				title = "チケット購入";
				btnactive = false;
				break;
					case MUShopJWData.DisplayType.Event:
				title = "イベント限定アイテム購入";
				btnactive = false;
				break;
			default:
				break;
			}


			MUServerApi.instance.InvokeWWW(
				new UUServerApi.IApi[] {
				new MUServerApisShop.NormalLineUpSelect(info, delegate(UUServerApi.IApi api, UUServerApi.Response responce)
			{
						datas = UU.JWData.Create<MUShopJWData.MUShopLineUpDatas>(responce.data, null);
					})
				}
				,
				delegate ()
					{
						// Builds a new content instance from the stored lineup; its item images
						// download in a coroutine after the dialog opens.
						var content = MUShopPurchaseDialogWithButtonContent.GetContent();
						content.SetContent(datas.datas, btnactive);

						MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, content, delegate ()
						{ content.DeleteImages(); }, okText, cancelaction, cancelText,
						completion);
					}
			);
		}
	}
	

	//特定商取引法に基づく表示窓開いてfixed/tokushohoをたたいてurlをwebviewに与えるAPI
		//urlはキーがurl
	public static void ShowSCPDialog(string title, Action showTakaratAction = null)
	{
		// Content is shown only when the response code is 0. The URL is read from the "url" key,
		// with an empty string if the key is missing, and showTakaratAction becomes the dialog's
		// button action.
		MUServerApi.instance.InvokeWWW(new Page("fixed/tokushoho", delegate (UUServerApi.IApi api, UUServerApi.Response result) {
			if (result.code == 0) {
				var info = MUShopWebviewDialogContent.GetContent();
				info.SetContent(SafeValue.GetString(result.data as IDictionary, "url", String.Empty));
				MUContentDialog.GetContentDialog(false,true).ShowWithButton(title, info, showTakaratAction, "閉じる", null, null, null);
			}
		}));
	}

	//資金決済法に基づく表示窓開いてfixed/shikinをたたいてurlをwebviewに与えるAPI
		//urlはキーがurl
	public static void ShowSettlementDialog(string title, Action showTakaratAction = null)
	{
		// Same flow as ShowSCPDialog, using the fixed/shikin page.
		MUServerApi.instance.InvokeWWW(new Page("fixed/shikin", delegate (UUServerApi.IApi api, UUServerApi.Response result) {
			if (result.code == 0) {
				var info = MUShopWebviewDialogContent.GetContent();
				info.SetContent(SafeValue.GetString(result.data as IDictionary, "url", String.Empty));
				MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, info, showTakaratAction, "閉じる", null, null, null);
			}
		}));
	}
}
