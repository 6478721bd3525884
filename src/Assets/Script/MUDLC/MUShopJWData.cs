/*
 * Data classes for shop server payloads, plus list-row info types built from them. Each JWData
 * subclass binds its private fields to JSON keys in PropertyProcess, with a default given as the
 * last argument of each call. The response types expose only getters, while the two Send types
 * expose only setters, so callers fill them before use. Lineup entries arrive as a "list" array
 * inside MUShopLineUpDatas. ShopContentInfo and ShopTopInfo pair those entries or a banner texture
 * with data for list item views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

/// <summary>
/// The outer MonoBehaviour holds no fields of its own and only groups the nested shop types.
/// </summary>
public class MUShopJWData : MonoBehaviour
{
	/// <summary>
	/// Store Product Data
	/// </summary>
	public class StoreProductData : UU.JWData
	{
		string _storeProductId;
		int _logPurchaseId;

		public string storeProductId
		{
			get { return _storeProductId; }
		}

		/// <summary>
		/// Stored as an int but returned as a string, so a default of 0 reads as "0".
		/// </summary>
		public string logPurchaseId
		{
			get { return _logPurchaseId.ToString(); }
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("storeProductId", ref _storeProductId, string.Empty);
			proc.Property("logPurchaseId", ref _logPurchaseId, 0);
		}
	}

	public class BuyProduct : UU.JWData
	{
		int _gem;
		int _freeGem;
		int _paidGem;

		public int gem
		{
			get
			{
				return _gem;
			}
		}

		public int freeGem
		{
			get
			{
				return _freeGem;
			}
		}

		public int paidGem
		{
			get
			{
				return _paidGem;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("gem", ref _gem, 0);
			proc.Property("freeGem", ref _freeGem, 0);
			proc.Property("paidGem", ref _paidGem, 0);
		}
	}


	/// <summary>
	/// Key casing differs from the field names, e.g. the key "staminaMax" fills _staminamax;
	/// renaming a key string changes what is read.
	/// </summary>
	public class ShopBuyResponseData : UU.JWData
	{
		int _freegem;
		int _paidgem;
		int _medal;
		int _money;
		int _stamina;
		int _staminamax;
		System.DateTime _staminaLastRecovery;

		public int freegem { get { return _freegem; } }
		public int paidgem { get { return _paidgem; } }
		public int medal { get { return _medal; } }
		public int money { get { return _money; } }
		public int stamina { get { return _stamina; } }
		public int staminamax { get { return _staminamax; } }
		public System.DateTime staminaLastRecovery { get { return _staminaLastRecovery; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("freeGem", ref _freegem, 0);
			proc.Property("paidGem", ref _paidgem, 0);
			proc.Property("medal", ref _medal, 0);
			proc.Property("money", ref _money, 0);
			proc.Property("stamina", ref _stamina, 0);
			proc.Property("staminaMax", ref _staminamax, 0);
			// new DateTime() equals DateTime.MinValue, which is also what an unset recovery time
			// reads as.
			proc.Property("staminaLastRecovery", ref _staminaLastRecovery, new System.DateTime());
		}
	}

	/// <summary>
	/// Write-only: callers set these values and PropertyProcess binds them to the keys below.
	/// </summary>
	public class ShopBuySendData : UU.JWData
	{
		int _shopgoodsid;
		string _timestamp;
		string _requestdate;

		public string timestamp { set { _timestamp = value; } }
		public int shopgoodsid { set { _shopgoodsid = value; } }
		public string requestdate {  set { _requestdate = value; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("shopGoodsId", ref _shopgoodsid, 0);
			// Both stamps are plain strings, so their format is whatever the caller assigns.
			proc.Property("timestamp", ref _timestamp, string.Empty);
			proc.Property("requestDate", ref _requestdate, string.Empty);
		}
	}

	public class ShopLineupSendData : UU.JWData
	{
		DisplayType _displaytype;

		public DisplayType displaytype { set { _displaytype = value; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			// The key "displayType" holds a string that maps to the enum, e.g. "money" maps to
			// Ennu; the same table appears in MUShopLineUpData and both must stay in step.
			proc.ValueFromStringProperty<DisplayType>
				("displayType", ref _displaytype, new Dictionary<string, DisplayType>
					{ { "gem", DisplayType.Takaratto }, { "money", DisplayType.Ennu }, { "ticket", DisplayType.Ticket }
					, { "extension", DisplayType.Extension }, { "event", DisplayType.Event } });
		}
	}
	public enum DisplayType
	{
		Takaratto,
		Ennu,
		Ticket,
		Extension,
		Event
	}

	/// <summary>
	/// Pairs a loaded banner texture with the lineup entry it belongs to, for one list row.
	/// </summary>
	public class ShopContentInfo : MUUIListItemView.Info
	{
		public Texture banarimage;
		public MUShopLineUpData ludata;

		public ShopContentInfo(Texture tex, MUShopLineUpData data)
		{
			banarimage = tex;
			ludata = data;
		}
	}


	/// <summary>
	/// A top-level shop row: banner, sale flag, and a callback the row can invoke.
	/// </summary>
	public class ShopTopInfo : MUUIListItemView.Info
	{
		public Texture banarimage;
		public bool issale;
		public System.Action action;
	}

	public class MUShopLineUpDatas : UU.JWData
	{
		List<MUShopLineUpData> _datas;

		public List<MUShopLineUpData> datas
		{
			get { return _datas; }
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			// Builds one MUShopLineUpData per element of the "list" array, with this object passed
			// as parent.
			proc.DataProperty<MUShopLineUpData>("list", ref _datas, this);
		}
	}

	public class MUShopLineUpData : UU.JWData
	{
		int _shopgoodsid;
		/// <summary>
		/// Kept as the raw int from the payload; issale turns it into a bool.
		/// </summary>
		int _issale;
		string _name;
		DisplayType _displaytype;
		int _displayorder;
		int _num;
		int _salecount;
		string _costtype;
		int _price;
		string _contentkind;
		int _contentid;
		string _resourceid;
		string _bannerurl;
		System.DateTime _startdate;
		System.DateTime _enddate;
		int _buycount;

		public int shopgoodsid
		{
			get
			{
				return _shopgoodsid;
			}
		}

		/// <summary>
		/// Any nonzero value counts as on sale, e.g. 2 gives true, and only 0 gives false.
		/// </summary>
		public bool issale
		{
			get
			{
				if (_issale == 0) return false;
				else return true;
			}
		}

		public string name
		{
			get
			{
				return _name;
			}
		}

		public DisplayType displaytype
		{
			get
			{
				return _displaytype;
			}
		}

		public int num
		{
			get
			{
				return _num;
			}
		}

		public int displayorder
		{
			get
			{
				return _displayorder;
			}
		}

		public int salecount
		{
			get
			{
				return _salecount;
			}
		}

		public string costtype
		{
			get
			{
				return _costtype;
			}
		}

		public int price
		{
			get
			{
				return _price;
			}
		}

		public string contentkind
		{
			get
			{
				return _contentkind;
			}
		}

		public int contentid
		{
			get
			{
				return _contentid;
			}
		}

		public string resourceid
		{
			get
			{
				return _resourceid;
			}
		}

		public string bannerurl
		{
			get
			{
				return _bannerurl;
			}
		}

		public System.DateTime startdate
		{
			get
			{
				return _startdate;
			}
		}

		public System.DateTime enddate
		{
			get
			{
				return _enddate;
			}
		}

		public int buycount
		{
			get
			{
				return _buycount;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("shopGoodsId", ref _shopgoodsid, 0);
			proc.Property("isSale", ref _issale, 0);
			proc.Property("name", ref _name, string.Empty);
			// A display type that is missing or unmapped is resolved by ValueFromStringProperty,
			// so the enum's first member, Takaratto, is not assumed here.
			proc.ValueFromStringProperty<DisplayType>
				("displayType", ref _displaytype, new Dictionary<string, DisplayType>
					{ { "gem", DisplayType.Takaratto }, { "money", DisplayType.Ennu },{ "ticket", DisplayType.Ticket }
					, { "extension", DisplayType.Extension }, { "event", DisplayType.Event } });
			proc.Property("displayOrder", ref _displayorder, 0);
			proc.Property("num", ref _num, 0);
			proc.Property("saleCount", ref _salecount, 0);
			proc.Property("costType", ref _costtype, string.Empty);
			proc.Property("price", ref _price, 0);
			proc.Property("contentKind", ref _contentkind, string.Empty);
			proc.Property("contentId", ref _contentid, 0);
			proc.Property("resourceId", ref _resourceid, string.Empty);
			proc.Property("bannerUrl", ref _bannerurl, string.Empty);
			// Missing start and end dates default to DateTime.MinValue, so callers comparing dates
			// should expect that value.
			proc.Property("startDate", ref _startdate, new System.DateTime());
			proc.Property("endDate", ref _enddate, new System.DateTime());
			proc.Property("buyCount", ref _buycount, 0);
		}
	}
}
