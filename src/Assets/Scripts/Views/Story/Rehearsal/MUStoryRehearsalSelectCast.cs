/*
 * Fills the cast-selection detail panels for one performer. UpdateStatusWindow reads the
 * performer's equipped costumes from the player's own data and puts each non-passive costume skill
 * into the singer window. It then always switches that window to the no-singer message. When both
 * costumes share a series, it picks a matching series entry, and it sends the computed status to
 * the performer window. The class also holds the singer list, the current singer and the NPC
 * singer for callers, and passes the status-detail button press to an action the caller assigns.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UU;
using Weltavan;
using UnityEngine.UI;
using static Weltavan.ServerApi.SApis.Play;

public class MUStoryRehearsalSelectCast : MUBaseCanvas
{
    public MUStoryRehearsalSelectCast.PerformerDetailWindow performerDetailWindow
    {
        get
        {
            return this._performerDetailWindow;
        }
    }

    /// <summary>
    /// The caller supplies the series list and attribute; this method only combines them with the
    /// performer's stored costume data.
    /// </summary>
    public void UpdateStatusWindow(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
    {
        MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData(performerId);
        List<MUCostumeData> costumeDatas = new List<MUCostumeData>();
        // A costume id of 0 marks an empty slot and is skipped, so costumeDatas holds only
        // equipped costumes, in slot order.
        using (List<int>.Enumerator enumerator = actorData.costumes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int costumeId = enumerator.Current;
                if (costumeId != 0) costumeDatas.Add(MUGameManager.instance.ownUserData.costumes.AtId(costumeId));
            }
        }
        using (List<MUCostumeData>.Enumerator enumerator2 = costumeDatas.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                // Each non-passive skill overwrites the same act-skill texts, so when several
                // costumes carry such skills, the last one found stays on screen.
                foreach (MUSkillData skill in enumerator2.Current.skills)
                {
                    if (!skill.isPassiveSkill)
                    {
                        this._singerDetailWindow.SetActSkillInfo(skill.name, skill.summary);
                    }
                }
            }
        }
        // The parameterless overload always switches the singer-skill area to the fixed no-singer
        // message, hiding the name and summary texts.
        this._singerDetailWindow.SetSingerSkillInfo();
        MUCostumeSettingJWData.CostumeSettingSeriesListInfo costumeInSyncSeries = null;
        // A series entry is chosen only when exactly two costumes are equipped and share a
        // seriesid. For example, if both have series 12, seriesList.result is searched for id 12,
        // and the last matching entry wins. In every other case null is passed on.
        if (costumeDatas.Count == 2 && costumeDatas[0].seriesid == costumeDatas[1].seriesid)
        {
            foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo info in seriesList.result)
            {
                if (info.costumeseriesid == costumeDatas[0].seriesid)
                {
                    costumeInSyncSeries = info;
                }
            }
        }
        // The unfiltered actorData.costumes list, 0 slots included, goes into the status
        // calculation rather than costumeDatas. The fifth argument is passed as null.
        MUOutputStatus.Status status = new MUOutputStatus.Status(actorData, actorData.costumes, costumeInSyncSeries, attr, null);
        this._performerDetailWindow.SetInfo(status);
    }

    public Action showStatusDetailAction
    {
        set
        {
            this._showStatusDetailAction = value;
        }
    }

    /// <summary>
    /// Runs the action stored through showStatusDetailAction, which must be assigned first, because
    /// Invoke on a null delegate throws.
    /// </summary>
    public void ShowStatusDetailButton()
    {
        this._showStatusDetailAction.Invoke();
    }

    [SerializeField]
    private MUStoryRehearsalSelectCast.SingerDetailWindow _singerDetailWindow;

    [SerializeField]
    private MUStoryRehearsalSelectCast.PerformerDetailWindow _performerDetailWindow;

    [SerializeField]
    private GameObject _skillWindow;

    [SerializeField]
    private GameObject _statusWindow;

    [SerializeField]
    private GameObject _performanceButton;

    [SerializeField]
    private GameObject _singerButton;

    private MUSelectPerformanceJWData.PlayNPCSingerData _npcSinger;

    private JWDataList<MUSelectPerformanceJWData.PlaySingerList> _singerList;

    private MUSelectPerformanceJWData.PlaySingerList _currentSingerData;

    private Action _showStatusDetailAction;

    public MUSelectPerformanceJWData.PlayNPCSingerData npcSinger
    {
        get
        {
            return this._npcSinger;
        }
        set
        {
            this._npcSinger = value;
        }
    }

    public JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList
    {
        get
        {
            return this._singerList;
        }
        set
        {
            this._singerList = value;
            // Setting the list also resets the current singer to its first entry, so the list must
            // hold at least one item.
            this._currentSingerData = this._singerList[0];
        }
    }

    public MUSelectPerformanceJWData.PlaySingerList currentSingerData
    {
        get
        {
            return this._currentSingerData;
        }
        set
        {
            this._currentSingerData = value;
        }
    }

    [Serializable]
    public class SingerDetailWindow
    {
        public string actSkillName
        {
            set
            {
                this._actSkillName.text = value;
            }
        }

        public string actSkillSummary
        {
            set
            {
                this._actSkillSummary.text = value;
            }
        }

        /// <summary>
        /// Writing a singer skill name or summary shows that text and hides the no-singer text.
        /// noneSingerSkillText below does the reverse, so only one of the two states is visible at
        /// a time.
        /// </summary>
        public string singerSkillName
        {
            set
            {
                this._singerSkillName.SetActive(true);
                this._noneSingerSkillText.SetActive(false);
                this._singerSkillName.text = value;
            }
        }

        public string singerSkilSummary
        {
            set
            {
                this._singerSkillSummary.SetActive(true);
                this._noneSingerSkillText.SetActive(false);
                this._singerSkillSummary.text = value;
            }
        }

        /// <summary>
        /// Shows the given message and hides both the singer skill name and the summary.
        /// </summary>
        public string noneSingerSkillText
        {
            set
            {
                this._noneSingerSkillText.SetActive(true);
                this._singerSkillName.SetActive(false);
                this._singerSkillSummary.SetActive(false);
                this._noneSingerSkillText.text = value;
            }
        }

        public void SetSingerSkillInfo(string skillName, string skillSummary)
        {
            this.singerSkillName = skillName;
            this.singerSkilSummary = skillSummary;
        }

        public void SetSingerSkillInfo()
        {
            this.noneSingerSkillText = "シンガー不在のため\n発動しません";
        }

        public void SetActSkillInfo(string skillName, string skillSummary)
        {
            this.actSkillName = skillName;
            this.actSkillSummary = skillSummary;
        }

        [SerializeField]
        private Text _actSkillName;

        [SerializeField]
        private Text _actSkillSummary;

        [SerializeField]
        private Text _singerSkillName;

        [SerializeField]
        private Text _singerSkillSummary;

        [SerializeField]
        private Text _noneSingerSkillText;
    }

    [Serializable]
    public class PerformerDetailWindow
    {
        /// <summary>
        /// Shows the actor's stored rhythm, technique, physical and charisma values from own user
        /// data. The stage-match and event bonus labels are left as they were.
        /// </summary>
        public void SetInfo(int actorId)
        {
            MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)actorId);
            this._rhythm.text = actorData.rhythm.ToString();
            this._technique.text = actorData.technique.ToString();
            this._physical.text = actorData.physical.ToString();
            this._charisma.text = actorData.charisma.ToString();
        }

        /// <summary>
        /// Shows the computed status values, which can differ from the stored actor stats read by
        /// the int overload.
        /// </summary>
        public void SetInfo(MUOutputStatus.Status status)
        {
            this._rhythm.text = status.rhythm.ToString();
            this._technique.text = status.technique.ToString();
            this._physical.text = status.physical.ToString();
            this._charisma.text = status.charisma.ToString();
            // Each bonus label shows なし when its flag is false. Otherwise it shows a rich-text
            // line with a coloured figure: 30% for the stage match, 1.5x for event points.
            this._stageMatchBonus.text = ((!status.isStageMatchBonus) ? "なし" : "衣装パラメータ <color=orange>30%アップ</color>");
            this._eventBonus.text = ((!status.isEventBonus) ? "なし" : "イベントpt <color=green>1.5倍</color>");
        }

        [SerializeField]
        private Text _rhythm;

        [SerializeField]
        private Text _technique;

        [SerializeField]
        private Text _physical;

        [SerializeField]
        private Text _charisma;

        [SerializeField]
        private Text _stageMatchBonus;

        [SerializeField]
        private Text _eventBonus;
    }
}
