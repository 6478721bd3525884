/*
 * A list row for the item inventory. UpdateStatus shows the item from the row's EditDatas entry,
 * and pressing an icon opens an item detail dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUInventoryListViewItem : MUUIListItemView
{

    [SerializeField] MUItemInventoryItemIcon _icon;

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        // The as cast yields null when the row's info is not an EditDatas.
        MUItemInventoryItemIcon.EditDatas data = info as MUItemInventoryItemIcon.EditDatas;
        _icon.SetInfo(data.item);
        _icon.button.enabled = true;
    }
    public void OnPressListChild(MUItemInventoryItemIcon icon_)
    {
        MUCommonItemInfoDialog.ShowItemDetailDialog(icon_.data,"アイテム詳細","閉じる");
    }


}
