/*
 * Renders one gallery list row from the info object it was given. UpdateStatus reads the selection
 * flag from either a ListInfo or a ListInfoBg and shows the selection image when the flag is set.
 * It tints the inherited label and the frame gray for a selected row and white otherwise.
 */
namespace UU
{
    using UnityEngine;
    using UnityEngine.UI;
    public class MUGalleryListItem : MUUIListItemView
    {
        [SerializeField]
        private Image _isSelectingImage;
        public ListInfo listinfo;
        public ListInfoBg listinfobg;
        [SerializeField]
        private Image _frm;

        public override void UpdateStatus()
        {
            base.UpdateStatus();
            // The as-cast yields null rather than throwing when info is not a ListInfo, and that
            // null is what sends control to the else branch.
            this.listinfo = base.info as ListInfo;
            if (this.listinfo != null)
            {
                _isSelectingImage.enabled = listinfo.isSelecting;
                if (listinfo.isSelecting == true)
                {
                    _label.color = Color.gray;
                    _frm.color = Color.gray;
                }
                else
                {
                    _label.color = Color.white;
                    _frm.color = Color.white;
                }
            }
            else
            {
                // Reached whenever info is not a ListInfo. Both branches apply the same gray/white
                // rule, so a change to the selected look has to be made in both.
                this.listinfobg = base.info as ListInfoBg;
                _isSelectingImage.enabled = listinfobg.isSelecting;
                if (listinfobg.isSelecting == true)
                {
                    _label.color = Color.gray;
                    _frm.color = Color.gray;
                }
                else
                {
                    _label.color = Color.white;
                    _frm.color = Color.white;
                }
            }
        }

        public class ListInfo : MUUIListItemView.Info
        {
            public bool isSelecting;
            public int actorid;
        }

        public class ListInfoBg : MUUIListItemView.Info
        {
            public bool isSelecting;
            public string displayName;
            public string resourceId;
        }
    }
}
