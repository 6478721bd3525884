/*
 * Two record types read through PropertyProcess: one that reads exactly the keys of MUItemData,
 * and one that describes a boost item in use, with its id, remaining time as text, effect start
 * and end, and nested item details.
 */
using System;
using UnityEngine;
using static UUResources;

namespace MUSelectPerformanceJWData {
	/// <summary>
	/// MUStageEventInfoから取るデータ
	/// </summary>
	public class EventBoostItemData	: MUItemData
    {
        public EventBoostItemData()
        {
        }
        /// <summary>
        /// Adds no keys, so parsing matches the base MUItemData.
        /// </summary>
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            base.PropertyProcess(proc, parent);
        }
    }
	
	
	public class UsingEventBoostItemData : UU.JWData
    {
		
		
        private int _itemId;

        private string _remainingTime;
        private System.DateTime _startDate;
        private System.DateTime _endDate;

        private MUItemData _boostitem;

        public UsingEventBoostItemData()
        {
        }

        public int itemId
        {
            get
            {
                return _itemId;
            }
        }

        public string remainingTime
        {
            get
            {
                return _remainingTime;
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
        public MUItemData boostitem
        {
            get
            {
                return _boostitem;
            }
        }
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("item_id", ref _itemId, 0);
            // The remaining time stays as the raw string; nothing here parses it or counts it
            // down.
            proc.Property("remaining_time", ref _remainingTime, string.Empty);
            // A missing start or end key leaves default(DateTime), so callers cannot tell an
            // absent window from DateTime.MinValue.
            proc.Property("effect_start", ref _startDate, default(System.DateTime));
            proc.Property("effect_end", ref _endDate, default(System.DateTime));
            // The item_info object becomes a nested MUItemData, with this record passed as its
            // parent.
            proc.DataProperty<MUItemData>("item_info", ref _boostitem, this);
        }
    }
	
	
	
}
