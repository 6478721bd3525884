/*
 * Shows the icon and a per-frame countdown for the event boost item currently in use, and hides
 * itself once the item's end time has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventBoostItemWindow : MonoBehaviour   // MEMO;MUSelectPerformanceItemControllerから
{
    [SerializeField]
    private Image _itemicon;
    [SerializeField]
    private Text _timetext;
    private MUSelectPerformanceJWData.UsingEventBoostItemData currentitem = null;

    [SerializeField]
    private MUItemIcon _icon;

    public void SetItemInfo(MUSelectPerformanceJWData.UsingEventBoostItemData info_ = null)
    {
        // A null argument leaves the window and its current item unchanged. Only a non-null item
        // updates the text and shows the window.
        if (info_ != null)
        {
            currentitem = info_;

            var abe = currentitem.endDate - MUGameTime.time;
            // Each component is zero-padded when its text is one digit long, so 1 hour 5 minutes 9
            // seconds becomes 01:05:09.
            var houro = abe.Hours.ToString().Length != 1 ? abe.Hours.ToString() : "0" + abe.Hours.ToString();
            var minutes = abe.Minutes.ToString().Length != 1 ? abe.Minutes.ToString() : "0" + abe.Minutes.ToString();
            var secds = abe.Seconds.ToString().Length != 1 ? abe.Seconds.ToString() : "0" + abe.Seconds.ToString();
            _timetext.text = houro + ":" + minutes + ":" + secds;

            _icon.SetItemIconForResourceID( currentitem.boostitem.resourceId );

            gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (currentitem == null)
            return;

        // Once the item expires it is cleared, so later frames return early until SetItemInfo
        // supplies a new one.
        if (currentitem.endDate < MUGameTime.time)
        {
            gameObject.SetActive( false );
            currentitem = null;
        }
        else
        {
            var abe = currentitem.endDate - MUGameTime.time;
            var houro = abe.Hours.ToString().Length != 1 ? abe.Hours.ToString() : "0" + abe.Hours.ToString();
            var minutes = abe.Minutes.ToString().Length != 1 ? abe.Minutes.ToString() : "0" + abe.Minutes.ToString();
            var secds = abe.Seconds.ToString().Length != 1 ? abe.Seconds.ToString() : "0" + abe.Seconds.ToString();
            _timetext.text = houro + ":" + minutes + ":" + secds;
        }
    }

    public void OnPressItemIcon() {
        MUCommonItemInfoDialog.ShowItemDetailDialog( currentitem.boostitem, "アイテム情報", null);
    }
}
