/*
 * Keeps a play's running score from note hits and immediate skill bonuses, and tracks which rank
 * band that score has reached against the stage's border list. The constructor picks the combo
 * coefficient function once from hasComboBonus, subscribes to the active skill's immediate-add
 * event and calls Reset. Each HitNotes call adds the note score plus the play data's extra and
 * then moves the rank forward. The implicit int conversion exposes the current total.
 */
using UnityEngine;

using System;
using System.Linq;

namespace Weltavan.ActionPart {
public class MUACScore {

  //--------------------------------------------
  // Variables
  //--------------------------------------------

    private MUACPlayData _playData;
    /// <summary>
    /// Chosen once in the constructor, so changing hasComboBonus afterwards has no effect on this
    /// instance.
    /// </summary>
    private Func<int, int, float> _calcComboCoef;

  // Score値
    private int _rank;
    private int _rankStart;
    private int _rankLength;
    private float _rankNormalizeOffset;
    private int _value;


    public MUACScore(MUACPlayData playData_) {
      _playData = playData_;

      if (_playData.hasComboBonus) {
        _calcComboCoef = CalcComboCoef;
      } else {
        _calcComboCoef = CalcComboCoefOne;
      }
      _playData.activeSkillEfficacy.immediateAddScore += ImmediateAddScore;
      Reset();
    }


  //--------------------------------------------
  // ノーツの計算
  //--------------------------------------------

    private static readonly float[] hitLevelCoef = new float[] { 0f, 0.5f, 0.75f, 1f };

    /// <summary>
    /// Adds straight to the total without recomputing the rank; the rank catches up on the next
    /// HitNotes or Reset.
    /// </summary>
    private void ImmediateAddScore(int addScore)
    {
      _value += addScore;
    }

    /// <summary>
    /// Rounds up, e.g. base 100 × hit 0.75 × combo 1.1 = 82.5, which becomes 83.
    /// </summary>
    public static int CalcNoteScore(int baseValue, float hitLevelCoef, float comboCoef) {
      return Mathf.CeilToInt(baseValue * hitLevelCoef * comboCoef);
    }

    public static float CalcComboCoefOne(int combo, int maxCountOfGetNotes) {
      return 1f;
    }

    /// <summary>
    /// Uses the combo as a share of the stage's note count, e.g. combo 30 of 200 gives 0.15 and so
    /// 1.2. With a zero note count the ratio is infinite or NaN, every comparison fails and 2.0 is
    /// returned.
    /// </summary>
    public static float CalcComboCoef(int combo, int maxCountOfGetNotes) {
      var r = (float)combo / maxCountOfGetNotes;
      if (r < 0.05f) {
        return 1f;
      } else if (r < 0.10f) {
        return 1.1f;
      } else if (r < 0.20f) {
        return 1.2f;
      } else if (r < 0.30f) {
        return 1.3f;
      } else if (r < 0.50f) {
        return 1.4f;
      } else if (r < 0.75f) {
        return 1.6f;
      } else if (r < 0.90f) {
        return 1.8f;
      } else {
        return 2.0f;
      }
    }


  //--------------------------------------------
  // スコアランク判定
  //--------------------------------------------

    public int rank {
      get {
        return _rank;
      }
    }

    public int rankStart {
      get {
        return _rankStart;
      }
    }

    public float rankNormalizeOffset {
      get {
        return _rankNormalizeOffset;
      }
    }


  //--------------------------------------------
  // Function
  //--------------------------------------------

    // ノーツ入手
    public void HitNotes(MUNotesHitLevel hitLevel, MUActAttr aa, int comboCount) {

      var status = _playData.actStatus;
      var acdAttrV = status.AtAttr(aa);
      // The bonus is the attribute value times the summed passive and active amplification for
      // that attribute, rounded up.
      var acdStarV = Mathf.CeilToInt(acdAttrV * (_playData.passiveSkillEfficacy.ampActAttr.SafeGet(aa) + _playData.activeSkillEfficacy.ampActAttr.SafeGet(aa)));

      // The hit level's integer value indexes hitLevelCoef (0, 0.5, 0.75, 1), and the combo factor
      // comes from the function chosen in the constructor.
      var addScore = CalcNoteScore(acdAttrV + acdStarV, hitLevelCoef.SafeGet((int)hitLevel), _calcComboCoef(comboCount, _playData.stageMaxCountOfGetNotes));
      var score = _playData.CalcAddScore(addScore);

      // The total gains both the note score and the extra that the play data derives from it.
      _value += addScore + score;

      UpdateRank();
    }

    /// <summary>
    /// The scan starts at the current rank, so between resets the rank only rises. For example,
    /// with borders [1000, 3000, 6000] and a value of 4000, the rank becomes 2 with start 3000 and
    /// length 3000, and the offset is 1000/3000 ≈ 0.33. Nothing changes when the last border is not
    /// positive.
    /// </summary>
    private void UpdateRank() {

      var scoreData = _playData.stageRankBorderList;
      var maxScore = scoreData.SafeGetLast();

      if (maxScore > 0) {
        for (var i = _rank; i < scoreData.Count; i++) {
          if (_value < scoreData[i]) {
            break;
          }

          _rank = i + 1;
          _rankStart = scoreData[i];
          // At the last border there is no next band, so the length is 0 and the offset below is
          // pinned to 1.
          if (_rank < scoreData.Count) {
            _rankLength = scoreData[i + 1] - scoreData[i];
          } else {
            _rankLength = 0;
          }
        }
        if (_rankLength > 0) {
          _rankNormalizeOffset = (float)(_value - _rankStart) / _rankLength;
        } else {
          _rankNormalizeOffset = 1f;
        }
      }
    }

    public void Reset() {
      _value = 0;

      _rank = 0;
      _rankStart = 0;
      // With rank 0 the band runs from 0 to the first border, so a value of 500 against a first
      // border of 1000 gives an offset of 0.5.
      _rankLength = _playData.stageRankBorderList.SafeGet(0);
      UpdateRank();
    }


    public static implicit operator int(MUACScore a) { return a._value; }
}
} // namespace
