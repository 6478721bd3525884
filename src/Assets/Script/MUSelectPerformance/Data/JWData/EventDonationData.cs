/*
 * Models a donation response: two counters, num and now, plus a list of reward entries, each
 * describing one reward by point value, content kind and id, resource id, name, summary and
 * quantity. The response's PropertyProcess reads the counters first and then hands the reward
 * array to EventDonationRewardData, one instance per element, with the response as parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MUSelectPerformanceJWData {
	[System.SerializableAttribute()]
    public class EventDonationResponceData : UU.JWData
    {
        /// <summary>
        /// Reward entries in the order the reward array gives them; the getter returns this same
        /// list, so callers share it.
        /// </summary>
        private System.Collections.Generic.List<MUSelectPerformanceJWData.EventDonationRewardData> _reward;

        private int _num;

        private int _now;

        public EventDonationResponceData()
        {
        }
        public System.Collections.Generic.List<MUSelectPerformanceJWData.EventDonationRewardData> reward
        {
            get
            {
                return _reward;
            }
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
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            // Missing counters read as zero, which cannot be told apart from a real zero.
            proc.Property("num", ref _num, 0);
            proc.Property("now", ref _now, 0);
            proc.DataProperty<MUSelectPerformanceJWData.EventDonationRewardData>("reward", ref _reward, this);
        }
    }
	
	
    /// <summary>
    /// One reward entry; every key falls back to zero or an empty string when absent.
    /// </summary>
    public class EventDonationRewardData : UU.JWData
    {
        private int _point;

        private string _contentkind;

        private int _contentid;

        private string _resourceid;

        private string _name;

        private string _summary;

        private int _num;

        public EventDonationRewardData()
        {
        }
        public int point
        {
            get
            {
                return _point;
            }
        }
        public string contentkind
        {
            get
            {
                return _contentkind;
            }
        }
        public int contentid
        {
            get
            {
                return _contentid;
            }
        }
        public string resourceid
        {
            get
            {
                return _resourceid;
            }
        }
        public string name
        {
            get
            {
                return _name;
            }
        }
        public string summary
        {
            get
            {
                return _summary;
            }
        }
        public int num
        {
            get
            {
                return _num;
            }
        }
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("point", ref _point, 0);
            // Keys are camelCase ("contentKind", "resourceId") while the fields are all lowercase,
            // so renaming a field does not change the key it reads.
            proc.Property("contentKind", ref _contentkind, string.Empty);
            proc.Property("contentId", ref _contentid, 0);
            proc.Property("resourceId", ref _resourceid, string.Empty);
            proc.Property("name", ref _name, string.Empty);
            proc.Property("summary", ref _summary, string.Empty);
            // This num is the entry's own quantity, separate from the response-level num.
            proc.Property("num", ref _num, 0);
        }
    }
	
}
