/*
 * Holds one event's display data as a tree of UU.JWData objects, each of which fills its private
 * fields in its own PropertyProcess override. Each override passes a field by ref to the processor
 * with a key name and, for most fields, a fallback value. The top-level EventRenditionData binds
 * its own scalar fields first. It then hands the nested keys "donation", "images", "point",
 * "eventNovel" and "eventSpecial" to DataProperty with itself as parent, so each nested class runs
 * its own override. Fields are exposed through read-only properties, except the Sprite and Texture
 * slots on the image data, which no key fills and which are set from outside. AddResourcesRequests
 * walks down from the event to the point reward to gather resource requests into a list the caller
 * supplies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UUResources;

namespace MUSelectPerformanceJWData {
	/// <summary>
	/// イベント演出情報
	/// </summary>
	[System.SerializableAttribute()]
    public class EventRenditionData : UU.JWData
    {

        private int _eventRenditionId;

        private int _isRanking;

        private int _ranking;

        private int _gachaid;

        private string _name;

        /// <summary>
        /// All three dates are bound with default(System.DateTime) as the fallback value, which is
        /// DateTime.MinValue (0001-01-01 00:00:00), not a null or a current time.
        /// </summary>
        private System.DateTime _startDate;
        private System.DateTime _endDate;
        private System.DateTime _closeDate;

        /// <summary>
        /// _rule is the only field in this class bound without a fallback argument, so it goes
        /// through a different Property overload from the other fields.
        /// </summary>
        private System.Collections.Generic.List<string> _rule;

        private MUSelectPerformanceJWData.EventRenditionData.EventImageData _images;

        private MUSelectPerformanceJWData.EventRenditionData.EventPointData _point;

        private MUSelectPerformanceJWData.EventRenditionData.EventNovelDataStatus _eventNovelStatus;

        private System.Collections.Generic.List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> _eventSpecialList;

        /// <summary>
        /// _eventtype is filled from a string value through the local map built in PropertyProcess,
        /// not from a number.
        /// </summary>
        private EventType _eventtype;

        /// <summary>
        /// Filled from the key "donation". That key name is distinct from the "donation" string
        /// that appears as a possible eventType value; one is a key and the other is a value.
        /// </summary>
        private MUSelectPerformanceJWData.EventRenditionData.EventDonaion _ev_do_data;

        public EventRenditionData()
        {
        }
        public int eventRenditionId
        {
            get
            {
                return _eventRenditionId;
            }
        }
        public int isRanking
        {
            get
            {
                return _isRanking;
            }
        }
        public int ranking
        {
            get
            {
                return _ranking;
            }
        }
        public string name
        {
            get
            {
                return _name;
            }
        }
        public int gachaId
        {
            get
            {
                return _gachaid;
            }
        }
        public System.DateTime startDate
        {
            get
            {
                return _startDate;
            }
        }
        public System.DateTime endDate
        {
            get
            {
                return _endDate;
            }
        }
        public System.DateTime closeDate
        {
            get
            {
                return _closeDate;
            }
        }
        public System.Collections.Generic.List<string> rule
        {
            get
            {
                return _rule;
            }
        }
        public MUSelectPerformanceJWData.EventRenditionData.EventImageData images
        {
            get
            {
                return _images;
            }
        }
        public MUSelectPerformanceJWData.EventRenditionData.EventPointData point
        {
            get
            {
                return _point;
            }
        }
        public MUSelectPerformanceJWData.EventRenditionData.EventNovelDataStatus eventNovelStatus
        {
            get
            {
                return _eventNovelStatus;
            }
        }
        public System.Collections.Generic.List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> eventSpecialList
        {
            get
            {
                return _eventSpecialList;
            }
        }

        public EventType eventtype
        {
            get
            {
                return _eventtype;
            }
        }

        public MUSelectPerformanceJWData.EventRenditionData.EventDonaion ev_do_data
        {
            get
            {
                return _ev_do_data;
            }
        }
        /// <summary>
        /// Binds every field to its key in the order written, and passes this instance as the
        /// parent of each nested object. The Sprite and Texture slots of the image data are not
        /// involved here.
        /// </summary>
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("eventRenditionId", ref _eventRenditionId, 0);
            proc.Property("isRanking", ref _isRanking, 0);
            proc.Property("ranking", ref _ranking, 0);
            proc.Property("name", ref _name, string.Empty);
            proc.Property("gachaId", ref _gachaid, 0);
            proc.Property("startDate", ref _startDate, default(System.DateTime));
            proc.Property("endDate", ref _endDate, default(System.DateTime));
            proc.Property("closeDate", ref _closeDate, default(System.DateTime));
            // This nested object has its own "point" key, which is separate from the top-level
            // "point" bound two lines below into _point.
            proc.DataProperty<MUSelectPerformanceJWData.EventRenditionData.EventDonaion>("donation", ref _ev_do_data, this);
            // No fallback is passed for the rule list, unlike every other field bound in this
            // method.
            proc.Property("rule", ref _rule);
            proc.DataProperty<MUSelectPerformanceJWData.EventRenditionData.EventImageData>("images", ref _images, this);
            proc.DataProperty<MUSelectPerformanceJWData.EventRenditionData.EventPointData>("point", ref _point, this);
            // processor is only a second reference to proc; the eventType block below uses it.
            UU.JWData.PropertyProcessor processor = proc;
            string eventTypeKey = "eventType";
            // The string-to-enum map is rebuilt on every call and lists just two entries. For
            // example, an eventType string of "donation" maps to EventType.DONATION and "marathon"
            // maps to EventType.MARATHON. To map any further EventType value from a string, an
            // entry has to be added here.
            System.Collections.Generic.Dictionary<string, EventType> eventTypes = new System.Collections.Generic.Dictionary<string, EventType>();
            eventTypes.Add("marathon", EventType.MARATHON);
            eventTypes.Add("donation", EventType.DONATION);
            processor.ValueFromStringProperty<EventType>(eventTypeKey, ref _eventtype, eventTypes);
            // Fills a single EventNovelDataStatus, whose own override also builds the filtered
            // novel list.
            proc.DataProperty<MUSelectPerformanceJWData.EventRenditionData.EventNovelDataStatus>("eventNovel", ref _eventNovelStatus, this);
            // Unlike the other nested objects, this fills a List<EventSpecialData> through the
            // DataProperty overload that takes a list, rather than filling a single object.
            proc.DataProperty<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData>("eventSpecial", ref _eventSpecialList, this);
        }
        /// <summary>
        /// Adds to the caller's list instead of returning a new one, so several data objects can
        /// contribute to one request batch. Only the point branch is consulted; the image strings,
        /// the donation reward and the special data add nothing here. When _point is null, the list
        /// is left unchanged.
        /// </summary>
        public void AddResourcesRequests(System.Collections.Generic.List<UUResources.IRequest> requests)
        {
            if (_point != null)
            {
                _point.AddResourcesRequests(requests);
            }
        }

        /// <summary>
        ///  ドネーション用データ
        /// </summary>
        public class EventDonaion : UU.JWData
        {
            /// <summary>
            /// Read from the "point" key nested inside "donation", so it has a different type from
            /// the top-level _point, which is an EventPointData.
            /// </summary>
            private MUSelectPerformanceJWData.EventRenditionData.EventDonationPointData _pointdata;

            public EventDonaion()
            {
            }

			public MUSelectPerformanceJWData.EventRenditionData.EventDonationPointData pointdata
            {
                get
                {
                    return _pointdata;
                }
            }

            /// <summary>
            /// The wrapper binds nothing but this one nested object.
            /// </summary>
            protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.DataProperty<MUSelectPerformanceJWData.EventRenditionData.EventDonationPointData>("point", ref _pointdata, this);
            }
        }

        /// <summary>
        /// Donation progress figures: num, now, next and total are bound as ints with 0 as
        /// fallback, and reward is bound as a nested EventDonationRewardData. The class has no
        /// AddResourcesRequests, so EventRenditionData.AddResourcesRequests never reaches this
        /// reward.
        /// </summary>
        public class EventDonationPointData : UU.JWData
        {
            private int _num;

            private int _now;

            private int _next;

            /// <summary>
            /// Uses EventDonationRewardData, not the RewardData type that EventPointData uses.
            /// </summary>
            private MUSelectPerformanceJWData.EventDonationRewardData _reward;

            private int _total;

            public EventDonationPointData()
            {
            }
            public int num
            {
                get
                {
                    return _num;
                }
            }
            public int now
            {
                get
                {
                    return _now;
                }
            }
            public int next
            {
                get
                {
                    return _next;
                }
            }
            public MUSelectPerformanceJWData.EventDonationRewardData reward
            {
                get
                {
                    return _reward;
                }
            }
            public int total
            {
                get
                {
                    return _total;
                }
            }
            /// <summary>
            /// Binds the keys in the order num, now, next, reward, total; each int falls back to 0.
            /// </summary>
            protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.Property("num", ref _num, 0);
                proc.Property("now", ref _now, 0);
                proc.Property("next", ref _next, 0);
                proc.DataProperty<MUSelectPerformanceJWData.EventDonationRewardData>("reward", ref _reward, this);
                proc.Property("total", ref _total, 0);
            }
        }

		
        /// <summary>
        /// イベント用 画像
        /// </summary>
        public class EventImageData : UU.JWData
        {

            /// <summary>
            /// The seven string fields are bound from keys inside the "images" object, and each
            /// falls back to string.Empty.
            /// </summary>
            private string _top;

            private string _eventLogo;

            private string _background;

            private string _actor;

            private string _gachaS;

            private string _gachaM;

            /// <summary>
            /// The ranking string has no matching Sprite or Texture slot in this class.
            /// </summary>
            private string _ranking;

            /// <summary>
            /// None of the Sprite and Texture slots are touched by PropertyProcess. They stay null
            /// until other code assigns them through the setters below.
            /// </summary>
            private Sprite _eventLogoImage;

            private Sprite _backGroundImage;

            private Sprite _actorImage;

            private Sprite _gachaSImage;

            private Sprite _gachaMImage;

            /// <summary>
            /// top has only a Texture slot, while logo, background, actor and the two gacha images
            /// each have both a Sprite and a Texture slot.
            /// </summary>
            private Texture _topImage;

            private Texture _eventLogoImageTex;

            private Texture _backGroundImageTex;

            private Texture _actorImageTex;

            private Texture _gachaSImageTex;

            private Texture _gachaMImageTex;

            public EventImageData()
            {
            }
            public string top
            {
                get
                {
                    return _top;
                }
            }
            public string eventLogo
            {
                get
                {
                    return _eventLogo;
                }
            }
            public string background
            {
                get
                {
                    return _background;
                }
            }
            public string actor
            {
                get
                {
                    return _actor;
                }
            }
            public string gachaS
            {
                get
                {
                    return _gachaS;
                }
            }
            public string gachaM
            {
                get
                {
                    return _gachaM;
                }
            }
            public string ranking
            {
                get
                {
                    return _ranking;
                }
            }
            /// <summary>
            /// Binds only the seven strings. Running it again therefore leaves any Sprite or
            /// Texture already assigned through the setters in place.
            /// </summary>
            protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.Property("top", ref _top, string.Empty);
                proc.Property("eventLogo", ref _eventLogo, string.Empty);
                proc.Property("background", ref _background, string.Empty);
                proc.Property("actor", ref _actor, string.Empty);
                proc.Property("gachaS", ref _gachaS, string.Empty);
                proc.Property("gachaM", ref _gachaM, string.Empty);
                proc.Property("ranking", ref _ranking, string.Empty);
            }

            /// <summary>
            /// Settable properties start here; unlike the string getters above, their values come
            /// from outside code and not from PropertyProcess.
            /// </summary>
            public Texture topImage
            {
                get
                {
                    return _topImage;
                }
                set
                {
                    _topImage = value;
                }
            }

            public Sprite eventLogoImage
            {
                get
                {
                    return _eventLogoImage;
                }
                set
                {
                    _eventLogoImage = value;
                }
            }

            public Sprite backGroundImage
            {
                get
                {
                    return _backGroundImage;
                }
                set
                {
                    _backGroundImage = value;
                }
            }

            public Sprite actorImage
            {
                get
                {
                    return _actorImage;
                }
                set
                {
                    _actorImage = value;
                }
            }

            public Sprite gachaSImage
            {
                get
                {
                    return _gachaSImage;
                }
                set
                {
                    _gachaSImage = value;
                }
            }

            public Sprite gachaMImage
            {
                get
                {
                    return _gachaMImage;
                }
                set
                {
                    _gachaMImage = value;
                }
            }

            public Texture eventLogoImageTex
            {
                get
                {
                    return _eventLogoImageTex;
                }
                set
                {
                    _eventLogoImageTex = value;
                }
            }

            public Texture backGroundImageTex
            {
                get
                {
                    return _backGroundImageTex;
                }
                set
                {
                    _backGroundImageTex = value;
                }
            }

            public Texture actorImageTex
            {
                get
                {
                    return _actorImageTex;
                }
                set
                {
                    _actorImageTex = value;
                }
            }

            public Texture gachaSImageTex
            {
                get
                {
                    return _gachaSImageTex;
                }
                set
                {
                    _gachaSImageTex = value;
                }
            }

            public Texture gachaMImageTex
            {
                get
                {
                    return _gachaMImageTex;
                }
                set
                {
                    _gachaMImageTex = value;
                }
            }
        }
        /// <summary>
        /// Holds now and next as ints and a RewardData bound from "reward", and forwards resource
        /// requests to that reward.
        /// </summary>
        public class EventPointData : UU.JWData
        {

            private int _now;

            private int _next;

            private MUSelectPerformanceJWData.RewardData _rewardData;

            public EventPointData()
            {
            }
            public int now
            {
                get
                {
                    return _now;
                }
            }
            public int next
            {
                get
                {
                    return _next;
                }
            }
            public MUSelectPerformanceJWData.RewardData rewardData
            {
                get
                {
                    return _rewardData;
                }
            }
            /// <summary>
            /// now and next fall back to 0; reward is a nested RewardData with this instance as
            /// parent.
            /// </summary>
            protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.Property("now", ref _now, 0);
                proc.Property("next", ref _next, 0);
                proc.DataProperty<MUSelectPerformanceJWData.RewardData>("reward", ref _rewardData, this);
            }
            /// <summary>
            /// Forwards to RewardData.AddResourcesRequests with the same list. When no reward
            /// object was bound, _rewardData is null and nothing is added.
            /// </summary>
            public void AddResourcesRequests(System.Collections.Generic.List<UUResources.IRequest> requests)
            {
                if (_rewardData != null)
                {
                    _rewardData.AddResourcesRequests(requests);
                }
            }
        }

        /// <summary>
        /// EventNovelStatusList用
        /// </summary>
        public class EventNovelDataStatus : UU.JWData
        {
            /// <summary>
            /// Ten slots bound to the keys "1" to "10". They have no getters and serve only as
            /// input for building _novelList.
            /// </summary>
            private string _novel1;
            private string _novel2;
            private string _novel3;
            private string _novel4;
            private string _novel5;
            private string _novel6;
            private string _novel7;
            private string _novel8;
            private string _novel9;
            private string _novel10;

            /// <summary>
            /// Null until PropertyProcess runs. Afterwards it holds the non-empty slot values in
            /// key order.
            /// </summary>
            private List<string> _novelList;

            public EventNovelDataStatus()
            {
            }

            public List<string> novelList
            {
                get
                {
                    return _novelList;
                }
            }

            /// <summary>
            /// Binds the ten numbered keys, then rebuilds _novelList by skipping null or empty
            /// slots, so any gaps close up. For example, "1"="a", "2"="" and "3"="c" give
            /// ["a","c"], with "c" at index 1 rather than 2. The original slot number cannot be
            /// recovered from the list position.
            /// </summary>
            protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.Property("1", ref _novel1, string.Empty);
                proc.Property("2", ref _novel2, string.Empty);
                proc.Property("3", ref _novel3, string.Empty);
                proc.Property("4", ref _novel4, string.Empty);
                proc.Property("5", ref _novel5, string.Empty);
                proc.Property("6", ref _novel6, string.Empty);
                proc.Property("7", ref _novel7, string.Empty);
                proc.Property("8", ref _novel8, string.Empty);
                proc.Property("9", ref _novel9, string.Empty);
                proc.Property("10", ref _novel10, string.Empty);

                // The temporary list fixes the order 1 to 10 before filtering; adding an eleventh
                // key needs both a field and an entry here.
                List<string> novelList = new List<string>
                {
                    _novel1,
                    _novel2,
                    _novel3,
                    _novel4,
                    _novel5,
                    _novel6,
                    _novel7,
                    _novel8,
                    _novel9,
                    _novel10
                };

                // A new list is created on each call, so running PropertyProcess again replaces
                // the earlier result instead of appending to it.
                _novelList = new List<string>();
                foreach(string novel in novelList)
                {
                    // IsNullOrEmpty drops both missing and empty values, but a whitespace-only
                    // string is kept.
                    if(!string.IsNullOrEmpty(novel))
                    {
                        _novelList.Add(novel);
                    }
                }
            }
        }

        /// <summary>
        /// EventSpecial用
        /// </summary>
        public class EventSpecialData : UU.JWData
        {
            /// <summary>
            /// The four stat values are bound as ints with 0 as fallback; costumeId also falls back
            /// to 0.
            /// </summary>
            private int _costumeId;
            private int _rhythm;
            private int _technique;
            private int _physical;
            private int _perform;
            /// <summary>
            /// resourceId, name and spText fall back to string.Empty.
            /// </summary>
            private string _resourceId;

            private string _name;

            private string _spText;

            public EventSpecialData()
            {
            }
            public int costumeId
            {
                get
                {
                    return _costumeId;
                }
            }
            public int rhythm
            {
                get
                {
                    return _rhythm;
                }
            }
            public int technique
            {
                get
                {
                    return _technique;
                }
            }
            public int physical
            {
                get
                {
                    return _physical;
                }
            }
            public int perform
            {
                get
                {
                    return _perform;
                }
            }
            public string resourceId
            {
                get
                {
                    return _resourceId;
                }
            }
            public string name
            {
                get
                {
                    return _name;
                }
            }
            public string spText
            {
                get
                {
                    return _spText;
                }
            }

            /// <summary>
            /// Binds only scalar keys; this class has no nested objects and no resource requests.
            /// </summary>
            protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
            {
                proc.Property("costumeId", ref _costumeId, 0);
                proc.Property("rhythm", ref _rhythm, 0);
                proc.Property("technique", ref _technique, 0);
                proc.Property("physical", ref _physical, 0);
                proc.Property("perform", ref _perform, 0);
                proc.Property("resourceId", ref _resourceId, string.Empty);
                proc.Property("name", ref _name, string.Empty);
                proc.Property("spText", ref _spText, string.Empty);
            }
        }
	}
}
