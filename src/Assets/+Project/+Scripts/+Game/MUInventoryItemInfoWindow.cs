/*
 * Holds the inspector-assigned text fields and item icon for an inventory item info window.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUInventoryItemInfoWindow : MonoBehaviour
{
    [SerializeField] private Text _itemname;
    [SerializeField] private Text _itecategory;
    [SerializeField] private Text _itemcount;
    [SerializeField] private Text _itemdetail;
    [SerializeField] private Text _COUNT;
    [SerializeField] private MUItemInventoryItemIcon _icon;
    
}
