/*
 * Fills one ranking row from its RankingListItemInfo: rank object, points with a "pt" suffix,
 * player name, actor icon and the own-rank highlight. When the row is flagged as last, it clears
 * the flag and calls addItem exactly once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MURankingPointListItem : MUUIListItemView {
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

  public override void UpdateStatus() {
    base.UpdateStatus();
    this.iteminfo = this.info as MURankingJWData.RankingListItemInfo;
    // root is cached on first update from the button's RectTransform and then kept.
    if(this.iteminfo.root == null)
      this.iteminfo.root = this._button.GetComponent<RectTransform>();
    if(this.iteminfo.ismyrank)
      this.myrankbg.enabled = true;
    else
      this.myrankbg.enabled = false;
    this._rankobj.SetRank(this.iteminfo.info.rank);
    this._points.text = this.iteminfo.info.point.ToString() + "pt";
    this._playernname.text = this.iteminfo.info.username.ToString();
    this._charaIcon.sprite = this.iteminfo.actoricon;
    // Clearing islast before calling addItem keeps a later UpdateStatus on this info from calling
    // addItem again.
    if(!this.iteminfo.islast)
      return;
    this.iteminfo.islast = false;
    this.iteminfo.addItem();
  }
}
