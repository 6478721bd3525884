/*
 * Data classes for the mission API responses; each fills its fields from named properties in
 * PropertyProcess. A mission list response holds a completion image name and a set of per-category
 * lists. Each category list holds missions with progress, dates, a type, a jump target and an item
 * reward. The collect-all response holds a count and a list of reward entries. MissionDataList
 * also builds a name-to-list dictionary so callers can look categories up by string.
 */
namespace MUMissionJWData
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Top level of a mission list response. A missing "completion" gives an empty string, and
    /// "missionList" is parsed as a nested object.
    /// </summary>
    public class MissionDataManager : UU.JWData
    {
        private string _completionImage;
        private MissionDataList _missionDataList;

        public MissionDataManager()
        {
        }

        public string completionImage
        {
            get
            {
                return this._completionImage;
            }
        }

        public MissionDataList missionDataList
        {
            get
            {
                return this._missionDataList;
            }
        }

        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)

        {
            proc.Property<string>("completion", ref this._completionImage, string.Empty);
            proc.DataProperty<MissionDataList>("missionList", ref this._missionDataList, this);
        }
    }

    /// <summary>
    /// Holds four category lists, read from the keys normal, daily, weekly and limited.
    /// </summary>
    public class MissionDataList : UU.JWData
    {
        private List<MissionData> _normalList;
        private List<MissionData> _dailyList;
        private List<MissionData> _weeklyList;
        private List<MissionData> _limitedList;
        private Dictionary<string, List<MissionData>> _dic;

        public MissionDataList()
        {
        }

        public List<MissionData> normalList
        {
            get
            {
                return this._normalList;
            }
        }

        public List<MissionData> dailyList
        {
            get
            {
                return this._dailyList;
            }
        }

        public List<MissionData> weeklyList
        {
            get
            {
                return this._weeklyList;
            }
        }

        public List<MissionData> limitedList
        {
            get
            {
                return this._limitedList;
            }
        }

        public Dictionary<string, List<MissionData>> dic
        {
            get
            {
                return this._dic;
            }
        }

        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)

        {
            proc.DataProperty<MissionData>("normal", ref this._normalList, this);
            proc.DataProperty<MissionData>("daily",  ref this._dailyList, this);
            proc.DataProperty<MissionData>("weekly", ref this._weeklyList, this);
            proc.DataProperty<MissionData>("limited", ref this._limitedList, this);

            // The dictionary is rebuilt on every parse, after the lists are read, and holds the
            // same list instances that the typed getters return. Its keys match the category names
            // the manager checks, such as "limited".
            this._dic = new Dictionary<string, List<MissionData>>();
            this._dic.Add("normal", this._normalList);
            this._dic.Add("daily", this._dailyList);
            this._dic.Add("weekly", this._weeklyList);
            this._dic.Add("limited", this._limitedList);
        }

        /// <summary>
        /// Looks up by the first space-separated word of key, so "daily 2" reads the daily list.
        /// TryGetValue replaces the empty list it starts with, so an unknown key returns null
        /// rather than an empty list.
        /// </summary>
        public List<MissionData> GetMissionData(string key)
        {
            List<MissionData> currentList = new List<MissionData>();

            string[] tmpString = key.Split(' ');

            _dic.TryGetValue(tmpString[0], out currentList);
            return currentList;
        }
    }

    /// <summary>
    /// One mission. Progress is count out of max, achievedCount feeds the category badge, and
    /// endDate drives the limited countdown and the date label.
    /// </summary>
    public class MissionData : UU.JWData
    {
        private int _missionId;
        private int _count;
        private int _max;
        private int _achievedCount;
        private string _resourceId;
        private string _title;
        private string _summary;
        private string _jumpFor;
        private DateTime _startDate;
        private DateTime _endDate;
        private DateTime _expireDate;
        private ItemRewardData _rewardData;
        private MissionType _missionType;

        public MissionData()
        {
        }

        public int missionId
        {
            get
            {
                return this._missionId;
            }
        }

        public int count
        {
            get
            {
                return this._count;
            }
        }

        public int max
        {
            get
            {
                return this._max;
            }
        }

        public int achievedCount
        {
            get
            {
                return this._achievedCount;
            }
        }

        public MissionType missionType
        {
            get
            {
                return this._missionType;
            }
            set
            {
                this._missionType = value;
            }
        }

        public string resourceId
        {
            get
            {
                return this._resourceId;
            }
        }

        public string title
        {
            get
            {
                return this._title;
            }
        }

        public string summary
        {
            get
            {
                return this._summary;
            }
        }

        public DateTime startDate
        {
            get
            {
                return this._startDate;
            }
        }

        public DateTime endDate
        {
            get
            {
                return this._endDate;
            }
        }

        public DateTime expireDate
        {
            get
            {
                return this._expireDate;
            }
        }

        public string jumpFor
        {
            get
            {
                return this._jumpFor;
            }
        }

        public ItemRewardData rewardData
        {
            get
            {
                return this._rewardData;
            }
        }

        /// <summary>
        /// True once count reaches or passes max, as with 3 of 3 or 4 of 3; a max of 0 is complete
        /// from the start.
        /// </summary>
        public bool isComplete
        {
            get
            {
                return _count >= _max;
            }
        }

        /// <summary>
        /// Missing ints default to 0, strings to empty, and dates to DateTime's default value,
        /// which the list row treats as having no end date.
        /// </summary>
        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)

        {
            proc.Property<int>("missionId", ref this._missionId, 0);
            proc.Property<int>("count", ref this._count, 0);
            proc.Property<int>("max", ref this._max, 0);
            proc.Property<int>("achievedCount", ref this._achievedCount, 0);
            proc.Property<string>("resourceId", ref this._resourceId, string.Empty);
            proc.Property<string>("title", ref this._title, string.Empty);
            proc.Property<string>("summary", ref this._summary, string.Empty);
            proc.Property<DateTime>("startDate", ref this._startDate, new DateTime());
            proc.Property<DateTime>("endDate",  ref this._endDate, new DateTime());
            proc.Property<DateTime>("expireDate", ref this._expireDate, new DateTime());
            proc.DataProperty<ItemRewardData>("reward", ref this._rewardData, this);
            // missionType is mapped from its string form; the four names are the same as the
            // category keys.
            proc.ValueFromStringProperty<MissionType>("missionType", ref this._missionType, new Dictionary<string,MissionType>(){{"normal",
            MissionType.normal},{"daily",
            MissionType.daily},{"weekly",
            MissionType.weekly},{"limited",
            MissionType.limited}});
            // jumpFor is later split on ':' into a scene and an optional argument.
            proc.Property<string>("jumpFor", ref this._jumpFor, string.Empty);
        }

        /// <summary>
        /// The icon request is added only when a reward was parsed.
        /// </summary>
        public void AddResourcesRequests(List<UUResources.IRequest> requests)
        {
            if (_rewardData != null)
            {
                _rewardData.AddResourcesRequests(requests);
            }
        }

        /// <summary>
        /// Reward item. Its sprite is set only when the icon load started by AddResourcesRequests
        /// calls back, so it is null before that.
        /// </summary>
        public class ItemRewardData : UU.JWData
        {
            private int _contentId;
            private int _num;
            private string _name;
            private string _resourceId;
            private string _summary;
            private MUItemData.ItemType _contentKind;
            private UnityEngine.Sprite _sprite;

            public ItemRewardData()
            {
            }

            public int contentId
            {
                get
                {
                    return this._contentId;
                }
            }

            public int num
            {
                get
                {
                    return this._num;
                }
            }

            public MUItemData.ItemType contentKind
            {
                get
                {
                    return this._contentKind;
                }
            }

            public string name
            {
                get
                {
                    return this._name;
                }
            }

            public string resourceId
            {
                get
                {
                    return this._resourceId;
                }
            }

            public string summary
            {
                get
                {
                    return this._summary;
                }
            }

            public UnityEngine.Sprite sprite
            {
                get
                {
                    return this._sprite;
                }
            }

            protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)

            {
                proc.Property<int>("contentId", ref this._contentId, 0);
                proc.Property<string>("resourceId", ref this._resourceId, string.Empty);
                proc.Property<int>("num", ref this._num, 0);
                proc.Property<string>("name", ref this._name, string.Empty);
                proc.Property<string>("summary", ref this._summary, string.Empty);
                // contentKind strings are mapped to item types, and five names are recognised.
                proc.ValueFromStringProperty<MUItemData.ItemType>("contentKind", ref this._contentKind, new Dictionary<string,MUItemData.ItemType>(){{"material",
                MUItemData.ItemType.Material},{"rmaterial",
                MUItemData.ItemType.rMaterial},{"ticket",
                MUItemData.ItemType.Ticket},{"money",
                MUItemData.ItemType.Money},{"takaratto",
                MUItemData.ItemType.Takaratto}});
            }

            public void AddResourcesRequests(List<UUResources.IRequest> requests)
            {
                // The callback turns the loaded texture into a sprite and stores it on this
                // reward.
                MUResources.AddIconRequests(requests, this._resourceId, delegate (UUResources.Result<UnityEngine.Texture2D> result)

                {
                    this._sprite = UU.UUUIExt.ToSprite(result.asset);
                });
            }
        }
    }

    /// <summary>
    /// Collect-all response: a count plus reward entries read from "list".
    /// </summary>
    public class AllRewardGet : UU.JWData
    {
        private int _count;
        private List<RewardInfo> _info;

        public AllRewardGet()
        {
        }

        public int count
        {
            get
            {
                return this._count;
            }
        }

        public List<RewardInfo> info
        {
            get
            {
                return this._info;
            }
        }


        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property<int>("count", ref this._count, 0);
            // The manager sums these entries by reward name before showing them.
            proc.DataProperty<RewardInfo>("list", ref this._info, this);
        }

    }

    /// <summary>
    /// Wraps one reward so the list entries reuse the parsing of ItemRewardData.
    /// </summary>
    public class RewardInfo : UU.JWData
    {
        private MissionData.ItemRewardData _reward;

        public RewardInfo()
        {
        }

        public MissionData.ItemRewardData reward
        {
            get
            {
                return this._reward;
            }
        }


        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)
        {
            proc.DataProperty<MissionData.ItemRewardData>("reward", ref this._reward, this);
        }

    }
}
