/*
 * Holds one stage resource entry that links a stage id and a singer id to a resource id, filled
 * through PropertyProcess from matching camelCase keys.
 */
using System;
using UnityEngine;
using MUSelectPerformanceJWData;

namespace MUSelectPerformanceJWData {
	/// <summary>
	/// リソース集合Dataから取る情報
	/// </summary>
	[System.SerializableAttribute()]
    public class StageResourceData : UU.JWData
    {

        /// <summary>
        /// SerializeField lets Unity's serializer include these private fields, in addition to the
        /// values filled by PropertyProcess.
        /// </summary>
        [UnityEngine.SerializeField()]
        private int _stageResourceId;

        [UnityEngine.SerializeField()]
        private int _stageId;

        [UnityEngine.SerializeField()]
        private int _singerId;

        [UnityEngine.SerializeField()]
        private string _resourceId;

        public StageResourceData()
        {
        }
        public int stageResourceId
        {
            get
            {
                return _stageResourceId;
            }
        }
        public int stageId
        {
            get
            {
                return _stageId;
            }
        }
        public int singerId
        {
            get
            {
                return _singerId;
            }
        }
        public string resourceId
        {
            get
            {
                return _resourceId;
            }
        }
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            // Absent ids read as 0 and an absent resource id as an empty string, so a 0 cannot be
            // told apart from a missing key.
            proc.Property("stageResourceId", ref _stageResourceId, 0);
            proc.Property("stageId", ref _stageId, 0);
            proc.Property("singerId", ref _singerId, 0);
            proc.Property("resourceId", ref _resourceId, string.Empty);
        }
    }
	
}
