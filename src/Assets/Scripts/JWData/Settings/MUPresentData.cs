/*
 * Defines the JSON-mapped request and response shapes for the present box; each JWData subclass
 * binds its fields to payload keys in PropertyProcess. The send types carry a range or present ids
 * to the server and expose setters only. The response types expose getters only and nest as
 * PresentReceiveResponceData, then PresentItemDataList, then PresentItems, which holds the
 * received item and costume lists. PresentListResponceDataList holds one PresentListResponceData
 * per present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

public class MUPresentJWData : MonoBehaviour
{
    /*
     * プレゼント受け取り情報取得リクエスト
     * リクエスト専用
     */
    public class PresentListSendData : JWData
    {
        /// <summary>
        /// Holds a "start-end" string such as "11-20"; it is written under key "range" and defaults
        /// to empty.
        /// </summary>
        private string _range;

        public string range
        {
            set
            {
                _range = value;
            }

        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("range", ref _range, string.Empty);
        }
    }

    public class PresentRecieveSendData : JWData
    {
        /// <summary>
        /// Written under key "presentIds".
        /// </summary>
        private List<int> _list;
        public List<int> list
        {
            set
            {
                _list = value;
            }
        }
        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("presentIds", ref _list);
        }
    }

    public class PresentAllRecieveSendData : JWData
    {
        /// <summary>
        /// Defaults to a single "all" entry, so an unchanged instance sends presentIds as ["all"];
        /// the setter replaces the whole list.
        /// </summary>
        private List<string> _list = new List<string>{"all"};
        public List<string> list
        {
            set
            {
                _list = value;
            }
        }
        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("presentIds", ref _list);
        }
    }

    /*
     * プレゼント受け取り情報受け取り
     */
    public class PresentReceiveResponceData : JWData
    {
        private List<PresentItemBoxIdList> _userBoxId;
        private PresentItemDataList _receiveInfoList;
        /// <summary>
        /// Raw integer flag from the payload; yetFlg turns it into a bool.
        /// </summary>
        private int _yetFlg;
        private int _count;

        public List<MUPresentJWData.PresentItemBoxIdList> userBoxId
        {
            get
            {
                return _userBoxId;
            }
        }
        public MUPresentJWData.PresentItemDataList receiveInfoList
        {
            get
            {
                return _receiveInfoList;
            }
        }

        public bool yetFlg
        {
            get
            {
                // Zero maps to false and any other value to true.
                if (_yetFlg == 0)
                {
                    return false;
                }

                return true;
            }
        }
        public int count
        {
            get
            {
                return _count;
            }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // The key strings here, not the member names, decide what is read, so they must match
            // the payload exactly.
            proc.DataProperty<PresentItemBoxIdList>("recievedList", ref _userBoxId, this);

            proc.DataProperty<PresentItemDataList>("recieveInfoList", ref _receiveInfoList, this);
            proc.Property("yetFlg", ref _yetFlg, 0);
            // count is read from the key "present", not from a key named "count".
            proc.Property("present", ref _count, 0);
        }
    }

    public class PresentItemBoxIdList:JWData
    {
        private int _userboxid;

        public int userboxid
        {
            get
            {
                return _userboxid;
            }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("userBoxId", ref _userboxid, 0);
        }
    }

    public class PresentItemDataList : JWData
    {
        private PresentItems _items;
        public PresentItems items
        {
            get
            {
                return _items;
            }
        }
        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty<PresentItems>("info", ref _items, this);
        }
    }

    public class PresentItems : JWData
    {

        private List<PresentItemData> _item;
        private List<MUCostumeMasterData> _cos;


        public List<MUPresentJWData.PresentItemData> item
        {
            get
            {
                return _item;

            }
        }

        public List<MUCostumeMasterData> cos
        {
            get
            {
                return _cos;

            }

        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // Received items and costumes come from separate keys into separate lists.
            proc.DataProperty < PresentItemData>("itemList", ref _item, this);
            proc.DataProperty < MUCostumeMasterData > ("costumeList", ref _cos, this);
        }
    }

    public class PresentItemData : MUItemData
    {
        /// <summary>
        /// Not bound in PropertyProcess, so deserialization leaves it unset.
        /// </summary>
        public string type;

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // The base class binds MUItemData's fields first, and then "num" is read into _have,
            // so have holds the received amount.
            base.PropertyProcess(proc, parent);
            proc.Property("num", ref _have, 0);
        }
    }

    public class PresentListResponceDataList : JWData
    {
        private List<PresentListResponceData> _list;
        public List<PresentListResponceData> list
        {
            get
            {
                return _list;
            }
        }
        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // Each present entry is read from the "result" array.
            proc.DataProperty<PresentListResponceData>("result", ref _list, this);
        }
    }
    public class PresentListResponceData : JWData
    {
        private int _userBoxId;
        private string _contentKind;
        private int _contentId;
        private int _num;
        private DateTime _recievedDate;
        private DateTime _expireDate;
        private string _name;
        private string _note;
        private string _resourceId;
        /// <summary>
        /// A string copy of the same expireDate value, which islimit uses.
        /// </summary>
        private string _expiredate;

        public int userBoxId
        {
            get { return _userBoxId; }
        }
        public string contentKind
        {
            get { return _contentKind; }
        }

        public string resourceId
        {
            get { return _resourceId; }
        }
        public int contentId
        {
            get { return _contentId; }
        }
        public int num
        {
            get { return _num; }
        }

        public DateTime recievedDate
        {
            get { return _recievedDate; }
        }
        public DateTime expireDate
        {
            get { return _expireDate; }
        }

        public string expiredate
        {
            get
            {
                return _expiredate;
            }
        }
        public string name
        {
            get { return _name; }
        }
        public string note
        {
            get { return _note; }
        }

        public bool islimit
        {
            get
            {
                // An absent expireDate key gives the empty default, which means no time limit; any
                // non-empty value counts as limited.
                if (_expiredate.Length == 0)
                {
                    return false;
                }
                return true;
            }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("userBoxId", ref _userBoxId, 0);
            proc.Property("contentKind", ref _contentKind, string.Empty);
            proc.Property("contentId", ref _contentId, 0);
            proc.Property("resourceId", ref _resourceId, string.Empty);
            proc.Property("num", ref _num, 0);
            proc.Property("recievedDate", ref _recievedDate, default(DateTime));
            // The key "expireDate" is read twice, once as a DateTime and once as a raw string.
            proc.Property("expireDate", ref _expireDate, default(DateTime));
            proc.Property("expireDate", ref _expiredate, string.Empty);
            proc.Property("name", ref _name, string.Empty);
            proc.Property("note", ref _note, string.Empty);
        }

    }
}
