/*
 * Drives a carousel for choosing a rehearsal song and plays that song's backing track. Callers set
 * repertoireList and logData, call AddResource so the audio clips and jacket sprites load, and
 * then call Init. Init builds one music unit per repertoire and hands the units to the scroll
 * view. When scrolling ends, a cell callback or the delayed coroutine picks the cell with the
 * largest GetDistance. That cell fills the detail window, and SetMusic swaps the BGM. _isMoving is
 * set by the cells and cleared by SetMusic, and it controls the bobbing arrows and the decide
 * button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UU;
using UnityEngine.UI;
using static UUResources;

public class MUStoryRehearsalTopMenu : MUBaseCanvas
{
    public List<MUSelectPerformanceJWData.RepertoireData> repertoireList
    {
        get
        {
            return this._repertoireList;
        }
        set
        {
            this._repertoireList = value;
        }
    }

    public List<MUSelectPerformanceMusicUnit> musicUnit
    {
        get
        {
            return this._musicUnit;
        }
    }

    public MUSelectPerformanceJWData.PlayLastLogData logData
    {
        get
        {
            return this._logData;
        }
        set
        {
            this._logData = value;
        }
    }

    /// <summary>
    /// Stage icons are attached before InitMusicUnit runs, so each unit sees its icon. After the
    /// view is filled, a nonzero repertoireId scrolls to that repertoire's index. An id that is not
    /// in the list leaves the position alone because FindIndex returns -1.
    /// </summary>
    public void Init(List<MUStory.StageIconData> list, int repertoireId = 0)
    {
        using (List<MUSelectPerformanceJWData.RepertoireData>.Enumerator enumerator = this._repertoireList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.SetStageIcon(list);
            }
        }
        this._musicUnit = this.InitMusicUnit(this._repertoireList);
        this.SetMusicUnit(this._musicUnit);
        this._decideButton.interactable = true;
        if (this._repertoireList != null && repertoireId != 0)
        {
            int index = this._repertoireList.FindIndex((MUSelectPerformanceJWData.RepertoireData d) => d.repertoireId == repertoireId);
            if (index >= 0)
            {
                this._view.currentPosition = index;
            }
        }
    }

    /// <summary>
    /// Adds two load requests per repertoire to the caller's batch: the off-vocal clip and the
    /// jacket texture. Both callbacks run later, so _jacketList is only full once the batch
    /// finishes, and InitMusicUnit depends on it.
    /// </summary>
    public void AddResource(List<UUResources.IRequest> requests)
    {
        this._jacketList = new List<Sprite>();
        foreach (MUSelectPerformanceJWData.RepertoireData repertoire in this._repertoireList)
        {
            // A loaded clip is matched back by asset name, so every repertoire that shares the
            // same offVocalClip gets the same clip.
            requests.Add(new Request<AudioClip>("sound/" + repertoire.music.offVocalClip, (Result<AudioClip> result) =>
            {
                foreach (MUSelectPerformanceJWData.RepertoireData data in this._repertoireList)
                {
                    if (data.music.offVocalClip == result.asset.name)
                    {
                        data.clip = result.asset;
                    }
                }
            }));
            requests.Add(new Request<Texture2D>("musicjacket/" + repertoire.music.jacketId, (Result<Texture2D> result) =>
            {
                Vector2 size = new Vector2(result.asset.width, result.asset.height);
                // The sprite covers the whole texture with a centred pivot. It takes the texture's
                // name so GetMockSprite can find it by jacketId.
                Sprite sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one / 2f);
                sprite.name = result.asset.name;
                this._jacketList.Add(sprite);
            }));
        }
    }

    private void Update()
    {
        if (this._isMoving)
        {
            this._rightArrow.SetActive(false);
            this._leftArrow.SetActive(false);
        }
        else
        {
            this._rightArrow.SetActive(true);
            this._leftArrow.SetActive(true);
            // The arrows bob 10 units either side of ±400 at 10 radians per second, so the right
            // arrow's x stays within 390–410 and the left arrow's within -410 to -390.
            this._rightArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10f) * 10f + 400f, 0f, 0f);
            this._leftArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10f) * -10f - 400f, 0f, 0f);
        }
    }

    /// <summary>
    /// Looks up a jacket sprite by name and returns the last match. With no match it falls back to
    /// the first loaded sprite, so at least one jacket must have loaded.
    /// </summary>
    private Sprite GetMockSprite(string imgName)
    {
        Sprite sprite = this._jacketList[0];
        foreach (Sprite current in this._jacketList)
        {
            if (imgName == current.name)
            {
                sprite = current;
            }
        }
        return sprite;
    }

    /// <summary>
    /// Builds the cell data from a copy, so removing the last-played entry does not change the
    /// caller's list. For [A, B, C] with logged repertoire B, the result is [B with the logged
    /// singer and difficulty, A, C], and A and C get singer 0 and Easy. If the logged id matches
    /// nothing, or the log has no id, every entry keeps its order with the defaults.
    /// </summary>
    public List<MUSelectPerformanceMusicUnit> InitMusicUnit(List<MUSelectPerformanceJWData.RepertoireData> repertoireList)
    {
        List<MUSelectPerformanceMusicUnit> musicUnitList = new List<MUSelectPerformanceMusicUnit>();
        List<MUSelectPerformanceJWData.RepertoireData> orderRepertoireList = new List<MUSelectPerformanceJWData.RepertoireData>(repertoireList);
        if (this._logData.repertoireId != 0)
        {
            MUSelectPerformanceJWData.RepertoireData targetData = null;
            foreach (MUSelectPerformanceJWData.RepertoireData data in orderRepertoireList)
            {
                if (this._logData.repertoireId == data.repertoireId)
                {
                    Sprite sprite = this.GetMockSprite(data.music.jacketId);
                    musicUnitList.Add(new MUSelectPerformanceMusicUnit(data, sprite, this._logData.singerId, this._logData.difficulty));
                    targetData = data;
                }
            }
            if (targetData != null)
            {
                orderRepertoireList.Remove(targetData);
            }
            foreach (MUSelectPerformanceJWData.RepertoireData data in orderRepertoireList)
            {
                Sprite sprite = this.GetMockSprite(data.music.jacketId);
                musicUnitList.Add(new MUSelectPerformanceMusicUnit(data, sprite, 0, MUStageDifficulty.Type.Easy));
            }
        }
        else
        {
            using (List<MUSelectPerformanceJWData.RepertoireData>.Enumerator enumerator2 = repertoireList.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    MUSelectPerformanceJWData.RepertoireData data = enumerator2.Current;
                    Sprite sprite = this.GetMockSprite(data.music.jacketId);
                    musicUnitList.Add(new MUSelectPerformanceMusicUnit(data, sprite, 0, MUStageDifficulty.Type.Easy));
                }
            }
        }
        return musicUnitList;
    }

    /// <summary>
    /// Gives the units to the scroll view, then connects each cell's events. A button press re-runs
    /// the selection, and the start of a drag hides the arrows and disables deciding until SetMusic
    /// runs.
    /// </summary>
    public void SetMusicUnit(List<MUSelectPerformanceMusicUnit> cellDataList)
    {
        this._view.SetData(cellDataList, this.FinishMoveAction);
        int num = 0;
        foreach (Transform transform in this._view.transform)
        {
            if (num != 0)
            {
                transform.gameObject.SetActive(true);
            }
            MUSelectPerformanceMusicCell cell = transform.GetComponent<MUSelectPerformanceMusicCell>();
            cell._buttonAction += delegate
            {
                this.FinishMoveAction();
            };
            cell._moving += delegate
            {
                this._isMoving = true;
                this._decideButton.interactable = false;
            };
            cell.Init(true);
        }
    }

    public void UpdateDetailWindowInfo()
    {
        this._musicSelectDetailWidow.UpdateInfo(this._currentcell.GetSelectMusicUnit());
    }

    public void SetSingerName(int id)
    {
        this._musicSelectDetailWidow.SetSingerName(id);
    }

    public void SetSingerName(string setName)
    {
        this._musicSelectDetailWidow.SetSingerName(setName);
    }

    public void SetCameraEnable(bool isEnable)
    {
        this._camera.enabled = isEnable;
    }

    public MUSelectPerformanceMusicUnit GetMusicUnit()
    {
        return this._currentcell.GetSelectMusicUnit();
    }

    /// <summary>
    /// Clearing _currentPlayClipName makes the later SetMusic restart the track even if the same
    /// clip is selected again.
    /// </summary>
    public void FinishMoveAction(bool isDelay, Action action, string npcName = "")
    {
        if (isDelay)
        {
            this._currentPlayClipName = string.Empty;
            base.StartCoroutine(this.coFinishMoveAction(action, npcName));
            return;
        }
    }

    /// <summary>
    /// Selects the active cell with the largest GetDistance as the current one. Distances are
    /// scaled by 10 and truncated, so 0.95 and 0.42 compare as 9 and 4 and the first sorts first.
    /// Values inside the same tenth compare as equal. A stored NPC name overrides the unit's
    /// singer.
    /// </summary>
    public void FinishMoveAction()
    {
        var list = new List<MUSelectPerformanceMusicCell>();
        foreach (Transform transform in _view.transform)
        {
            if (transform.gameObject.activeSelf)
            {
                list.Add(transform.gameObject.GetComponent<MUSelectPerformanceMusicCell>());
            }
        }

        list.Sort((MUSelectPerformanceMusicCell a, MUSelectPerformanceMusicCell b) => (int)(b.GetDistance() * 10f) - (int)(a.GetDistance() * 10f));
        _currentcell = list[0];
        UpdateDetailWindowInfo();
        if (!string.IsNullOrEmpty(this._npcName))
        {
            SetSingerName(this._npcName);
        }
        else
        {
            SetSingerName(_currentcell.GetSelectMusicUnit().currentSelectSinger);
        }
        SetMusic();
    }

    /// <summary>
    /// The NPC name is cleared for the duration of the wait and stored only after the action runs,
    /// so the action and the selection made here show the unit's own singer.
    /// </summary>
    private IEnumerator coFinishMoveAction(Action action, string npcName = "")
    {
        this._npcName = string.Empty;
        List<Transform> list = new List<Transform>();
        foreach (Transform item in this._view.transform)
        {
            list.Add(item);
        }
        int activeVal = 0;
        // Waits one frame at a time until the view has at least five active children.
        while (activeVal < 5)
        {
            yield return null;
            activeVal = 0;
            foreach (Transform child in this._view.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    activeVal++;
                }
            }
        }
        List<MUSelectPerformanceMusicCell> cellList = new List<MUSelectPerformanceMusicCell>();
        foreach (Transform item2 in this._view.transform)
        {
            if (item2.gameObject.activeSelf)
            {
                cellList.Add(item2.gameObject.GetComponent<MUSelectPerformanceMusicCell>());
            }
        }
        // Keeps waiting while every active cell reports a distance of exactly 1, then selects the
        // same way as FinishMoveAction.
        while (cellList.TrueForAll(this.DelayGetCell))
        {
            yield return null;
        }
        cellList.Sort((MUSelectPerformanceMusicCell a, MUSelectPerformanceMusicCell b) => (int)(b.GetDistance() * 10f) - (int)(a.GetDistance() * 10f));
        this._currentcell = cellList[0];
        this.UpdateDetailWindowInfo();
        this.SetSingerName(this._currentcell.GetSelectMusicUnit().currentSelectSinger);
        action();
        if (npcName != string.Empty)
        {
            this._npcName = npcName;
        }
        this.SetMusic();
    }

    private bool DelayGetCell(MUSelectPerformanceMusicCell cell)
    {
        return cell.GetDistance() == 1f;
    }

    /// <summary>
    /// Ends the moving state even when the track stays the same. The clip name is recorded only
    /// after the fade completes, so a fade that does not complete leaves the old name and a later
    /// call tries again.
    /// </summary>
    public void SetMusic()
    {
        this._isMoving = false;
        this._decideButton.interactable = true;
        Debug.Log("_currentcell.GetSelectMusicInfo().playMusic.name" + this._currentcell.GetSelectMusicUnit().clip.name);
        Debug.Log("_currentPlayClipName" + this._currentPlayClipName);
        if (this._currentcell.GetSelectMusicUnit().clip.name == this._currentPlayClipName)
        {
            return;
        }
        MUGameManager.instance.audioBGM.FadeOutAndStop(0.1f, delegate (bool completion)
        {
            if (completion)
            {
                MUGameManager.instance.audioBGM.Play(this._currentcell.GetSelectMusicUnit().clip, 1f, true, 0f);
                this._currentPlayClipName = this._currentcell.GetSelectMusicUnit().clip.name;
            }
        });
    }

    /// <summary>
    /// Pairs a rank name from the stage's maxRank with the sprite shown for it.
    /// </summary>
    [Serializable]
    public class RankStatus
    {
        public string name;

        public Sprite image;
    }

    [Serializable]
    public class MusicSelectDetailWindow
    {
        /// <summary>
        /// Sets up rich-text labels for the three difficulties, keyed by difficulty type.
        /// </summary>
        public MusicSelectDetailWindow()
        {
            Dictionary<MUStageDifficulty.Type, string> dictionary = new Dictionary<MUStageDifficulty.Type, string>();
            dictionary.Add(MUStageDifficulty.Type.Easy, "<color=#98FB98>EASY</color>");
            dictionary.Add(MUStageDifficulty.Type.Normal, "<color=yellow>NORMAL</color>");
            dictionary.Add(MUStageDifficulty.Type.Hard, "<color=red>HARD</color>");
            this._difficltyContainer = dictionary;
        }

        public void UpdateInfo(MUSelectPerformanceMusicUnit info)
        {
            this._difficulty.text = this._difficltyContainer.SafeGet(info.currentStage.difficulty, null);
            this._musicName.text = info.repertoire.music.title;
            this._musicWriter.text = info.repertoire.music.lyric;
            this._musicCreater.text = info.repertoire.music.compose;
            this._highScore.text = info.currentStage.maxScore.ToString();
            this._combo.text = info.currentStage.maxCombo.ToString();
            this._element.sprite = info.repertoire.stageIcon;
            this._cost.text = "x" + info.currentStage.cost.ToString();
            Sprite sprite = null;
            // The last entry whose name equals maxRank wins. If no entry matches, the rank image
            // is set to null.
            foreach (MUStoryRehearsalTopMenu.RankStatus status in this._rankInfoList)
            {
                if (status.name == info.currentStage.maxRank)
                {
                    sprite = status.image;
                }
            }
            this._rank.sprite = sprite;
        }

        public void SetSingerName(int id)
        {
            string singerName;
            MUADCharacterID.characterID.TryGetValue(id, out singerName);
            this._singer.text = singerName;
        }

        public void SetSingerName(string setName)
        {
            this._singer.text = setName;
        }

        [SerializeField]
        private Image _element;

        [SerializeField]
        private Image _clearRank;

        [SerializeField]
        private Text _difficulty;

        [SerializeField]
        private Text _musicName;

        [SerializeField]
        private Text _musicWriter;

        [SerializeField]
        private Text _musicCreater;

        [SerializeField]
        private Text _singer;

        [SerializeField]
        private Text _highScore;

        [SerializeField]
        private Text _combo;

        [SerializeField]
        private Text _cost;

        [SerializeField]
        private Image _rank;

        [SerializeField]
        private List<MUStoryRehearsalTopMenu.RankStatus> _rankInfoList;

        private Dictionary<MUStageDifficulty.Type, string> _difficltyContainer;
    }

    [SerializeField]
    private MUSelectPerformanceScrollView _view;

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private MUUIButton _selectSingerButton;

    [SerializeField]
    private MUUIButton _decideButton;

    [SerializeField]
    private MUStoryRehearsalTopMenu.MusicSelectDetailWindow _musicSelectDetailWidow;

    /// <summary>
    /// Set from outside through repertoireList. AddResource and Init both enumerate it.
    /// </summary>
    private List<MUSelectPerformanceJWData.RepertoireData> _repertoireList;

    private List<MUSelectPerformanceMusicUnit> _musicUnit;

    /// <summary>
    /// A repertoireId of 0 means no last play is logged, and InitMusicUnit then keeps the plain
    /// order.
    /// </summary>
    private MUSelectPerformanceJWData.PlayLastLogData _logData;

    [SerializeField]
    private Image _rightArrow;

    [SerializeField]
    private Image _leftArrow;

    /// <summary>
    /// Set by a cell's moving event and cleared in SetMusic. Update reads it every frame to hide or
    /// animate the arrows.
    /// </summary>
    private bool _isMoving;

    private List<Sprite> _jacketList;

    /// <summary>
    /// The cell picked by the last selection. The detail window, GetMusicUnit and SetMusic read
    /// from it, so one of the selection routines has to run before them.
    /// </summary>
    private MUSelectPerformanceMusicCell _currentcell;

    /// <summary>
    /// Set when the delayed selection gets an NPC name. The plain FinishMoveAction then shows it
    /// instead of the unit's singer.
    /// </summary>
    private string _npcName;

    /// <summary>
    /// Name of the clip the BGM last switched to, which SetMusic uses to skip restarting the same
    /// track.
    /// </summary>
    private string _currentPlayClipName = string.Empty;
}
