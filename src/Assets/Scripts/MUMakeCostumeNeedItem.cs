/*
 * Fills in one material entry's icon and its have/need text.
 */
using UnityEngine;
using UnityEngine.UI;

// 衣装作成に要る素材 1 つ (アイコン, 所持数/必要数).
public class MUMakeCostumeNeedItem : MonoBehaviour
{
    [SerializeField] Image _icon;
    [SerializeField] Text _haveNeed;

    int _itemid;

    public Sprite icon
    {
        set { _icon.sprite = value; }
    }

    public int itemid
    {
        set { _itemid = value; }
    }

    public string haveNeed
    {
        set { _haveNeed.text = value; }
    }

    /// <summary>
    /// The argument order is need first, but need is written second, so need 5 and have 2 show as
    /// 2/5.
    /// </summary>
    public void SetHaveNeed(string need, string have)
    {
        haveNeed = have + "/" + need;
    }
}
