/*
 * Defines the data shapes of the medal trade feature. BuySendData and ExchangeListSendData carry
 * request parameters, and ExchangeResponse holds a list of ItemData entries, each with a nested
 * RewardData. Every JWData subclass maps its private fields to JSON keys in PropertyProcess.
 * DialogSetUpData and ListItemInfo are client-side holders passed to the trade dialogs, and
 * ListItemInfo also decides whether an entry can be traded.
 */
using System;
using System.Collections.Generic;
using UU;
using UnityEngine;

public class MUTradeData : MonoBehaviour
{
	public enum DisplayType
	{
		Voice, Music, Event, Other
	}

	public class BuySendData : JWData
	{
		private int _itemid;
		private int _count;

		public int itemid
		{
			get { return this._itemid; }
			set { this._itemid = value; }
		}
		public int count
		{
			get { return this._count; }
			set { this._count = value; }
		}

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			// The item id is sent under the key shopExchangeId, the same key that ItemData reads
			// into shopexchangeid.
			proc.Property("shopExchangeId", ref this._itemid);
			proc.Property("count", ref this._count);
		}
	}
	
	public class ExchangeListSendData : JWData
	{
		private DisplayType _type;
		private int _actorid;

		public DisplayType type
		{
			get { return this._type; }
			set { this._type = value; }
		}
		public int actorid
		{
			get { return this._actorid; }
			set { this._actorid = value; }
		}

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			// displayType is carried as a lowercase string and mapped to DisplayType through this
			// table; ItemData uses the same table.
			proc.ValueFromStringProperty("displayType", ref this._type, new Dictionary<string, DisplayType> {
			{ "voice", DisplayType.Voice },
			{ "music", DisplayType.Music },
			{ "event", DisplayType.Event },
			{ "other", DisplayType.Other },
			});
			proc.Property("actorId", ref this._actorid);
		}
	}

	public class BuyResponse : JWData
	{
		/// <summary>
		/// Maps no keys, so a parsed BuyResponse carries no fields.
		/// </summary>
		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
        }
	}
	public class ExchangeResponse : JWData
	{
		private List<ItemData> _item;

		public List<ItemData> item
		{
			get { return this._item; }
		}

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			// Entries come from the JSON key list, and each is parsed as ItemData with this
			// response as its parent.
			proc.DataProperty("list", ref this._item, this);
		}
	}
	public class ItemData : JWData
	{
		private int _shopexchangeid;
		private DisplayType _type;
		private int _actorid;
		private string _title;
		private string _description;
		private string _titleResourceId;
		private string _sendItemResourceId;
		private int _exchangeSendItemId;
		private int _exchangeSendItemCount;
		private int _saleCount;
		private DateTime _startdate;
		private DateTime _enddate;
		private string _enddatestr;
		private RewardData _reward;
		private int _buyocunt;
		private int _havecount;
		private string _cond;

		public int shopexchangeid
		{
			get { return this._shopexchangeid; }
		}
		public DisplayType type
		{
			get { return this._type; }
		}
		public int actorid
		{
			get { return this._actorid; }
		}
		public string title
		{
			get { return this._title; }
		}
		public string description
		{
			get { return this._description; }
		}
		public string titleResourceId
		{
			get { return this._titleResourceId; }
		}
		public string sendItemResourceId
		{
			get { return this._sendItemResourceId; }
		}
		public int exchangeSendItemId
		{
			get { return this._exchangeSendItemId; }
		}
		public int exchangeSendItemCount
		{
			get { return this._exchangeSendItemCount; }
		}
		public int saleCount
		{
			get { return this._saleCount; }
		}
		public DateTime startdate
		{
			get { return this._startdate; }
		}
		public DateTime enddate
		{
			get { return this._enddate; }
		}
		public RewardData reward
		{
			get { return this._reward; }
		}
		public int buyocunt
		{
			get { return this._buyocunt; }
		}
		public int havecount
		{
			get { return this._havecount; }
		}
		public string enddatestr
		{
			get { return this._enddatestr; }
		}
		public string cond
		{
			get { return this._cond; }
		}
		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("shopExchangeId", ref this._shopexchangeid);
			proc.ValueFromStringProperty("displayType", ref this._type, new Dictionary<string, DisplayType> {
			{ "voice", DisplayType.Voice },
			{ "music", DisplayType.Music },
			{ "event", DisplayType.Event },
			{ "other", DisplayType.Other },
			});
			proc.Property("actorId", ref this._actorid);
			proc.Property("title", ref this._title);
			proc.Property("description", ref this._description);
			proc.Property("titleResourceId", ref this._titleResourceId);
			proc.Property("sendItemResourceId", ref this._sendItemResourceId);
			proc.Property("exchangeSendItemId", ref this._exchangeSendItemId);
			proc.Property("exchangeSendItemCount", ref this._exchangeSendItemCount);
			proc.Property("saleCount", ref this._saleCount);
			proc.Property("startDate", ref this._startdate);
			// endDate is read twice, once into a string and once into a DateTime, so both forms
			// come from one key.
			proc.Property("endDate", ref this._enddatestr);
			proc.Property("endDate", ref this._enddate);
			proc.DataProperty("reward", ref this._reward, this);
			proc.Property("buyCount", ref this._buyocunt);
			// The key userEexchangeTargetItemCount fills havecount, and reward is parsed as a
			// nested RewardData.
			proc.Property("userEexchangeTargetItemCount", ref this._havecount);
			proc.Property("cond", ref this._cond);

		}
	}
	public class RewardData : JWData
	{
		private string _contetntkind;
		private int _contentid;
		private string _resourceid;
		private string _rname;
		private string _summary;
		private int _num;

		public string contetntkind
		{
			get { return this._contetntkind; }
		}
		public int contentid
		{
			get { return this._contentid; }
		}
		public string resourceid
		{
			get { return this._resourceid; }
		}
		public string rname
		{
			get { return this._rname; }
		}
		public string summary
		{
			get { return this._summary; }
		}
		public int num
		{
			get { return this._num; }
		}

		protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
		{
			proc.Property("contentKind", ref this._contetntkind);
			proc.Property("contentId", ref this._contentid);
			proc.Property("resourceId", ref this._resourceid);
			// The JSON key name is stored in _rname and exposed as rname.
			proc.Property("name", ref this._rname);
			proc.Property("summary", ref this._summary);
			proc.Property("num", ref this._num);

		}
	}
	public class DialogSetUpData
	{
		/// <summary>
		/// The medal count given at construction. The confirmation dialog checks every quantity
		/// step against it, and shows it minus the cost as the balance after the trade.
		/// </summary>
		private int _currentmedal;
		private ListItemInfo _selectiteminfo;
		/// <summary>
		/// Public and settable, unlike the other two values. MUDCTradeFinsh shows its info text for
		/// any value except Other.
		/// </summary>
		public DisplayType displaytype;

		public DialogSetUpData(int medal, ListItemInfo info, DisplayType type)
		{
			this._currentmedal = medal;
			this._selectiteminfo = info;
			this.displaytype = type;
		}

		public int currentmedal
		{
			get { return this._currentmedal; }
		}
		public ListItemInfo selectiteminfo
		{
			get { return this._selectiteminfo; }
		}

	}

	public class ListItemInfo : MUUIListItemView.Info
	{
		private string _itemname;
		private string _itemdetail;
		/// <summary>
		/// Must be non-null before islimit or tradelimittext is read. An empty string means the
		/// trade has no deadline.
		/// </summary>
		private string _limitstr;
		private DateTime _tradelimit;
		private int _itemvalue;
		/// <summary>
		/// The total trade cap for the entry. Both SetTradeable and the confirmation dialog's ∞
		/// label treat 0 as unlimited.
		/// </summary>
		private int _itemcount;
		private int _buycount;
		private Sprite _itemicon;
		private Sprite _dialogitemicon;
		/// <summary>
		/// Set only by SetTradeable, so it stays false until that method is called.
		/// </summary>
		private bool _istradeable;
		private int _actorid;
		public int itemid;
		public int havecount;
		public string cond;

		/// <summary>
		/// The dialogs read contentid, num, rname and summary from this value.
		/// </summary>
		public RewardData rewardData;

		public string itemname
		{
			get { return this._itemname; }
			set { this._itemname = value; }
		}
		public string itemdetail
		{
			get { return this._itemdetail; }
			set { this._itemdetail = value; }
		}
		public DateTime tradelimit
		{
			get { return this._tradelimit; }
			set { this._tradelimit = value; }
		}
		public bool islimit
		{ 
			get
			{
				if(_limitstr.Length==0)
				{
					return false;
				}
				return true;
			}
		}
		public string limitstr
		{
			get { return this._limitstr; }
			set { this._limitstr = value; }
		}
		public int actorid
		{
			get { return this._actorid; }
			set { this._actorid = value; }
		}
		public int itemvalue
		{
			get { return this._itemvalue; }
			set { this._itemvalue = value; }
		}
		public int itemcount
		{
			get { return this._itemcount; }
			set { this._itemcount = value; }
		}
		public int buycount
		{
			get { return this._buycount; }
			set { this._buycount = value; }
		}
		public Sprite itemicon
		{
			get { return this._itemicon; }
			set { this._itemicon = value; }
		}
		public Sprite dialogitemicon
		{
			get { return this._dialogitemicon; }
			set { this._dialogitemicon = value; }
		}
		public string tradelimittext
		{
			// Returns a fixed no-deadline text when limitstr is empty. Otherwise it builds year,
			// month and day from tradelimit with Japanese unit characters, then adds the short
			// time string and a closing suffix.
			get
			{
				if (!islimit)
				{
					return "無期限";
				}
				return _tradelimit.Year + "年" + _tradelimit.Month + "月" + _tradelimit.Day + "日" + _tradelimit.ToShortTimeString() + "まで";
			}
		}
		public bool istradeable
		{
			get { return this._istradeable; }
		}
		/// <summary>
		/// The checks run in order: a price above medalcount always fails, then itemcount 0 passes,
		/// then the remaining count decides. Example: itemvalue 100, medalcount 250, itemcount 3
		/// and buycount 3 give false; the same values with itemcount 0 give true; with medalcount
		/// 50, both give false.
		/// </summary>
		public void SetTradeable(int medalcount)
		{
			if (itemvalue > medalcount)
			{
				_istradeable = false;
			}
			else if (itemcount == 0)
			{
				_istradeable = true;
			}
			else if (itemcount - buycount <= 0)
			{
				_istradeable = false;
			}
			else
			{
				_istradeable = true;
			}
		}

	}

}
