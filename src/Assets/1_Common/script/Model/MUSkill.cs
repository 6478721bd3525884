/// <summary>
/// Defines a skill's trigger, range and effect kinds, each with an EnumInfos table that gives every
/// value a display label. MUSkillData stores one of these enums per entry and keeps the number each
/// label writes as "n" in a separate parameter string. Each table lists its values in declaration
/// order, one entry per value.
/// </summary>
public static class MUSkill
{
	// 発動条件
	// スキル発動トリガー.
	public enum TriggerType
	{
		/// <summary>
		/// Invalid comes first, so it is the value 0 that a fresh trigger field holds until it is
		/// parsed or set.
		/// </summary>
		Invalid,	// 無効.
		Always,	// 常時.
		Seconds,	// n秒毎.
		NotesEverything,	// 全種ノーツn個毎.
		NotesSpecific,	// 指定ノーツn個毎.
		NotesHitLevel,	// 指定評価n個毎.
		Combo,	// コンボn達成する毎.
		CaptureObject,	// 指定オブジェクトn個成功毎.
	}
	
	/// <summary>
	/// Each label repeats the inline comment of its enum value.
	/// </summary>
	public static readonly UU.EnumInfos<TriggerType> TriggerTypeInfos = new UU.EnumInfos<TriggerType>(new UU.EnumInfo<TriggerType>[]
	{
		new UU.EnumInfo<TriggerType>(TriggerType.Invalid, "無効"),
		new UU.EnumInfo<TriggerType>(TriggerType.Always, "常時"),
		new UU.EnumInfo<TriggerType>(TriggerType.Seconds, "n秒毎"),
		new UU.EnumInfo<TriggerType>(TriggerType.NotesEverything, "全種ノーツn個毎"),
		new UU.EnumInfo<TriggerType>(TriggerType.NotesSpecific, "指定ノーツn個毎"),
		new UU.EnumInfo<TriggerType>(TriggerType.NotesHitLevel, "指定評価n個毎"),
		new UU.EnumInfo<TriggerType>(TriggerType.Combo, "コンボn達成する毎"),
		new UU.EnumInfo<TriggerType>(TriggerType.CaptureObject, "指定オブジェクトn個成功毎"),
	});
	
	// 発動範囲.
	public enum RangeType
	{
		/// <summary>
		/// Invalid is value 0 here as well, so a new RangeData reports Invalid by default.
		/// </summary>
		Invalid,	// 無効.
		All,	// 全て.
		Actor,	// 指定キャラ.
		Attribute,	// 指定属性.
		Probability,	// n%の確率.
		Seconds,	// n秒間.
		Times,	// n回.
	}
	
	public static readonly UU.EnumInfos<RangeType> RangeTypeInfos = new UU.EnumInfos<RangeType>(new UU.EnumInfo<RangeType>[]
	{
		new UU.EnumInfo<RangeType>(RangeType.Invalid, "無効"),
		new UU.EnumInfo<RangeType>(RangeType.All, "全て"),
		new UU.EnumInfo<RangeType>(RangeType.Actor, "指定キャラ"),
		new UU.EnumInfo<RangeType>(RangeType.Attribute, "指定属性"),
		new UU.EnumInfo<RangeType>(RangeType.Probability, "n%の確率"),
		new UU.EnumInfo<RangeType>(RangeType.Seconds, "n秒間"),
		new UU.EnumInfo<RangeType>(RangeType.Times, "n回"),
	});
	
	// 効果.
	public enum EfficacyType
	{
		/// <summary>
		/// Invalid being 0 means a new EfficacyData reports Invalid until a type is read or set.
		/// </summary>
		Invalid,	// 無効.
		JudgmentEasing,	// ノーツ判定n%緩和.
		AddScore,	// スコアn増加.
		AmpScore,	// スコアn%増加.
		AmpStatus,	// 指定ステータスn%UP.
		ContinueCombo,	// miss時コンボ継続.
		ForcePerfect,	// miss以外PERFECT.
		NoneDropJudgment,	// 綱渡りや玉乗り等の落下判定無し.
		TreasureRarityUp,	// トレジャーレアリティUP.
		AmpAttribute,	// 属性効果n%増加.
		AmpRankingPoint,	// ランキングポイントn%増加.
		AmpEnne,	// エンヌn%増加.
		AmpExp,	// ユーザー経験値n%増加.
		AmpPopularity,	// 人気度経験値n%増加.
		DoubleTreasure,	// n%の確率でトレジャー2倍.
	}
	
	/// <summary>
	/// Fifteen entries, matching the fifteen EfficacyType values.
	/// </summary>
	public static readonly UU.EnumInfos<EfficacyType> EfficacyTypeInfos = new UU.EnumInfos<EfficacyType>(new UU.EnumInfo<EfficacyType>[]
	{
		new UU.EnumInfo<EfficacyType>(EfficacyType.Invalid, "無効"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.JudgmentEasing, "ノーツ判定n%緩和"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AddScore, "スコアn増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpScore, "スコアn%増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpStatus, "指定ステータスn%UP"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.ContinueCombo, "miss時コンボ継続"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.ForcePerfect, "miss以外PERFECT"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.NoneDropJudgment, "綱渡りや玉乗り等の落下判定無し"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.TreasureRarityUp, "トレジャーレアリティUP"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpAttribute, "属性効果n%増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpRankingPoint, "ランキングポイントn%増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpEnne, "エンヌn%増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpExp, "ユーザー経験値n%増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.AmpPopularity, "人気度経験値n%増加"),
		new UU.EnumInfo<EfficacyType>(EfficacyType.DoubleTreasure, "n%の確率でトレジャー2倍"),
	});
}
