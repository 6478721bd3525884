/// <summary>
/// Holds one skill's name, summary and lists of trigger, range and efficacy entries. Each entry
/// pairs an enum type with a single string parameter that typed accessors parse and format. The
/// arrays start with one entry each, and PropertyProcess only reads and writes index 0, so the
/// singular properties and the arrays match after loading. SetDefault fills in a sample skill whose
/// summary describes the defaults it sets.
/// </summary>
[System.Serializable]
public class MUSkillData : UU.JWData
{
	//--------------------------------------------------------------------------------------
	/// @brief	スキル内容を構成するパラメータの情報を定義.
	//--------------------------------------------------------------------------------------
	[System.Serializable]
	public class ParamSetData<T> : UU.JWData where T : struct
	{
		[UnityEngine.SerializeField] protected T _type;	// 内容(enum).
		[UnityEngine.SerializeField] protected string _summary;	// 内容説明(デバッグ用).
		/// <summary>
		/// Every parameter form shares this one string, so reading it as another form parses the
		/// same text again.
		/// </summary>
		[UnityEngine.SerializeField] protected string _param;	// 内容に対するパラメータ(文字列).
		
		public T type { get { return _type; } }
		
		public string param
		{
			set { _param = value; }
			get { return _param; }
		}
		
		public string summary { get { return _summary; } }
		
		public int paramInt
		{
			set { _param = value.ToString(); }
			get { return UUExt.SafeParseInt(_param); }
		}
		
		public float paramFloat
		{
			set { _param = value.ToString(); }
			get { return UUExt.SafeParseFloat(_param, 0.0f); }
		}
		
		/// <summary>
		/// Stored as a percent number: setting 0.2 stores "20", and reading "20" gives 0.2.
		/// </summary>
		public float paramPercentage
		{
			set { _param = (value * 100f).ToString(); }
			get { return UUExt.SafeParseFloat(_param, 0.0f) / 100.0f; }
		}
		
		public string[] paramArray
		{
			set
			{
				// Joins the parts with ':', e.g. {"technique","20"} becomes "technique:20"; an
				// empty array stores an empty string.
				if (value.Length > 0)
				{
					_param = value[0];
					for (int i = 1; i < value.Length; ++i)
					{
						_param += ':';
						_param += value[i];
					}
				}
				else
				{
					_param = string.Empty;
				}
			}
			
			// An empty parameter splits into a single empty string.
			get { return _param.Split(ParamSplitter); }
		}
		
		public void SetParams(string p1, int p2)
		{
			// E.g. ("technique", 20) stores "technique:20", the form GetParams reads back.
			_param = string.Format("{0}" + ParamSplitter + "{1}", p1, p2);
		}
		
		public void GetParams(out string p1, out int p2)
		{
			// The first part is read as text and the second as an integer, the reverse of
			// SetParams.
			var ps = this.paramArray;
			p1 = UUExt.SafeGet(ps, 0);
			p2 = UUExt.SafeParseInt(UUExt.SafeGet(ps, 1));
		}
		
		protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
		{
			// The type is read and written as its enum name string.
			proc.EnumStringProperty<T>("type", ref _type);
			proc.Property("summary", ref _summary, string.Empty);
			proc.Property("param", ref _param, string.Empty);
		}
	}
	
	// 発動条件用の定義.
	[System.Serializable]
	public class TriggerData : ParamSetData<MUSkill.TriggerType>
	{
		public void SetDefault()
		{
			_type = MUSkill.TriggerType.NotesSpecific;
			SetParams("technique", 20);
		}
	}
	
	// 発動対象用の定義.
	[System.Serializable]
	public class RangeData : ParamSetData<MUSkill.RangeType>
	{
		public void SetDefault()
		{
			_type = MUSkill.RangeType.Seconds;
			// Stores the parameter as the string "10".
			paramInt = 10;
		}
	}
	
	// 効果用の定義.
	[System.Serializable]
	public class EfficacyData : ParamSetData<MUSkill.EfficacyType>
	{
		public void SetDefault()
		{
			_type = MUSkill.EfficacyType.AmpScore;
			paramInt = 20;
		}
	}
	
	/// <summary>
	/// The splitter is shared by the paramArray getter and SetParams; the paramArray setter writes
	/// the same ':' literally.
	/// </summary>
	public const char ParamSplitter = ':';  // パラメータ分割キー.
	
	[UnityEngine.SerializeField] private string _name;	// スキル名.
	[UnityEngine.SerializeField] private string _summary;	// スキル説明文.
	/// <summary>
	/// Each array starts with one entry, so the index-0 properties, PropertyProcess and SetDefault
	/// have something to work on.
	/// </summary>
	[UnityEngine.SerializeField] private TriggerData[] _triggers = new TriggerData[]{new TriggerData()};	// スキル発動contents.
	[UnityEngine.SerializeField] private RangeData[] _ranges = new RangeData[]{new RangeData()};	// スキル発動対象contents.
	[UnityEngine.SerializeField] private EfficacyData[] _efficacies = new EfficacyData[]{new EfficacyData()};	// スキル効果contents.
	
	public string name { get { return _name; } }
	public string summary { get { return _summary; } }
	public TriggerData[] triggers { get { return _triggers; } }
	public RangeData[] ranges { get { return _ranges; } }
	public EfficacyData[] efficacies { get { return _efficacies; } }
	
	// パッシブスキル判定用
	public TriggerData trigger
	{
		set { _triggers[0] = value; }
		get { return _triggers[0]; }
	}
	
	public RangeData range
	{
		set { _ranges[0] = value; }
		get { return _ranges[0]; }
	}
	
	public EfficacyData efficacy
	{
		set { _efficacies[0] = value; }
		get { return _efficacies[0]; }
	}
	
	/// <summary>
	/// True if any trigger is Always; every other type, Invalid included, counts as not passive.
	/// </summary>
	public bool isPassiveSkill
	{
		get
		{
			foreach(var t in _triggers)
			{
				// MUSkill.TriggerType.Invalidは考慮しない
				if (t.type == MUSkill.TriggerType.Always) { return true; }
			}
			return false;
		}
	}
	
	public MUSkill.EfficacyType lastEfficacyType
	{
		get
		{
			// With the default single-entry array, this is the same entry as efficacy.
			return _efficacies[_efficacies.Length - 1].type;
		}
	}
	
	protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		proc.Property("name", ref _name, string.Empty);
		proc.Property("summary", ref _summary, string.Empty);
		
		{
			// Goes through a local and stores it back so that whatever instance the processor
			// leaves replaces slot 0; entries past index 0 are neither read nor written.
			var triggerData = _triggers[0];
			proc.DataProperty<TriggerData>("trigger", ref triggerData, this);
			_triggers[0] = triggerData;
		}
		
		{
			var rangeData = _ranges[0];
			proc.DataProperty<RangeData>("range", ref rangeData, this);
			_ranges[0] = rangeData;
		}
		
		{
			var efficacyData = _efficacies[0];
			proc.DataProperty<EfficacyData>("efficacy", ref efficacyData, this);
			_efficacies[0] = efficacyData;
		}
	}
	
	public void SetDefault()
	{
		_name = "エターナル・ミラージュ";
		_summary = "指定ノーツ20個毎に10秒間スコア20%増加";
		
		// Calls SetDefault on the existing entries, so slot 0 of each array must not be null.
		_triggers[0].SetDefault();
		_ranges[0].SetDefault();
		_efficacies[0].SetDefault();
	}
}
