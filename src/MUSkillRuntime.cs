/*
 * Runs one configured skill during play. The constructor turns each trigger, range and efficacy
 * entry of MUSkillData into an instance of the class that its enum value maps to in a lazily built
 * static table, and passes the entry's parameter string to it. Game events arrive through
 * HitNotes, AddTime and CaptureObject, which advance the trigger counters while the skill is
 * inactive. When any trigger fires, all ranges are started; if every one accepts, every efficacy
 * is applied to the caller's MUSkillEfficacy, and each efficacy's End undoes its change once a
 * range lapses. _activeEfficacy holds the running state and onChangedActive reports each change;
 * when the last efficacy is AddScore, the skill flashes, reporting active and then dropping back
 * to inactive at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル実行用
/// </summary>
public class MUSkillRuntime {
	#region 静的メソッド
	#region トリガーデータ
	/// <summary>
	/// Indexed by MUSkill.TriggerType value; slots with no mapping stay null, and InitList skips
	/// entries of such a type.
	/// </summary>
	private static Type[] s_triggerTable;
	private static Type[] TriggerTable {
		get {
			InitTriggerTable();
			return s_triggerTable;
		}
	}

	/// <summary>
	/// Built on first access through TriggerTable; the null check makes every later call return at
	/// once.
	/// </summary>
	private static void InitTriggerTable() {
		if(s_triggerTable != null) { return; }

		s_triggerTable = new Type[typeof(MUSkill.TriggerType).GetEnumLength()];

		// 時間
		s_triggerTable.SafeSet(MUSkill.TriggerType.Seconds, typeof(TriggerTime));

		// ノーツ
		s_triggerTable.SafeSet(MUSkill.TriggerType.NotesEverything, typeof(TriggerNotesEverything));
		s_triggerTable.SafeSet(MUSkill.TriggerType.NotesSpecific, typeof(TriggerNotesSpecific));
		s_triggerTable.SafeSet(MUSkill.TriggerType.NotesHitLevel, typeof(TriggerNotesHitLevel));

		// コンボ
		s_triggerTable.SafeSet(MUSkill.TriggerType.Combo, typeof(TriggerCombo));

		// 収穫オブジェクト
		s_triggerTable.SafeSet(MUSkill.TriggerType.CaptureObject, typeof(TriggerCaptureObject));
	}
	#endregion

	#region レンジデータ
	/// <summary>
	/// Same scheme as the trigger table, keyed by MUSkill.RangeType.
	/// </summary>
	private static Type[] s_rangeTable;
	private static Type[] RangeTable {
		get {
			InitRangeTable();
			return s_rangeTable;
		}
	}

	private static void InitRangeTable() {
		if(s_rangeTable != null) { return; }

		s_rangeTable = new Type[typeof(MUSkill.RangeType).GetEnumLength()];

		// 無制限
		s_rangeTable.SafeSet(MUSkill.RangeType.All, typeof(RangeAll));

		// 条件
		s_rangeTable.SafeSet(MUSkill.RangeType.Actor, typeof(RangeChara));
		s_rangeTable.SafeSet(MUSkill.RangeType.Attribute, typeof(RangeStarAttr));
		s_rangeTable.SafeSet(MUSkill.RangeType.Probability, typeof(RangeProbability));

		// 時間
		s_rangeTable.SafeSet(MUSkill.RangeType.Seconds, typeof(RangeSeconds));
		s_rangeTable.SafeSet(MUSkill.RangeType.Times, typeof(RangeTimes));
	}
	#endregion

	#region エフェクトデータ
	/// <summary>
	/// Same scheme as the trigger table, keyed by MUSkill.EfficacyType.
	/// </summary>
	private static Type[] s_efficacyTable;
	private static Type[] EfficacyTable {
		get {
			InitEfficacyTable();
			return s_efficacyTable;
		}
	}

	private static void InitEfficacyTable() {
		if(s_efficacyTable != null) { return; }

		s_efficacyTable = new Type[typeof(MUSkill.EfficacyType).GetEnumLength()];

		// 各効果
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.JudgmentEasing, typeof(EfficacyJudgmentEasing));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.AddScore, typeof(EfficacyAddScore));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.AmpScore, typeof(EfficacyAmpScore));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.AmpStatus, typeof(EfficacyAmpActAttr));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.ContinueCombo, typeof(EfficacyContinueCombo));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.ForcePerfect, typeof(EfficacyForcePerfect));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.NoneDropJudgment, typeof(EfficacyNoneDropJudgment));
		s_efficacyTable.SafeSet(MUSkill.EfficacyType.TreasureRarityUp, typeof(EfficacyTreasureRarityUp));
	}
	#endregion
	#endregion

	#region 元素
	/// <summary>
	/// Common base of triggers, ranges and efficacies, so that InitList can create any of them from
	/// a Type and hand it its parameter string.
	/// </summary>
	public class Element {
		#region コンストラクタ/デストラクタ
		public Element() {
		}
		#endregion

		#region 仮想メソッド
		/// <summary>
		/// データ設定
		/// </summary>
		public virtual void SetParam(string prm) {
		}
		#endregion
	}
	#endregion

	#region トリガー
	/// <summary>
	/// The default hooks return false, so a trigger reacts only to the event kind it overrides;
	/// TriggerTime, for example, ignores notes.
	/// </summary>
	public class Trigger : Element {
		#region コンストラクタ/デストラクタ
		public Trigger() {
		}
		#endregion

		#region 仮想メソッド
		/// <summary>
		/// 時間を加算
		/// </summary>
		public virtual bool AddTime(float deltaTime, out float offsetTime) {
			offsetTime = 0.0f;
			return false;
		}

		/// <summary>
		/// ノーツをヒット
		/// </summary>
		public virtual bool HitNotes(MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
			return false;
		}

		/// <summary>
		/// 収穫オブジェクトをキャプチャ
		/// </summary>
		public virtual bool CaptureObject(Weltavan.ActionPart.Stage.ElementType elementType) {
			return false;
		}
		#endregion
	}

	#region 時間
	/// <summary>
	/// 経過時間
	/// </summary>
	public class TriggerTime : Trigger {
		/// <summary>
		/// Period in seconds; zero or less disables the trigger.
		/// </summary>
		private float _border;

		/// <summary>
		/// Time accumulated since the last firing.
		/// </summary>
		private float _time;

		#region コンストラクタ/デストラクタ
		public TriggerTime() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			_border = prm.SafeParseFloat(0.0f);
			_time = 0.0f;
		}
		#endregion

		#region Trigger
		/// <summary>
		/// Fires at most once per call, even if several periods elapse. offsetTime reports how far
		/// the accumulated time went past the boundary, and the loop keeps only the remainder below
		/// one period. Example: border 5, _time 4.5, delta 6 gives _time 10.5, offsetTime 5.5; the
		/// loop leaves 0.5 and the call returns true.
		/// </summary>
		public override bool AddTime(float deltaTime, out float offsetTime) {
			if(_border > 0.0f) {
				_time += deltaTime;
				if(_time >= _border) {
					offsetTime = _time - _border;
					do {
						_time -= _border;
					} while(_time >= _border);

					return true;
				}
			}

			offsetTime = 0.0f;
			return false;
		}
		#endregion
	}
	#endregion

	#region ノーツ
	/// <summary>
	/// すべて
	/// </summary>
	public class TriggerNotesEverything : Trigger {
		/// <summary>
		/// Number of qualifying hits needed per firing.
		/// </summary>
		private int _border;
		private int _count;

		#region コンストラクタ/デストラクタ
		public TriggerNotesEverything() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			_border = prm.SafeParseInt();
			_count = 0;
		}
		#endregion

		#region Trigger
		/// <summary>
		/// Counts every hit ranked above Miss in the enum order; when the count reaches _border it
		/// resets and fires, so border 3 fires on the 3rd, 6th and later qualifying hits. A border
		/// of zero or less fires on every qualifying hit.
		/// </summary>
		public override bool HitNotes(MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
			if(hitLevel > MUNotesHitLevel.Miss) {
				++_count;
				if(_count >= _border) {
					_count = 0;
					return true;
				}
			}
			return false;
		}
		#endregion
	}

	/// <summary>
	/// 指定
	/// </summary>
	public class TriggerNotesSpecific : Trigger {
		private List<MUActAttr> _sas;
		private int _border;
		private int _count;

		#region コンストラクタ/デストラクタ
		public TriggerNotesSpecific() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// The parameter is colon-separated: every part but the last is an MUActAttr key, and the
		/// last is the hit count. For example, "K1:K2:4" watches two attributes and fires on every
		/// 4th matching hit. A single part gives an empty list, so the trigger never counts.
		/// </summary>
		public override void SetParam(string prm) {
			string[] keys = prm.Split(':');
			_sas = new List<MUActAttr>();
			for(int i = 0; i < keys.Length - 1; i++) {
				_sas.Add(MUActAttrUtil.AtKey(keys.SafeGet(i)));
			}
			_border = keys.SafeGet(keys.Length - 1).SafeParseInt();
			_count = 0;
		}
		#endregion

		#region Trigger
		/// <summary>
		/// Only non-Miss hits whose attribute is listed count; the break stops a duplicated key
		/// from counting one hit twice.
		/// </summary>
		public override bool HitNotes(MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
			if(hitLevel > MUNotesHitLevel.Miss) {
				foreach(MUActAttr work in _sas) {
					if(work == sa) {
						++_count;
						if(_count >= _border) {
							_count = 0;
							return true;
						}
						break;
					}
				}
			}
			return false;
		}
		#endregion
	}

	/// <summary>
	/// 判定指定
	/// </summary>
	public class TriggerNotesHitLevel : Trigger {
		private List<int> _hitLevel;
		private int _border;
		private int _count;

		#region コンストラクタ/デストラクタ
		public TriggerNotesHitLevel() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// Same layout as TriggerNotesSpecific, but the leading keys name hit levels, stored as
		/// ints and cast back when compared.
		/// </summary>
		public override void SetParam(string prm) {
			string[] keys = prm.Split(':');
			_hitLevel = new List<int>();
			for(int i = 0; i < keys.Length - 1; i++) {
				_hitLevel.Add(MUNotesHitLevelUtil.GetHitLevelFromKey(keys.SafeGet(i)));
			}
			_border = keys.SafeGet(keys.Length - 1).SafeParseInt();
			_count = 0;
		}
		#endregion

		#region Trigger
		/// <summary>
		/// Unlike the other note triggers there is no Miss filter here: a hit counts whenever its
		/// level is listed, so listing Miss counts misses.
		/// </summary>
		public override bool HitNotes(MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
			bool ok = false;
			foreach(int work in _hitLevel) {
				if((MUNotesHitLevel)work == hitLevel) {
					ok = true;
					break;
				}
			}
			if(ok) {
				++_count;
				if(_count >= _border) {
					_count = 0;
					return true;
				}
			}
			return false;
		}
		#endregion
	}
	#endregion

	#region コンボ
	/// <summary>
	/// Stateless: the decision comes from the combo count passed in.
	/// </summary>
	public class TriggerCombo : Trigger {
		private int _border;

		#region コンストラクタ/デストラクタ
		public TriggerCombo() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			_border = prm.SafeParseInt();
		}
		#endregion

		#region Trigger
		/// <summary>
		/// Fires when combo is a positive multiple of _border; border 10 fires at combo 10, 20 and
		/// 30. A border of zero or less never fires, which also keeps the modulo from dividing by
		/// zero.
		/// </summary>
		public override bool HitNotes(MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
			if(combo > 0 && _border > 0) {
				int bamari = combo % _border;
				if(bamari == 0) {
					return true;
				}
			}
			return false;
		}
		#endregion
	}
	#endregion

	#region 収穫オブジェクト
	public class TriggerCaptureObject : Trigger {
		private Weltavan.ActionPart.Stage.ElementType _elementType;
		private int _border;
		private int _count;

		#region コンストラクタ/デストラクタ
		public TriggerCaptureObject() {}
		#endregion

		#region Elemet
		/// <summary>
		/// The parameter is "key:count": the first part is looked up with ElementTypeUtil.AtKey,
		/// and the second is the number of captures per firing.
		/// </summary>
		public override void SetParam(string prm) {
			string[] elems = prm.Split(':');
			_elementType = Weltavan.ActionPart.Stage.ElementTypeUtil.AtKey(elems.SafeGet(0));
			_border = elems.SafeGet(1).SafeParseInt();
			_count = 0;
		}
		#endregion

		#region Trigger
		/// <summary>
		/// Counts captures of the configured type only and resets after each firing, like the note
		/// counters.
		/// </summary>
		public override bool CaptureObject(Weltavan.ActionPart.Stage.ElementType elementType) {
			if(_elementType == elementType) {
				++_count;
				if(_count >= _border) {
					_count = 0;
					return true;
				}
			}
			return false;
		}
		#endregion
	}
	#endregion
	#endregion

	#region レンジ
	/// <summary>
	/// The base range is active from Start until End, and every check returns that flag, so a plain
	/// range never lapses by itself. Subclasses narrow when it may start or when it lapses.
	/// </summary>
	public class Range : Element {
		#region 変数
		protected bool _isActive;
		#endregion

		#region プロパティ
		public bool isActive { get { return _isActive; } }

		/// <summary>
		/// True keeps efficacies applied while the ranges hold. If no range of a skill returns true
		/// here, the firing is one-shot: efficacies are started with immediate set and the ranges
		/// are ended at once.
		/// </summary>
		public virtual bool isContinue { get { return true; } }

		/// <summary>
		/// Seconds left before the range lapses; NaN means the range has no time limit, and the
		/// runtime's endOffsetTime ignores NaN values.
		/// </summary>
		public virtual float endOffsetTime { get { return float.NaN; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public Range() {
		}
		#endregion

		#region 仮想メソッド
		/// <summary>
		/// 開始
		/// </summary>
		public virtual bool Start(MUISkillConditions sc) {
			_isActive = true;
			return _isActive;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public virtual void End() {
			_isActive = false;
		}

		/// <summary>
		/// 時間を加算
		/// </summary>
		public virtual bool AddTime(float deltaTime) {
			return _isActive;
		}

		/// <summary>
		/// カウントを加算
		/// </summary>
		public virtual bool Count() {
			return _isActive;
		}

		/// <summary>
		/// ノーツをヒット
		/// </summary>
		public virtual bool HitNotes(MUNotesHitLevel hitLevel, MUActAttr sa) {
			return _isActive;
		}
		#endregion
	}

	#region 無限
	/// <summary>
	/// Accepts every start and holds until ended.
	/// </summary>
	public class RangeAll : Range {
		#region コンストラクタ/デストラクタ
		public RangeAll() : base() {
		}
		#endregion
	}
	#endregion

	#region 条件
	/// <summary>
	/// キャラクター指定
	/// </summary>
	public class RangeChara : Range {
		private List<MUChara.ID> _cs;

		#region コンストラクタ/デストラクタ
		public RangeChara() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// The parameter is a colon-separated list of integer ids, each cast to MUChara.ID.
		/// </summary>
		public override void SetParam(string prm) {
			string[] param = prm.Split(':');
			_cs = new List<MUChara.ID>();
			for(int i = 0; i < param.Length; i++) {
				_cs.Add((MUChara.ID)param[i].SafeParseInt());
			}
		}
		#endregion

		#region Range
		/// <summary>
		/// 開始
		/// </summary>
		public override bool Start(MUISkillConditions sc) {
			// Starts only when the condition's charaId is listed; otherwise it returns false and
			// leaves _isActive as it was.
			foreach(MUChara.ID work in _cs) {
				if(sc.charaId == work) {
					return base.Start(sc);
				}
			}

			return false;
		}
		#endregion
	}

	/// <summary>
	/// 属性指定
	/// </summary>
	public class RangeStarAttr : Range {
		private List<MUStarAttr> _sas;

		#region コンストラクタ/デストラクタ
		public RangeStarAttr() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// The parameter is a colon-separated list of star attribute keys.
		/// </summary>
		public override void SetParam(string prm) {
			string[] param = prm.Split(':');
			_sas = new List<MUStarAttr>();
			for(int i = 0; i < param.Length; i++) {
				_sas.Add(MUStarAttrUtil.AtKey(param.SafeGet(i)));
			}
		}
		#endregion

		#region Range
		/// <summary>
		/// 開始
		/// </summary>
		public override bool Start(MUISkillConditions sc) {
			// Compares against the stage's star attribute instead of the character.
			foreach(MUStarAttr work in _sas) {
				if(sc.stageStarAttr == work) {
					return base.Start(sc);
				}
			}

			return false;
		}
		#endregion
	}

	/// <summary>
	/// 確率
	/// </summary>
	public class RangeProbability : Range {
		private float _value;

		#region プロパティ
		/// <summary>
		/// Marks a probability range as one-shot (see Range.isContinue).
		/// </summary>
		public override bool isContinue { get { return false; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public RangeProbability() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			// Converts a percentage to a fraction: "25" becomes 0.25.
			_value = prm.SafeParseFloat(0.0f) / 100.0f;
		}
		#endregion

		#region Range
		/// <summary>
		/// 開始
		/// </summary>
		public override bool Start(MUISkillConditions sc) {
			// Random.value lies in [0, 1] inclusive, so 100 (1.0) always passes and 25 passes
			// about a quarter of the time.
			_isActive = UnityEngine.Random.value <= _value;
			return _isActive;
		}
		#endregion
	}
	#endregion

	#region 時間
	/// <summary>
	/// 秒数
	/// </summary>
	public class RangeSeconds : Range {
		private float _time;
		/// <summary>
		/// Duration in whole seconds, parsed as an int.
		/// </summary>
		private int _value;

		#region プロパティ
		/// <summary>
		/// Remaining time while active; for example, _value 3 after 0.5 s gives 2.5.
		/// </summary>
		public override float endOffsetTime { get { return _isActive ? _value - _time : float.NaN; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public RangeSeconds() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// Resets the elapsed time so that each firing gets the full duration.
		/// </summary>
		public override bool Start(MUISkillConditions sc) {
			_time = 0.0f;
			return base.Start(sc);
		}

		public override void SetParam(string prm) {
			_value = prm.SafeParseInt();
		}
		#endregion

		#region Range
		/// <summary>
		/// 時間を加算
		/// </summary>
		public override bool AddTime(float deltaTime) {
			if(!_isActive) { return false; }

			_time += deltaTime;
			// Lapses once the elapsed time reaches the limit: with _value 3 and deltas of 1.0, the
			// range stays active at 1 and 2 and ends at 3.
			return _isActive = (_time < _value);
		}
		#endregion
	}

	/// <summary>
	/// 回数
	/// </summary>
	public class RangeTimes : Range {
		private int _count;
		private int _limit;

		#region コンストラクタ/デストラクタ
		public RangeTimes() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// A limit of zero or less refuses to start, so a skill with such a range cannot fire.
		/// </summary>
		public override bool Start(MUISkillConditions sc) {
			_count = 0;
			_isActive = _limit > 0;
			return _isActive;
		}

		public override void SetParam(string prm) {
			_limit = prm.SafeParseInt();
		}
		#endregion

		#region Range
		/// <summary>
		/// ノーツを数える
		/// </summary>
		public override bool Count() {
			// Stays active while count ≤ limit. HitNotes counts the triggering note once at start,
			// so with limit 3 the next two notes reach counts 2 and 3, and the fourth note overall
			// ends the skill.
			if(!_isActive) { return false; }

			++_count;
			return _isActive = (_count <= _limit);
		}
		#endregion
	}
	#endregion
	#endregion

	#region エフェクト
	/// <summary>
	/// Start applies a change to the shared MUSkillEfficacy, and End must undo exactly that change;
	/// the runtime calls End on all efficacies when the skill stops.
	/// </summary>
	public class Efficacy : Element {
		#region プロパティ
		public virtual MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.Invalid; } }

		/// <summary>
		/// Text shown for the skill's value; empty by default and joined by efficacyValueText.
		/// </summary>
		public virtual string valueText { get { return string.Empty; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public Efficacy() {
		}
		#endregion

		#region 仮想メソッド
		/// <summary>
		/// 開始
		/// </summary>
		public virtual void Start(MUSkillEfficacy skef, bool immediate) {
		}

		/// <summary>
		/// 終了
		/// </summary>
		public virtual void End(MUSkillEfficacy skef) {
		}
		#endregion
	}

	#region 判定緩和
	public class EfficacyJudgmentEasing : Efficacy {
		private float _judgmentEasing;

		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.JudgmentEasing; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyJudgmentEasing() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// An empty parameter means 1.0; otherwise the value is a percentage divided by 100, so
		/// "50" gives 0.5.
		/// </summary>
		public override void SetParam(string prm) {
			if(string.IsNullOrEmpty(prm)) {
				_judgmentEasing = 1.0f;
			} else {
				_judgmentEasing = prm.SafeParseFloat(0.0f) / 100.0f	;
			}
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			// Additive, so overlapping skills stack and each End removes only its own share.
			skef.judgmentEasing += _judgmentEasing;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.judgmentEasing -= _judgmentEasing;
		}
		#endregion
	}
	#endregion

	#region スコア
	public class EfficacyAddScore : Efficacy {
		private int _value;

		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.AddScore; } }

		/// <summary>
		/// Signed text: 5 gives "+5", -3 gives "-3", and 0 gives "0".
		/// </summary>
		public override string valueText {
			get {
				if(_value < 0) {
					return _value.ToString();
				} else if(_value > 0) {
					return "+" + _value.ToString();
				} else {
					return "0";
				}
			}
		}
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyAddScore() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			_value = prm.SafeParseInt();
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			// A one-shot firing adds the score at once through ImmediateAddScore; a continuing
			// firing raises addScore instead.
			if(immediate) {
				skef.ImmediateAddScore(_value);
			} else {
				skef.addScore += _value;
			}
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.addScore -= _value;
		}
		#endregion
	}

	public class EfficacyAmpScore : Efficacy {
		private float _value;

		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.AmpScore; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyAmpScore() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			// Converts a percentage to a fraction, added to and later removed from ampScore.
			_value = prm.SafeParseFloat(0.0f) / 100.0f;
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			skef.ampScore += _value;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.ampScore -= _value;
		}
		#endregion
	}

	public class EfficacyAmpActAttr : Efficacy {
		private float _value;
		/// <summary>
		/// One flag per MUActAttr index, set by SetParam for each listed key.
		/// </summary>
		private bool[] _sas = new bool[(int)MUActAttr.NUM];

		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.AmpStatus; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyAmpActAttr() : base() {
		}
		#endregion

		#region Element
		/// <summary>
		/// Layout "K1:K2:P": the leading parts are attribute keys and the last is a percentage, so
		/// "K1:20" adds 0.2 to K1's amplification.
		/// </summary>
		public override void SetParam(string prm) {
			string[] ary = prm.Split(':');
			for(int i = 0; i < ary.Length - 1; i++) {
				_sas.SafeSet(MUActAttrUtil.AtKey(ary.SafeGet(i)), true);
			}
			_value = ary.SafeGet(ary.Length - 1).SafeParseFloat(0.0f) / 100.0f;
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			// Adds _value only at the indexes flagged in SetParam; End subtracts the same amount
			// at the same indexes.
			for(int i = 0; i < (int)MUActAttr.NUM; i++) {
				if(_sas[i]) {
					skef.ampActAttr[i] += _value;
				}
			}
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			for(int i = 0; i < (int)MUActAttr.NUM; i++) {
				if(_sas[i]) {
					skef.ampActAttr[i] -= _value;
				}
			}
		}
		#endregion
	}
	#endregion

	#region コンボ
	public class EfficacyContinueCombo : Efficacy {
		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.ContinueCombo; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyContinueCombo() : base() {
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			// A boolean flag, not a counter: End clears it outright.
			skef.continueCombo = true;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.continueCombo = false;
		}
		#endregion
	}
	#endregion

	#region 判定の強制
	public class EfficacyForcePerfect : Efficacy {
		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.ForcePerfect; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyForcePerfect() : base() {
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			// A boolean flag: End clears it outright.
			skef.forcePerfect = true;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.forcePerfect = false;
		}
		#endregion
	}
	#endregion

	#region 判定落ちしない
	public class EfficacyNoneDropJudgment : Efficacy {
		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.NoneDropJudgment; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyNoneDropJudgment() : base() {
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			// A boolean flag: End clears it outright.
			skef.noneDropJudgment = true;
		}
		
		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.noneDropJudgment = false;
		}
		#endregion
	}
	#endregion

	#region トレジャーのレアリティアップ
	public class EfficacyTreasureRarityUp : Efficacy {
		private float _value;

		#region プロパティ
		public override MUSkill.EfficacyType efficacyType { get { return MUSkill.EfficacyType.TreasureRarityUp; } }
		#endregion

		#region コンストラクタ/デストラクタ
		public EfficacyTreasureRarityUp() : base() {
		}
		#endregion

		#region Element
		public override void SetParam(string prm) {
			// Used as given, with no percentage conversion, unlike the other numeric efficacies.
			_value = prm.SafeParseFloat(0.0f);
		}
		#endregion

		#region Efficacy
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start(MUSkillEfficacy skef, bool immediate) {
			skef.treasureRarityUp += _value;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void End(MUSkillEfficacy skef) {
			skef.treasureRarityUp -= _value;
		}
		#endregion
	}
	#endregion
	#endregion

	#region 変数
	/// <summary>
	/// Type of the last efficacy started; Invalid means the skill is not running.
	/// </summary>
	private MUSkill.EfficacyType _activeEfficacy;

	private List<Trigger> _triggers;
	private List<Range> _ranges;
	private List<Efficacy> _efficacies;

	private bool _isEnabled = true;

	/// <summary>
	/// Efficacy target remembered at the last firing, so that disabling can undo the efficacies
	/// without a conditions object.
	/// </summary>
	private MUSkillEfficacy _skef;
	#endregion

	#region イベント
	/// <summary>
	/// Raised by the activeEfficacy setter with true on activation and false on deactivation.
	/// </summary>
	public event Action<MUSkillRuntime, bool> onChangedActive;

	public event Action<MUSkillRuntime> onFlash;
	#endregion

	#region プロパティ
	public bool isEnabled {
		get { return _isEnabled; }
		// Turning the skill off undoes any running efficacies on the remembered target and clears
		// the active state. Turning it back on only lifts the early return in the event methods.
		set {
			if(_isEnabled != value) {
				_isEnabled = value;
				if(!_isEnabled) {
					if(isActive && _skef != null) {
						foreach(Efficacy row in _efficacies) { row.End(_skef); }
					}
					activeEfficacy = MUSkill.EfficacyType.Invalid;
				}
			}
		}
	}

	public bool isActive {
		get { return _activeEfficacy != MUSkill.EfficacyType.Invalid; }
	}

	/// <summary>
	/// Only AddScore counts as a flash skill.
	/// </summary>
	public bool isFlash {
		get {
			switch(_activeEfficacy) {
			case MUSkill.EfficacyType.AddScore: return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Joins each efficacy's text with spaces; values 5 and -3 give "+5 -3".
	/// </summary>
	public string efficacyValueText {
		get {
			string work = string.Empty;
			foreach(Efficacy row in _efficacies) {
				if(work.Length > 0) { work += " "; }
				work += row.valueText;
			}
			return work;
		}
	}

	public MUSkill.EfficacyType activeEfficacy {
		get { return _activeEfficacy; }

		// The event reports the new state before a flash type is reset to Invalid. Listeners
		// therefore see an activation with no matching deactivation event, and the skill can fire
		// again on the next event.
		private set {
			if(_activeEfficacy != value) {
				_activeEfficacy = value;

				if(onChangedActive != null) { onChangedActive(this, _activeEfficacy != MUSkill.EfficacyType.Invalid); }

				if(isFlash) { _activeEfficacy = MUSkill.EfficacyType.Invalid; }
			}
		}
	}

	/// <summary>
	/// Smallest remaining time among the ranges that report one, or NaN if none do; ranges with 2.5
	/// and 1.0 left give 1.0.
	/// </summary>
	public float endOffsetTime {
		get {
			float offsetTime = float.NaN;
			foreach(Range range in _ranges) {
				if(!float.IsNaN(range.endOffsetTime)) {
					if(float.IsNaN(offsetTime) || offsetTime > range.endOffsetTime) { offsetTime = range.endOffsetTime; }
				}
			}
			return offsetTime;
		}
	}
	#endregion

	#region コンストラクタ/デストラクタ
	/// <summary>
	/// The lists keep the order of the data arrays, which matters because the last efficacy decides
	/// activeEfficacy.
	/// </summary>
	public MUSkillRuntime(MUSkillData data) {
		InitList<MUSkillData.TriggerData, MUSkill.TriggerType, Trigger>(data.triggers, TriggerTable, out _triggers);
		InitList<MUSkillData.RangeData, MUSkill.RangeType, Range>(data.ranges, RangeTable, out _ranges);
		InitList<MUSkillData.EfficacyData, MUSkill.EfficacyType, Efficacy>(data.efficacies, EfficacyTable, out _efficacies);
	}
	#endregion

	#region メソッド
	/// <summary>
	/// For each data entry, the table slot for its enum type names the class to create. Entries
	/// with no mapped class, or whose class does not derive from T, are skipped; a null array would
	/// throw in the foreach.
	/// </summary>
	private void InitList<ST, TT, T>(ST[] dataList, Type[] types, out List<T> list)
		where ST : MUSkillData.ParamSetData<TT> where TT : struct where T : MUSkillRuntime.Element {

		list = new List<T>();
		foreach(ST data in dataList) {
			Type type = types.SafeGet(data.type);
			if(type != null) {
				T work = Activator.CreateInstance(type) as T;
				if(work != null) {
					work.SetParam(data.param);
					list.Add(work);
				}
			}
		}
	}

	/// <summary>
	/// Requires at least one range: with none, a note hit never starts the skill, and a running
	/// skill ends on the next note. Stops at the first failing range.
	/// </summary>
	private bool IsValidRangeForHitNotes(MUNotesHitLevel hitLevel, MUActAttr sa) {
		if(_ranges.Count > 0) {
			foreach(Range range in _ranges) {
				if(!range.HitNotes(hitLevel, sa)) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Calls Count on the ranges in order until one fails, so later ranges are not counted for that
	/// note.
	/// </summary>
	private bool IsValidRangeForCount() {
		if(_ranges.Count > 0) {
			foreach(Range range in _ranges) {
				if(!range.Count()) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Calls every trigger instead of stopping at the first that fires, so each counter advances on
	/// every note.
	/// </summary>
	private bool IsValidTriggerForHitNotes(MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
		bool isValid = false;
		if(_triggers.Count > 0) {
			foreach(Trigger trigger in _triggers) {
				if(trigger.HitNotes(hitLevel, sa, combo)) {
					isValid = true;
				}
			}
		}
		return isValid;
	}

	/// <summary>
	/// ノーツをヒット
	/// </summary>
	public void HitNotes(MUISkillConditions sc, MUNotesHitLevel hitLevel, MUActAttr sa, int combo) {
		// Per note, an active skill is rechecked first; then, if the skill is inactive (including
		// one that has just ended), the triggers advance. One note can therefore end one firing
		// and start the next.
		if(!_isEnabled) { return; }

		// 継続済みであれば、後片付けをしておく
		if(isActive) {
			// Thanks to &&, Count runs only if the hit check passes; when both pass, no trigger
			// advances for this note.
			if(IsValidRangeForHitNotes(hitLevel, sa) && IsValidRangeForCount()) {
				return;
			} else {
				foreach(Efficacy row in _efficacies) {
					// The undo uses the caller's current efficacy target, not _skef.
					row.End(sc.activeSkillEfficacy);
				}
				activeEfficacy = MUSkill.EfficacyType.Invalid;
			}
		}

		// ノーツの結果からトリガーチェック
		if(!isActive && IsValidTriggerForHitNotes(hitLevel, sa, combo)) {
			// 全ての枠をスタートさせる
			bool isContinueFire = false;
			bool mayStart = true;
			// Every range is started even after one refuses, so each gets its Start side effects,
			// such as a RangeProbability roll or a RangeSeconds reset.
			foreach(Range range in _ranges) {
				if(!range.Start(sc)) {
					mayStart = false;
				}
				if(range.isContinue) {
					isContinueFire = true;
				}
			}

			if(mayStart) {
				// ノーツの結果をチェックして最初の3rangeから始める
				if(IsValidRangeForHitNotes(hitLevel, sa)) {
					// スタートしたら3区間に入ったので効果発動！
					MUSkill.EfficacyType workEfficacyType = MUSkill.EfficacyType.Invalid;
					foreach(Efficacy effect in _efficacies) {
						// immediate is true only for one-shot firings.
						effect.Start(sc.activeSkillEfficacy, !isContinueFire);
						// With no efficacies the type stays Invalid, and the skill does not become
						// active.
						workEfficacyType = effect.efficacyType;
					}

					_skef = sc.activeSkillEfficacy;
					// 一応、ヒット時点のカウントを有効とする
					if(isContinueFire) {
						// The triggering note counts once toward any RangeTimes limit.
						foreach(Range range in _ranges) {
							range.Count();
						}
					} else {
						// One-shot firing: the ranges close at once, and for AddScore the setter
						// also drops the state straight back to Invalid.
						foreach(Range range in _ranges) {
							range.End();
						}
					}
					activeEfficacy = workEfficacyType;
				}
			} else {
				// If any range refused, the started ones are closed so that none stays active.
				foreach(Range range in _ranges) {
					range.End();
				}
			}
		}
	}

	/// <summary>
	/// 時間を加算
	/// </summary>
	public void AddTime(MUISkillConditions sc, float deltaTime) {
		if(!_isEnabled) { return; }

		// 継続済みであれば、後片付けをしておく
		if(isActive) {
			bool isResetting = false;
			foreach(Range range in _ranges) {
				// Every range advances, not only until the first lapse, so all timers stay in
				// step.
				if(!range.AddTime(deltaTime)) {
					isResetting = true;
				}
			}

			if(isResetting) {
				foreach(Efficacy row in _efficacies) {
					row.End(sc.activeSkillEfficacy);
				}
				activeEfficacy = MUSkill.EfficacyType.Invalid;
			}
		}

		// 時間内容からトリガーチェック
		if(!isActive) {
			bool isValidTrigger = false;
			// Among triggers that fire this frame, the smallest overshoot is kept, meaning the
			// boundary crossed most recently.
			float offsetTime = float.MaxValue;
			foreach(Trigger trigger in _triggers) {
				float newOffsetTime;
				// Triggers accumulate time only while the skill is inactive, because this block is
				// skipped while it is active.
				if(trigger.AddTime(deltaTime, out newOffsetTime)) {
					if(offsetTime > newOffsetTime) {
						offsetTime = newOffsetTime;
						isValidTrigger = true;
					}
				}
			}

			// 一つでもOKならば処理する
			if(isValidTrigger) {
				// ３枠が揃っているなら始める
				bool isContinueFire = false;
				bool mayStart = true;
				foreach(Range range in _ranges) {
					// Ranges are credited with the overshoot so the firing is timed from the
					// crossing: a 3 s RangeSeconds started with an offset of 0.5 has 2.5 s left.
					// The || skips AddTime when Start fails.
					if(!range.Start(sc) || !range.AddTime(offsetTime)) {
						mayStart = false;
					}
					if(range.isContinue) {
						isContinueFire = true;
					}
				}

				if(mayStart) {
					// スタートしたら3区間に入ったので効果発動！
					MUSkill.EfficacyType workEfficacyType = MUSkill.EfficacyType.Invalid;
					foreach(Efficacy effect in _efficacies) {
						effect.Start(sc.activeSkillEfficacy, !isContinueFire);
						workEfficacyType = effect.efficacyType;
					}

					_skef = sc.activeSkillEfficacy;
					// 時間トリガの場合はカウントを有効としない
					if(isContinueFire) {
					} else {
						foreach(Range range in _ranges) {
							range.End();
						}
					}
					activeEfficacy = workEfficacyType;
				} else {
					foreach(Range range in _ranges) {
						range.End();
					}
				}
			}
		}
	}

	/// <summary>
	/// アイテムを収穫する
	/// </summary>
	public void CaptureObject(MUISkillConditions sc, Weltavan.ActionPart.Stage.ElementType elementType) {
		// Only an inactive skill reacts; a capture neither checks nor ends an active one.
		if(!_isEnabled) { return; }

		if(!isActive) {
			bool isValidTrigger = false;
			// Every trigger is called so that each capture counter advances.
			foreach(Trigger trigger in _triggers) {
				if(trigger.CaptureObject(elementType)) {
					isValidTrigger = true;
				}
			}
			if(isValidTrigger) {
				bool isContinueFire = false;
				bool mayStart = true;
				// Unlike HitNotes, no range hit check follows Start, so starting all ranges is
				// enough to apply the efficacies.
				foreach(Range range in _ranges) {
					if(!range.Start(sc)) {
						mayStart = false;
					}
					if(range.isContinue) {
						isContinueFire = true;
					}
				}
				if(mayStart) {
					MUSkill.EfficacyType workEfficacyType = MUSkill.EfficacyType.Invalid;
					foreach(Efficacy effect in _efficacies) {
						effect.Start(sc.activeSkillEfficacy, !isContinueFire);
						workEfficacyType = effect.efficacyType;
					}

					_skef = sc.activeSkillEfficacy;
					// One-shot firing: the ranges close at once.
					if(!isContinueFire) {
						foreach(Range range in _ranges) {
							range.End();
						}
					}
					activeEfficacy = workEfficacyType;
				} else {
					foreach(Range range in _ranges) {
						range.End();
					}
				}
			}
		}
	}
	#endregion
}
