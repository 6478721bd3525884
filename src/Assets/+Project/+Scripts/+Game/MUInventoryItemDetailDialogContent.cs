/*
 * Dialog content for an item's details, with references to its icon, name, category, count and
 * detail text. GetContent instantiates it from the Dialog/MUInventoryItemDetailDialogContent path
 * and returns the component.
 */
using UnityEngine;
using UU;
using UnityEngine.UI;

public class MUInventoryItemDetailDialogContent : MUDialogContent
{
    [SerializeField] private MUItemIcon _icon;
    [SerializeField] private Text _itemname;
    [SerializeField] private Text _itecategory;
    private MUItemData itemdata;
    [SerializeField] private Text _itemcount;
    [SerializeField] private Text _itemdetail;

    public static MUInventoryItemDetailDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUInventoryItemDetailDialogContent>("Dialog/MUInventoryItemDetailDialogContent");
    }
}
