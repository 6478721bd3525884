/*
 * A shop list row that shows a product's banner and purchase count. UpdateStatus reads the row's
 * info as shop content data and sets the banner texture. When a sale limit exists it shows how
 * many buys remain and disables the button once none are left.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MUShopProductListView :MUUIListItemView
{
	[SerializeField]
	private RawImage image;
	[SerializeField]
	private Text _counttext = null;
	[SerializeField]
	private MUItemIcon _icon = null;
	[SerializeField]
	private Text productName = null;
	[SerializeField]
	private Text productValue = null;
	[SerializeField]
	private Image valueImage = null;

	MUShopJWData.ShopContentInfo data = null;

	/// <summary>
	/// Inspector-serializable row fields with plain getters and setters. UpdateStatus reads info as
	/// MUShopJWData.ShopContentInfo, not this type.
	/// </summary>
	[System.Serializable]
	public class ItemInfo : MUUIListItemView.Info
	{
		[SerializeField]
		private Sprite _producticon = null;
		public Sprite producticon {
			get {
				return _producticon;
			}
			set {
				_producticon = value;
			}
		}
		[SerializeField]
		private string _productname = null;
		public string productname {
			get {
				return _productname;
			}
			set {
				_productname = value;
			}
		}
		[SerializeField]
		private string _productvalue = null;
		public string productvalue {
			get {
				return _productvalue;
			}
			set {
				_productvalue = value;
			}
		}
		[SerializeField]
		private bool _isYen = false;
		public bool isYen {
			get {
				return _isYen;
			}
			set {
				_isYen = value;
			}
		}
		[SerializeField]
		private string _itemcategoty = null;
		public string itemcategoty {
			get {
				return _itemcategoty;
			}
			set {
				_itemcategoty = value;
			}
		}
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus ();

		var data = info as MUShopJWData.ShopContentInfo;
		this.data = data;
		image.texture=data.banarimage;
		// The button is set back to enabled on every update so a disabled state from earlier data
		// does not carry over.
		_button.enabled = true;

		// A salecount of 0 clears the count text and leaves the button enabled. Otherwise the
		// remainder is salecount minus buycount. For example, 5 and 3 show 2 left. 5 and 5 give 0,
		// which disables the button. Only exactly zero disables it.
		if (data.ludata.salecount == 0) {
			_counttext.text = string.Empty;
		} else {
			_counttext.text = "残り"+(this.data.ludata.salecount -this.data.ludata.buycount)+"回";
			if ((this.data.ludata.salecount -this.data.ludata.buycount)==0) {
				_button.enabled = false;
			}
		}
	}
}
