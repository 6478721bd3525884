/*
 * Draws one costume row in a debug list: its id, a category taken from its appearance id, the
 * actor's name and the costume name. The background turns green when the row's info marks the
 * costume as selected, and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using DRR;
using UU;

public class SSDebugListCostumeItem : MUUIListItemView
{
    [SerializeField]
    public class ItemInfo : Info
    {
        public MUCostumeData costume;
        public bool isselect;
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
    private bool isselect = false;

    private string GetCostumeType(ulong aid)
    {
        // The last three decimal digits pick the category. For example, 12305 % 1000 = 305 gives
        // bottoms, 12210 gives 210 and tops, and 12099 gives 99 and a set.
        ulong parts = aid % 1000;

        if (parts >= 300)
        {
            return "ボトムス";
        }
        else if (parts >= 200)
        {
            return "トップス";
        }
        else
        {
            return "セット";
        }
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        // The base info must be an ItemInfo; for any other type the cast yields null.
        _info = info as ItemInfo;

        _id.text = _info.costume.id.ToString();
        _resourceid.text = GetCostumeType(_info.costume.appearanceId);
        _summary.text = MUChara.Infos.GetName(_info.costume.actorid);
        _itemname.text = _info.costume.name;

        // The colour follows the flag on the info, not this row's private field.
        if (_info.isselect)
        {
            _bg.color = Color.green;
        }
        else
        {
            _bg.color = Color.white;
        }
    }
}
