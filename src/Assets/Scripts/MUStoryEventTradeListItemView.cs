/*
 * List row for one event exchange entry. EventTradeItemInfo wraps the server item data, picks its
 * reward and cost icons by sprite name, and decides once, at construction, whether the row can be
 * traded and whether stock remains. UpdateStatus reads that info to fill the texts, colour a
 * shortfall red, grey the row out and enable the button only when trading is possible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UUResources;

public class MUStoryEventTradeListItemView : MUUIListItemView
{
	public class EventTradeItemInfo : Info
	{
		private MUTradeData.ItemData _itemData;
		private Sprite _mainIcon;
		private Sprite _exchangeIcon;

		private bool _isTrade;
		private bool _isStock;

		private string _limited;

		public EventTradeItemInfo(MUTradeData.ItemData data, List<Sprite> iconList )
		{
			_itemData = data;

			// When several sprites share a name the last one wins; with no match the icon stays
			// null.
			foreach(var icon in iconList )
			{
				if ( icon.name == _itemData.reward.resourceid )
				{
					this._mainIcon =  icon;
				}

				if ( icon.name == this.itemData.sendItemResourceId )
				{
					this._exchangeIcon = icon;
				}
			}

			// Tradable only if one exchange is affordable and stock remains. For example, a cost
			// of 5 with 4 owned is never tradable, and saleCount 0 counts as unlimited stock.
			if (_itemData.exchangeSendItemCount <= _itemData.havecount)
			{
				if (_itemData.saleCount == 0)
					_isTrade = true;
				else if (_itemData.saleCount - _itemData.buyocunt > 0)
					_isTrade = true;
			}else
			{
				_isTrade = false;
			}

			// In stock when unlimited (saleCount 0) or while purchases stay below saleCount.
			if (_itemData.saleCount == 0)
				_isStock = true;
			else if(_itemData.saleCount - _itemData.buyocunt > 0)
				_isStock = true;
			else
				_isStock = false;
		}

		/// <summary>
		/// 消耗アイテムのためのセットアップ
		/// </summary>
		public EventTradeItemInfo(MUTradeData.ItemData data, List<MUStoryEventTradeManager.IconState> iconList )
		{
			_itemData = data;

			foreach(var icon in iconList )
			{
				// The categories keep reward icons from the icon folder apart from cost icons from
				// the iconplain folder, even when names coincide.
				if (icon.categori == "icon" && icon.sp.name == _itemData.reward.resourceid)
				{
					this._mainIcon =  icon.sp;
				}

				if (icon.categori == "iconplain" && icon.sp.name == this.itemData.sendItemResourceId)
				{
					this._exchangeIcon = icon.sp;
				}
			}

			if (_itemData.exchangeSendItemCount <= _itemData.havecount)
			{
				if (_itemData.saleCount == 0)
					_isTrade = true;
				else if (_itemData.saleCount - _itemData.buyocunt > 0)
					_isTrade = true;
			}else
			{
				_isTrade = false;
			}

			if (_itemData.saleCount == 0)
				_isStock = true;
			else if(_itemData.saleCount - _itemData.buyocunt > 0)
				_isStock = true;
			else
				_isStock = false;
		}

		public MUTradeData.ItemData itemData{ get{ return _itemData ;} }
		public Sprite mainIcon { get { return _mainIcon; } }
		public Sprite exchangeIcon { get{ return _exchangeIcon;} }
		public bool isTrade
		{
			get{ return _isTrade; }
		}
		public bool isStock
		{
			get{ return _isStock; }
		}

		/// <summary>
		/// The time part follows the current culture's short time format.
		/// </summary>
		public string limited
		{ 
			get{ return _itemData.enddate.Year + "年" +
						_itemData.enddate.Month + "月" +
						_itemData.enddate.Day + "日" +
						_itemData.enddate.ToShortTimeString() + "まで"; } 
		}
	}

	[SerializeField]
	private Image _itemicon;
	[SerializeField]
	private Text _itemname;
	[SerializeField]
	private Text _itemdetail;
	[SerializeField]
	private Text _itemlimit;
	[SerializeField]
	private Text _itemvalue;
	[SerializeField]
	private Text _itemcount;
	[SerializeField]
	private GameObject _tradeableeffectobj;
	[SerializeField]
	private CanvasGroup _cg;	//グレーアウトエフェクト用
	[SerializeField]
	private Image _exchangeItemIcon;

	private EventTradeItemInfo _info;

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		// info must be an EventTradeItemInfo; any other type leaves _info null and the lines below
		// fail.
		_info = this.info as EventTradeItemInfo;

		_itemicon.sprite = _info.mainIcon;
		_exchangeItemIcon.sprite = _info.exchangeIcon;
		_itemname.text = _info.itemData.title;
		_itemdetail.text = _info.itemData.description;
		
		_itemlimit.text = _info.limited;
		_itemvalue.text = _info.itemData.exchangeSendItemCount + "個";
		
		//交換可能回数は制限がない場合は有限を表示しないで
		if (_info.itemData.saleCount - _info.itemData.buyocunt == 0)
		{
			this._itemcount.text = "あと <color=red>0</color>回";
			if(_info.itemData.saleCount == 0)
				this._itemcount.text = "制限なし";
		}else
		{
			this._itemcount.text = "あと " + (_info.itemData.saleCount - _info.itemData.buyocunt).ToString() + "回";
			if(_info.itemData.saleCount == 0)
				this._itemcount.text = "制限なし";
		}
		
		//アイテム数が足りない時に必要数を赤くする
		if (_info.isTrade)
		  this._cg.alpha = 1f;
		else
		{
			// Greyed out. The cost turns red only when too few items are owned, not when the stock
			// is sold out.
			this._cg.alpha = 0.5f;
			if (_info.itemData.exchangeSendItemCount > _info.itemData.havecount)
			{
				this._itemvalue.text = "<color=red>" + _info.itemData.exchangeSendItemCount.ToString() + "</color>個";
			}else
			{
				this._itemvalue.text = _info.itemData.exchangeSendItemCount + "個";
			}
		}

		this._tradeableeffectobj.SetActive(_info.isTrade);
		// The same flag drives the highlight and the button, so a greyed row cannot be pressed.
		this._button.interactable = _info.isTrade;
	}
}
