/*
 * Data records for performance repertoires, filled through the UU.JWData property mechanism and
 * exposed through read-only getters. Each class overrides PropertyProcess, which binds named keys
 * to its private fields with a default for each. RepertoireListData and EventRepertoireListData
 * copy a "list" entry into a plain List<RepertoireData>, and RepertoireListData also reads a
 * "lastPlayData" record. RepertoireData also carries data that PropertyProcess does not fill: a
 * stage icon chosen by costume type and an audio clip set from outside. It also turns its
 * semicolon-separated singer and performer strings into integer lists on request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MUSelectPerformanceJWData
{
	[Serializable]
	public class RepertoireScheduleData : UU.JWData
	{
		#region editable
		/// <summary>
		/// These fields stay serializable for the Unity inspector, while the getters below leave
		/// them read-only; PropertyProcess fills them by key.
		/// </summary>
		[SerializeField] private int _repertoireScheduleId;
		[SerializeField] private int _repertoireId;
		[SerializeField] private string _startDate;
		[SerializeField] private string _endDate;
		#endregion

		public int repertoireScheduleId
		{
			get
			{
				return _repertoireScheduleId;
			}
		}
		public int repertoireId
		{
			get
			{
				return _repertoireId;
			}
		}
		public string startDate
		{
			get
			{
				return _startDate;
			}
		}
		public string entDate
		{
			get
			{
				return _endDate;
			}
		}
		/// <summary>
		/// Binds each key to its field, passing 0 for ids and string.Empty for dates as the default
		/// argument; the "endDate" key feeds the entDate getter.
		/// </summary>
		protected override void PropertyProcess( UU.JWData.PropertyProcessor proc, UU.JWData parent )
		{
			proc.Property("repertoireScheduleId",	ref _repertoireScheduleId, 0);
			proc.Property("repertoireId", ref _repertoireId, 0);
			proc.Property("startDate", ref _startDate, string.Empty);
			proc.Property("endDate", ref _endDate, string.Empty);
		}
		
	}

	public class RepertoireListData : UU.JWData
	{
		private List<RepertoireData> _repertoireList;
		private PlayLastLogData _logData;

		public List<RepertoireData> repertoireList
		{
			get
			{
				return _repertoireList;
			}
		}
		public PlayLastLogData logData
		{
			get
			{
				return _logData;
			}
		}

		/// <summary>
		/// Reads "list" into a temporary JWDataList, copies its items into _repertoireList, then
		/// reads "lastPlayData" with this record as its parent.
		/// </summary>
		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			UU.JWDataList<RepertoireData> tmpList = null;
			proc.DataProperty("list", ref tmpList, this);

			// The list is created only on the first call; a later PropertyProcess call on the same
			// instance appends to the existing items instead of replacing them.
			if(_repertoireList == null)
			{
				_repertoireList = new List<RepertoireData>();
			}

			foreach(var data in tmpList)
			{
				_repertoireList.Add(data);
			}

			proc.DataProperty("lastPlayData", ref _logData, this);
		}
	}

	public class EventRepertoireListData : UU.JWData
	{
		private List<RepertoireData> _repertoireList;

		public List<RepertoireData> repertoireList
		{
			get
			{
				return _repertoireList;
			}
		}

		/// <summary>
		/// Same unwrapping and append rule as RepertoireListData, without a last-play record.
		/// </summary>
		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			UU.JWDataList<RepertoireData> tmpList = null;
			proc.DataProperty("list", ref tmpList, this);

			if(_repertoireList == null)
			{
				_repertoireList = new List<RepertoireData>();
			}

			foreach(var data in tmpList)
			{
				_repertoireList.Add(data);
			}
		}
	}

	public class PlayLastLogData : UU.JWData
	{
		private int _repertoireId;
		private int _singerId;
		private int _performerId;
		private MUStageDifficulty.Type _difficulty;

		public int repertoireId
		{
			get
			{
				return _repertoireId;
			}
		}
		public int singerId
		{
			get
			{
				return _singerId;
			}
		}
		public int performerId
		{
			get
			{
				return _performerId;
			}
		}
		public MUStageDifficulty.Type difficulty
		{
			get
			{
				return _difficulty;
			}
		}
		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			proc.Property("repertoireId", ref _repertoireId, 0);
			proc.Property("singerId", ref _singerId, 0);
			proc.Property("performerId", ref _performerId, 0);
			// difficulty is read as a string and mapped to MUStageDifficulty.Type through
			// MUStageDifficulty.Infos.valueDictionary.
			proc.ValueFromStringProperty<MUStageDifficulty.Type>("difficulty", ref _difficulty, MUStageDifficulty.Infos.valueDictionary);
		}
	}
    
	[Serializable]
	public class RepertoireData : UU.JWData
	{
		#region editable

		[SerializeField] private int _repertoireId;
		[SerializeField] private int _musicId;
		[SerializeField] private int _repertoireMissionId;
		[SerializeField] private int _eventRenditionId;
		[SerializeField] private string _costumeType;
		[SerializeField] private string _difficultyList;
		[SerializeField] private string _singerList;
		[SerializeField] private string _performerList;
		[SerializeField] private string _startDate;
		[SerializeField] private string _endDate;
		[SerializeField] private string _announceVoiceId;
		/// <summary>
		/// Neither field is serialized: _starAttr is derived from costumeType in PropertyProcess,
		/// and _stageIcon is set only by SetStageIcon.
		/// </summary>
		private MUStarAttr _starAttr;
		private Sprite _stageIcon;

		#endregion

		public Sprite stageIcon
		{
			get
			{
				return _stageIcon;
			}
		}
		public MUStarAttr starAttr
		{
			get
			{
				return _starAttr;
			}
		}
		public int repertoireId
		{
			get
			{
				return _repertoireId;
			}
		}
		public int musicId
		{
			get
			{
				return _musicId;
			}
		}
		public int repertoireMissionId
		{
			get
			{
				return _repertoireMissionId;
			}
		}
		public int eventRenditionId
		{
			get
			{
				return _eventRenditionId;
			}
		}
		public string costumeType
		{
			get
			{
				return _costumeType;
			}
		}
		public string difficultyList
		{
			get
			{
				return _difficultyList;
			}
		}
		public string singerList
		{
			get
			{
				return _singerList;
			}
		}
		public string performerList
		{
			get
			{
				return _performerList;
			}
		}
		public string startDate
		{
			get
			{
				return _startDate;
			}
		}
		public string endDate
		{
			get
			{
				return _endDate;
			}
		}
		public string announceVoiceId
		{
			get
			{
				return _announceVoiceId;
			}
		}
		protected override void PropertyProcess( UU.JWData.PropertyProcessor proc, UU.JWData parent )
		{
			proc.Property("repertoireId",	ref _repertoireId, 0);
			proc.Property("musicId",		ref _musicId, 0);
			proc.Property("repertoireMissionId", ref _repertoireMissionId, 0);
			proc.Property("eventRenditionId", ref _eventRenditionId, 0);
			proc.Property("costumeType", ref _costumeType, string.Empty);
			proc.Property("difficultyList", ref _difficultyList, string.Empty);
			proc.Property("singerList", ref _singerList, string.Empty);
			proc.Property("performerList", ref _performerList, string.Empty);
			proc.Property("startDate", ref _startDate, string.Empty);
			proc.Property("endDate", ref _endDate, string.Empty);
			// The nested "music" record receives the parent passed into this method, not this
			// record, unlike the other nested reads in this file.
			proc.DataProperty<MusicData>("music", ref _music, parent);

			// costumeType is read a second time, here mapped through
			// MUStarAttrUtil.Infos.valueDictionary, so costumeType and starAttr both come from the
			// same key.
			proc.ValueFromStringProperty<MUStarAttr>("costumeType", ref _starAttr, MUStarAttrUtil.Infos.valueDictionary);
			proc.Property("announceVoiceId", ref _announceVoiceId, string.Empty);
		}
		/// <summary>
		/// Scans every entry and keeps the icon of the last one whose costumeType equals this
		/// record's; with no match the current icon, null if never set, stays unchanged.
		/// </summary>
		public void SetStageIcon(List<MUSelectPerformanceManager.StageIconData> iconData)
		{
			foreach(var item in iconData)
			{
				if(item.costumeType == costumeType)
				{
					_stageIcon = item.icon;
				}
			}
		}

		// イベント用
		public void SetStageIcon(List<MUStory.StageIconData> iconData)
		{
			// Same last-match rule as the overload above, for the MUStory icon list.
			foreach(var item in iconData)
			{
				if(item.costumeType == costumeType)
				{
					_stageIcon = item.icon;
				}
			}
		}

		/// <summary>
		/// Splits _singerList on ';' and parses each part, so "3;7;12" gives [3, 7, 12]; an empty
		/// string or a non-numeric part makes int.Parse throw FormatException.
		/// </summary>
		public List<int> GetSingerList()
		{
			List<int> singers = new List<int>();
			foreach(var item in _singerList.Split(';'))
			{
				singers.Add(int.Parse(item));
			}
			return singers;
		}
		/// <summary>
		/// Same parsing and exceptions as GetSingerList, applied to _performerList.
		/// </summary>
		public List<int> GetPerformerList()
		{
			List<int> performers = new List<int>();
			foreach(var item in _performerList.Split(';'))
			{
				performers.Add(int.Parse(item));
			}
			return performers;
		}
		[SerializeField] private MusicData _music;
		public MusicData music
		{
			get
			{
				return _music;
			}
		}
		/// <summary>
		/// PropertyProcess does not fill this; callers assign the clip through the setter.
		/// </summary>
		[SerializeField] private AudioClip _clip;
		public AudioClip clip
		{
			get
			{
				return _clip;
			}
			set
			{
				_clip = value;
			}
		}
		
	}

    
	[Serializable]
	public class PlayBonusData : UU.JWData
	{
		#region editable

		[SerializeField] private int _playBonus;
		[SerializeField] private int _repertoireId;
		[SerializeField] private int _cost;
		[SerializeField] private int _playerExp;
		[SerializeField] private int _popularity;
		[SerializeField] private int _repertorireRewardId;
		[SerializeField] private int _moneyReward;
		[SerializeField] private string _difficulty;
		[SerializeField] private RepertoireRewardData _reward;

		#endregion

		public int playBonus
		{
			get
			{
				return _playBonus;
			}
		}
		public int repertoireId
		{
			get
			{
				return _repertoireId;
			}
		}
		public int cost
		{
			get
			{
				return _cost;
			}
		}
		public int playerExp
		{
			get
			{
				return _playerExp;
			}
		}
		public int popularity
		{
			get
			{
				return _popularity;
			}
		}
		public int repertoireRewardId
		{
			get
			{
				return _repertorireRewardId;
			}
		}
		public int moneyReward
		{
			get
			{
				return _moneyReward;
			}
		}
		public string difficulty
		{
			get
			{
				return _difficulty;
			}
		}
		protected override void PropertyProcess( UU.JWData.PropertyProcessor proc, UU.JWData parent )
		{
			proc.Property("playBonus",	ref _playBonus, 0);
			proc.Property("repertoireId", ref _repertoireId, 0);
			proc.Property("cost", ref _cost, 0);
			proc.Property("playerExp", ref _playerExp, 0);
			proc.Property("popularity", ref _popularity, 0);
			proc.Property("repertoireRewardId", ref _repertorireRewardId, 0);
			proc.Property("moneyReward", ref _moneyReward, 0);
			proc.Property("difficulty", ref _difficulty, string.Empty);
			// The nested "reward" record is read with this bonus record as its parent and exposed
			// through reward.
			proc.DataProperty<RepertoireRewardData>("reward", ref _reward, this);
		}
		public RepertoireRewardData reward
		{
			get
			{
				return _reward;
			}
		}
	}

	[Serializable]
	public class RepertoireRewardData : UU.JWData
	{
		#region editable

		[SerializeField] private int _repertoireMissionId;
		[SerializeField] private int _idx;
		[SerializeField] private int _weight;
		[SerializeField] private int _rewardId;
		[SerializeField] private string _rank;

		#endregion

		public int repertoireMissionId
		{
			get
			{
				return _repertoireMissionId;
			}
		}
		public int idx
		{
			get
			{
				return _idx;
			}
		}
		public int weight
		{
			get
			{
				return _weight;
			}
		}
		public int rewardId
		{
			get
			{
				return _rewardId;
			}
		}
		public string rank
		{
			get
			{
				return _rank;
			}
		}
		protected override void PropertyProcess( UU.JWData.PropertyProcessor proc, UU.JWData parent )
		{
			proc.Property("repertoireMissionId",	ref _repertoireMissionId, 0);
			proc.Property("idx", ref _idx, 0);
			proc.Property("weight", ref _weight, 0);
			proc.Property("rewardId", ref _rewardId, 0);
			proc.Property("rank", ref _rank, string.Empty);
		}
	}
}
