/*
 * Provides the two dialog bodies of a medal trade: a confirmation that lets the player pick a
 * quantity and sends the purchase, and a finish notice that shows what was received. SetContent
 * fills the confirmation and UpdateCount changes the quantity. On OK the confirmation calls the
 * Trade.Buy API; when that call completes, it changes the local item counts and opens the finish
 * dialog. The finish dialog's own OK refreshes the trade scene's list.
 */
using System;
using System.IO;
using System.Linq;
using Weltavan;
using UnityEngine;
using UnityEngine.UI;
using static UUResources;

public class MUDCTradeConfirmation : MUDialogContent
{
	[SerializeField]
	private MUUIButton _plus;
	[SerializeField]
	private MUUIButton _minus;

	[SerializeField]
	private Image _itemicon;
	[SerializeField]
	private Text _itemname;
	[SerializeField]
	private Text _itemdetail;
	[SerializeField]
	private Text _medalnotice;

	[SerializeField]
	private Text _medalbefore;
	[SerializeField]
	private Text _medalafter;

	private MUTradeData.DialogSetUpData _data;
	public int currentselect;
	/// <summary>
	/// The number of purchases still allowed, computed as itemcount minus buycount. It is zero or
	/// negative when itemcount is 0, so the cap check in UpdateCount never fires in that case.
	/// </summary>
	private int limititemcount;
	[SerializeField]
	private Text _maxSelect;
	[SerializeField]
	private Text _currentSelect;
	
	public static MUDCTradeConfirmation GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCTradeConfirmation>("Dialog/MUDCTradeConfirmation");
	}

	public override void OnOk()
	{
		MUTradeData.BuyResponse _response;
		var send = new MUTradeData.BuySendData();
		send.itemid = _data.selectiteminfo.itemid;
		send.count = currentselect;

		MUServerApi.instance.InvokeWWW(
			new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.Trade.Buy(send ,(api, response) =>
			{
				_response = UU.JWData.Create<MUTradeData.BuyResponse>(response.data);
			}) },
			() =>
			{
				// Runs only after the API call completes. The item from AtId(4) loses itemvalue ×
				// currentselect, and a reward item already held gains currentselect × num. For
				// example, 3 picks of value 100 with a reward num of 2 remove 300 and add 6. A
				// reward item that is not already in the list is not added.
				MUGameManager.instance.ownUserData.items.AtId(4).have -= _data.selectiteminfo.itemvalue * currentselect;

				if (MUGameManager.instance.ownUserData.items.Any(id => id.itemId == _data.selectiteminfo.rewardData.contentid))
				{
					MUGameManager.instance.ownUserData.items.First(id => id.itemId == _data.selectiteminfo.rewardData.contentid).have += currentselect * _data.selectiteminfo.rewardData.num;
				}
				MUTradeDialog.ShowTradeFinishDialog(_data, currentselect, null, null);
			});
	}

	/// <summary>
	/// The buttons pass count as +1 or -1. A step is ignored if it goes below zero, costs more than
	/// currentmedal covers, or passes a nonzero limititemcount. Example with 300 medals and value
	/// 100: from 2, +1 is allowed because 300 ≥ 300; from 3, +1 is refused because 300 &lt; 400.
	/// </summary>
	public void UpdateCount(int count)
	{
		if (count == -1 && currentselect == 0)
			return;
		if(_data.currentmedal<_data.selectiteminfo.itemvalue*(currentselect+1) && count==1)
			return;
		if (limititemcount == currentselect && limititemcount != 0 && count == 1)
			return;

		currentselect += count;
		this.oncountChanged();
		SetText();

	}
	public void SetContent(MUTradeData.DialogSetUpData data)
	{
		this._data = data;
		currentselect = 0;
		limititemcount = data.selectiteminfo.itemcount - data.selectiteminfo.buycount;

		this._itemicon.sprite = data.selectiteminfo.itemicon;
		this._itemname.text = data.selectiteminfo.itemname;
		this._itemdetail.text = data.selectiteminfo.itemdetail;
		_maxSelect.text = data.selectiteminfo.itemcount==0? "∞":limititemcount.ToString() ;
		_medalnotice.text= "メダルを<color=#FFBA27>0</color>枚消費して\nアイテムを交換しますか？";
		_medalbefore.text = data.currentmedal.ToString();
		_medalafter.text = data.currentmedal.ToString();
		// The dialog opens with one item already selected, so SetText shows the cost of one.
		currentselect++;
		SetText();
	}
	private void SetText()
	{
		// Uses the same affordability test as UpdateCount, so + greys out exactly when the next
		// affordable step would be refused.
		if (_data.currentmedal < _data.selectiteminfo.itemvalue * (currentselect + 1))
		{
			_plus.interactable = false;
		}
		else
		{
			_plus.interactable = true;
		}
		if (currentselect == 0)
		{
			_minus.interactable = false;
		}
		else
		{
			_minus.interactable = true;
		}
		_currentSelect.text = currentselect.ToString();
		_medalnotice.text = "メダルを<color=#FFBA27>" + _data.selectiteminfo.itemvalue * currentselect + "</color>枚消費して\nアイテムを交換しますか？";
		_medalafter.text = (_data.currentmedal - _data.selectiteminfo.itemvalue * currentselect).ToString();
	}
	public event Action oncountChanged;
	public event Action onOk;

}
public class MUDCTradeFinsh : MUDialogContent
{
	private const string infotext = "※交換したボイスや楽曲は\n「控え室」で聴くことができます";

	[SerializeField]
	private Image _itemicon;
	[SerializeField]
	private Text _itemname;
	[SerializeField]
	private Text _itemdetail;
	[SerializeField]
	private Text _info;
	[SerializeField]
	private Text _valtext;

	public static MUDCTradeFinsh GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCTradeFinsh>("Dialog/MUDCTradeFinsh");
	}
	public void SetContent(MUTradeData.DialogSetUpData data,int count)
	{
		_itemicon.sprite = data.selectiteminfo.dialogitemicon;
		_itemname.text = data.selectiteminfo.rewardData.rname;
		_itemdetail.text = data.selectiteminfo.rewardData.summary;
		// Shows num × count, so num 2 and count 3 gives ×6. For any display type other than Other,
		// the info text replaces this count.
		_valtext.text = "×" +data.selectiteminfo.rewardData.num*count;
		if (data.displaytype != MUTradeData.DisplayType.Other)
		{
			_info.text = infotext;
			_valtext.text = string.Empty;
		}

	}
	public override void OnOk()
	{
		FindObjectOfType<MUTradeScene>().UpdateListContent();
	}
}
