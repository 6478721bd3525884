/*
 * Fills an item detail dialog with an icon, name, category, count and description. Show is the
 * entry point: it creates the content, lets SetContent fill the texts and queue the icon request,
 * then loads the group behind the progress indicator and opens the dialog only in the load
 * callback. The other SetContent overloads start their own icon load at once and open no dialog.
 */
using System.Collections.Generic;
using UU;

using UnityEngine;
using UnityEngine.UI;

public class MUCommonItemInfoDialogContent : MUDialogContent {
	/// <summary>
	/// アイテム画像
	/// </summary>
	[SerializeField] private MUItemIcon _icon;

	/// <summary>
	/// アイテム名
	/// </summary>
	[SerializeField] private Text _itemname;
	/// <summary>
	/// アイテムカテゴリー
	/// </summary>
	[SerializeField] private Text _itecategory;
	/// <summary>
	/// アイテム個数
	/// </summary>
	[SerializeField] private Text _itemcount;
	/// <summary>
	/// アイテム解説
	/// </summary>
	[SerializeField] private Text _itemdetail;

	/// <summary>
	/// 表示するダイアログを生成
	/// </summary>
	public static MUCommonItemInfoDialogContent GetContent(){
		return UUMonoBehaviour.InstantiateAndGetComponent<MUCommonItemInfoDialogContent> ("Dialog/MUCommonItemInfoDialogContent");
	}

	public static void Show(string title, string resourceId, string name, MUItemData.ItemType itemType, string summary, int value1, System.Action okAction = null, string okText = null) {
		MUCommonItemInfoDialogContent content = MUCommonItemInfoDialogContent.GetContent();

		//必要なリクエストを取得
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
		// This only queues the icon request; nothing loads until LoadGroup runs below.
		content.SetContent(resourceId, name, itemType, summary, value1, requests);

		//リクエストを発行
		MUGameManager.instance.BeginWWWProgress();
		// The dialog opens whatever the result, so a failed icon load still shows it without an
		// image; EndWWWProgress pairs with BeginWWWProgress above.
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {
			MUGameManager.instance.EndWWWProgress();// ロード処理終わり

			//コンテンツを表示するダイアログを表示
			MUContentDialog.GetContentDialog(false, true).ShowWithButton(title, content, okAction, okText);
		});
	}

	/// <summary>
	/// 値を設定
	/// </summary>
	public void SetContent(MUItemData param_, bool isHave = true){
		// The icon is set from the callback only on Success, and the text fields below are written
		// without waiting for it.
		UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>() {
			new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", param_.resourceId), (result) => {
				// 正常終了
				if(result.code == UUResources.ResultCode.Success){
					Vector2 size = new Vector2(result.asset.width, result.asset.height);
					// The sprite spans the whole texture, and Vector2.one / 2f puts its pivot at
					// the centre (0.5, 0.5).
					Sprite		sprite	= Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
					_icon.mainImage = sprite;
				}
			}),
		}.ToArray(), string.Empty, UUResources.LoadMode.Both);

		_itemname.text = param_.name;
		// Item types not listed here leave the category text unchanged.
		switch (param_.itemType) {
			case MUItemData.ItemType.rMaterial:
				_itecategory.text = "強化素材";
				break;
			case MUItemData.ItemType.Material:
				_itecategory.text = "素材";
				break;
			case MUItemData.ItemType.Money:
				_itecategory.text = "エンヌ";
				break;
			case MUItemData.ItemType.Takaratto:
				_itecategory.text = "タカラット";
				break;
			case MUItemData.ItemType.Ticket:
				_itecategory.text = "チケット";
				break;
		}
		// With the default true the held amount is shown; with false it is value1 from the item
		// data.
		if( isHave == true){
			_itemcount.text = param_.have.ToString();
		}else{
			_itemcount.text = param_.value1.ToString();
		}
		_itemdetail.text = param_.summary;
	}

	/// <summary>
	/// 値を設定
	/// </summary>
	public void SetContent(string resourceId, string name, MUItemData.ItemType itemType, string summary, int value1, List<UUResources.IRequest> requests) {
		// This overload accepts any non-null asset, without checking the result code.
		requests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", resourceId), (result) => {
			// 正常終了
			if (result.asset != null) {
				_icon.mainImage = result.asset.ToSprite();
			}
		}));

		_itemname.text = name;
		switch(itemType) {
			case MUItemData.ItemType.rMaterial:
				_itecategory.text = "強化素材";
				break;
			case MUItemData.ItemType.Material:
				_itecategory.text = "素材";
				break;
			case MUItemData.ItemType.Money:
				_itecategory.text = "エンヌ";
				break;
			case MUItemData.ItemType.Takaratto:
				_itecategory.text = "タカラット";
				break;
			case MUItemData.ItemType.Ticket:
				_itecategory.text = "チケット";
				break;
		}
		_itemcount.text = value1.ToString();
		_itemdetail.text = summary;
	}
	/// <summary>
	/// 値を設定
	/// </summary>
	public void SetContent(string resourceId , string name , string summary , int value1){
		UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>() {
			new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", resourceId), (result) => {
				// 正常終了
				if(result.code == UUResources.ResultCode.Success){
					Vector2 size = new Vector2(result.asset.width, result.asset.height);
					Sprite		sprite	= Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
					_icon.mainImage = sprite;
				}
			}),
		}.ToArray(), string.Empty, UUResources.LoadMode.Both);

		_itemname.text = name;
		// Without an item type the category is cleared and the count carries the currency unit;
		// for example, value1 = 500 shows "500エンヌ".
		_itecategory.text = string.Empty;
		_itemcount.text = value1.ToString()+"エンヌ";
		_itemdetail.text = summary;
	}

	/// <summary>
	/// EventDonationRewardData
	/// </summary>
	public void SetContent(MUSelectPerformanceJWData.EventDonationRewardData param_, bool isHave = true){
		UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>() {
			new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon", param_.resourceid), (result) => {
				// 正常終了
				if(result.code == UUResources.ResultCode.Success){
					Vector2 size = new Vector2(result.asset.width, result.asset.height);
					Sprite		sprite	= Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
					_icon.mainImage = sprite;
				}
			}),
		}.ToArray(), string.Empty, UUResources.LoadMode.Both);

		// No category is written here, so the category text keeps its earlier value.
		_itemname.text = param_.name;
		_itemcount.text = param_.num.ToString();
		// For example, point = 10 gives "贈った数累計 <color=orange>10</color>個達成報酬", with the number
		// coloured by the rich text tags.
		_itemdetail.text = "贈った数累計 <color=orange>" + param_.point + "</color>" + "個達成報酬";
	}
}
