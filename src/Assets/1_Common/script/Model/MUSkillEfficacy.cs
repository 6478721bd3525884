/// <summary>
/// Collects the effects of one character's skills for play. SetPassiveSkillEfficacy walks a skill
/// list and drops skills that a range rules out. It writes the effects of always-triggered skills
/// straight into the fields here. It returns the other remaining skills that carry a qualifying
/// effect as MUSkillRuntime objects for the caller. Fields are then read through the properties;
/// only the judgmentEasing setter raises onChangedJudgmentEasing, so direct field writes in
/// SetPassiveSkillEfficacy notify no one.
/// </summary>
public class MUSkillEfficacy
{
	public event System.Action<int> immediateAddScore;
	public event System.Action<float> onChangedJudgmentEasing;
	
	protected float			_judgmentEasing	= 0.0f;
	public  float			judgmentEasing	{ get { return _judgmentEasing;	} 
		set{
			_judgmentEasing = value;
			// Listeners get the new value on every assignment, even when it equals the old one.
			if (onChangedJudgmentEasing != null) { onChangedJudgmentEasing(_judgmentEasing); }
		}
	}
	
	protected bool			_continueCombo		= false;
	public  bool 			continueCombo		{ get { return _continueCombo;		} set { _continueCombo = value;		} }
	protected bool			_forcePerfect		= false;
	public  bool 			forcePerfect		{ get { return _forcePerfect;		} set { _forcePerfect = value;		} }
	protected bool			_noneDropJudgment	= false;
	public  bool 			noneDropJudgment	{ get { return _noneDropJudgment;	} set { _noneDropJudgment = value;	} }
	protected float			_treasureRarityUp	= 0.0f;
	public  float 			treasureRarityUp	{ get { return _treasureRarityUp;	} set { _treasureRarityUp = value;	} }
	protected float			_doubleTreasure		= 0.0f;
	/// <summary>
	/// Read-only from outside; only SetPassiveSkillEfficacy writes it.
	/// </summary>
	public  float 			doubleTreasure		{ get { return _doubleTreasure;		}	}
	
	protected int			_addScore			= 0;
	public  int				addScore			{ get { return _addScore;			} set { _addScore = value;			} }
	protected float			_ampScore			= 0.0f;
	public  float 			ampScore			{ get { return _ampScore;			} set { _ampScore = value;			} }
	/// <summary>
	/// One slot per MUActAttr value, filled by AmpStatus effects as a fraction rather than a
	/// percent.
	/// </summary>
	protected float[] 		_ampActAttr			= new float[UUExt.GetEnumLength(typeof(MUActAttr))];
	public  float[]			ampActAttr			{ get { return _ampActAttr;			} }
	
	protected float 		_ampStarAttr		= 0.0f;
	public  float 			ampStarAttr			{ get { return _ampStarAttr;		} }
	protected float 		_ampRankingPoint	= 0.0f;
	public  float 			ampRankingPoint		{ get { return _ampRankingPoint;	} }
	protected float 		_ampEnne			= 0.0f;
	public  float 			ampEnne				{ get { return _ampEnne;			} }
	protected float 		_ampExp				= 0.0f;
	public  float 			ampExp				{ get { return _ampExp;				} }
	protected float 		_ampPopularity		= 0.0f;
	public  float 			ampPopularity		{ get { return _ampPopularity;		} }

	public MUSkillEfficacy()
	{ }
	
	// immediateAddScoreを外から起動するため用.
	public void ImmediateAddScore(int addScore)
	{
		if (immediateAddScore != null) { immediateAddScore(addScore); }
	}
	
	//--------------------------------------------------------------------------------------
	/// @brief	パッシブスキル効果の設定.
	/// @param	[in]	charaId	設定するキャラクターのID.
	/// @param	[in]	stageStarAttribute	現在のステージの属性.
	/// @param	[in]	skills	設定するパッシブスキル.
	//--------------------------------------------------------------------------------------
	public void SetPassiveSkillEfficacy(MUChara.ID charaId, MUStarAttr stageStarAttr, System.Collections.Generic.List<MUSkillData> skills, out System.Collections.Generic.List<MUSkillRuntime> activeSkill)
	{
		// A new list is made on every call, so the out list never carries entries from an earlier
		// call.
		activeSkill = new System.Collections.Generic.List<MUSkillRuntime>();

		foreach (var skill in skills)
		{
			if (skill == null) { continue; }
			
			// 常時発動かどうか.
			bool isPassive = false;
			// A skill is passive if any one of its triggers is Always.
			foreach (var trigger in skill.triggers)
			{
				// MUSkill.TriggerType.Invalidは考慮しない
				if (trigger.type == MUSkill.TriggerType.Always)
				{ isPassive = true; break; }
			}
			
			// 有効未有効判定.
			bool isFailed = false;
			foreach (var range in skill.ranges)
			{
				switch (range.type)
				{
					case MUSkill.RangeType.Actor:	// 全てのキャラに有効かどうか.
						// With no character given, an Actor range never fails. Otherwise it fails
						// unless the id is listed, and an empty list passes. For params {"3","7"},
						// character 7 passes and character 5 fails.
						if (charaId != MUChara.ID.None)
						{
							string[] paramCharaIds = range.paramArray;
							// スキル特定キャラと編成中キャラを比較.
							isFailed = paramCharaIds.Length > 0;
							foreach (string paramCharaId in paramCharaIds)
							{
								if (charaId == (MUChara.ID)UUExt.SafeParseInt(paramCharaId))
								{ isFailed = false; break; }
							}
						}
						break;
					case MUSkill.RangeType.Attribute:	// 指定属性と一致させる.
						// Compares the stage's attribute, not the character's; an empty list
						// passes.
						string[] paramAttributes = range.paramArray;
						// スキルと編成中キャラの属性が一致するかどうか.
						isFailed = paramAttributes.Length > 0;
						foreach (string att in paramAttributes)
						{
							if (stageStarAttr == MUStarAttrUtil.AtKey(att))
							{ isFailed = false; break; }
						}
						break;
						
					// 発動確率.
					case MUSkill.RangeType.Probability:
						// トリガーを常時にした場合(常時にすると秒数や回数はセットすることはない).
						if (isPassive) { isFailed = true; break; }
						// A Probability, Seconds or Times range disqualifies an always-triggered
						// skill; for other skills these ranges pass here.
						break;
					
					// n秒間.
					case MUSkill.RangeType.Seconds:
						// トリガーを常時にした場合(常時にすると秒数や回数はセットすることはない).
						if (isPassive) { isFailed = true; break; }
						break;
						
					// n回.
					case MUSkill.RangeType.Times:
						// トリガーを常時にした場合(常時にすると秒数や回数はセットすることはない).
						if (isPassive) { isFailed = true; break; }
						break;
				}
				
				// 無効フラグが立ったらこのスキルは読まない.
				if (isFailed) { break; }
			}
			// The range loop stops at the first failure, so any one failing range discards the
			// whole skill.
			if (isFailed) { continue; }
		
		
		
			// パッシブなので、設定と同時に有効化する.
			if (!isPassive)
			{
				// A triggered skill is added once, on its first effect from the first group below.
				// A skill whose effects are only AmpRankingPoint, AmpEnne, AmpExp or AmpPopularity
				// is never added.
				bool add = false;
				// スキルをロード.
				foreach (var efficacy in skill.efficacies)
				{
					switch (efficacy.type)
					{
						case MUSkill.EfficacyType.JudgmentEasing:
						case MUSkill.EfficacyType.AddScore:
						case MUSkill.EfficacyType.AmpScore:
						case MUSkill.EfficacyType.AmpStatus:
						case MUSkill.EfficacyType.ContinueCombo:
						case MUSkill.EfficacyType.ForcePerfect:
						case MUSkill.EfficacyType.NoneDropJudgment:
						case MUSkill.EfficacyType.TreasureRarityUp:
						case MUSkill.EfficacyType.AmpAttribute:
						case MUSkill.EfficacyType.DoubleTreasure:
							add = true;
								break;
						
						case MUSkill.EfficacyType.AmpRankingPoint:
						case MUSkill.EfficacyType.AmpEnne:
						case MUSkill.EfficacyType.AmpExp:
						case MUSkill.EfficacyType.AmpPopularity:
							break;
					}
					
					if (add)
					{
						activeSkill.Add(new MUSkillRuntime(skill));
						break;
					}
				}
			}
			else
			{
				// スキルをロード.
				foreach (var efficacy in skill.efficacies)
				{
					switch (efficacy.type)
					{
						case MUSkill.EfficacyType.JudgmentEasing:
							// Later skills overwrite rather than add up: easing values 10 then 20
							// leave 20. No change event fires because the field is written
							// directly.
							_judgmentEasing = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.ContinueCombo:
							// These flags are only ever set to true here, so a flag set by an
							// earlier call stays set.
							_continueCombo = true;
							break;
						case MUSkill.EfficacyType.ForcePerfect:
							_forcePerfect = true;
							break;
						case MUSkill.EfficacyType.NoneDropJudgment:
							_noneDropJudgment = true;
							break;
						case MUSkill.EfficacyType.TreasureRarityUp:
							_treasureRarityUp = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.DoubleTreasure:
							_doubleTreasure = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.AddScore:
							_addScore = efficacy.paramInt;
							break;
						case MUSkill.EfficacyType.AmpScore:
							_ampScore = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.AmpStatus:
							string ampAttribute;
							string[] paramAmpStatus = efficacy.paramArray;
							// Element 0 names the action attribute and element 1 is a percent. For
							// example, a key with "30" stores 0.3 in that attribute's slot, and 0f
							// is the fallback when parsing fails.
							ampAttribute = UUExt.SafeGet(paramAmpStatus, 0);
							MUActAttr ampActAttr = MUActAttrUtil.AtKey(ampAttribute);
							UUExt.SafeSet(_ampActAttr, ampActAttr, UUExt.SafeParseFloat(UUExt.SafeGet(paramAmpStatus, 1), 0f) / 100.0f);
							break;
						case MUSkill.EfficacyType.AmpAttribute:
							_ampStarAttr = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.AmpRankingPoint:
							_ampRankingPoint = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.AmpEnne:
							_ampEnne = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.AmpExp:
							_ampExp = efficacy.paramPercentage;
							break;
						case MUSkill.EfficacyType.AmpPopularity:
							_ampPopularity = efficacy.paramPercentage;
							break;
					}
				}
			}
		}
	}
}
