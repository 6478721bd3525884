/*
 * A ScriptableObject that describes one stage: its sequence data, its score-calculation
 * parameters, and the maximum note count and score. LoadMusic loads music through the stored
 * SequenceData. NewSequenceData builds a new SequenceData from a music source and stores it in
 * this asset. Both report success through an optional completion callback and pass the optional
 * progress callback through unchanged.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class MUACStageAsset: ScriptableObject {

  //--------------------------------------------
  // Variables
  //--------------------------------------------

    [SerializeField]
    Weltavan.ActionPart.Stage.SequenceData sequenceData;
    [SerializeField]
    ScoreCalculationInfo scoreCalcInfo;
    [SerializeField]
    int maxCountOfGetNotes;
    [SerializeField]
    int maxScore;


  //--------------------------------------------
  // Property
  //--------------------------------------------

    public Weltavan.ActionPart.Stage.SequenceData SequenceData {
      get {
        return sequenceData;
      }
    }

    public int MaxCountOfGetNotes {
      get {
        return maxCountOfGetNotes;
      }
    }

    public int MaxScore {
      get {
        return maxScore;
      }
    }

    public ScoreCalculationInfo ScoreCalcInfo {
      get {
        return scoreCalcInfo;
      }
    }


  //--------------------------------------------
  // Function
  //--------------------------------------------

    public void LoadMusic(Action<bool> completion, Action<string, float> progress)
    {
        // With no sequence data there is nothing to load, so completion receives false at once,
        // before this method returns; a null completion is skipped in both branches.
        if(sequenceData != null)
        {
            // The lambda wraps completion, so SequenceData.LoadMusic is always handed a non-null
            // callback even when the caller passed none.
            sequenceData.LoadMusic(false, (bool success)=> { if (completion != null) { completion(success); } }, progress);
        }
        else if(completion != null)
        {
            completion(false);
        }

    }

    public void NewSequenceData(string musicSource, System.Action<bool> completion, Action<string, float> progress)
    {
        Weltavan.ActionPart.Stage.SequenceData.CreateFromMusicSource(musicSource, false, (Weltavan.ActionPart.Stage.SequenceData data)=> {
            // The result replaces the stored sequence data even when it is null, so a failed
            // creation leaves this asset without sequence data and a later LoadMusic reports
            // false.
            sequenceData = data;

            if(completion != null)
            {
                completion(sequenceData != null);
            }
        }, progress);
    }


    //--------------------------------------------
    // Structure
    //--------------------------------------------

    [Serializable]
    public class ScoreCalculationInfo {

        /// <summary>
        /// Inspector-set inputs for scoring this stage; only getters are exposed.
        /// </summary>
        [SerializeField]
        List<MUCostumeMasterData> costumesData;

        [SerializeField]
        float stageDifficultyCoef;

        [SerializeField]
        float[] stageRankLines;

        [SerializeField]
        float[] starAttrBonus;

        /// <summary>
        /// Defaults to true, so the combo bonus applies unless it is turned off in the asset.
        /// </summary>
        [SerializeField]
        bool hasComboBonus = true;

        [SerializeField]
        MUChara.ID chara;

        /// <summary>
        /// Stored as an int that holds an MUNotesHitLevel value, and defaults to Perfect.
        /// </summary>
        [SerializeField]
        int hitLevel = (int)MUNotesHitLevel.Perfect;
    
        public List<MUCostumeMasterData> CostumesData {
                get {
                    return costumesData;
                }
        }

        public float StageDifficultyCoef {
                get {
                    return stageDifficultyCoef;
                }
        }

        /// <summary>
        /// The arrays are returned as the same instances, so a caller that writes into them changes
        /// this asset's data.
        /// </summary>
        public float[] StageRankLines {
                get {
                    return stageRankLines;
                }
        }

        public float[] StarAttrBonus {
                get {
                    return starAttrBonus;
                }
        }

        public bool HasComboBonus {
               get {
                return hasComboBonus;
               }
        }

        public MUChara.ID Chara {
                get {
                    return chara;
                }
            }

        public int HitLevel {
                get {
                    return hitLevel;
            }
        }
    }
}
