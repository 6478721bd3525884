/*
 * Shows a costume's name and resource id in a list row. ListInfo carries the two strings fixed at
 * construction, and UpdateStatus copies them into two Text fields after the base update.
 */
namespace UU
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MUGalleryListItemView : MUUIListItemView
    {
                 [SerializeField]
                 private Text _costumeName;

                  [SerializeField]
                 private Text _debugResourceID;

        public override void UpdateStatus()
        {
            base.UpdateStatus();
            ListInfo info = base.info as ListInfo;
            // The visible label comes from costumeName, while _debugResourceID shows the raw
            // resource id string.
            this._costumeName.text = info.costumeName;
            this._debugResourceID.text = info.resourceid;
        }

        public class ListInfo : MUUIListItemView.Info
        {
            private string _costumename;
            private string _resourceid;

            /// <summary>
            /// Both values are set only here and exposed through getters alone, so a changed name
            /// needs a new ListInfo.
            /// </summary>
            public ListInfo(string costumename, string resourceid)
            {
                this._costumename = costumename;
                this._resourceid = resourceid;
            }

            public string costumeName
            {
                get { return this._costumename; }
            }

            public string resourceid
            {
                get { return this._resourceid; }
            }
        }
    }

}
