/*
 * Holds one stage's figures for a song: ids, best score and combo, best rank, difficulty, cost and
 * a list of stage resources. These are filled by the UU.JWData PropertyProcess override.
 * Difficulty arrives as a string and is mapped to MUStageDifficulty.Type through
 * MUStageDifficulty.Infos.valueDictionary. The "stageResource" entries are read as a JWDataList
 * and copied into the plain List behind stageResourceList, in the same pattern MusicData uses for
 * its stages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MUSelectPerformanceJWData;

namespace MUSelectPerformanceJWData {
	/// <summary>
	/// ステージ集合情報から取る情報
	/// </summary>
	[System.SerializableAttribute()]
    public class StageData : UU.JWData
    {

        [UnityEngine.SerializeField()]
        private int _stageId;
        
        [UnityEngine.SerializeField()]
        private int _musicId;

        [UnityEngine.SerializeField()]
        private int _maxScore;

        [UnityEngine.SerializeField()]
        private int _maxCombo;

        [UnityEngine.SerializeField()]
        private MUStageDifficulty.Type _difficulty;

        /// <summary>
        /// _maxRank and _cost lack SerializeField. Unity's serializer therefore skips them even
        /// though the class is Serializable, and they are set only by PropertyProcess.
        /// </summary>
        private string _maxRank;

        private int _cost;

        /// <summary>
        /// The resource list is serialized by Unity, unlike the rank and cost fields above.
        /// </summary>
        [UnityEngine.SerializeField()]
        private System.Collections.Generic.List<MUSelectPerformanceJWData.StageResourceData> _stageResourceList;

        public StageData()
        {
        }
        public int stageId
        {
            get
            {
                return _stageId;
            }
        }
        public int musicId
        {
            get
            {
                return _musicId;
            }
        }
        public int maxScore
        {
            get
            {
                return _maxScore;
            }
        }
        public int maxCombo
        {
            get
            {
                return _maxCombo;
            }
        }
        public string maxRank
        {
            get
            {
                return _maxRank;
            }
        }
        public MUStageDifficulty.Type difficulty
        {
            get
            {
                return _difficulty;
            }
        }

        public int cost
        {
            get
            {
                return _cost;
            }
        }

        /// <summary>
        /// Binds the scalar keys first, then the difficulty mapping, then cost, and finally copies
        /// the nested resource list.
        /// </summary>
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("stageId", ref _stageId, 0);
            proc.Property("musicId", ref _musicId, 0);
            proc.Property("maxScore", ref _maxScore, 0);
            proc.Property("maxCombo", ref _maxCombo, 0);
            proc.Property("maxRank", ref _maxRank, string.Empty);
            // No fallback is passed here. The string is translated through the shared dictionary
            // rather than through a local map, as EventRenditionData does for eventType.
            proc.ValueFromStringProperty<MUStageDifficulty.Type>("difficulty", ref _difficulty, MUStageDifficulty.Infos.valueDictionary);
            proc.Property("cost", ref _cost, 0);
            // resourceDataList starts null and is filled by DataProperty through ref before the
            // loop reads it.
            UU.JWDataList<MUSelectPerformanceJWData.StageResourceData> resourceDataList = null;
            proc.DataProperty<UU.JWDataList<MUSelectPerformanceJWData.StageResourceData>>("stageResource", ref resourceDataList, this);
            // As in MusicData, the list is created only if null, so entries from a repeat call are
            // added after the existing ones.
            if (_stageResourceList == null)
            {
                _stageResourceList = new System.Collections.Generic.List<MUSelectPerformanceJWData.StageResourceData>();
            }
            foreach (MUSelectPerformanceJWData.StageResourceData resource in resourceDataList)
            {
                _stageResourceList.Add(resource);
            }
        }
        public System.Collections.Generic.List<MUSelectPerformanceJWData.StageResourceData> stageResourceList
        {
            get
            {
                return _stageResourceList;
            }
        }
    }
	
}
