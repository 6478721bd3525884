/*
 * List row for one event boost item. UpdateStatus fills in the name, icon, summary and owned count
 * and picks the use or buy button, while Update runs a countdown for the item in use and restores
 * the buttons once it expires. Using an item goes through a confirmation dialog, then asks
 * whichever event manager is present to call the use API.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventBoostListItem : MUUIListItemView
{
    /// <summary>
    /// Pairs a boost item with the player's in-use boost data, which may be null when nothing is
    /// active.
    /// </summary>
    public class BoostItemInfo : Info {
        private MUSelectPerformanceJWData.EventBoostItemData _boostItem;
        private MUSelectPerformanceJWData.UsingEventBoostItemData _usingItemData;

        public BoostItemInfo( MUSelectPerformanceJWData.EventBoostItemData data , MUSelectPerformanceJWData.UsingEventBoostItemData usingItemData ) {
            _boostItem = data;
            _usingItemData = usingItemData;
        }

        public MUSelectPerformanceJWData.EventBoostItemData boostItem { get { return _boostItem; } }
        public MUSelectPerformanceJWData.UsingEventBoostItemData usingItemData { get { return _usingItemData; } }
    }

    [SerializeField]
    private MUItemIcon _itemIcon;
    [SerializeField]
    private Text _summary;
    [SerializeField]
    private Text _have;
    [SerializeField]
    private Image _mask;
    [SerializeField]
    private Text _itemTimeLimist;
    [SerializeField]
    private MUUIButton _buyButton;


    public override void UpdateStatus()
    {
        base.UpdateStatus();
        var songInfo = info as BoostItemInfo;
        _label.text = songInfo.boostItem.name;
        _itemIcon.SetItemIconForResourceID(songInfo.boostItem.resourceId );
        _summary.text = songInfo.boostItem.summary;

        _have.text = songInfo.boostItem.have.ToString() + "個";

        // A nonzero owned count shows the use button; a count of zero shows the buy button
        // instead.
        if (songInfo.boostItem.have != 0)
        {
            _button.SetActive( true );
            _buyButton.SetActive( false );
        }
        else
        {
            _button.SetActive( false );
            _buyButton.SetActive( true );
        }

        if (songInfo.usingItemData == null)
            return;

        // When this row's item is the one in use, both buttons are hidden behind the mask until
        // Update sees the end time pass.
        if (songInfo.usingItemData.itemId == songInfo.boostItem.itemId) // MEMO;アイテム使用状態の管理ができない可能性が十分にあるので、このままです
        {
            _button.SetActive( false );
            _buyButton.SetActive( false );
            _mask.SetActive( true );
        }
    }

    void Update() {
        var BoostItemInfo = info as BoostItemInfo;
        if (BoostItemInfo.usingItemData == null)
            return;
        if (BoostItemInfo.usingItemData.itemId == BoostItemInfo.boostItem.itemId)
        {
            // On expiry the mask is hidden and the buttons follow the same owned-count rule as
            // UpdateStatus. This repeats each frame while the data stays unchanged.
            if (BoostItemInfo.usingItemData.endDate < MUGameTime.time)
            {
                _mask.SetActive( false );
                if( BoostItemInfo.boostItem.have != 0 ) {
                    _button.SetActive( true );
                    _buyButton.SetActive( false );
                } else {
                    _button.SetActive( false );
                    _buyButton.SetActive( true );
                }
                return;
            }

            // Timer text uses the same zero-padded hours:minutes:seconds format as the boost
            // window; for example, 0 h 42 m 7 s gives 00:42:07.
            var abe = BoostItemInfo.usingItemData.endDate - MUGameTime.time;
            var houro = abe.Hours.ToString().Length != 1 ? abe.Hours.ToString() : "0" + abe.Hours.ToString();
            var minutes = abe.Minutes.ToString().Length != 1 ? abe.Minutes.ToString() : "0" + abe.Minutes.ToString();
            var secds = abe.Seconds.ToString().Length != 1 ? abe.Seconds.ToString() : "0" + abe.Seconds.ToString();
            _itemTimeLimist.text = houro + ":" + minutes + ":" + secds;
        }
    }


    public void OnPushUse()
    {
        var BoostItemInfo = info as BoostItemInfo;
        MUSelectPerformanceDialogs.ShowUseBoostItem(BoostItemInfo.boostItem, _itemIcon.mainImage, () => {
            CallApi();
        });
    }


    public void OnPushBuy()
    {
        MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Event, null, "閉じる");

    }


    public void CallApi()
    {
        // The top screen's manager is preferred; otherwise the call goes to the first
        // MUStoryEventManager found. Both cases pass an empty completion callback.
        var tops = FindObjectOfType<MUStoryEventTopManager>();

        if ( tops != null ) {
            tops.CallUseBoostItemDataApi( () => { } );
        } else {
            FindObjectOfType<MUStoryEventManager>().CallUseBoostItemDataApi( () => { } );
        }
    }

}
