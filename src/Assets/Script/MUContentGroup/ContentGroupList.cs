/*
 * Holds one content group's id together with its item and costume lists, all filled in by the
 * JWData property processing step, which the three read-only properties then expose.
 */
using System.Collections.Generic;
using UU;

namespace MUContentGroup
{
    public class ContentGroupList : JWData
    {
        private string _contentGroupId;
        private List<MUItemData> _itemList;
        private List<MUCostumeData> _costumeList;

        public string contentGroupId
        {
            get
            {
                return _contentGroupId;
            }
        }
        public List<MUItemData> itemList
        {
            get
            {
                return _itemList;
            }
        }
        public List<MUCostumeData> costumeList
        {
            get
            {
                return _costumeList;
            }
        }

        /// <summary>
        /// The keys "contentGroupId", "item" and "costume" bind to the three fields; the id gets
        /// string.Empty as its default, and each list is filled with this object passed as the
        /// parent.
        /// </summary>
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            proc.Property("contentGroupId", ref _contentGroupId, string.Empty);
            proc.DataProperty("item", ref _itemList, this);
            proc.DataProperty("costume", ref _costumeList, this);
        }
    }
}
