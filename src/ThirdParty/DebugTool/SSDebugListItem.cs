/*
 * Draws one SSDebugTool item as a debug list row and marks selection with a green background. The
 * selection flag lives on the item data itself. AddItem and RemoveItem change both that flag and
 * the colour, so a later UpdateStatus redraws the same state.
 */
using UnityEngine;
using UnityEngine.UI;
using DRR;
using UU;

public class SSDebugListItem : MUUIListItemView
{
    [SerializeField]
    public class ItemInfo : Info
    {
        public SSDebugTool.ItemData item;
    }

    [SerializeField]
    UnityEngine.UI.Image _bg;

    [SerializeField]
    UnityEngine.UI.Text _id;
    [SerializeField]
    UnityEngine.UI.Text _resourceid;
    [SerializeField]
    UnityEngine.UI.Text _summary;
    [SerializeField]
    UnityEngine.UI.Text _itemname;

    private ItemInfo _info;

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        // This is cached so that AddItem and RemoveItem can reach the item; those calls need
        // UpdateStatus to have run first.
        _info = info as ItemInfo;

        _id.text = _info.item.itemid.ToString();
        _resourceid.text = _info.item.resourceid;
        _summary.text = _info.item.summary;
        _itemname.text = _info.item.itemname;

        if (_info.item.isselect)
        {
            _bg.color = Color.green;
        }
        else
        {
            _bg.color = Color.white;
        }
    }

    /// <summary>
    /// Setting the flag on the shared item data keeps the selection when the row is redrawn.
    /// </summary>
    public void AddItem()
    {
        _bg.color = Color.green;
        _info.item.isselect = true;
    }

    public void RemoveItem()
    {
        _info.item.isselect = false;
        _bg.color = Color.white;
    }
}
