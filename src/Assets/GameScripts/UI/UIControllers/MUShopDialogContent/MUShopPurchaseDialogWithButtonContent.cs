/*
 * Dialog content that lists purchasable shop items and drives buying them. SetContent toggles the
 * button row and starts a coroutine that downloads each sellable item's banner and fills the list
 * view. Selecting an item opens a confirmation worded for its type, and confirming calls
 * BuyProduct. BuyProduct sends a Buy request, shows a dialog for known error codes, and in its
 * completion shows a success message and copies the returned balances into the user data.
 * Takaratto purchases go through CallGetStoreId and UnityPurchaseManager. DeleteImages destroys
 * the textures this content downloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weltavan;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static Weltavan.ServerApi.SApis;

using JWData = MUShopJWData;
using UnityPurchaseLib;

public class MUShopPurchaseDialogWithButtonContent : MUDialogContent
{

	#region EditorConfig

	/// <summary>
	/// Shown or hidden by SetContent according to btnactive.
	/// </summary>
	[SerializeField] GameObject buttons;

	[SerializeField] Text _noitemtext;

	/// <summary>
	/// Set by the Buy response callback and read by the completion delegate to update the user's
	/// balances.
	/// </summary>
	JWData.ShopBuyResponseData buyresponse;

	[SerializeField]
	MUUIListViewController _listViewController;

	#endregion

	#region Properties

	/// <summary>
	/// Banner textures downloaded by GetImage; this content destroys them in DeleteImages.
	/// </summary>
	List<Texture2D> assets = new List<Texture2D>();
	/// <summary>
	/// Set from the StoreId response; its logPurchaseId is sent with StoreError reports.
	/// </summary>
	JWData.StoreProductData _product;

	/// <summary>
	/// Goods id of the latest selection or purchase, as a string, sent along with the StoreId
	/// request.
	/// </summary>
	string _shopGoodsId;

	#endregion

	#region Public Methods

	public static MUShopPurchaseDialogWithButtonContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUShopPurchaseDialogWithButtonContent>("Dialog/MUShopPurchaseDialogWithButtonContent");
	}

	//リストビュー更新
	public void SetContent(List<JWData.MUShopLineUpData> target,bool btnactive=false)
	{
		buttons.SetActive(btnactive);

		StartCoroutine(GetImage(target));
	}


	/// <summary>
	/// The list view is cleared before the textures are destroyed, so no item view keeps a
	/// reference to a destroyed texture.
	/// </summary>
	public void DeleteImages()
	{
		
		_listViewController.SetItemInfos( null );

		foreach( var i in assets ){
			Destroy( i );
		}
		
		assets.Clear();

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Downloads banners one at a time, waiting for each request, then sets the list once with
	/// every successful entry.
	/// </summary>
	private IEnumerator GetImage(List<JWData.MUShopLineUpData> target)
	{
		List<MUUIListItemView.Info> origin = new List<MUUIListItemView.Info>();

		//リストなかったら抜ける
		if (target.Count == 0)
			yield break;

		foreach (var i in target)
		{
			var cdat = i as JWData.MUShopLineUpData;

			// salecount 0 is treated as no limit; otherwise stock remaining (salecount - buycount)
			// must be positive. For example, salecount 3 with buycount 3 gives 0 and the item is
			// skipped, while salecount 0 is shown whatever buycount is.
			if (cdat.salecount == 0 || cdat.salecount - cdat.buycount > 0)
			{
				WWW www = new WWW(cdat.bannerurl);

				yield return www;
				// Failed downloads are skipped, so that item does not appear in the list.
				if (www.error == null)
				{
					assets.Add(www.texture);
					origin.Add(new JWData.ShopContentInfo(www.texture, cdat));
				}

				www.Dispose();
			}
		}
		// The message appears only when target had entries but none passed the stock check or
		// downloaded.
		if(origin.Count == 0)
		{
			_noitemtext.text = "購入できるアイテムがありません";
		}
		_listViewController.SetItemInfos(origin);
		yield return null;
	}

	public void OnSelectedProduct()
	{
		// The selected list entry wraps the lineup data in ludata, and every purchase path reads
		// from that.
		var cinfo = _listViewController.selectedInfo as JWData.ShopContentInfo;

		JWData.ShopBuySendData info = new JWData.ShopBuySendData();
		info.requestdate = MUGameTime.time.ToString();
		info.shopgoodsid = cinfo.ludata.shopgoodsid;

		_shopGoodsId = cinfo.ludata.shopgoodsid.ToString();

		// Every case shows a confirmation whose accept action calls BuyProduct; unhandled types
		// show nothing.
		switch (cinfo.ludata.displaytype) {
			case JWData.DisplayType.Ennu:
			MUDialogs.Show("購入確認", "タカラット<color=#33C0FFFF>" + cinfo.ludata.price + "</color>個使用して\n<color=yellow>" + cinfo.ludata.num + "</color>エンヌを購入しますか？", delegate (){BuyProduct(cinfo.ludata);},
				"購入する", null, "キャンセル", null);
				break;
			case JWData.DisplayType.Extension:
			MUDialogs.Show("購入確認", "タカラット<color=#33C0FFFF>" + cinfo.ludata.price + "</color>個使用して\n公演チケットの所持上限を+1拡張しますか？", delegate () { BuyProduct(cinfo.ludata);},
				"拡張する", null, "キャンセル", null);
				break;
			case JWData.DisplayType.Takaratto:
			MUDialogs.Show("購入確認", "タカラット" + cinfo.ludata.num + "個を購入しますか？", delegate () { BuyProduct(cinfo.ludata); },
				"購入する", null, "キャンセル", null);
				break;
			case JWData.DisplayType.Ticket:
			// The dialog shows ticketMax as the recovered amount and ticket + ticketMax as the
			// result; for example, ticket 2 and ticketMax 5 show 5 and 7.
			var info1 = MUGameManager.instance.ownUserData;
			MUDialogs.Show("購入確認", "タカラット<color=#33C0FFFF>" + cinfo.ludata.price+ "</color>個使用して\n公演チケットを回復しますか？\n\n回復する公演チケット数:<color=#5EFF99FF>"+info1.ticketMax+"</color>\n" +
				"回復後の公演チケット数:<color=#FFD700FF>"+(info1.ticket + info1.ticketMax)+"</color>\n", delegate () { BuyProduct(cinfo.ludata); },
				"回復する", null, "キャンセル", null);
				break;
			case JWData.DisplayType.Event:
			MUDialogs.Show("購入確認", "タカラット<color=#33C0FFFF>" + cinfo.ludata.price + "</color>個使用して\n" + cinfo.ludata.name  + "を購入しますか？", delegate () { BuyProduct(cinfo.ludata); },
				"購入する", null, "キャンセル", null);
				break;
			default:
				break;
		}

		//↑ここで購入確認ダイアログ出す。選択された商品はcinfo.ludataにはいる

	}

	/// <summary>
	/// The Buy response callback handles failures and returns; the success dialog and the balance
	/// update are in the request's completion delegate.
	/// </summary>
	void BuyProduct(JWData.MUShopLineUpData product)
	{
		JWData.ShopBuySendData info = new JWData.ShopBuySendData();
		info.requestdate = MUGameTime.time.ToString();
		info.shopgoodsid = product.shopgoodsid;

		_shopGoodsId = product.shopgoodsid.ToString();

		MUServerApi.instance.InvokeWWW(
				new UUServerApi.IApi[] {
				new MUServerApisShop.Buy(info, delegate(UUServerApi.IApi api, UUServerApi.Response responce) 
				{
					// The response is parsed before its code is checked, so buyresponse is
					// replaced even on failure.
					buyresponse = UU.JWData.Create<JWData.ShopBuyResponseData>(responce.data, null);

					// Codes 2001 to 2004 and 20 each show their own failure dialog; code 20 offers
					// a button that opens the Takaratto list, which shows the sale-ended notice.
					switch(responce.code)
					{
						case 2001:
							MUDialogs.Show("購入失敗", "商品を購入できませんでした", null, "閉じる", null, null, null);
							return;

						case 2002:
							MUDialogs.Show("購入失敗", "これ以上チケットの上限を増やすことはできません", null, "閉じる", null, null, null);
							return;

						case 2003:
							MUDialogs.Show("購入失敗", "商品を購入できませんでした", null, "閉じる", null, null, null);
							return;

						case 2004:
							MUDialogs.Show("購入失敗", "これ以上は回復できません\n<color=red>※タカラットは消費されていません</color>", null, "閉じる", null, null, null);
							return;

						case 20:
							MUDialogs.Show("タカラット不足", "タカラットが不足しています", delegate () {
																									MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Takaratto);
			}, "タカラット購入へ", null, "閉じる", null);
							return;
						}

						//ユーザーがキャンセルした場合のstoerエラー
						if (product.displaytype == JWData.DisplayType.Takaratto)
						{
							if (responce.code != 0)
							{
								MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new MUServerApisShop.StoreError(_product.logPurchaseId, delegate (UUServerApi.IApi api2, UUServerApi.Response responce2){}) }, null);
							}
						}

						return;
				})
				},
				delegate
				{
					switch (product.displaytype) {
						case JWData.DisplayType.Ennu:
						MUDialogs.Show("購入完了", product.num + "エンヌを購入しました", null, "OK", null, null, null);
							break;
						case JWData.DisplayType.Extension:
						MUDialogs.Show("購入完了", "公演チケットの所持上限が+1拡張されました", null, "OK", null, null, null);
							break;
						// Takaratto starts the store purchase and returns before the balance
						// update below; the success message appears only when the purchase
						// callback gives a value other than -1.
						case JWData.DisplayType.Takaratto:
						CallGetStoreId(product.shopgoodsid.ToString(), delegate (int num)
						{
							if(num != -1)
							{
								MUDialogs.Show("購入完了", product.num + "タカラットを購入しました", null, "OK", null, null, null);
							}
						});

						return;
						case JWData.DisplayType.Ticket:
						MUDialogs.Show("購入完了", "公演チケットが回復しました", null, "OK", null, null, null);
							break;
						case JWData.DisplayType.Event:
						MUDialogs.Show("購入完了", product.name + "を購入しました", null, "OK", null, null, null);
							break;
					default:
						break;
					}

				// Copies the server's balances into the user data: money to enne, the free and
				// paid gems to the tacarat counts, and stamina and staminamax to the ticket
				// fields.
				var owndata = MUGameManager.instance.ownUserData;
				owndata.enne = buyresponse.money;
				owndata.freeTacarat = buyresponse.freegem;
				owndata.paidTacarat = buyresponse.paidgem;
				owndata.ticket = buyresponse.stamina;
				owndata.ticketMax = buyresponse.staminamax;
				UpdateUI();
				}
		);

	}

	void UpdateUI()
	{
	}

	public void OnPressSCPButton()
	{
		// When the web view closes, its button action reopens the Takaratto list.
		MUShopDialog.ShowSCPDialog("特定商取引法に基づく表示", delegate () { CloseWebViewVoid(); });
	}
	public void OnPressSettlementButton()
	{
		MUShopDialog.ShowSettlementDialog("資金決済法に基づく表示", delegate () { CloseWebViewVoid(); });
	}

	public void CloseWebViewVoid()
	{
		MUShopDialog.ShowShopItemListDialog(JWData.DisplayType.Takaratto);
	}

	/// <summary>
	/// Requests the store product for productId and _shopGoodsId, stores it in _product, then
	/// starts the platform purchase. If the platform purchase object has not been created, the
	/// manager is initialised first and the purchase starts in its callback. The purchase result
	/// number is passed to completion unchanged.
	/// </summary>
	public void CallGetStoreId(string productId, Action<int> completion)
	{
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new MUServerApisShop.StoreId(productId, _shopGoodsId,
		delegate (UUServerApi.IApi api, UUServerApi.Response responce){
			_product = UU.JWData.Create<JWData.StoreProductData>(responce.data, null);

			if (UnityPurchase.main._unityPlatformPurchase == null)
			{
				//初期化が呼ばれた時の処理
				UnityPurchaseManager.main.Initialize(delegate ()
				{
					UnityPurchaseManager.main.StartPurchase(_product.storeProductId, productId, string.Empty, _product.logPurchaseId, delegate (int num) {
						completion(num);
					});
				});
			}

			else
			{
				UnityPurchaseManager.main.StartPurchase(_product.storeProductId, productId, string.Empty, _product.logPurchaseId, delegate (int num){
					completion(num);
				});
			}
		}) }, delegate()
		{ }
		);//IDチェック

	}

	#endregion
}
