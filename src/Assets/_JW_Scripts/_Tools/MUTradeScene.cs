/*
 * Shows the medal exchange list, filtered by item type and by character, and refreshes it whenever
 * a tab changes or owned items change. SetupScene loads owned items and an exchange list in one
 * batch, then calls GettemData, which fetches the list again for the current tab. GettemData
 * passes control to SetItems, which turns the response held in res into list rows and loads their
 * icons before showing them. The medal count in havemedal is shared by the filter, the confirm
 * dialog and BuyItem, and BuyItem lowers it locally after a purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using Weltavan;
using static Weltavan.ServerApi.SApis.Trade; 
using static Weltavan.ServerApi.SApis.MakeCostume;
using UU;
using static Weltavan.ServerApi.SApis;
using System.Linq;

public class MUTradeScene : MUScene {

	[SerializeField] MUTradeData.DisplayType selecttype;
	
	[SerializeField] UnityEngine.UI.Text _havemedal;
	[SerializeField] UnityEngine.UI.Text _noitemtext;
	[SerializeField] MUTradeItemSortFilter _sort;

	[SerializeField] MUUILoadBackground _background;
	[SerializeField] MUUIListViewController _listviewcontroller;
	[SerializeField] MUUIMenuRef _uiMenuRef;

	[SerializeField] GameObject _dialogroot;

	[SerializeField] MUChara.ID selectchara;

	/// <summary>
	/// Latest exchange list response; each request overwrites it, and SetItems reads whichever one
	/// arrived last.
	/// </summary>
	MUTradeData.ExchangeResponse res;

	/// <summary>
	/// Owned medal count; it stays 0, or at its last value, when the owned items hold no medal
	/// entry.
	/// </summary>
	int havemedal;

	[SerializeField] GameObject _charactorTabButton;

	[SerializeField] MUUIToggleGroup _tg;

	[SerializeField] MUUIToggleGroup _charactorTab;
	[SerializeField] MUUIToggleGroup _itemTypeTab;
	protected override GameObject GetDialogRoot()
	{
		return _dialogroot;
	}

	public override void SetupScene( object data, System.Action<float> progress, System.Action completion )
	{

		// A non-null string opens the scene on the Other tab with two item-type buttons; null
		// keeps the serialized type and the normal tab setup.
		string exchangeItem = (string)data;
		MUTradeData.ExchangeListSendData send = new MUTradeData.ExchangeListSendData();

		if(exchangeItem != null)
		{
			_itemTypeTab.InitButtons(2);
			selecttype = MUTradeData.DisplayType.Other;
		}
		else
		{
			_itemTypeTab.SetUpTab();
		}
		send.type = selecttype;

		_charactorTab.SetUpTab();

		MUServerApi.instance.InvokeWWW( 
		new UUServerApi.IApi[]{
			
			new Weltavan.ServerApi.SApis.MakeCostume.ItemData( (api, response) =>
			                            {
				progress(0.1f);
				var i = UU.JWData.Create<MUItemDataList>(response.data);
				MUGameManager.instance.ownUserData.SetItems(i.itemList);
			}),

			 new Weltavan.ServerApi.SApis.Trade.ExchangeList(send , (api , response) =>
			{
				res = JWData.Create<MUTradeData.ExchangeResponse>(response.data);
			})
		}
		,
		() =>
		{
			// Runs after both requests finish, so the item list used for the medal lookup is
			// already set; it sends a fresh exchange-list request for the current tab.
			GettemData(selecttype);
			var havemdl = MUGameManager.instance.ownUserData.items.FirstOrDefault(t => t.itemType == MUItemData.ItemType.Medal);

			if(havemdl == null)
			{
				_havemedal.text = havemedal.ToString();
			}
			else
			{
				_havemedal.text = havemdl.have.ToString();
				havemedal = havemdl.have;
			}

			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			_background.AddResourcesRequests(requests);
			_uiMenuRef.AddResourcesRequests(requests);
			// The scene reports completion only after the background and menu resources load; the
			// exchange list may still be loading at that point.
			UUResources.RequestGroup.LoadGroup(requests.ToArray() ,
			                                   
			                                   result => completion() , (pv) => progress(pv));
		});
	}

	/// <summary>
	/// Builds one row per exchange entry and queues two icon loads per row; each icon callback
	/// writes into its own row object after loading.
	/// </summary>
	void SetItems ()
	{
		var itemlist = new List<MUTradeData.ListItemInfo>();

		var requests = new List<UUResources.IRequest>();

		foreach(var item in res.item)
		{
			var li = new MUTradeData.ListItemInfo();
			
			li.actorid = item.actorid;
			li.buycount = item.buyocunt;
			li.itemcount = item.saleCount;
			li.itemdetail = item.description;

			requests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon" , item.titleResourceId), result => {
				
				if(result.code == UUResources.ResultCode.Success )
				{
					li.itemicon = result.asset.ToSprite();
				}
			} , null));
			requests.Add(new UUResources.Request<Texture2D>(System.IO.Path.Combine("icon" , item.reward.resourceid) , result => {
				
				if(result.code == UUResources.ResultCode.Success )
				{
					li.dialogitemicon = result.asset.ToSprite();
				}
			}));
			
			li.itemname = item.title;
			li.itemvalue = item.exchangeSendItemCount;
			li.tradelimit = item.enddate;
			li.itemid = item.shopexchangeid;
			li.limitstr = item.enddatestr;
			li.havecount = item.havecount;
			li.SetTradeable(item.havecount);
			li.rewardData = item.reward;
			li.cond = item.cond;

			itemlist.Add(li);
		}

		int actorid = 0;

		// The Other tab is not tied to a character, so 0 is passed to the filter instead of the
		// selected character.
		if(selecttype != MUTradeData.DisplayType.Other)
		{
			actorid = (int)selectchara;
		}
		var filtereditems = _sort.GetSortFilterdItems(itemlist , havemedal , actorid);


		// With no rows, the icon loads are skipped and the empty list is shown at once along with
		// the message.
		if(filtereditems.Count == 0)
		{
			_noitemtext.text = "交換できる商品がありません";
			_listviewcontroller.SetItemInfos(filtereditems);
		}
		else
		{
			_noitemtext.text = string.Empty;

			// The rows are handed to the list only after every queued icon has loaded, so each row
			// already has its sprites when drawn.
			UUResources.RequestGroup.LoadGroup(requests.ToArray() , 
			                                   result => {
				_listviewcontroller.SetItemInfos(filtereditems);
			});
		}
	}

	/// <summary>
	/// Requests the exchange list for a type; Other sends actor id 0, and every other type sends
	/// the selected character. On completion the character tab button is shown for every type
	/// except Other, and the list is rebuilt.
	/// </summary>
	void GettemData (MUTradeData.DisplayType type)
	{

		var send = new MUTradeData.ExchangeListSendData();

		send.type = type;
		if(type == MUTradeData.DisplayType.Other)
		{
			send.actorid = 0;
		}
		else
		{
			send.actorid = (int)selectchara;
		}

		MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[] {new Weltavan.ServerApi.SApis.Trade.ExchangeList(send , (api , response) =>
		                                               {
			res = JWData.Create<MUTradeData.ExchangeResponse>(response.data);
		}) }
		,
		                               () =>
		                               {
			if(type == MUTradeData.DisplayType.Other)
			{
				_charactorTabButton.SetActive(false);
			}
			else
			{
				_charactorTabButton.SetActive(true);
			}

			SetItems();


		});
	}
	
	public void OnSelectedItem ()
	{
		var info = _listviewcontroller.selectedInfo;

		var ldata = info as MUTradeData.ListItemInfo;

		// The selected row is cast to the trade row type and passed to the confirm dialog together
		// with the current medal count and tab.
		var data = new MUTradeData.DialogSetUpData(havemedal , ldata , selecttype);

		MUTradeDialog.ShowTradeConfirmDialog(data ,  () =>  {

		});
	}

	/// <summary>
	/// Re-reads the medal count from owned items before fetching again, so the filter in SetItems
	/// uses the current count.
	/// </summary>
	public void UpdateListContent()
	{
		var items = MUGameManager.instance.ownUserData.items;
		var havemdl = items.FirstOrDefault(t => t.itemType == MUItemData.ItemType.Medal);

		if(havemdl == null)
		{
			_havemedal.text = havemedal.ToString();
		}
		else
		{
			_havemedal.text = havemdl.have.ToString();
			havemedal = havemdl.have;
		}

		GettemData(selecttype);
	}

	void BuyItem (MUTradeData.DialogSetUpData data , MUTradeData.ListItemInfo ldata)
	{
		MUTradeData.BuyResponse responses;


		var send = new MUTradeData.BuySendData();

		send.itemid = ldata.itemid;
		// Each purchase is for one unit, so after the request the local medal count drops by that
		// item's price, for example 30 medals minus a value of 10 leaves 20.
		send.count = 1;

		MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[] {new Weltavan.ServerApi.SApis.Trade.Buy(send , (api , response) =>
		                                                           {
			responses = JWData.Create<MUTradeData.BuyResponse>(response.data);
		}) }
		,
		                               () =>
		                               {
			havemedal -= data.selectiteminfo.itemvalue;
			MUTradeDialog.ShowTradeFinishDialog(data ,send.count);
		});
	}

	public void ListItemUpdate (List<MUUIListItemView.Info> infos)
	{
		_listviewcontroller.SetItemInfos(infos);
	}

	/// <summary>
	/// Tab buttons must be the trade tab type, because the cast result is read without a null
	/// check.
	/// </summary>
	public void OnPressTabButton (MUUITabButtonBase button)
	{
		var mutradebtn = button as MUTradeTab;
		selecttype = mutradebtn.itemtype;

		GettemData(selecttype);
	}

	public void OnPressCharactorTabBurron (MUUITabButtonBase button)
	{
		var charatab = button as MUUICharactorTabButton;
		// Stores the chosen character, then reloads the list for the type that is already
		// selected.
		selectchara = charatab.charactorID;

		GettemData(selecttype);
	}

	public void OnPressBackButton ()
	{
		MUGameManager.instance.GoBackToPrevScene();
	}
}
