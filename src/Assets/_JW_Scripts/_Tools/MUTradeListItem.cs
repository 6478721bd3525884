/*
 * Draws one trade entry in a list. It fills the icon, texts, remaining count and price from the
 * bound info, then dims and disables the row when the item cannot be traded.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUTradeListItem : MUUIListItemView {

	[SerializeField] Image _itemicon;
	[SerializeField] Text _itemname;
	[SerializeField] Text _itemdetail;
	[SerializeField] Text _itemlimit;
	[SerializeField] Text _itemvalue;
	[SerializeField] Text _itemcount;

	[SerializeField] GameObject _tradeableeffectobj;

	[SerializeField] CanvasGroup _cg;

	MUTradeData.ListItemInfo _info;

	public override void UpdateStatus ()
	{
		base.UpdateStatus ();

		// Info must be a MUTradeData.ListItemInfo; any other type leaves _info null, and the next
		// line then fails.
		_info = info as MUTradeData.ListItemInfo;

		_itemicon.sprite = _info.itemicon;

		_itemname.text = _info.itemname;

		_itemdetail.text = _info.itemdetail;

		_itemlimit.text = _info.tradelimittext;

		// A count of 0 shows as unlimited. Otherwise the remaining count is itemcount minus
		// buycount, so 5 and 3 show 2, and a remaining 0 is shown in red.
		if(_info.itemcount == 0)
		{
			_itemcount.text = "制限なし";
		}
		else
		{
			if(_info.itemcount - _info.buycount == 0)
			{
				_itemcount.text = "あと <color=red>0</color>回";
			}
			else
			{
				_itemcount.text = "あと " + (_info.itemcount - _info.buycount).ToString() + "回";
			}

		}

		if(_info.istradeable)
		{
			_cg.alpha = 1.0f;
			_itemvalue.text = _info.itemvalue.ToString() + "個";
		}
		else
		{
			_cg.alpha = 0.5f;

			// The price turns red only when the held amount is below it; otherwise the row is
			// dimmed but the price stays plain.
			if(_info.itemvalue > _info.havecount)
			{
				_itemvalue.text = "<color=red>" + _info.itemvalue.ToString() + "</color>個";
			}
			else
			{
				_itemvalue.text = _info.itemvalue.ToString() + "個";
			}
		}

		_tradeableeffectobj.SetActive(_info.istradeable);
		_button.interactable = _info.istradeable;
	}
}
