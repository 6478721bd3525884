/*
 * Renders one cast entry: the icon on the button, the name on the label and a selection marker.
 * The selected entry is tinted gray, and all other entries are reset to white. Because a reused
 * view can carry an old tint, both branches set every color.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUGalleryCastListItemView : MUUIListItemView
{

    [SerializeField] Image _isSelect;
    [SerializeField] Image _nameplate;

    public class CastInfo : MUUIListItemView.Info
    {
        int _id;
        string _name;
        Sprite _sp;
        public bool isSelect;

        public CastInfo(int id, string name, Sprite sp)
        {
            _id = id;
            _name = name;
            _sp = sp;
        }
        public int id
        {
            get
            {
                return _id;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
        }

        public Sprite sp
        {
            get
            {
                return _sp;
            }
        }
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        CastInfo castInfo = info as CastInfo;
        // The marker image follows the isSelect flag set by MUGalleryCastDialogContent.
        _isSelect.SetActive(castInfo.isSelect);
		_button.image.sprite = castInfo.sp;
        _label.text = castInfo.name;

        if(castInfo.isSelect)
        {
            _label.color = Color.gray;
            _button.image.color = Color.gray;
            _nameplate.color = Color.gray;
        }
        else
        {
            _label.color = Color.white;
            _button.image.color = Color.white;
            _nameplate.color = Color.white;
        }
    }
}
