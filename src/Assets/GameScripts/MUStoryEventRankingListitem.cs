/*
 * Fills one row of the ranking list from the RankingUIInfo attached to the row. The row shows the
 * rank through a rank object, the points, the nickname, a character icon and an item icon. It
 * highlights its background when the row's rank equals the viewing user's rank. RankingUIInfo is a
 * read-only holder built by whoever populates the list.
 */
using static Weltavan.ServerApi.SApis.Play;
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventRankingListitem : MUUIListItemView
{
    [SerializeField] private Text _rank;
    [SerializeField] private Text _points;
    [SerializeField] private Text _playernname;
    [SerializeField] private Image _charaIcon;
    [SerializeField] private MURankingRankObject _rankobj;

    [SerializeField] private Image myrankbg;

    [SerializeField] private Image _itemIcon;

    public override void UpdateStatus()
    {

        base.UpdateStatus();
        // The cast assumes the list was filled with RankingUIInfo; any other Info type leaves
        // rankinf null.
        var rankinf = info as RankingUIInfo;

        _rankobj.SetRank(rankinf.data.rank);

        // Points get an "x" prefix, so 1200 shows as "x1200".
        _points.text = "x" + rankinf.data.point;
        _playernname.text  = rankinf.data.nickname;

        // Only the row whose rank matches the user's own rank gets the highlight; all other rows
        // turn it off, which matters because list rows may be reused.
        myrankbg.enabled = rankinf.data.rank == rankinf.userRank? true:false;

        _charaIcon.sprite = rankinf.icon;

        _itemIcon.sprite = rankinf.Item;

    }

    /// <summary>
    /// The values are fixed in the constructor and exposed through getters only.
    /// </summary>
    public class RankingUIInfo:MUUIListItemView.Info
    {
        MUSelectPerformanceJWData.EventStoryRankingData.OtherRank _data = null;
        int _userRank = 0;
        Sprite _icon;
        Sprite _itemIcon;

        public RankingUIInfo(
            MUSelectPerformanceJWData.EventStoryRankingData.OtherRank data,
            int userRank,
            Sprite icon,
            Sprite item)
        {
            _data = data;
            _userRank = userRank;
            _icon = icon;
            _itemIcon = item;
        }

        public MUSelectPerformanceJWData.EventStoryRankingData.OtherRank data { get { return _data; } }
        public int userRank { get { return _userRank; } }

        public Sprite icon
        {
            get
            {
                return _icon;
            }
        }

        public Sprite Item
        {
            get
            {
                return _itemIcon;
            }
        }
    }
}
