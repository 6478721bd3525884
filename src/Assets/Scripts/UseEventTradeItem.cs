/*
 * Data record for one event item as returned by the item-type list call, covering ids, limits,
 * owned count, resource id, name, summary and type, all read by key in PropertyProcess. The icon
 * sprite is not part of the data and is assigned separately.
 */
using UU;
using UnityEngine;

namespace MUStoryEventTradeJWData
{
    public class UseEventTradeItem : JWData
    {
        private int _itemId;
        // アイテム所持上限数（マスタ設定）
        private int _limitNum;
        // アイテムの所持数上限値（value）
        private int _value1;
        // アイテム所持数（ユーザー所持数）
        private int _num;
        private string _resourceId;
        private string _name;
        private string _summary;
        private string _itemType;

        /// <summary>
        /// Not read from the data; it stays null until a caller sets itemIcon.
        /// </summary>
        private Sprite _itemIcon;

        public int itemId { get { return _itemId; } }
        public int limitNum { get { return _limitNum; } }
        public int value1 { get { return _value1; } }
        /// <summary>
        /// Only num is writable, so the owned count can be changed locally.
        /// </summary>
        public int num { get { return _num; } set {_num = value; } }
        public string resourceId { get { return _resourceId; } }
        public string name { get { return _name; } }
        public string summary { get {return _summary; } }
        public string itemType { get { return _itemType; } }

        /// <summary>
        /// Each key matches its field's name, with 0 or an empty string passed as the default.
        /// </summary>
        protected override void PropertyProcess (PropertyProcessor proc, JWData parent)
        {
            proc.Property( "itemId", ref _itemId, 0 );
            proc.Property( "limitNum", ref _limitNum, 0 );
            proc.Property( "value1", ref _value1, 0 );
            proc.Property( "num", ref _num, 0 );
            proc.Property( "resourceId", ref _resourceId, string.Empty );
            proc.Property( "name", ref _name, string.Empty );
            proc.Property( "summary", ref _summary, string.Empty );
            proc.Property( "itemType", ref _itemType, string.Empty );
        }

        public Sprite itemIcon
        {
            get {return _itemIcon; }
            set { _itemIcon = value; }
        }
    }
}
