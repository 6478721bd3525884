/// <summary>
/// Models one repertoire's missions as parsed data: an id, a difficulty string and a MissionSetData
/// with lists of score, combo and play missions plus the player's best score, best combo and play
/// count. Each mission keeps a claim state, a target value, a reward and a rank. The subclasses
/// differ only in the MissionType they report, and that type picks the words GetConditionText uses.
/// Reward resource requests are gathered by walking from the set through each mission down to its
/// reward.
/// </summary>
[System.SerializableAttribute]
public class MURepertoireMissionData : UU.JWData
{
	// missionクラス
	[System.SerializableAttribute]
	public class MissionData : UU.JWData
	{
		/// <summary>
		/// A value above 0 counts as obtained, and 2 also marks it as newly obtained.
		/// </summary>
		[UnityEngine.SerializeField] private int _isGet;
		[UnityEngine.SerializeField] private int _value;
		[UnityEngine.SerializeField] private RewardData _reward;
		[UnityEngine.SerializeField] private string _rank;
		
		/// <summary>
		/// The base class reports Invalid, so a plain MissionData formats with the fallback "不明"
		/// words.
		/// </summary>
		public virtual MissionType missionType	{ get { return MissionType.Invalid; } }
		public bool isGet						{ get { return _isGet > 0; } }
		public int value						{ get { return _value; } }
		public RewardData reward				{ get { return _reward; } }
		public string rank						{ get { return _rank; } }
		public bool isNewGet					{ get { return _isGet == 2; } }
		
		protected override void	PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			proc.Property("isGet", ref _isGet);
			proc.Property("value", ref _value);
			// The reward is read as nested data with this mission as its parent.
			proc.DataProperty<RewardData>("reward", ref _reward, this);
			proc.Property("rank", ref _rank);
		}
		
		public void AddResourcesRequests(System.Collections.Generic.List<UUResources.IRequest> requests)
		{
			// A mission without a reward adds no requests.
			if (_reward != null)
			{
				_reward.AddResourcesRequests(requests);
			}
		}
		
		public string GetConditionText()
		{
			// Joins type name, highlighted target and condition word with spaces; for a score
			// mission the first and last parts are "スコア" and "以上".
			return string.Format("{0} {1} {2}", GetMissionTypeName(this.missionType), MUNumber.ToHighlightString(_value), GetMissionTypeCondition(this.missionType));
		}
	}
	
	// rewardクラス
	[System.SerializableAttribute]
	public class RewardData : MUGeneralItemData
	{
		public string GetRewardText()
		{
			// Formats the item name, then the count followed by "個".
			return string.Format("{0} {1}個", this.name, num);
		}
	}
	
	// 指定クラス
	public class ScoreMissionData : MissionData
	{
		public override MissionType missionType { get { return MissionType.Score; } }
	}
	
	public class ComboMissionData : MissionData
	{
		public override MissionType missionType { get { return MissionType.Combo; } }
	}
	
	public class PlayMissionData : MissionData
	{
		public override MissionType missionType { get { return MissionType.Play; } }
	}
	
	// setクラス
	[System.SerializableAttribute]
	public class MissionSetData : UU.JWData
	{
		[UnityEngine.SerializeField] private int _maxScore;
		[UnityEngine.SerializeField] private int _maxCombo;
		[UnityEngine.SerializeField] private int _playCount;
		/// <summary>
		/// The lists start empty rather than null, so hasNewGet and AddResourcesRequests can loop
		/// over them before any parse.
		/// </summary>
		[UnityEngine.SerializeField] private System.Collections.Generic.List<MissionData> _scoreList = new System.Collections.Generic.List<MissionData>();
		[UnityEngine.SerializeField] private System.Collections.Generic.List<MissionData> _comboList = new System.Collections.Generic.List<MissionData>();
		[UnityEngine.SerializeField] private System.Collections.Generic.List<MissionData> _playList = new System.Collections.Generic.List<MissionData>();
		
		public System.Collections.Generic.List<MissionData> scoreList { get { return _scoreList; } }
		public System.Collections.Generic.List<MissionData> comboList { get { return _comboList; } }
		public System.Collections.Generic.List<MissionData> playList { get { return _playList; } }
		public int maxScore { get { return _maxScore; } set { _maxScore = value; } }
		public int maxCombo { get { return _maxCombo; } set { _maxCombo = value; } }
		public int playCount { get { return _playCount; } set { _playCount = value; } }
		
		protected override void	PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			// Pairs each key with its mission subclass; the play list comes from the key "count",
			// not "play".
			proc.DataProperty<ScoreMissionData, MissionData>("score", ref _scoreList, this);
			proc.DataProperty<ComboMissionData, MissionData>("combo", ref _comboList, this);
			proc.DataProperty<PlayMissionData, MissionData>("count", ref _playList, this);
			proc.Property("maxScore", ref _maxScore);
			proc.Property("maxCombo", ref _maxCombo);
			proc.Property("playCount", ref _playCount);
		}
		
		public bool hasNewGet
		{
			get
			{
				// Returns at the first newly obtained mission in any list; empty lists give false.
				foreach (var mission in _scoreList) { if (mission.isNewGet) { return true; } }
				foreach (var mission in _comboList) { if (mission.isNewGet) { return true; } }
				foreach (var mission in _playList) { if (mission.isNewGet) { return true; } }
				return false;
			}
		}
		
		public void AddResourcesRequests(System.Collections.Generic.List<UUResources.IRequest> requests)
		{
			foreach (var mission in _scoreList)
			{
				mission.AddResourcesRequests(requests);
			}
			foreach (var mission in _comboList)
			{
				mission.AddResourcesRequests(requests);
			}
			foreach (var mission in _playList)
			{
				mission.AddResourcesRequests(requests);
			}
		}
	}
	
	// GetMissionに使う
	public enum MissionType
	{
		/// <summary>
		/// Invalid is set to -1, so Score, Combo and Play take 0, 1 and 2.
		/// </summary>
		Invalid = -1,
		Score,
		Combo,
		Play,
	}
	
	public static string GetMissionTypeName(MissionType type)
	{
		switch (type)
		{
			case MissionType.Score:	return "スコア";
			case MissionType.Combo:	return "コンボ";
			case MissionType.Play:	return "プレイ";
		}
		// Any unmatched type, Invalid included, falls back to "不明".
		return "不明";
	}
	
	public static string GetMissionTypeCondition(MissionType type)
	{
		switch (type)
		{
			case MissionType.Score:	return "以上";
			case MissionType.Combo:	return "達成";
			case MissionType.Play:	return "クリア";
		}
		return "不明";
	}
	
	
	
	[UnityEngine.SerializeField] private int _repertoireMissionId;
	[UnityEngine.SerializeField] private string _difficulty;
	[UnityEngine.SerializeField] private MissionSetData _missionDataList;
	/// <summary>
	/// These three fields have no SerializeField attribute; they only carry the parsed top-level
	/// values into the mission set.
	/// </summary>
	private int _maxScore;
	private int _maxCombo;
	private int _playCount;
	
	public int repertoireMissionId			{ get { return _repertoireMissionId; } }
	public string difficulty				{ get { return _difficulty; } }
	public MissionSetData missionDataList	{ get { return _missionDataList; } }
	
	protected override void	PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		proc.Property("repertoireMissionId", ref _repertoireMissionId);
		proc.Property("difficulty", ref _difficulty);
		// The nested set gets this object's parent as its parent, unlike a mission's reward, which
		// gets the mission.
		proc.DataProperty<MissionSetData>("list", ref _missionDataList, parent);
		proc.Property("maxScore", ref _maxScore);
		proc.Property("maxCombo", ref _maxCombo);
		proc.Property("playCount", ref _playCount);
		// Runs after "list" is read, so the values just parsed are copied into the current set and
		// it needs a non-null set here.
		_missionDataList.maxScore = _maxScore;
		_missionDataList.maxCombo = _maxCombo;
		_missionDataList.playCount = _playCount;
	}
}
