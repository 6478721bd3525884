/*
 * Fills one row of the ranking list from its RankingListItemInfo: rank badge, points with a "pt"
 * suffix, player name, actor icon and a highlight shown only on the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;

using uTools;

public class MUStoryEventRankingPointListItem : MUUIListItemView
{
    [SerializeField]
    private Text _rank;

    [SerializeField]
    private Text _points;

    [SerializeField]
    private Text _playernname;

    [SerializeField]
    private Image _charaIcon;

    [SerializeField]
    private MURankingRankObject _rankobj;

    [SerializeField]
    private Image myrankbg;

    public MURankingJWData.RankingListItemInfo iteminfo;

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        iteminfo = info as MURankingJWData.RankingListItemInfo;

        // root is taken from the button's RectTransform only while it is still unset.
        if (iteminfo.root == null)
            iteminfo.root = _button.GetComponent<RectTransform>();
        if (iteminfo.ismyrank)
        {
            myrankbg.enabled = true;
        }
        else
        {
            myrankbg.enabled = false;
        }
        _rankobj.SetRank(iteminfo.info.rank);
        _points.text = iteminfo.info.point.ToString() + "pt";
        _playernname.text = iteminfo.info.username.ToString();
        _charaIcon.sprite = iteminfo.actoricon;
        // islast is cleared before addItem is called, so binding the last row triggers addItem
        // once rather than on every refresh.
        if(iteminfo.islast)
        {
            iteminfo.islast = false;
            iteminfo.addItem();
        }
    }
}
