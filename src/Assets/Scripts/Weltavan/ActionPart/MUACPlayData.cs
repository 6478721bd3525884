/*
 * Holds the state of one action-stage play session and packages it for the server. A constructor
 * collects the equipped active and passive skills, then Init turns them into skill runtimes and
 * efficacies and scales the act stats by the stage's difficulty coefficient. During play, the
 * stage calls HitNotes, CaptureObject, GetCoin, GetMagicalBox and AddTime. These update the combo,
 * hit, box, coin and gimmick counters, pass events on to every skill runtime and the score, and
 * raise change events for listeners. Before play, ReadStartResponse loads the rank borders. At the
 * end, Aggregate, GetFinishJson and ReadFinishResponse produce the finish request and parse the
 * result.
 */
namespace Weltavan.ActionPart
{
	using System.Collections.Generic;
	using UnityEngine;
	using UU;
	using static UUResources;

	public class MUACPlayData : MUISkillConditions
	{
		/// <summary>
		/// The four Max constants are caps. MaxCombo, MaxMagicalBox and MaxCoin are applied by the
		/// Inc methods below; MaxScore is not read in this class.
		/// </summary>
		public const int	MaxScore = 9999999;
		public const int	MaxCombo = 999;
		public const int	MaxMagicalBox = 999;
		public const int	MaxCoin = 9999;

		/// <summary>
		/// Set by ReadStartResponse and sent back unchanged in the finish JSON.
		/// </summary>
		int						_playTransactionId;
		string					_playStatus;
		MUACStartData 			_startData;
		MUActStatus				_actStatus;		// ゲーム中一部書き換え可能
		MUACScore				_score;
		MUACStageAsset			_stageAsset;
		MUSkillEfficacy			_passiveSkillEfficacy;
		MUSkillEfficacy			_activeSkillEfficacy;
		List<MUSkillData>		_activeSkills;				// 装着アクティブスキルのリスト
		List<MUSkillData>		_passiveSkills;				// 装着パッシブスキルのリスト
		List<MUSkillRuntime>	_runtimeActiveSkills;		// アクティブスキルスキル情報（ステージ中情報書き換え可能）
		List<int>				_rankBorderList;			// スコア判定ランク境界情報
		int						_highScore;					// ハイスコア
		int						_combo;						// 現在のコンボ数
		int						_maxCombo;					// 最大コンボ数
		int						_enne;						// エンネル
		/// <summary>
		/// Sized to the number of MagicalBoxRareLevel values and indexed by level. Each count is
		/// capped at MaxMagicalBox, while _happyBoxList keeps every pickup in order.
		/// </summary>
		int[]					_happyBoxCount;             // ハッピーボックス
		List<Stage.MagicalBoxRareLevel>	_happyBoxList;
		/// <summary>
		/// Indexed by the MUNotesHitLevel value; FinishJson reads the Perfect, Excellent, Good and
		/// Miss slots from it.
		/// </summary>
		int[]					_hitLevelCounts;
		/// <summary>
		/// Indexed by MUGimmick.Type value and filled by SuccessGimmick.
		/// </summary>
		int[]					_gimmick;
		FinishResponse			_finishResponse;


		/// <summary>
		/// Active skills are taken from the performer's costumes, and passive skills from
		/// startData.singerSkills. A null costume list gives no active skills, and null singer
		/// skills become an empty list. Both lists must be set before Init, which merges them.
		/// </summary>
		public MUACPlayData(MUUserData userData, MUACStartData startData, MUACStageAsset stageAsset)
		{
			_finishResponse			= new FinishResponse();
			_passiveSkillEfficacy	= new MUSkillEfficacy();
			_activeSkillEfficacy	= new MUSkillEfficacy();
	        _happyBoxCount          = new int[UUExt.GetEnumLength(typeof(Stage.MagicalBoxRareLevel))];
			_happyBoxList			= new List<Stage.MagicalBoxRareLevel>();
			_hitLevelCounts			= new int[4];
			_gimmick				= new int[UUExt.GetEnumLength(typeof(MUGimmick.Type))];
			_activeSkills			= new List<MUSkillData>();

	        List<MUCostumeData> costumes = userData.GetActorCostumes(startData.performerId);
	        
		    if (costumes != null)
		    {
		       foreach (MUCostumeData i in costumes) {
		            // パッシブスキルはここでは取り込まない
                   foreach (MUSkillData j in i.skills)
		            {
                        if (!j.isPassiveSkill)
		                {
                            _activeSkills.Add(j);
		                }
		            }
		        }
		    }

		    _passiveSkills = startData.singerSkills;

            if (_passiveSkills == null)
            {
                _passiveSkills = new List<MUSkillData>();
            }

			Init(startData, stageAsset);
		}

		/// <summary>
		/// Builds the session from the stage's score-calculation costumes only. Each costume's
		/// skills are sorted into passive or active, and its four stats are summed into a fresh
		/// MUActStatus. That status is written into startData.actStatus before Init reads it, so
		/// the caller's startData is changed too.
		/// </summary>
		public MUACPlayData(MUACStartData startData, MUACStageAsset stageAsset)
		{
			_finishResponse			= new FinishResponse();
			_passiveSkillEfficacy	= new MUSkillEfficacy();
			_activeSkillEfficacy	= new MUSkillEfficacy();
	        _happyBoxCount          = new int[UUExt.GetEnumLength(typeof(Stage.MagicalBoxRareLevel))];
			_happyBoxList			= new List<Stage.MagicalBoxRareLevel>();
			_hitLevelCounts			= new int[4];
			_gimmick				= new int[UUExt.GetEnumLength(typeof(MUGimmick.Type))];
			MUActStatus actStatus	= new MUActStatus();
			_activeSkills			= new List<MUSkillData>();
			_passiveSkills			= new List<MUSkillData>();

			foreach (MUCostumeMasterData costumeData in stageAsset.ScoreCalcInfo.CostumesData)
			{
				foreach (MUSkillData i in costumeData.skills)
		        {
					if (i.isPassiveSkill)
					{
						_passiveSkills.Add(i);
					}
					else
					{
			            _activeSkills.Add(i);
					}
		        }

				actStatus.rhythm	+= costumeData.rhythm;
				actStatus.technique	+= costumeData.technique;
				actStatus.physical	+= costumeData.physical;
				actStatus.charisma	+= costumeData.charisma;
			}

			startData.actStatus		= actStatus;

			Init(startData, stageAsset);
		}

		/// <summary>
		/// Only allocates the counters. _startData, the skill lists and _score stay unset because
		/// Init is not called.
		/// </summary>
		MUACPlayData()
		{
			_finishResponse			= new FinishResponse();
			_passiveSkillEfficacy	= new MUSkillEfficacy();
			_activeSkillEfficacy	= new MUSkillEfficacy();
	        _happyBoxCount          = new int[UUExt.GetEnumLength(typeof(Stage.MagicalBoxRareLevel))];
			_happyBoxList			= new List<Stage.MagicalBoxRareLevel>();
			_hitLevelCounts			= new int[4];
			_gimmick				= new int[UUExt.GetEnumLength(typeof(MUGimmick.Type))];
		}

		
		public MUACStartData		startData						{ get { return _startData; }							}
		public string				stageDisplayName				{ get { return _startData.stageDisplayName; }		}
		/// <summary>
		/// Read through _stageAsset, so it needs Init to have run.
		/// </summary>
		public MUStageDifficulty.Type stageDifficultyType			{ get { return _stageAsset.SequenceData.DifficultyType; }}
		public MUActStatus			actStatus						{ get { return _actStatus; }						}
		public MUStarAttr			stageStarAttr					{ get { return _stageAsset.SequenceData.StarAttr; }	}
		public int					stageMaxCountOfGetNotes			{ get { return _stageAsset.MaxCountOfGetNotes; }	}
		public List<int>			stageRankBorderList				{ get { return _rankBorderList; }					}
		/// <summary>
		/// Always true regardless of stage or skills.
		/// </summary>
		public bool					hasComboBonus					{ get { return true; }								}
		public MUChara.ID			charaId							{ get { return _startData.performerId; }			}
		public MUSkillEfficacy		passiveSkillEfficacy			{ get { return _passiveSkillEfficacy; }				}
		public MUSkillEfficacy		activeSkillEfficacy				{ get { return _activeSkillEfficacy; }				}
		public List<MUSkillData>	activeSkills					{ get { return _activeSkills; }						}
		public List<MUSkillRuntime> runtimeActiveSkills				{ get { return _runtimeActiveSkills; }				}
		
		public int					repertoireMissionId				{ get { return _startData.repertoireMissionId; }	}
		public MUStageDifficulty.Type difficulty					{ get { return _startData.difficulty; }				}
		/// <summary>
		/// The MUACScore instance is converted to int here; like rank, it needs _score, which Init
		/// creates.
		/// </summary>
		public int					score							{ get { return (int)_score; }						}
		public int					rank							{ get { return _score.rank; }						}
		public int					highScore						{ get { return _highScore; }						}
		public int					enne							{ get { return _enne; }								}
		public int					maxCombo						{ get { return _maxCombo; }							}

		public event System.Action<int, int, float>					onChangeScore;
		public event System.Action<int>								onChangeCoin;
		public event System.Action<Stage.MagicalBoxRareLevel, int>	onChangeMagicalBox;
		public event System.Action<int>								onChangeComboCount;
		public event System.Action<MUSkillRuntime, bool>			onChangedActiveSkill;
		public event System.Action<MUNotesHitLevel>					onGetMark;
		public event System.Action<float>							onChangedJudgmentEasing;

		/// <summary>
		/// Throws when the level's value is outside the four-slot array.
		/// </summary>
		public int		GetHitLevelCount(MUNotesHitLevel level)		{ return _hitLevelCounts[(int)level]; }

        /// <summary>
        /// シンガーがゲスト用の特殊キャラクラスかどうかを判定する関数
        /// 3桁以上
        /// </summary>
        public bool SingerNPC(int singerId) {

            if (singerId.ToString().Length >= 3) {
                return true;
            } else {
                return false;
            }
        }

	    /// <summary>
	    /// Returns a new list holding only the passive skills of all the given costumes, in costume
	    /// order. A null argument gives an empty list.
	    /// </summary>
	    public List<MUSkillData> GetPassiveSkills(List<MUCostumeData> costumes)
	    {
	        List<MUSkillData> skills = new List<MUSkillData>();

            if (costumes != null)
            {
                foreach (MUCostumeData i in costumes)
                {
                    foreach (MUSkillData j in i.skills)
                    {
                        if (j.isPassiveSkill)
                        {
                            skills.Add(j);
                        }
                    }
                }
            }

	        return skills;
	    }

		/// <summary>
		/// The order of steps matters here. The efficacy's easing event is hooked first. Then the
		/// combined skill list yields the runtime skills, and their events are wired. Only after
		/// that are the stats scaled, and last of all the score is built, so the score is created
		/// after the stats are already scaled.
		/// </summary>
		void Init(MUACStartData startData, MUACStageAsset stageAsset)
		{
			_startData		= startData;
			_actStatus		= _startData.actStatus;
			_stageAsset		= stageAsset;
			
			_activeSkillEfficacy.onChangedJudgmentEasing += OnChangedJudgmentEasing;

			List<MUSkillData> skills = new List<MUSkillData>();
			skills.AddRange(_activeSkills);
			skills.AddRange(_passiveSkills);
			// Every skill, active or passive, goes through the passive efficacy. The call also
			// outputs the runtime list that AddTime, CaptureObject and HitNotes iterate.
			_passiveSkillEfficacy.SetPassiveSkillEfficacy(charaId, stageStarAttr, skills, out _runtimeActiveSkills);

			foreach (MUSkillRuntime runtime in _runtimeActiveSkills)
			{
				runtime.onChangedActive	+= OnChangedActiveSkill;
				runtime.onFlash			+= OnFlashSkill;
			}
			
			// Example: a stage coefficient of 1.2 with ampStarAttr 0.1 gives 1.2 × 1.1 = 1.32. A
			// rhythm of 100 then becomes CeilToInt(132.0) = 132, and 101 becomes CeilToInt(133.32)
			// = 134, because CeilToInt always rounds up.
			float difficultyCoef	= stageAsset.ScoreCalcInfo.StageDifficultyCoef * (1f + _passiveSkillEfficacy.ampStarAttr);
			
			_actStatus.rhythm		= Mathf.CeilToInt(_actStatus.rhythm		* difficultyCoef);
			_actStatus.technique	= Mathf.CeilToInt(_actStatus.technique	* difficultyCoef);
			_actStatus.physical		= Mathf.CeilToInt(_actStatus.physical	* difficultyCoef);
			_actStatus.charisma		= Mathf.CeilToInt(_actStatus.charisma	* difficultyCoef);
			_score					= new MUACScore(this);
		}
		
		void OnChangedJudgmentEasing(float value)
		{
			if (onChangedJudgmentEasing != null)
			{
				onChangedJudgmentEasing(value);
			}
		}

		void OnChangedActiveSkill(MUSkillRuntime skill, bool active)
		{
			if (onChangedActiveSkill != null)
			{
				onChangedActiveSkill(skill, active);
			}
		}

		/// <summary>
		/// A flash is reported through onChangedActiveSkill with active set to true; there is no
		/// separate flash event.
		/// </summary>
		void OnFlashSkill(MUSkillRuntime skill)
		{
			if (onChangedActiveSkill != null)
			{
				onChangedActiveSkill(skill, true);
			}
		}

		/// <summary>
		/// Advances every skill runtime by deltaTime and passes this session so they can act on it.
		/// </summary>
		public void AddTime(float deltaTime)
		{
			foreach (MUSkillRuntime runtime in runtimeActiveSkills)
			{
				runtime.AddTime(this, deltaTime);
			}
		}

		void SuccessGimmick(MUGimmick.Type type)
		{
			_gimmick[(int)type]++;
		}

		/// <summary>
		/// Only the five gimmick element types are counted. Every element type, counted or not, is
		/// still forwarded to each skill runtime.
		/// </summary>
		public void CaptureObject(Stage.ElementType type)
		{
			switch (type)
			{
			case Stage.ElementType.Swing:		SuccessGimmick(MUGimmick.Type.Swing);		break;
			case Stage.ElementType.Trampoline:	SuccessGimmick(MUGimmick.Type.Trampoline);	break;
			case Stage.ElementType.Rope:		SuccessGimmick(MUGimmick.Type.Rope);		break;
			case Stage.ElementType.FireRing:	SuccessGimmick(MUGimmick.Type.FireRing);	break;
			case Stage.ElementType.BalanceBall:	SuccessGimmick(MUGimmick.Type.BalanceBall);	break;
			}

			foreach (MUSkillRuntime runtime in runtimeActiveSkills)
			{
				runtime.CaptureObject(this, type);
			}
		}


		void ResetScore()
		{
			_score.Reset();

			if (onChangeScore != null)
			{
				onChangeScore((int)_score, _score.rank, _score.rankNormalizeOffset);
			}
		}
		
		/// <summary>
		/// Example: at 9999 another coin keeps _enne at 9999, and listeners still get the event
		/// with that value.
		/// </summary>
		void IncCoin()
		{
			_enne++;
			if (_enne > MaxCoin)
			{
				_enne = MaxCoin;
			}
			
			if (onChangeCoin != null)
			{
				onChangeCoin(_enne);
			}
		}
		
		void ResetCoin()
		{
			_enne = 0;
			if (onChangeCoin != null)
			{
				onChangeCoin(_enne);
			}
		}
		
		/// <summary>
		/// The pickup is always appended to _happyBoxList, even once the level's count has reached
		/// 999. So the finish JSON can list more boxes than the capped count shows.
		/// </summary>
		void IncMagicalBox(Stage.MagicalBoxRareLevel level)
		{
			_happyBoxList.Add(level);
			int index	= (int)level;
			int count	= _happyBoxCount[index];
			count++;
			if (count > MaxMagicalBox)
			{
				count = MaxMagicalBox;
			}
			_happyBoxCount[index] = count;

			if (onChangeMagicalBox != null)
			{
				onChangeMagicalBox(level, count);
			}
		}
		
		/// <summary>
		/// Raises onChangeMagicalBox with 0 once for every level index, not just for levels that
		/// were nonzero.
		/// </summary>
		void ResetMagicalBox()
		{
			_happyBoxList.Clear();
			for (int i = 0; i < _happyBoxCount.Length; ++i) {
				_happyBoxCount[i] = 0;
				if (onChangeMagicalBox != null) {
					onChangeMagicalBox((Stage.MagicalBoxRareLevel)i, 0);
				}
			}
		}
		
		/// <summary>
		/// _maxCombo tracks the capped combo, so it can never exceed 999 either.
		/// </summary>
		void IncCombo()
		{
			_combo++;
			if (_combo > MaxCombo)
			{
				_combo = MaxCombo;
			}
			
			if (_combo > _maxCombo)
			{
				_maxCombo = _combo;
			}
			
			if (onChangeComboCount != null) 
			{
				onChangeComboCount(_combo);
			}
		}
		
		void ResetCombo()
		{
			_combo = 0;
			if (onChangeComboCount != null)
			{
				onChangeComboCount(_combo);
			}
		}



		public void GetMagicalBox(Stage.MagicalBoxRareLevel level)
		{
			IncMagicalBox(level);
		}

		public void GetCoin()
		{
			IncCoin();
		}

		/// <summary>
		/// Maps the element and slot to an act attribute. Action, ActionRelease and Hold go through
		/// GetActionSA. Rhythm, Jump and RhythmRelease use GetRhythmSA, which yields None. Any
		/// other element type also stays None.
		/// </summary>
		public void HitNotes(Stage.ElementType type, MUActSlot slot, MUNotesHitLevel hitLevel)
		{
			MUActAttr aa = MUActAttr.None;

			switch (type)
			{
			case Stage.ElementType.Action:
			case Stage.ElementType.ActionRelease:
			case Stage.ElementType.Hold:
				aa = GetActionSA(slot);
				break;
				
			case Stage.ElementType.Rhythm:
			case Stage.ElementType.Jump:
			case Stage.ElementType.RhythmRelease:
				aa = GetRhythmSA(slot);
				break;
			}
			
			HitNotes(aa, hitLevel);
		}

		/// <summary>
		/// The combo is updated before the hit counts, skill runtimes and score are touched, so all
		/// of them see the new combo. Example: at combo 4, a Good passes 5 to the runtimes and
		/// score, while a Miss passes 0.
		/// </summary>
		public void HitNotes(MUActAttr aa, MUNotesHitLevel hitLevel)
		{
			if (hitLevel == MUNotesHitLevel.Miss)
			{
				// If either efficacy keeps the combo alive, a miss only raises onGetMark and
				// returns. It is then not counted in _hitLevelCounts and not passed to skills or
				// score, and the combo stays as it was.
				if (_passiveSkillEfficacy.continueCombo || _activeSkillEfficacy.continueCombo)
				{
					if (onGetMark != null)
					{
						onGetMark(hitLevel);
					}
					return;
				}
				ResetCombo();
			}
			else
			{
				IncCombo();
			}

			_hitLevelCounts[(int)hitLevel]++;

			foreach (MUSkillRuntime runtime in _runtimeActiveSkills)
			{
				runtime.HitNotes(this, hitLevel, aa, _combo);
			}

			_score.HitNotes(hitLevel, aa, _combo);

			if (onChangeScore != null)
			{
				onChangeScore((int)_score, _score.rank, _score.rankNormalizeOffset);
			}

			if (onGetMark != null)
			{
				onGetMark(hitLevel);
			}
		}

		/// <summary>
		/// Returns the smallest endOffsetTime among runtimes that have one, or NaN when none do.
		/// Example: NaN, 3.0 and 1.5 give 1.5.
		/// </summary>
		public float GetSkillEndOffsetTime()
		{
			float date	= float.NaN;
			foreach (MUSkillRuntime runtime in _runtimeActiveSkills)
			{
				float d	= runtime.endOffsetTime;
				if (!float.IsNaN(d))
				{
					if (float.IsNaN(date) || (date > d))
					{
						date	= d;
					}
				}
			}

			return date;
		}

		public MUActAttr GetRhythmSA(MUActSlot slot)
		{
			return MUActAttr.None;
		}
		
		/// <summary>
		/// Up, Left and Right map to Red, Yellow and Green; GetActionSlot below is the inverse.
		/// Unmapped values give None here and Unknown there.
		/// </summary>
		public MUActAttr GetActionSA(MUActSlot slot)
		{
			switch (slot)
			{
			case MUActSlot.Up:		return MUActAttr.Red;
			case MUActSlot.Left:	return MUActAttr.Yellow;
			case MUActSlot.Right:	return MUActAttr.Green;
			default:				return MUActAttr.None;
			}
		}

		public MUActSlot GetActionSlot(MUActAttr sa)
		{
			switch (sa)
			{
			case MUActAttr.Red:		return MUActSlot.Up;
			case MUActAttr.Yellow:	return MUActSlot.Left;
			case MUActAttr.Green:	return MUActSlot.Right;
			default:				return MUActSlot.Unknown;
			}
		}

		/// <summary>
		/// Keeps the higher of the current score and the stored high score, then disables every
		/// skill runtime.
		/// </summary>
		public void Aggregate()
		{
			if(score > _highScore)
			{
				_highScore	= score;
			}

			// スキル状態クリア
			foreach (MUSkillRuntime runtime in _runtimeActiveSkills)
			{
				runtime.isEnabled	= false;
			}
		}


		// API

		/// <summary>
		/// プレイ開始のためのリクエストレスポンスデータを読み込みます。
		/// </summary>
		/// <param name="responseData">プレイ開始リクエストのレスポンスデータ</param>
		public bool ReadStartResponse(UUServerApi.Response responseData)
		{
			// Missing keys fall back to 0 and an empty string, and either of those makes the
			// method return false.
			_playTransactionId	= responseData.data.GetInt	("playTransactionId",	0);
			_playStatus			= responseData.data.GetString	("playStatus",			string.Empty);

			JWDataList<RankBorderData> borderList		= JWData.Create<JWDataList<RankBorderData>>(responseData.data, "rankBorderList");
			_rankBorderList		= new List<int>();
			// Border indices are 0 for B, 1 for A and 2 for S. C carries no border and is skipped,
			// as is any unknown rank string. The list is rebuilt on every call.
			foreach (RankBorderData data in borderList)	
			{
				int index	= -1;
				switch (data.rank)
				{
				case "C":							break;
				case "B":	index = 0;				break;
				case "A":	index = 1;				break;
				case "S":	index = 2;				break;
				}
				if (index >= 0)
				{
					_rankBorderList.ForceSet(index, data.value);
				}
			}

			// Uses _score, so Init must have run before the start response is read.
			_score.Reset();

			// Succeeds only with a nonzero transaction id, status "playing" and exactly three
			// stored borders.
			return (_playTransactionId != 0) && (_playStatus == "playing") && (_rankBorderList.Count == 3);
		}

		/// <summary>
		/// Builds a snapshot of the current counters in FinishJson and serialises it, so call it
		/// after play has ended.
		/// </summary>
		public string GetFinishJson()
		{
			FinishJson json	= new FinishJson(this);
			return json.GetJson(true);
		}

		public FinishResponse		finishResponse								{ get { return _finishResponse; } }

		/// <summary>
		/// Replaces _finishResponse with a new instance. Anything assigned to the old instance,
		/// such as the audio clips or sprites, is not carried over, and references to it go stale.
		/// </summary>
		public void ReadFinishResponse(UUServerApi.Response response)
		{
			_finishResponse = JWData.Create<FinishResponse>(response.data);

		}


		/// <summary>
		/// Returns only the bonus, never including baseScore itself. Example: base 100, passive
		/// ampScore 0.1 and addScore 5, and active ampScore 0.25 and addScore 0 give 10 + 5 + 25 +
		/// 0 = 40. Each amp term is rounded up on its own.
		/// </summary>
		public int CalcAddScore(int baseScore)
		{
			int score	= 0;
			score	+= Mathf.CeilToInt(baseScore * passiveSkillEfficacy.ampScore);
			score	+= passiveSkillEfficacy.addScore;
			score	+= Mathf.CeilToInt(baseScore * activeSkillEfficacy.ampScore);
			score	+= activeSkillEfficacy.addScore;
			return score;
		}
			

		/// <summary>
		/// Copies the finish values from the play data at construction, so later changes to the
		/// session are not reflected. PropertyProcess then names the JSON keys.
		/// </summary>
		class FinishJson : JWData
		{
			int										_playTransactionId;
			int										_score;
			string									_rank;
			int										_combo;
			int										_obtainMoney;
			Dictionary<string, int>					_notes;
			Dictionary<string, int>					_gimmick;
			List<string>							_happyBox;
			int										_prettyPrint;

			public FinishJson(MUACPlayData data)
			{
				_playTransactionId	= data._playTransactionId;
				_score				= (int)data._score;
				// Rank 0 to 3 becomes C, B, A or S; any other rank leaves _rank null.
				switch (data._score.rank)
				{
				case 0:	_rank	= "C";	break;
				case 1:	_rank	= "B";	break;
				case 2:	_rank	= "A";	break;
				case 3:	_rank	= "S";	break;
				}
				// The combo sent is the maximum reached in the run, not the combo at the end.
				_combo				= data._maxCombo;
				_obtainMoney		= data._enne;
				
				_notes				= new Dictionary<string, int>();
				_notes.Add("perfect",	data._hitLevelCounts.SafeGet((int)MUNotesHitLevel.Perfect));
				_notes.Add("excellent",	data._hitLevelCounts.SafeGet((int)MUNotesHitLevel.Excellent));
				_notes.Add("good",		data._hitLevelCounts.SafeGet((int)MUNotesHitLevel.Good));
				_notes.Add("miss",		data._hitLevelCounts.SafeGet((int)MUNotesHitLevel.Miss));

				_happyBox			= new List<string>();

				// One entry per pickup in pickup order; levels other than Bronze, Silver and Gold
				// add nothing.
				foreach (Stage.MagicalBoxRareLevel level in data._happyBoxList)
				{
					switch (level)
					{
						case Stage.MagicalBoxRareLevel.Bronze:	_happyBox.Add("bronze");	break;
						case Stage.MagicalBoxRareLevel.Silver:	_happyBox.Add("silver");	break;
						case Stage.MagicalBoxRareLevel.Gold:	_happyBox.Add("gold");		break;
					}
				}

				_gimmick			= new Dictionary<string, int>();
				_gimmick.Add("Swing",		data._gimmick.SafeGet(MUGimmick.Type.Swing));
				_gimmick.Add("Trampoline",	data._gimmick.SafeGet(MUGimmick.Type.Trampoline));
				_gimmick.Add("Rope",		data._gimmick.SafeGet(MUGimmick.Type.Rope));
				_gimmick.Add("FireRing",	data._gimmick.SafeGet(MUGimmick.Type.FireRing));
				_gimmick.Add("BalanceBall",	data._gimmick.SafeGet(MUGimmick.Type.BalanceBall));
			}

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("playTransactionId",	ref _playTransactionId,	0);
				proc.Property("score",				ref _score,				0);
				proc.Property("rank",				ref _rank,				string.Empty);
				proc.Property("combo",				ref _combo,				0);
				proc.Property("obtainMoney",		ref _obtainMoney,		0);
				proc.Property("notes",				ref _notes);
				proc.Property("gimmick",			ref _gimmick);
                proc.Property("happyBox",           ref _happyBox);
			}
		}

		/// <summary>
		/// One border entry of the start response: a rank letter with its value, defaulting to an
		/// empty string and 0.
		/// </summary>
		public class RankBorderData : JWData
		{
			string					_rank;
			int						_value;

			public RankBorderData()
			{
			}

			public string			rank								{ get { return _rank; } }
			public int				value								{ get { return _value; } }

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.Property("rank",	ref _rank,	string.Empty);
				proc.Property("value",	ref _value,	0);
			}
		}


		/// <summary>
		/// Parsed from the finish response. The audio, sprite and actor properties are not read
		/// from JSON and are assigned afterwards by other code. _eventRanking starts null and stays
		/// null unless the response carries "event".
		/// </summary>
		public class FinishResponse : JWData
		{
			// ユーザーランク
			UserRank			_userRank							= new UserRank();
			// 好感度
			Favor				_favor								= new Favor();
			// エンネ獲得
			Money				_money								= new Money();
			// ハッピーボックス一覧
			JWDataList<HappyBox> _happyBoxs							= new JWDataList<HappyBox>();
			// ミッション
			MURepertoireMissionData.MissionSetData _missions		= new MURepertoireMissionData.MissionSetData();
			// アイテム
			Drop				_drop								= new Drop();
			// ランキング用
			EventRanking		_eventRanking;

			public UserRank		userRank							{ get { return _userRank; } }
			public Favor		favor								{ get { return _favor; } }
			public Money		money								{ get { return _money; } }
			public JWDataList<HappyBox> happyBoxs					{ get { return _happyBoxs; } }
			public Drop			drop								{ get { return _drop; } }
			public MURepertoireMissionData.MissionSetData missions	{ get { return _missions; } }
			public EventRanking	eventRanking						{ get { return _eventRanking; } }

			public AudioClip	meFinish;
			public AudioClip	bgmResult;
			public AudioClip	seRank;
			public MUVoiceJWData.VoicePlayData	voiceRank;

			public Sprite			performerEmblem						{ get; set; }
			public Sprite			singerEmblem						{ get; set; }
			public MUActor.ResourceSet singerARS						{ get; set; }
			public MUActor.OverrideMotionDictionary	singerMotions		{ get; set; }
			public bool				hasNewGetMission					{ get { return _missions.hasNewGet; } }
			public bool				canFollowFriend						{ get; set; }

			protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
			{
				proc.DataProperty<UserRank>("userRank",					ref _userRank,				this);
				proc.DataProperty<Favor>("favor",						ref _favor,					this);
				proc.DataProperty<Money>("money",						ref _money,					this);
				proc.DataProperty<JWDataList<HappyBox>>("happyBox",		ref _happyBoxs,				this);
				proc.DataProperty<MURepertoireMissionData.MissionSetData>("mission", ref _missions,	this);
				proc.DataProperty<EventRanking>("event",				ref _eventRanking,			this);
				proc.DataProperty<Drop>("drop",							ref _drop,					this);
			}

			/// <summary>
			/// Adds the resource requests of every happy box, dropped reward, mission set and event
			/// ranking, skipping any part that is null.
			/// </summary>
			public void AddResourcesRequests(List<IRequest> requests)
			{
				if (_happyBoxs != null)
				{
					foreach (HappyBox data in _happyBoxs)
					{
						data.AddResourcesRequests(requests);
					}
				}

				if (_drop != null)
				{
					foreach (MUGeneralItemData data in _drop.reward)
					{
						data.AddResourcesRequests(requests);
					}
				}

				if (_missions	!= null)	{ _missions.AddResourcesRequests(requests); }
				if (_eventRanking != null) { _eventRanking.AddResourcesRequests(requests); }
			}

			/// <summary>
			/// Writes the result into the own user data. The last level-up, if any, sets rank, exp
			/// and nextExp. The performer's and singer's favor are set to their after values when
			/// those actors are found. Both obtained and reward money are added to enne. Nothing
			/// happens when there is no own user data.
			/// </summary>
			public void SetUserData()
			{
				MUOwnUserData ownUserData = MUGameManager.instance.ownUserData;
				if (ownUserData != null)
				{
					UserRank.Up up = _userRank.lastUp;
					if (up != null)
					{
						ownUserData.rank = up.level;
						ownUserData.exp = up.exp;
						ownUserData.nextExp = up.nextExp;
					}

					MUActorData actorData = ownUserData.GetActorData(_favor.actorId);
					if (actorData != null)
					{
						actorData.favor = _favor.after;
					}

					MUActorData singerData = ownUserData.GetActorData(_favor.singerActorId);
					if (singerData != null)
					{
						singerData.favor = _favor.singerAfter;
					}

					ownUserData.enne += _money.obtain + _money.reward;
				}
			}

			#region Class User Rank

			public class UserRank : JWData
			{
				int					_oldLevel;
				int					_oldExp;
				JWDataList<Up>		_up									= new JWDataList<Up>();

				public UserRank()
				{
				}

				public int			oldLevel							{ get { return _oldLevel; } }
				public int			oldExp								{ get { return _oldExp; } }
				public JWDataCollectionReader<Up> up					{ get { return _up; } }
				/// <summary>
				/// The last entry of the level-up list, or null when the list is empty, meaning no
				/// level-up.
				/// </summary>
				public Up			lastUp								{ get { return _up.Count > 0 ? _up.At(_up.Count - 1) : null; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					proc.Property("oldLevel",				ref _oldLevel,		0);
					proc.Property("oldExp",					ref _oldExp,		0);
					proc.DataProperty<JWDataList<Up>>("up", ref _up,			this);
				}

				public class Up : JWData
				{
					int				_level;
					int				_exp;
					int				_nextExp;

					public Up()
					{
					}

					public int level							{ get { return _level; } }
					public int exp								{ get { return _exp; } }
					public int nextExp							{ get { return _nextExp; } }

					protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
					{
						proc.Property("level",			ref _level,			0);
						proc.Property("exp",			ref _exp,			0);
						proc.Property("nextExp",		ref _nextExp,		0);
					}
				}
			}

			#endregion Class User Rank

			#region Class Favor

			/// <summary>
			/// Holds favor before and after the play, for the actor and separately for the singer;
			/// SetUserData applies the two after values.
			/// </summary>
			public class Favor : JWData
			{
				int					_actorId;
				int					_before;
				int					_after;

				int					_singerActorId;
				int					_singerBefore;
				int					_singerAfter;

				public Favor()
				{
				}

				public int			actorId								{ get { return _actorId; } }
				public int			before								{ get { return _before; } }
				public int			after								{ get { return _after; } }

				public int			singerActorId						{ get { return _singerActorId; } }
				public int			singerBefore						{ get { return _singerBefore; } }
				public int			singerAfter							{ get { return _singerAfter; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					proc.Property("actorId",			ref _actorId,		0);
					proc.Property("before",				ref _before,		0);
					proc.Property("after",				ref _after,			0);

					proc.Property("singerActorId",		ref _singerActorId,	0);
					proc.Property("singerBefore",		ref _singerBefore,	0);
					proc.Property("singerAfter",		ref _singerAfter,	0);
				}
			}

			#endregion Class Favor


			#region Class HappyBox

			public class HappyBox : MUGeneralItemData
			{
				string			_grade;

				public HappyBox()
				{
				}

				public string	grade								{ get { return _grade; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					base.PropertyProcess(proc, parent);

					proc.Property("grade",			ref _grade,			string.Empty);
				}
			}

			#endregion Class HappyBox


			#region Class Money

			/// <summary>
			/// SetUserData adds obtain and reward together to the user's total.
			/// </summary>
			public class Money : JWData
			{
				int				_obtain;
				int				_reward;

				public Money()
				{
				}

				public int		obtain								{ get { return _obtain; } }
				public int		reward								{ get { return _reward; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					proc.Property("obtain",				ref _obtain,			0);
					proc.Property("reward",				ref _reward,			0);
				}
			}

			#endregion Class Money


			#region Class Drop

			/// <summary>
			/// reward lists the dropped items; FinishResponse requests resources for each of them.
			/// </summary>
			public class Drop : JWData
			{
				int							_dropCount;
				int							_dropRate;
				JWDataList<MUGeneralItemData> _reward						= new JWDataList<MUGeneralItemData>();

				public Drop()
				{
				}

				public int					dropCount						{ get { return _dropCount; } }
				public int					dropRate						{ get { return _dropRate; } }
				public JWDataList<MUGeneralItemData> reward					{ get { return _reward; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					proc.Property("dropCount",	ref _dropCount,		0);
					proc.Property("dropRate",	ref _dropRate,		0);
					proc.DataProperty<JWDataList<MUGeneralItemData>>("reward", ref _reward,	this);
				}
			}

			#endregion Class Drop

			#region Class EventRanking

			/// <summary>
			/// Event ranking result; only its point block contributes resource requests.
			/// </summary>
			public class EventRanking : JWData
			{
				int			_ranking;
				Point		_point;

				public EventRanking()
				{
				}

				public int			ranking				{ get { return _ranking; } }
				public Point		point				{ get { return _point; } }

				protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
				{
					proc.Property("ranking",	ref _ranking,	0);
					proc.DataProperty<Point>("point", ref _point, this);
				}

				public void AddResourcesRequests(List<IRequest> requests)
				{
					if (_point != null)
					{
						_point.AddResourcesRequests(requests);
					}
				}

				#region Class Reward

				public class Reward : MUGeneralItemData
				{
					int				_point;

					public Reward()
					{
					}

					public int		point					{ get { return _point; } }

					protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
					{
						base.PropertyProcess(proc, parent);
						proc.Property("point",		ref _point,		0);
					}
				}


				#endregion Class Reward

				#region Class Point

				/// <summary>
				/// The obtained value is read from the "get" key and exposed through the property
				/// of the same name.
				/// </summary>
				public class Point : JWData
				{
					int										_obtain;
					int										_special;
					int										_before;
					float									_coefficient;
					int										_next;

					JWDataList<Reward>						_rewards;
					Reward									_nextReward;

					public Point()
					{
					}
					
					public int							get				{ get { return _obtain; } }
					public int							special			{ get { return _special; } }
					public int							before			{ get { return _before; } }
					public float						coefficient		{ get { return _coefficient; } }
					/// <summary>
					/// Example: before 100, obtain 20 and special 5 give a current of 125.
					/// </summary>
					public int							current			{ get { return _before + _obtain + _special; } }
					public int							next			{ get { return _next; } }
					public JWDataCollectionReader<Reward> rewards		{ get { return _rewards; } }
					public Reward						nextReward		{ get { return _nextReward; } }

					protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
					{
						proc.Property("get",			ref _obtain,		0);
						proc.Property("special",		ref _special,		0);
						proc.Property("before",			ref _before,		0);
						proc.Property("coefficient",	ref _coefficient,	0.0f);
						proc.Property("next",			ref _next,			0);
						proc.DataProperty<JWDataList<Reward>>("reward", ref _rewards, this);
						proc.DataProperty<Reward>("nextReward",			ref _nextReward, this);
					}
					
					/// <summary>
					/// Requests resources for every listed reward. The next reward is requested
					/// only when it exists and has a resource id.
					/// </summary>
					public void AddResourcesRequests(List<IRequest> requests)
					{
						foreach (Reward data in _rewards)
						{
							data.AddResourcesRequests(requests);
						}
						if ((_nextReward != null) && !string.IsNullOrEmpty(_nextReward.resourceId))
						{
							_nextReward.AddResourcesRequests(requests);
						}
					}

				}



				#endregion Class Point

			}


			#endregion Class EventRanking

		}
	}
}
