/*
 * A list row for the costume inventory. It fills its icon from the row's costume entry and opens a
 * costume detail dialog when an icon is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUInventoryCostumeListViewItem : MUUIListItemView
{

    [SerializeField] MUItemInventoryCostumeIcon _icon;

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        // The as cast yields null when the row's info is not a CostumeWindowInfo.
        MUCostumeWindowInfo.CostumeWindowInfo data = info as MUCostumeWindowInfo.CostumeWindowInfo;
        _icon.SetInfo(data);
        _icon.button.enabled = true;
    }
    public void OnPressListChild(MUItemInventoryCostumeIcon icon_)
    {
        MUCommonItemInfoDialog.ShowDefaultCDDialog(icon_.data.basedata, "衣装詳細", "閉じる");
    }
}
