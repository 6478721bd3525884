/*
 * Dialog content that confirms an event item exchange and lets the player choose how many times to
 * exchange it. SetContent must run first: it stores the item, works out the remaining exchanges
 * and opens at a count of one. The plus and minus buttons go through UpdateCount, which bounds the
 * count, fires oncountChanged and redraws through SetText. On OK it buys the chosen count and
 * reloads owned items, then shows the finish dialog and asks the trade scene manager to reload its
 * lists.
 */
using System;
using static Weltavan.ServerApi.SApis.Trade;
using static Weltavan.ServerApi.SApis.MakeCostume;
using UnityEngine;
using UnityEngine.UI;

public class MUDCEventTradeConfirmation : MUDialogContent
{
    /// <summary>
    /// Raised after every accepted count change. UpdateCount calls it directly, so a handler must
    /// be attached before the buttons are used.
    /// </summary>
    public event Action oncountChanged;
    [SerializeField]
    private MUUIButton _plus;
    [SerializeField]
    private MUUIButton _minus;
    [SerializeField]
    private Image _itemicon;
    [SerializeField]
    private Image _excahngeItemIcon;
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

    private MUStoryEventTradeListItemView.EventTradeItemInfo _data;
    /// <summary>
    /// Chosen number of exchanges; the cost shown is this times exchangeSendItemCount.
    /// </summary>
    public int currentselect;
    /// <summary>
    /// Exchanges still allowed, computed as saleCount - buyocunt; a value of 0 means no limit is
    /// applied.
    /// </summary>
    private int limititemcount;

    [SerializeField]
    private Text _maxSelect;
    [SerializeField]
    private Text _currentSelect;

    private string _devoteItemName;

    public event Action onOk;

    public static MUDCEventTradeConfirmation GetContent()
    {
        return InstantiateAndGetComponent<MUDCEventTradeConfirmation>( "Dialog/MUDCEventTradeConfirmation" );
    }

    public override void OnOk()
    {
        // Buys by the shop exchange id, with the chosen count as the quantity.
        var sendData = new MUTradeData.BuySendData
        {
            itemid = _data.itemData.shopexchangeid,
            count = currentselect
        };
        // The item list is reloaded only after the purchase call completes, and the finish dialog
        // and manager refresh wait for that reload, so both see the new counts.
        MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[]{ new Buy(sendData, (api, response)=>{
        })}, ()=>{
            //アイテム交換状況のapiを読んであげる
            CallItemDataApi(()=>{
                MUStoryEventTradeDialogs.ShowEventTradeFinishDialog(this._data, currentselect);
                var mgr = UnityEngine.Object.FindObjectOfType<MUStoryEventTradeManager>();
                mgr.UpdateData();
            });
        });
    }

    private void CallItemDataApi(System.Action completion)
    {
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{new ItemData((api, response)=>{
            // Replaces the user's owned items with the fresh list before completion runs.
            var itemDataList = UU.JWData.Create<MUItemDataList>( response.data );
            MUGameManager.instance.ownUserData.SetItems(itemDataList.itemList);
        })}, ()=>{
            completion();
        });
    }

    /// <summary>
    /// 消費アイテムの合計を参照してカウントを上げるか、減らすか
    /// </summary>
    public void UpdateCount(int count)
    {
        //最小値チェック
        if (count == -1 && currentselect == 0)
            return;

        //最大値チェック
        if (this._data.itemData.havecount < this._data.itemData.exchangeSendItemCount*(currentselect+1) && count == 1)
            return;

        //交換可能数がなくなったらおわる。
        if (limititemcount == currentselect && limititemcount != 0 && count == 1)
            return;

        // All three checks have passed. For example, with havecount 10, exchangeSendItemCount 3
        // and currentselect 3, plus is refused because 3 * 4 = 12 exceeds 10. With limititemcount
        // 3 and currentselect 3, plus is also refused, while a limit of 0 never blocks.
        currentselect += count;
        this.oncountChanged();
        this.SetText();
    }

    /// <summary>
    /// アイテムデータをセットする
    /// </summary>
    public void SetContent(MUStoryEventTradeListItemView.EventTradeItemInfo data, string devoteItemName)
    {
        this._data = data;
        this._devoteItemName = devoteItemName;
        this.currentselect = 0;
        // For example, saleCount 5 and buyocunt 2 give 3; saleCount 0 stands for unlimited.
        this.limititemcount = data.itemData.saleCount - data.itemData.buyocunt;

        _itemicon.sprite = data.mainIcon;
        _excahngeItemIcon.sprite = data.exchangeIcon;
        _itemname.text = data.itemData.title;
        _itemdetail.text = data.itemData.description;
        this._maxSelect.text = limititemcount == 0? "∞" :limititemcount.ToString();

        // With saleCount 0 and earlier purchases the difference goes negative, so ∞ is forced here
        // as well.
        if (data.itemData.saleCount == 0)
        {
            _maxSelect.text = "∞";
        }

        // Placeholder text; SetText below replaces it once the count is set.
        _medalnotice.text = this._devoteItemName + "を<color=#FFBA27>0</color>個消費して\n交換しますか？";
        this._medalbefore.text = data.itemData.havecount.ToString();
        this._medalafter.text = data.itemData.havecount.ToString();
        // The dialog opens with one exchange selected. This skips UpdateCount, so oncountChanged
        // does not fire for it.
        this.currentselect++;
        this.SetText();
    }

    /// <summary>
    /// Enables plus only while one more exchange is still affordable, and minus only above zero;
    /// the remaining-exchange limit is checked only in UpdateCount.
    /// </summary>
    private void SetText()
    {
        //交換しすぎて減ったらボタンを押せないようにする。
        if (this._data.itemData.havecount < this._data.itemData.exchangeSendItemCount*(currentselect+1))
        {
            this._plus.interactable = false;
        }else
        {
            this._plus.interactable = true;
        }

        if (currentselect == 0)
        {
            this._minus.interactable = false;
        }else
        {
            this._minus.interactable = true;
        }

        this._currentSelect.text = currentselect.ToString();

        // For example, with exchangeSendItemCount 3, currentselect 2 and havecount 10, the notice
        // shows 6 and the after value shows 4.
        _medalnotice.text = this._devoteItemName + "を<color=#FFBA27>" + this._data.itemData.exchangeSendItemCount*currentselect + "</color>個消費して\n交換しますか？";
        this._medalafter.text = (this._data.itemData.havecount - this._data.itemData.exchangeSendItemCount * currentselect).ToString();
    }
}
