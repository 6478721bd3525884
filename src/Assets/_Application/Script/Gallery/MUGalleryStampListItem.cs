/*
 * Shows one stamp in a selection list: UpdateStatus casts the row's info to StampInfo and sets the
 * selection marker, sprite and tint. Selected rows are gray but clickable, unselected rows at the
 * maximum are gray with the button disabled, and the rest are white.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUGalleryStampListItem : MUUIListItemView
{
    [SerializeField] private Image _isSelectingImage;
    [SerializeField] private Image _stampImage;
    [SerializeField] private Image _frm;

    [SerializeField] private Text _title;

    public StampInfo listinfo;

    private RectTransform rt;

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        // info must be a StampInfo, because the as-cast yields null otherwise and the next line
        // reads from it.
        listinfo = (info as MUGalleryStampListItem.StampInfo);
        _isSelectingImage.enabled = listinfo.isSelect;
        _stampImage.sprite = listinfo.stampImage;

        // Re-enabled on each refresh so a row disabled by an earlier isMax state becomes clickable
        // again.
        _button.enabled = true;

        if (listinfo.isSelect)
        {
            _stampImage.color = Color.gray;
            _frm.color = Color.gray;
        }
        else if (listinfo.isMax)
        {
            _stampImage.color = Color.gray;
            _frm.color = Color.gray;
            _button.enabled = false;
        }
        else
        {
            _stampImage.color = Color.white;
            _frm.color = Color.white;
        }
    }

    public class StampInfo : Info
    {
        public bool isSelect = false;
        public Sprite stampImage;
        public string displayname;
        public bool isMax = false;
    }
}
