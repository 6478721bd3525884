/*
 * Drives a cast-selection screen: it holds the chosen singer list and current singer, and fills
 * two nested detail panels with text. UpdateStatusWindow reads the performer's costumes from the
 * game manager's user data. It writes their active skills and the current singer's skill into the
 * singer panel, looks up a series pairing when both costumes share a series, and hands the
 * computed status to the performer panel. The current singer must be set, through singerList or
 * currentSingerData, before UpdateStatusWindow runs. The status-detail button forwards to an
 * action that is assigned from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable panels whose Text references are wired in the inspector; the outer class only
/// writes strings into them.
/// </summary>
public class MUStoryRegularSelectCast : MUBaseCanvas
{
    // シンガー詳細ウィンドウ
    [Serializable]
    public class SingerDetailWindow
    {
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

        public string actSkillName
        {
            set
            {
                _actSkillName.text = value;
            }
        }

        public string actSkillSummary
        {
            set
            {
                _actSkillSummary.text = value;
            }
        }

        public string singerSkillName
        {
            set
            {
                // Showing a singer skill hides the "no singer" text, so the two states never
                // appear together.
                UUExt.SetActive(_singerSkillName, true);
                UUExt.SetActive(_noneSingerSkillText, false);

                _singerSkillName.text = value;
            }
        }

        public string singerSkilSummary
        {
            set
            {
                UUExt.SetActive(_singerSkillSummary, true);
                UUExt.SetActive(_noneSingerSkillText, false);

                _singerSkillSummary.text = value;
            }
        }

        public string noneSingerSkillText
        {
            set
            {
                // The reverse of the singer-skill setters: it hides both skill texts and shows
                // only the fallback message.
                UUExt.SetActive(_noneSingerSkillText, true);
                UUExt.SetActive(_singerSkillName, false);
                UUExt.SetActive(_singerSkillSummary, false);

                _noneSingerSkillText.text = value;
            }
        }

        // スキル情報のセット
        public void SetSingerSkillInfo(string skillName, string skillSummary)
        {
            singerSkillName = skillName;
            singerSkilSummary = skillSummary;
        }

        /// <summary>
        /// The overload with no arguments is for when there is no singer; it shows a fixed message
        /// instead of a skill.
        /// </summary>
        public void SetSingerSkillInfo()
        {
            noneSingerSkillText = "シンガー不在のため\n発動しません";
        }

        public void SetActSkillInfo(string skillName, string skillSummary)
        {
            actSkillName = skillName;
            actSkillSummary = skillSummary;
        }
    }


    // パフォーマー詳細ウィンドウ：パフォーマーの数値を編集する
    [Serializable]
    public class PerformerDetailWindow
    {
        // リズム
        [SerializeField]
        private Text _rhythm;
        // テクニック
        [SerializeField]
        private Text _technique;
        // フィジカル
        [SerializeField]
        private Text _physical;
        // カリスマ
        [SerializeField]
        private Text _charisma;
        // MATCH
        [SerializeField]
        private Text _stageMatchBonus;
        // EventBonus
        [SerializeField]
        private Text _eventBonus;

        /// <summary>
        /// Fills only the four base stats from the stored actor; the two bonus texts keep whatever
        /// they showed before.
        /// </summary>
        public void SetInfo(int actorId)
        {
            MUActorData select = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)actorId);

            _rhythm.text = select.rhythm.ToString();
            _technique.text = select.technique.ToString();
            _physical.text = select.physical.ToString();
            _charisma.text = select.charisma.ToString();
        }

        public void SetInfo(MUOutputStatus.Status status)
        {
            _rhythm.text = status.rhythm.ToString();
            _technique.text = status.technique.ToString();
            _physical.text = status.physical.ToString();
            _charisma.text = status.charisma.ToString();
            // Each bonus flag picks either a highlighted label or a fixed "none" label.
            _stageMatchBonus.text = status.isStageMatchBonus ? "衣装パラメータ <color=orange>30%アップ</color>" : "なし";
            _eventBonus.text = status.isEventBonus ? "イベントpt <color=green>1.5倍</color>" : "なし";
        }
    }

    [SerializeField]
    private SingerDetailWindow _singerDetailWindow;                     // シンガー詳細ウィンドウ
    [SerializeField]
    private PerformerDetailWindow _performerDetailWindow;                     // パフォーマー詳細ウィンドウ
    [SerializeField]
    private GameObject _skillWindow;                                    // スキル情報ウィンドウ
    [SerializeField]
    private GameObject _statusWindow;                                   // キャラ個別のステータスを出す
    [SerializeField]
    private GameObject _performanceButton;                              // 演目開始ボタン
    [SerializeField]
    private GameObject _singerButton;                                   // シンガー選択ボタン


    public PerformerDetailWindow performerDetailWindow
    {
        get
        {
            return _performerDetailWindow;
        }
    }


    // 選択中のNPCデータ
    MUSelectPerformanceJWData.PlayNPCSingerData _npcSinger;
    public MUSelectPerformanceJWData.PlayNPCSingerData npcSinger
    {
        get
        {
            return _npcSinger;
        }
        set
        {
            _npcSinger = value;
        }
    }

    // 選択中のシンガーデータ一覧
    UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> _singerList;
    public UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList
    {
        get
        {
            return _singerList;
        }
        set
        {
            _singerList = value;

            // 選択中のシンガーもここでセットしてあげる
            _currentSingerData = _singerList[0];
        }
    }
    // 現在選んでいるシンガーデータ：初期値はシンガー一覧の一番端
    MUSelectPerformanceJWData.PlaySingerList _currentSingerData;
    public MUSelectPerformanceJWData.PlaySingerList currentSingerData
    {
        get
        {
            return _currentSingerData;
        }
        set
        {
            _currentSingerData = value;
        }
    }
    // 詳細情報を表示するウィンドウの情報をセットする
    public void UpdateStatusWindow(int performerId, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList, MUStarAttr attr)
    {
        // UI情報の更新
        Debug.Log("performerId      " + performerId);

        MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData(performerId);
        List<MUCostumeData> costumeData = new List<MUCostumeData>();
        // An id of 0 is treated as an empty costume slot and skipped, so costumeData can hold
        // fewer entries than actorData.costumes.
        foreach (int id in actorData.costumes)
        {
            if (id != 0) costumeData.Add(MUGameManager.instance.ownUserData.costumes.AtId(id));
        }

        // アクトスキル情報をセット
        foreach (MUCostumeData costume in costumeData)
        {
            foreach (var skill in costume.skills)
            {
                // Each non-passive skill overwrites the act-skill text, so when there are several,
                // only the last one found stays on screen.
                if (!skill.isPassiveSkill)
                {
                    _singerDetailWindow.SetActSkillInfo(skill.name, skill.summary);
                }
            }
        }
        // シンガースキル情報をセット
            _singerDetailWindow.SetSingerSkillInfo(_currentSingerData.skill.name, _currentSingerData.skill.summary);

        MUCostumeSettingJWData.CostumeSettingSeriesListInfo infoPair = null;
        // A pairing is sought only when exactly two non-empty costumes share a series id. For
        // example, ids {5, 0} yield one costume and infoPair stays null.
        if ((costumeData.Count == 2) && (costumeData[0].seriesid == costumeData[1].seriesid))
        {
            // シリーズIDが一緒だったら
            foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo info in seriesList.result)
            {
                // The loop does not stop on a match; if several entries carry the same series id,
                // the last one is used.
                if (info.costumeseriesid == costumeData[0].seriesid)
                {
                    infoPair = info;
                }
            }
        }

        // The raw costume id array, zeros included, is passed here rather than the filtered
        // costumeData list.
        MUOutputStatus.Status statusStatus = new MUOutputStatus.Status(actorData, actorData.costumes, infoPair, attr, null);

        // ステータス情報を更新
        _performerDetailWindow.SetInfo(statusStatus);
    }

    // ステータス詳細を押した時に帰ってくるAction
    Action _showStatusDetailAction;
    public Action showStatusDetailAction
    {
        set
        {
            _showStatusDetailAction = value;
        }
    }
    // ステータス詳細を出すボタンに登録するEvent
    public void ShowStatusDetailButton()
    {
        // Invokes whatever was assigned through showStatusDetailAction; that setter has to be
        // called before this button handler fires.
        _showStatusDetailAction();
    }
}
