/*
 * Holds one song's attributes and its list of stages, filled through the UU.JWData PropertyProcess
 * override. Scalar fields are bound to keys with 0 or string.Empty as fallback. The nested
 * "stageList" is read as a JWDataList of StageData, with each entry run through StageData's own
 * override, and then copied into a plain List exposed by stageList. SerializeField lets Unity
 * serialize the private fields, including that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MUSelectPerformanceJWData {
	/// <summary>
	/// 取得曲名リストから受け取るクラスと楽曲情報から受け取るクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class MusicData	: UU.JWData {
		
		[UnityEngine.SerializeField()]
        private int _musicId;
		
		[UnityEngine.SerializeField()]
		private string _title;
		
		[UnityEngine.SerializeField()]
		private string _lyric;
		
		[UnityEngine.SerializeField()]
        private string _compose;
		
		[UnityEngine.SerializeField()]
        private string _offVocalClip;
		
		[UnityEngine.SerializeField()]
        private string _jacketId;
		
        [UnityEngine.SerializeField()]
        private System.Collections.Generic.List<MUSelectPerformanceJWData.StageData> _stageList;
		
		
		public MusicData()
        {
        }
        public int musicId
        {
            get
            {
                return _musicId;
            }
        }
        public string title
        {
            get
            {
                return _title;
            }
        }
        public string lyric
        {
            get
            {
                return _lyric;
            }
        }
        public string compose
        {
            get
            {
                return _compose;
            }
        }
        public string offVocalClip
        {
            get
            {
                return _offVocalClip;
            }
        }
        public string jacketId
        {
            get
            {
                return _jacketId;
            }
        }
        /// <summary>
        /// jacketId is bound before title even though it is declared last; the key names, not the
        /// order of the fields, tie each value to its field.
        /// </summary>
        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("musicId", ref _musicId, 0);
            proc.Property("jacketId", ref _jacketId, string.Empty);
            proc.Property("title", ref _title, string.Empty);
            proc.Property("lyric", ref _lyric, string.Empty);
            proc.Property("compose", ref _compose, string.Empty);
            proc.Property("offVocalClip", ref _offVocalClip, string.Empty);
            // stageDataList starts null and is filled by DataProperty through ref; the foreach
            // below iterates it directly.
            UU.JWDataList<MUSelectPerformanceJWData.StageData> stageDataList = null;
            proc.DataProperty<UU.JWDataList<MUSelectPerformanceJWData.StageData>>("stageList", ref stageDataList, this);
            // _stageList is created only when it is null, so the stages from this call are
            // appended to any it already holds rather than replacing them.
            if (_stageList == null)
            {
                _stageList = new System.Collections.Generic.List<MUSelectPerformanceJWData.StageData>();
            }
            foreach (MUSelectPerformanceJWData.StageData stage in stageDataList)
            {
                _stageList.Add(stage);
            }
        }
        public System.Collections.Generic.List<MUSelectPerformanceJWData.StageData> stageList
        {
            get
            {
                return _stageList;
            }
        }
	
	
	}
	
}
