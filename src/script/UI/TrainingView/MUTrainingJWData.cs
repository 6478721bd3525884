/*
 * Request and response shapes for the training feature, each deriving from JWData and naming a key
 * for every field in its PropertyProcess override. Requests expose only setters, so callers fill
 * in actor and training ids and the key names are set here. Responses are nested. A list response
 * holds groups of TrainingData, each of which holds TrainingDetailData entries. An execution
 * response adds an AllStatus that carries before and after values per stat, money and unlocked
 * stories. The outer MonoBehaviour declares no fields of its own and only groups these types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

public class MUTrainingJWData : MonoBehaviour
{
	/// <summary>
	/// Request for one actor's training list; actorid has only a setter and is written under the
	/// actorId key.
	/// </summary>
	public class TrainingListSendData : JWData
	{
		private int _id;

		public int actorid
		{
			set
			{
				_id = value;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("actorId", ref _id, 0);
		}
	}

	/// <summary>
	/// Execution request; both ids have only setters, and PropertyProcess handles trainingId before
	/// actorId.
	/// </summary>
	public class TrainingExeSendData : JWData
	{
		private int _actorid;

		private int _trainingid;

		public int actorid
		{
			set
			{
				_actorid = value;
			}
		}

		public int trainingid
		{
			set
			{
				_trainingid = value;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("trainingId", ref _trainingid, 0);
			proc.Property("actorId", ref _actorid, 0);
		}
	}

	[Serializable]
	public class MUTrainingTrainingListItemViewInfo : MUUIListItemView.Info
	{
		private bool _open;

		private TrainingData _data;

		private TrainingDetailData _detaildata;

		public bool isactive;

		public Sprite image;

		public int enne;

		public int fav;

		public bool open
		{
			get
			{
				return _open;
			}
			set
			{
				_open = value;
			}
		}

		public TrainingData data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		public TrainingDetailData detaildata
		{
			get
			{
				return _detaildata;
			}
			set
			{
				_detaildata = value;
			}
		}
	}

	/// <summary>
	/// List response; unlike TrainingExeResponceData, its group list also has a setter, so callers
	/// can replace it after it is filled.
	/// </summary>
	public class TrainingResponceData : JWData
	{
		private List<TrainingData> _groupTrainingList;

		public List<TrainingData> groupTrainingList
		{
			get
			{
				return _groupTrainingList;
			}
			set
			{
				_groupTrainingList = value;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("groupTrainingList", ref _groupTrainingList, this);
		}
	}

	/// <summary>
	/// Carries an actor id under actorId; it has only a getter, so the value comes in through
	/// PropertyProcess.
	/// </summary>
	public class TrainingActorGetResponceData : JWData
	{
		private int _actorid;

		public int actorid
		{
			get
			{
				return _actorid;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("actorId", ref _actorid, 0);
		}
	}

	/// <summary>
	/// Response to running a training: the refreshed groups, plus the result stored under the
	/// exeResult key and exposed as allstatus.
	/// </summary>
	public class TrainingExeResponceData : JWData
	{
		private List<TrainingData> _groupTrainingList;

		private AllStatus _allstatus;

		public AllStatus allstatus
		{
			get
			{
				return _allstatus;
			}
		}

		public List<TrainingData> groupTrainingList
		{
			get
			{
				return _groupTrainingList;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("groupTrainingList", ref _groupTrainingList, this);
			proc.DataProperty("exeResult", ref _allstatus, this);
		}
	}

	/// <summary>
	/// One training group: a display name, a count and a maximum count, a resource id, and its
	/// trainings in trainingList.
	/// </summary>
	public class TrainingData : JWData
	{
		private int _traininggroupid;

		private string _trainingGroupName;

		private int _trainingCount;

		private int _trainingMaxCount;

		private string _resourceid;

		private List<TrainingDetailData> _trainingList;

		public int traininggroupid
		{
			get
			{
				return _traininggroupid;
			}
		}

		public string trainingGroupName
		{
			get
			{
				return _trainingGroupName;
			}
		}

		public int trainingCount
		{
			get
			{
				return _trainingCount;
			}
		}

		public int trainingMaxCount
		{
			get
			{
				return _trainingMaxCount;
			}
		}

		public string resourceid
		{
			get
			{
				return _resourceid;
			}
		}

		public List<TrainingDetailData> trainingList
		{
			get
			{
				return _trainingList;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("trainingGroupId", ref _traininggroupid, 0);
			proc.Property("trainingGroupName", ref _trainingGroupName, string.Empty);
			proc.Property("trainingMaxCount", ref _trainingMaxCount, 0);
			// The keys are handled in a different order from the field declarations;
			// trainingMaxCount comes before trainingCount.
			proc.Property("trainingCount", ref _trainingCount, 0);
			proc.Property("resourceId", ref _resourceid, string.Empty);
			proc.DataProperty("trainingList", ref _trainingList, this);
		}
	}

	[Serializable]
	public class TrainingDetailData : JWData
	{
		private int _trainingId;

		private string _resourceid;

		private string _trainingName;

		private string _trainingDescription;

		private int _restrictedFavor;

		private int _useMoney;

		private string _effecttype;

		private int _rhythmExp;

		private int _techniqueExp;

		private int _physicalExp;

		private int _charismaExp;

		private int _coachid;

		private CoachCostumeList _coachcostume;

		private int _effectfintype;

		/// <summary>
		/// A training is special exactly when its coach id is nonzero. For example, coachId 0 gives
		/// false and 12 gives true.
		/// </summary>
		public bool isspecialtraining
		{
			get
			{
				return _coachid != 0;
			}
		}

		public int trainingId
		{
			get
			{
				return _trainingId;
			}
		}

		public string resourceid
		{
			get
			{
				return _resourceid;
			}
		}

		public string trainingName
		{
			get
			{
				return _trainingName;
			}
		}

		public string trainingDescription
		{
			get
			{
				return _trainingDescription;
			}
		}

		public int restrictedFavor
		{
			get
			{
				return _restrictedFavor;
			}
		}

		public int useMoney
		{
			get
			{
				return _useMoney;
			}
		}

		public string effecttype
		{
			get
			{
				return _effecttype;
			}
		}

		public int rhythmExp
		{
			get
			{
				return _rhythmExp;
			}
		}

		public int techniqueExp
		{
			get
			{
				return _techniqueExp;
			}
		}

		public int physicalExp
		{
			get
			{
				return _physicalExp;
			}
		}

		public int charismaExp
		{
			get
			{
				return _charismaExp;
			}
		}

		public int coachid
		{
			get
			{
				return _coachid;
			}
		}

		public CoachCostumeList coachcostume
		{
			get
			{
				return _coachcostume;
			}
		}

		public int effectfintype
		{
			get
			{
				return _effectfintype;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("trainingId", ref _trainingId, 0);
			proc.Property("resourceId", ref _resourceid, string.Empty);
			proc.Property("trainingName", ref _trainingName, string.Empty);
			proc.Property("trainingDescription", ref _trainingDescription, string.Empty);
			proc.Property("restrictedFavor", ref _restrictedFavor, 0);
			proc.Property("useMoney", ref _useMoney, 0);
			// effectType is read as a string, while effectFinishType just below is read as an int
			// into _effectfintype.
			proc.Property("effectType", ref _effecttype, string.Empty);
			proc.Property("effectFinishType", ref _effectfintype, 0);
			proc.Property("rhythmExp", ref _rhythmExp, 0);
			proc.Property("techniqueExp", ref _techniqueExp, 0);
			proc.Property("physicalExp", ref _physicalExp, 0);
			proc.Property("coachId", ref _coachid, 0);
			// The coach costume is a nested object under coachCostumeList, processed between
			// coachId and charismaExp.
			proc.DataProperty("coachCostumeList", ref _coachcostume, this);
			proc.Property("charismaExp", ref _charismaExp, 0);
		}
	}

	/// <summary>
	/// Three integer costume slots for a coach, read from the tops, bottoms and set keys.
	/// </summary>
	public class CoachCostumeList : JWData
	{
		private int _tops;

		private int _bottoms;

		private int _set;

		public int tops
		{
			get
			{
				return _tops;
			}
		}

		public int bottoms
		{
			get
			{
				return _bottoms;
			}
		}

		public int set
		{
			get
			{
				return _set;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("tops", ref _tops, 0);
			proc.Property("bottoms", ref _bottoms, 0);
			proc.Property("set", ref _set, 0);
		}
	}

	/// <summary>
	/// Execution result holding one optional wrapper per stat, the money value and the list of
	/// unlocked stories.
	/// </summary>
	public class AllStatus : JWData
	{
		private ExeStatusRhythm _rhythm;

		private ExeStatusTechnique _technique;

		private ExeStatusPhysical _physical;

		private ExeStatusCharisma _charisma;

		private int _money;

		private List<UnlockStory> _unlockstorys;

		/// <summary>
		/// Only the isStatusUp getter writes this, so upstatuscount reads 0 until isStatusUp has
		/// been read, and each read of isStatusUp recomputes it from zero.
		/// </summary>
		private int _upstatuscount;

		public int upstatuscount
		{
			get
			{
				return _upstatuscount;
			}
		}

		/// <summary>
		/// Counts the stats whose afterparam is greater than beforeparam; an equal or lower value
		/// does not count, and a null wrapper is skipped. For example, rhythm 10→12, technique 5→5,
		/// no physical, and charisma 3→4 give a count of 2 and true.
		/// </summary>
		public bool isStatusUp
		{
			get
			{
				_upstatuscount = 0;
				if (rhythm != null && _rhythm.rhythm.afterparam > _rhythm.rhythm.beforeparam)
				{
					_upstatuscount++;
				}
				if (technique != null && _technique.technique.afterparam > _technique.technique.beforeparam)
				{
					_upstatuscount++;
				}
				if (physical != null && _physical.physical.afterparam > _physical.physical.beforeparam)
				{
					_upstatuscount++;
				}
				if (charisma != null && _charisma.charisma.afterparam > _charisma.charisma.beforeparam)
				{
					_upstatuscount++;
				}
				return _upstatuscount > 0;
			}
		}

		public ExeStatusRhythm rhythm
		{
			get
			{
				return _rhythm;
			}
		}

		public ExeStatusTechnique technique
		{
			get
			{
				return _technique;
			}
		}

		public ExeStatusPhysical physical
		{
			get
			{
				return _physical;
			}
		}

		public ExeStatusCharisma charisma
		{
			get
			{
				return _charisma;
			}
		}

		public int money
		{
			get
			{
				return _money;
			}
		}

		public List<UnlockStory> unlockstorys
		{
			get
			{
				return _unlockstorys;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("rhythm", ref _rhythm, this);
			proc.DataProperty("technique", ref _technique, this);
			proc.DataProperty("physical", ref _physical, this);
			proc.DataProperty("charisma", ref _charisma, this);
			proc.Property("money", ref _money, 0);
			// Unlocked stories arrive as a list of UnlockStory under the isUnlockStory key, not as
			// a bool.
			proc.DataProperty("isUnlockStory", ref _unlockstorys, this);
		}
	}

	/// <summary>
	/// One unlocked story; its id is read from the actorNovelId key and its name from the name key.
	/// </summary>
	public class UnlockStory : JWData
	{
		private int _storyid;

		private string _storyname;

		public int storyid
		{
			get
			{
				return _storyid;
			}
		}

		public string storyname
		{
			get
			{
				return _storyname;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("actorNovelId", ref _storyid, 0);
			proc.Property("name", ref _storyname, string.Empty);
		}
	}

	/// <summary>
	/// Each stat wrapper holds a single ExeResultStatus under the same key as the wrapper itself,
	/// so a result is nested twice, as rhythm inside rhythm. isStatusUp reads through both levels.
	/// </summary>
	public class ExeStatusRhythm : JWData
	{
		private ExeResultStatus _rhythm;

		public ExeResultStatus rhythm
		{
			get
			{
				return _rhythm;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("rhythm", ref _rhythm, this);
		}
	}

	public class ExeStatusTechnique : JWData
	{
		private ExeResultStatus _technique;

		public ExeResultStatus technique
		{
			get
			{
				return _technique;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("technique", ref _technique, this);
		}
	}

	public class ExeStatusPhysical : JWData
	{
		private ExeResultStatus _physical;

		public ExeResultStatus physical
		{
			get
			{
				return _physical;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("physical", ref _physical, this);
		}
	}

	public class ExeStatusCharisma : JWData
	{
		private ExeResultStatus _charisma;

		public ExeResultStatus charisma
		{
			get
			{
				return _charisma;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.DataProperty("charisma", ref _charisma, this);
		}
	}

	/// <summary>
	/// Per-stat result. isStatusUp compares only beforeparam and afterparam; level, exp and maxexp
	/// are carried alongside them.
	/// </summary>
	public class ExeResultStatus : JWData
	{
		private int _afterparam;

		private int _beforeparam;

		private int _level;

		private int _exp;

		private int _maxexp;

		public int afterparam
		{
			get
			{
				return _afterparam;
			}
		}

		public int beforeparam
		{
			get
			{
				return _beforeparam;
			}
		}

		public int level
		{
			get
			{
				return _level;
			}
		}

		public int exp
		{
			get
			{
				return _exp;
			}
		}

		public int maxexp
		{
			get
			{
				return _maxexp;
			}
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			// afterParam is handled before beforeParam, the reverse of the field declarations
			// above.
			proc.Property("afterParam", ref _afterparam, 0);
			proc.Property("beforeParam", ref _beforeparam, 0);
			proc.Property("level", ref _level, 0);
			proc.Property("exp", ref _exp, 0);
			proc.Property("maxExp", ref _maxexp, 0);
		}
	}
}
