/*
 * Declares the data classes that map keyed values onto fields through JWData's PropertyProcess
 * override. Each override calls the processor with a key, a field passed by ref and a default
 * value. ActorProfile holds a flag and a list of per-actor Info records, copied out of a
 * JWDataList and searched by actor id. EventStoryData holds StoryInfo entries, which in turn hold
 * StoryData entries; StoryData turns status and unlock-kind strings into enums through lookup
 * tables. UnlockSendData carries a single novel id that callers can set.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;

namespace MUCastListJWData
{
    /// <summary>
    /// Although marked Serializable, its two private fields have no SerializeField, so Unity's
    /// serializer does not store them; they are filled only by PropertyProcess.
    /// </summary>
    [System.Serializable]
    public class ActorProfile : JWData
    {
        List<Info> _infoList;
        int _isStoryEventCall;

        public bool isStoryEventCall
        {
            // Any nonzero value counts as true, so 1 and 2 both give true and only 0 gives false.
            get { return _isStoryEventCall != 0; }
        }

        public List<Info> infoList
        {
            // Returns the live list, not a copy, so changes made by callers also change what
            // GetInfo searches. It stays null until PropertyProcess has run.
            get { return _infoList; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // A temporary that receives the parsed entries; its contents are copied into _infoList
            // below.
            JWDataList<Info> list = null;
            // Passes 0 as the default, which isStoryEventCall reads as false.
            proc.Property("novel/events", ref _isStoryEventCall, 0);
            // This profile is passed as the parent argument for the nested entries.
            proc.DataProperty<JWDataList<Info>>("list", ref list, this);

            // The list is created only when missing. An existing list is kept and not cleared, so
            // processing again appends a second set of entries.
            if (_infoList == null)
                _infoList = new List<Info>();

            // The cast to JWDataCollectionReader<Info> supplies the enumeration, and entries are
            // appended in the order it yields them.
            foreach (Info info in (JWDataCollectionReader<Info>)list)
            {
                _infoList.Add(info);
            }
        }

        /// <summary>
        /// Linear scan that returns the first entry whose actorId matches, so the earliest one wins
        /// when ids repeat. It returns null when nothing matches, for example id 5 in a list
        /// holding only ids 1 and 2. It throws NullReferenceException if PropertyProcess has not
        /// yet created _infoList.
        /// </summary>
        public Info GetInfo(int actorId)
        {
            foreach (Info info in _infoList)
            {
                if (info.actorId == actorId)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// One actor's profile record. Serializable together with SerializeField lets Unity store
        /// these fields and show them in the inspector, where the Multiline fields appear as
        /// multi-line text areas.
        /// </summary>
        [System.Serializable]
        public class Info : JWData
        {
            [SerializeField] int _actorId;
            [SerializeField] int _idx;
            [SerializeField] int _age;
            [SerializeField] int _favor;
            [SerializeField] int _unread;
            [SerializeField] int _unlocked;
            [SerializeField] string _resourceId;
            [SerializeField] string _actorType;
            [SerializeField] string _name;
            [SerializeField] string _nameKana;
            [SerializeField] string _nameSpell;
            [SerializeField] string _charaVoice;
            [SerializeField] string _birthday;
            [SerializeField] string _bloodType;
            [SerializeField] string _horoscope;
            [SerializeField] string _height;
            [Multiline] [SerializeField] string _birthplace;
            [Multiline] [SerializeField] string _belong;
            [Multiline] [SerializeField] string _animal;
            [Multiline] [SerializeField] string _favorite;
            [Multiline] [SerializeField] string _ability;

            public int actorId { get { return _actorId; } }
            public int idx { get { return _idx; } }
            public int age { get { return _age; } }
            public int favor { get { return _favor; } }
            public int unread { get { return _unread; } }
            /// <summary>
            /// Only exactly 1 counts as unlocked, so 2 gives false, unlike the nonzero test in
            /// isStoryEventCall.
            /// </summary>
            public bool unlocked { get { return _unlocked == 1; } }
            public string resourceId { get { return _resourceId; } }
            public string actorType { get { return _actorType; } }
            public string name { get { return _name; } }
            public string nameKana { get { return _nameKana; } }
            public string nameSpell { get { return _nameSpell; } }
            public string charaVoice { get { return _charaVoice; } }
            public string birthday { get { return _birthday; } }
            public string bloodType { get { return _bloodType; } }
            public string horoscope { get { return _horoscope; } }
            public string height { get { return _height; } }
            public string birthplace { get { return _birthplace; } }
            public string belong { get { return _belong; } }
            public string animal { get { return _animal; } }
            public string favorite { get { return _favorite; } }
            public string ability { get { return _ability; } }

            /// <summary>
            /// Each key matches its field name without the underscore. Ints default to 0 and
            /// strings to string.Empty.
            /// </summary>
            protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
            {
                proc.Property("actorId", ref _actorId, 0);
                proc.Property("idx", ref _idx, 0);
                proc.Property("age", ref _age, 0);
                proc.Property("unlocked", ref _unlocked, 0);
                proc.Property("favor", ref _favor, 0);
                proc.Property("unread", ref _unread, 0);
                proc.Property("resourceId", ref _resourceId, string.Empty);
                proc.Property("actorType", ref _actorType, string.Empty);
                proc.Property("name", ref _name, string.Empty);
                proc.Property("nameKana", ref _nameKana, string.Empty);
                proc.Property("nameSpell", ref _nameSpell, string.Empty);
                proc.Property("charaVoice", ref _charaVoice, string.Empty);
                proc.Property("birthday", ref _birthday, string.Empty);
                proc.Property("bloodType", ref _bloodType, string.Empty);
                proc.Property("horoscope", ref _horoscope, string.Empty);
                proc.Property("height", ref _height, string.Empty);
                proc.Property("birthplace", ref _birthplace, string.Empty);
                proc.Property("belong", ref _belong, string.Empty);
                proc.Property("animal", ref _animal, string.Empty);
                proc.Property("favorite", ref _favorite, string.Empty);
                proc.Property("ability", ref _ability, string.Empty);
            }
        }
    }

    /// <summary>
    /// Groups a list of StoryData entries under one event rendition id.
    /// </summary>
    public class StoryInfo : JWData
    {
        int _eventRenditionId;
        List<StoryData> _storydata;

        public int eventRenditionId
        {
            get { return _eventRenditionId; }
        }

        public List<StoryData> storydata
        {
            get { return _storydata; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("eventRenditionId", ref _eventRenditionId, 0);
            // Fills the List field directly, unlike ActorProfile, which goes through a JWDataList
            // and copies the entries.
            proc.DataProperty<StoryData>("novelList", ref _storydata, this);
        }
    }

    public class StoryData : JWData
    {
        /// <summary>
        /// The server string "locked" maps to UNLOCK, so UNLOCK marks an entry that is still
        /// locked.
        /// </summary>
        public enum BUTTON_STATE
        {
            YET,
            UNLOCK,
            PLAYING,
            FINISHED,
        }

        [SerializeField] int _novelNo;
        [SerializeField] int _unlockValue;
        [SerializeField] int _userStoryId;
        [SerializeField] int _unlockSubValue;
        [SerializeField] int _index;
        [SerializeField] int _unlockNovelId;
        /// <summary>
        /// Filled from the "name" key, not a "title" key.
        /// </summary>
        [SerializeField] string _title;
        [SerializeField] string _summary;
        [SerializeField] string _scriptId;
        [SerializeField] string _unlocktext;
        [SerializeField] BUTTON_STATE _status;
        [SerializeField] MUItemData.ItemType _unlockType;
        [SerializeField] MUItemData.ItemType _unlockTarget;

        public int novelNo { get { return _novelNo; } }
        public int userStoryId { get { return _userStoryId; } }
        public int index { get { return _index; } }
        /// <summary>
        /// The property is spelled scriptid, while the field and key use scriptId.
        /// </summary>
        public string scriptid { get { return _scriptId; } }
        public string title { get { return _title; } }
        public string summary { get { return _summary; } }
        public BUTTON_STATE status { get { return _status; } }
        public MUItemData.ItemType unlockType { get { return _unlockType; } }
        public MUItemData.ItemType unlockTarget { get { return _unlockTarget; } }
        public int unlockValue { get { return _unlockValue; } }
        public int unlockSubValue { get { return _unlockSubValue; } }
        public string unlocktext { get { return _unlocktext; } }
        public int unlockNovelId { get { return _unlockNovelId; } }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.Property("novelNo", ref _novelNo, 0);
            proc.Property("scriptId", ref _scriptId, string.Empty);
            proc.Property("userStoryId", ref _userStoryId, 0);
            proc.Property("name", ref _title, string.Empty);
            proc.Property("summary", ref _summary, string.Empty);

            // Converts the status string through this table, so for example "playing" becomes
            // PLAYING and "locked" becomes UNLOCK.
            proc.ValueFromStringProperty<BUTTON_STATE>("status", ref _status,
                new Dictionary<string, BUTTON_STATE>()
                {
                    { "yet",      BUTTON_STATE.YET },
                    { "locked",   BUTTON_STATE.UNLOCK },
                    { "playing",  BUTTON_STATE.PLAYING },
                    { "finished", BUTTON_STATE.FINISHED },
                });

            // Most keys map to the ItemType member of the same name; "gem" is the exception and
            // maps to Takaratto.
            proc.ValueFromStringProperty<MUItemData.ItemType>("unlockType", ref _unlockType,
                new Dictionary<string, MUItemData.ItemType>()
                {
                    { "material",  MUItemData.ItemType.Material },
                    { "rmaterial", MUItemData.ItemType.rMaterial },
                    { "ticket",    MUItemData.ItemType.Ticket },
                    { "money",     MUItemData.ItemType.Money },
                    { "gem",       MUItemData.ItemType.Takaratto },
                    { "medal",     MUItemData.ItemType.Medal },
                    { "voice",     MUItemData.ItemType.Voice },
                    { "music",     MUItemData.ItemType.Music },
                    { "event",     MUItemData.ItemType.Event },
                    { "use",       MUItemData.ItemType.Use },
                    { "donation",  MUItemData.ItemType.Donation },
                    { "novelkey",  MUItemData.ItemType.NovelKey },
                });

            // Same mappings as the unlockType table, but held in a separate dictionary, so adding
            // a kind means editing both tables.
            proc.ValueFromStringProperty<MUItemData.ItemType>("unlockTarget", ref _unlockTarget,
                new Dictionary<string, MUItemData.ItemType>()
                {
                    { "material",  MUItemData.ItemType.Material },
                    { "rmaterial", MUItemData.ItemType.rMaterial },
                    { "ticket",    MUItemData.ItemType.Ticket },
                    { "money",     MUItemData.ItemType.Money },
                    { "gem",       MUItemData.ItemType.Takaratto },
                    { "medal",     MUItemData.ItemType.Medal },
                    { "voice",     MUItemData.ItemType.Voice },
                    { "music",     MUItemData.ItemType.Music },
                    { "event",     MUItemData.ItemType.Event },
                    { "use",       MUItemData.ItemType.Use },
                    { "donation",  MUItemData.ItemType.Donation },
                    { "novelkey",  MUItemData.ItemType.NovelKey },
                });

            // Only unlockValue is read here; _unlockSubValue keeps its field default through this
            // method.
            proc.Property("unlockValue", ref _unlockValue, 0);
            // The key is camel-cased "unlockText", while the field and property use lowercase
            // "unlocktext".
            proc.Property("unlockText", ref _unlocktext, string.Empty);
            proc.Property("unlockNovelId", ref _unlockNovelId, 0);
        }
    }

    /// <summary>
    /// Top of the story nesting: an unread count plus StoryInfo entries, each of which holds its
    /// own StoryData list.
    /// </summary>
    public class EventStoryData : JWData
    {
        int _unreadCount;
        List<StoryInfo> _storyinfo;

        public int unreadCount
        {
            get { return _unreadCount; }
        }

        public List<StoryInfo> storyinfo
        {
            get { return _storyinfo; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // The "unread" key feeds _unreadCount, exposed as unreadCount.
            proc.Property("unread", ref _unreadCount, 0);
            proc.DataProperty<StoryInfo>("eventList", ref _storyinfo, this);
        }
    }

    /// <summary>
    /// The only class here with a public setter, so callers fill in the novel id themselves rather
    /// than receiving it through processing.
    /// </summary>
    public class UnlockSendData : JWData
    {
        int _novelId;

        public int novelId
        {
            get { return _novelId; }
            set { _novelId = value; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            // Uses the same "novelId" key name as the setter-backed field, with a default of 0.
            proc.Property("novelId", ref _novelId, 0);
        }
    }
}
