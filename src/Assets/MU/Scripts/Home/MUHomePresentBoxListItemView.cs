/*
 * Fills one present-box list row. PresentItemInfo carries the icon sprite and ready-made name,
 * detail and time strings, and UpdateStatus copies them into the row's Image and Text fields after
 * the base update.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUHomePresentBoxListItemView : MUUIListItemView
{
    /// <summary>
    /// Plain holder; getTime is already a string, so this view does no date formatting.
    /// </summary>
    public class PresentItemInfo : MUUIListItemView.Info {
        private Sprite _sprite;
        public Sprite sprite {
            set { _sprite = value; }
            get { return _sprite; }
        }

        private string _itemName;
        public string itemName{
            set { _itemName = value; }
            get { return _itemName; }
        }

        private string _itemDetail;
        public string itemDetail{
            set { _itemDetail = value; }
            get { return _itemDetail; }
        }

        private string _getTime;
        public string getTime{
            set { _getTime = value; }
            get { return _getTime; }
        }

        public PresentItemInfo(Sprite sp, string itemn, string itemd, string time){
            _sprite = sp;
            _itemName = itemn;
            _itemDetail = itemd;
            _getTime = time;
        }
    }

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text itemName;

    [SerializeField]
    private Text itemDetail;

    [SerializeField]
    private Text getTime;

    /*初期化*/
    public override void UpdateStatus() {
        // info must be a PresentItemInfo, because the as-cast yields null for any other type and
        // the property reads below would then throw NullReferenceException.
        base.UpdateStatus();
        /*値取得*/
        MUHomePresentBoxListItemView.PresentItemInfo presentInfo = info as MUHomePresentBoxListItemView.PresentItemInfo;
        /*画像*/
        icon.sprite = presentInfo.sprite;
        /*アイテム名*/
        itemName.text = presentInfo.itemName;
        /*アイテム詳細*/
        itemDetail.text = presentInfo.itemDetail;
        /*アイテム取得時間*/
        getTime.text = presentInfo.getTime;
    }
}
