/*
 * Holds data for the trade screen: a plain serializable item record, and list-item info with an
 * item's name, detail, deadline, price, stock and icon. The info also formats the deadline as
 * Japanese text and stores whether a given medal count can afford the item.
 */
using UnityEngine;
using System;
using UU;

public class MUTradeJWData : MonoBehaviour {

	[Serializable] public class DummyInfo {
		
		public string itemname;
		public string itemdetail;
		System.DateTime limit;
		public int value;
		public int count;
		public Sprite icon;
	}

	public class ListItemInfo : MUUIListItemView.Info
	{
		string _itemname;
		string _itemdetail;
		DateTime _tradelimit;
		int _itemvalue;

		int _itemcount;

		Sprite _itemicon;

		public string itemname {
			get {
				return _itemname;
			}
			set {
				_itemname = value;
			}
		}

		public string itemdetail {
			get {
				return _itemdetail;
			}
			set {
				_itemdetail = value;
			}
		}

		public DateTime tradelimit {
			get {
				return _tradelimit;
			}
			set {
				_tradelimit = value;
			}
		}

		public int itemvalue {
			get {
				return _itemvalue;
			}
			set {
				_itemvalue = value;
			}
		}

		public int itemcount {
			get {
				return this._itemcount;
			}
			set {
				_itemcount = value;
			}
		}

		public Sprite itemicon {
			get {
				return _itemicon;
			}
			set {
				_itemicon = value;
			}
		}

		public string tradelimittext {
			get {

				// Joins year, month and day with Japanese date suffixes, then adds the culture's
				// short time and a trailing Japanese "until" suffix.
				return _tradelimit.Year + "年" + _tradelimit.Month + "月" + _tradelimit.Day + "日" + _tradelimit.ToShortTimeString() + "まで";
			}
		}

		/// <summary>
		/// Stays false until SetTradeable is called.
		/// </summary>
		bool _istradeable;

		public bool istradeable {
			get {
				return this._istradeable;
			}
		}

		public void SetTradeable (int medalcount)
		{
			// The item is affordable when its price does not exceed medalcount: a value of 100 is
			// tradeable with 100 medals but not with 99.
			if(itemvalue > medalcount)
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
