/*
 * Runs a music-selection screen. AddResource queues loads of each repertoire entry's off-vocal
 * clip and jacket texture; Init then builds one music unit per entry and hands the units to a
 * scroll view whose cells report movement and clicks back here. While a cell moves, the arrows
 * hide and the singer and decide buttons are locked. When movement stops, the active cell ranked
 * first by distance becomes current, the detail window is refreshed and the background music
 * switches to that entry's clip. repertoireList and logData must be set, and the jacket loads
 * finished, before Init runs.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

public class MUStoryRegularTopMenu : MUBaseCanvas
{
    /// <summary>
    /// Pairs a rank name with its sprite; UpdateInfo matches the name against the stage's best rank
    /// string.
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
        [SerializeField] private Image _element;
        [SerializeField] private Image _clearRank;
        [SerializeField] private Text _difficulty;
        [SerializeField] private Text _musicName;
        [SerializeField] private Text _musicWriter;
        [SerializeField] private Text _musicCreater;
        [SerializeField] private Text _singer;
        [SerializeField] private Text _highScore;
        [SerializeField] private Text _combo;
        [SerializeField] private Text _cost;
        [SerializeField] private Image _rank;
        [SerializeField] private List<RankStatus> _rankInfoList;
        /// <summary>
        /// Maps each difficulty to a rich-text label with its own colour.
        /// </summary>
        private Dictionary<MUStageDifficulty.Type, string> _difficltyContainer;

        /// <summary>
        /// The map is private and not serialized, so it is not filled from the inspector; the
        /// constructor builds it instead.
        /// </summary>
        public MusicSelectDetailWindow()
        {
            Dictionary<MUStageDifficulty.Type, string> tempContainer = new Dictionary<MUStageDifficulty.Type, string>();
            tempContainer.Add(MUStageDifficulty.Type.Easy, "<color=#98FB98>EASY</color>");
            tempContainer.Add(MUStageDifficulty.Type.Normal, "<color=yellow>NORMAL</color>");
            tempContainer.Add(MUStageDifficulty.Type.Hard, "<color=red>HARD</color>");
            _difficltyContainer = tempContainer;
        }

        public void UpdateInfo(MUSelectPerformanceMusicUnit info)
        {
            _difficulty.text = _difficltyContainer.SafeGet(info.currentStage.difficulty);
            _musicName.text = info.repertoire.music.title;
            _musicWriter.text = info.repertoire.music.lyric;
            _highScore.text = info.currentStage.maxScore.ToString();
            _combo.text = info.currentStage.maxCombo.ToString();
            _element.sprite = info.repertoire.stageIcon;
            _cost.text = "x" + info.currentStage.cost.ToString();
            Sprite imageSource = null;
            // The loop does not stop at a match, so with duplicate names the last entry wins; with
            // no match the rank image gets a null sprite.
            foreach (var rankInfo in _rankInfoList)
            {
                if (rankInfo.name == info.currentStage.maxRank)
                {
                    imageSource = rankInfo.image;
                }
            }
            _rank.sprite = imageSource;
        }

        public void SetSingerName(int id)
        {
            string setName;
            // When the id is absent, setName stays null and that null is what the singer text
            // receives.
            MUADCharacterID.characterID.TryGetValue(id, out setName);
            _singer.text = setName;
        }

        public void SetSingerName(string setName)
        {
            _singer.text = setName;
        }
    }

    /// <summary>
    /// Name of the clip now playing. SetMusic compares against it so the same track is not
    /// restarted; the delayed FinishMoveAction clears it so the next SetMusic restarts playback
    /// even for the same clip.
    /// </summary>
    private string _currentPlayClipName = string.Empty;
    [SerializeField] private MUSelectPerformanceScrollView _view;
    [SerializeField] private Camera _camera;
    [SerializeField] private MUUIButton _selectSingerButton;
    [SerializeField] private MUUIButton _decideButton;
    [SerializeField] private MusicSelectDetailWindow _musicSelectDetailWidow;
    private List<MUSelectPerformanceJWData.RepertoireData> _repertoireList;
    private List<MUSelectPerformanceMusicUnit> _musicUnit;
    private MUSelectPerformanceJWData.PlayLastLogData _logData;
    [SerializeField] private Image _rightArrow;
    [SerializeField] private Image _leftArrow;
    /// <summary>
    /// Set by any cell's moving event and cleared in SetMusic; Update reads it each frame to show
    /// or hide the arrows.
    /// </summary>
    private bool _isMoving;
    /// <summary>
    /// Filled by the jacket load callbacks in AddResource and searched by GetMockSprite, so the
    /// loads must finish before the music units are built.
    /// </summary>
    private List<Sprite> _jacketList;
    private MUSelectPerformanceMusicCell _currentcell;
    /// <summary>
    /// When non-empty, FinishMoveAction shows this name as the singer instead of the unit's own
    /// singer. The coroutine clears it at its start and stores the new name at its end.
    /// </summary>
    private string _npcName;

    public List<MUSelectPerformanceJWData.RepertoireData> repertoireList
    {
        get
        {
            return _repertoireList;
        }
        set
        {
            _repertoireList = value;
        }
    }

    public List<MUSelectPerformanceMusicUnit> musicUnit
    {
        get
        {
            return _musicUnit;
        }
    }

    public MUSelectPerformanceJWData.PlayLastLogData logData
    {
        get
        {
            return _logData;
        }
        set
        {
            _logData = value;
        }
    }

    /// <summary>
    /// Attaches stage icons, builds the units and binds them to the view. A non-zero repertoireId
    /// moves the view to that entry's index in the repertoire list; 0 or a missing id leaves the
    /// position unchanged.
    /// </summary>
    public void Init(List<MUStory.StageIconData> list, int repertoireId = 0)
    {
        foreach (var repertoire in _repertoireList)
        {
            repertoire.SetStageIcon(list);
        }
        _musicUnit = InitMusicUnit(_repertoireList);
        SetMusicUnit(_musicUnit);
        _selectSingerButton.interactable = true;
        _decideButton.interactable = true;
        if (_repertoireList != null && repertoireId != 0)
        {
            int focusIndex = _repertoireList.FindIndex((MUSelectPerformanceJWData.RepertoireData d) => { return d.repertoireId == repertoireId; });
            if (focusIndex >= 0)
            {
                _view.currentPosition = focusIndex;
            }
        }
    }

    /// <summary>
    /// Appends two requests per entry; their results arrive later through the callbacks.
    /// </summary>
    public void AddResource(List<UUResources.IRequest> requests)
    {
        _jacketList = new List<Sprite>();
        foreach (var repertoire in _repertoireList)
        {
            requests.Add(new UUResources.Request<AudioClip>("sound/" + repertoire.music.offVocalClip, (UUResources.Result<AudioClip> result) =>
                {
                    // The loaded clip is matched by asset name, so every entry that shares that
                    // off-vocal clip name receives it.
                    foreach (var r in _repertoireList)
                    {
                        if (r.music.offVocalClip == result.asset.name)
                        {
                            r.clip = result.asset;
                        }
                    }
                }));

            requests.Add(new UUResources.Request<Texture2D>("musicjacket/"+repertoire.music.jacketId, (UUResources.Result<Texture2D> result) =>
                {
                    var imageSize = new Vector2(result.asset.width, result.asset.height);
                    // The pivot is the centre. The sprite takes the texture's name so
                    // GetMockSprite can match it against a jacketId.
                    var s = Sprite.Create(result.asset, new Rect(Vector2.zero, imageSize), Vector2.one / 2f);
                    s.name = result.asset.name;
                    _jacketList.Add(s);
                }));
        }
    }

    void Update()
    {
        if (_isMoving)
        {
            _rightArrow.SetActive(false);
            _leftArrow.SetActive(false);
        }
        else
        {
            _rightArrow.SetActive(true);
            _leftArrow.SetActive(true);
            // Sin spans -1..1, so the right arrow bobs between x 390 and 410 and the left one
            // between -410 and -390. One cycle takes 2π/10, about 0.63 time units.
            _rightArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10) * 10 + 400, 0, 0);
            _leftArrow.transform.localPosition = new Vector3(Mathf.Sin(Time.time * 10) * -10 + -400, 0, 0);
        }
    }

    /// <summary>
    /// Returns the jacket whose name equals imgName, or the first jacket when none matches. An
    /// empty list makes the first index throw.
    /// </summary>
    private Sprite GetMockSprite(string imgName)
    {
        Sprite changeSprite = _jacketList[0];
        foreach(var jacket in _jacketList)
        {
            if (imgName == jacket.name)
            {
                changeSprite = jacket;
            }
        }
        return changeSprite;
    }

    /// <summary>
    /// When the log names a repertoire, that entry comes first with the logged singer and
    /// difficulty, and the rest follow in list order. Example: entries with ids 1, 2, 3 and a
    /// logged id of 2 give units in the order 2, 1, 3.
    /// </summary>
    public List<MUSelectPerformanceMusicUnit> InitMusicUnit(List<MUSelectPerformanceJWData.RepertoireData> repertoireList)
    {
        var musicUnit = new List<MUSelectPerformanceMusicUnit>();
        // Removing from a copy leaves the caller's list unchanged.
        var pickupList = new List<MUSelectPerformanceJWData.RepertoireData>(repertoireList);
        if (_logData.repertoireId != 0)
        {
            MUSelectPerformanceJWData.RepertoireData removeData = null;
            foreach (var piaku in pickupList)
            {
                if (_logData.repertoireId == piaku.repertoireId)
                {
                    var sprite = GetMockSprite(piaku.music.jacketId);
                    musicUnit.Add(new MUSelectPerformanceMusicUnit(piaku, sprite, _logData.singerId, _logData.difficulty));
                    removeData = piaku;
                }
            }
            if (removeData != null)
            {
                pickupList.Remove(removeData);
            }
            foreach (var piaku in pickupList)
            {
                var sprite = GetMockSprite(piaku.music.jacketId);
                musicUnit.Add(new MUSelectPerformanceMusicUnit(piaku, sprite));
            }
        }
        else
        {
            foreach (var repertoire in repertoireList)
            {
                var sprite = GetMockSprite(repertoire.music.jacketId);
                musicUnit.Add(new MUSelectPerformanceMusicUnit(repertoire, sprite));
            }
        }
        return musicUnit;
    }

    public void SetMusicUnit(List<MUSelectPerformanceMusicUnit> cellDataList)
    {
        _view.SetData(cellDataList, FinishMoveAction);
        var colorValue = 0;
        foreach (Transform t in _view.transform)
        {
            if (colorValue != 0)
            {
                t.gameObject.SetActive(true);
            }
            // Clicking a cell runs the same selection step as the end of a move.
            t.GetComponent<MUSelectPerformanceMusicCell>()._buttonAction += () => FinishMoveAction();
            t.GetComponent<MUSelectPerformanceMusicCell>()._moving += () =>
            {
                // Any cell starting to move hides the arrows (through Update) and locks both
                // buttons until SetMusic unlocks them.
                _isMoving = true; _selectSingerButton.interactable = false; _decideButton.interactable = false;
            };
            t.GetComponent<MUSelectPerformanceMusicCell>().Init();
        }
    }

    public void UpdateDetailWindowInfo()
    {
        _musicSelectDetailWidow.UpdateInfo(_currentcell.GetSelectMusicUnit());
    }

    public void SetSingerName(int id)
    {
        _musicSelectDetailWidow.SetSingerName(id);
    }

    public void SetSingerName(string setName)
    {
        _musicSelectDetailWidow.SetSingerName(setName);
    }

    public void SetCameraEnable(bool isEnable)
    {
        _camera.enabled = isEnable;
    }

    public MUSelectPerformanceMusicUnit GetMusicUnit()
    {
        return _currentcell.GetSelectMusicUnit();
    }

    /// <summary>
    /// Does nothing when isDelay is false. Otherwise it clears the playing-clip name and defers the
    /// selection to the coroutine.
    /// </summary>
    public void FinishMoveAction(bool isDelay, Action action, string npcName = "")
    {
        if (isDelay)
        {
            _currentPlayClipName = string.Empty;
            StartCoroutine(coFinishMoveAction(action, npcName));
            return;
        }
    }

    /// <summary>
    /// Picks the current cell from the active children that carry a cell component. An empty result
    /// makes the first index throw.
    /// </summary>
    public void FinishMoveAction()
    {
        List<MUSelectPerformanceMusicCell> activeList = new List<MUSelectPerformanceMusicCell>();
        foreach (Transform t in _view.transform)
        {
            if (t.gameObject.activeSelf)
            {
                var obj = t.gameObject.GetComponent<MUSelectPerformanceMusicCell>();
                if(obj != null)
                {
                    activeList.Add(obj);
                }
            }
        }
        // Sorts by distance times ten, truncated, highest first. Only tenths count, so 0.93 and
        // 0.97 both become 9 and tie, while 0.97 against 0.85 gives 9 against 8.
        activeList.Sort((MUSelectPerformanceMusicCell a, MUSelectPerformanceMusicCell b) => { return (int)(b.GetDistance() * 10) - (int)(a.GetDistance() * 10); });
        _currentcell = activeList[0];
        UpdateDetailWindowInfo();
        if (!string.IsNullOrEmpty(_npcName))
        {
            SetSingerName(_npcName);
        }
        else
        {
            SetSingerName(_currentcell.GetSelectMusicUnit().currentSelectSinger);
        }
        SetMusic();
    }

    /// <summary>
    /// Waits one frame at a time until at least five children are active. It then waits while every
    /// active cell reports a distance of exactly 1, then picks and shows the current cell. The
    /// caller's action runs after the detail window is updated and before the music changes.
    /// </summary>
    IEnumerator coFinishMoveAction(Action action, string npcName = "")
    {
        _npcName = string.Empty;
        var tList = new List<Transform>();
        foreach (Transform t in _view.transform)
        {
            tList.Add(t);
        }
        var activeVal = 0;
        while(activeVal < 5)
        {
            yield return null;
            activeVal = 0;
            foreach (Transform t in _view.transform)
            {
                if (t.gameObject.activeSelf)
                {
                    activeVal++;
                }
            }
        }
        List<MUSelectPerformanceMusicCell> cellList = new List<MUSelectPerformanceMusicCell>();
        foreach (Transform t in _view.transform)
        {
            if (t.gameObject.activeSelf)
            {
                cellList.Add(t.gameObject.GetComponent<MUSelectPerformanceMusicCell>());
            }
        }
        while(cellList.TrueForAll(DelayGetCell)){
            yield return null;
        }
        cellList.Sort((MUSelectPerformanceMusicCell a, MUSelectPerformanceMusicCell b) => { return (int)(b.GetDistance() * 10) - (int)(a.GetDistance() * 10); });
        _currentcell = cellList[0];
        UpdateDetailWindowInfo();
        // This call always shows the unit's own singer; the stored npcName only affects later
        // FinishMoveAction calls.
        SetSingerName(_currentcell.GetSelectMusicUnit().currentSelectSinger);
        action();
        if (npcName != string.Empty)
        {
            _npcName = npcName;
        }
        SetMusic();
    }

    private bool DelayGetCell(MUSelectPerformanceMusicCell cell)
    {
        // An exact float comparison, so only a distance of exactly 1 counts.
        return cell.GetDistance() == 1 ? true : false;
    }

    /// <summary>
    /// Unlocks the UI on every call, even when the clip is unchanged and nothing else happens.
    /// </summary>
    public void SetMusic()
    {
        _isMoving = false;
        _selectSingerButton.interactable = true;
        _decideButton.interactable = true;
        if (_currentcell.GetSelectMusicUnit().clip.name == _currentPlayClipName)
        {
            return;
        }
        // Fades the current track over 0.1 and plays the new clip only if the fade completes. The
        // clip is read when the callback runs, so a cell that changed during the fade has its own
        // clip played.
        MUGameManager.instance.audioBGM.FadeOutAndStop(0.1f, completion =>
        {
            if (completion)
            {
                MUGameManager.instance.audioBGM.Play(_currentcell.GetSelectMusicUnit().clip, completion: null);
                _currentPlayClipName = _currentcell.GetSelectMusicUnit().clip.name;

            }
        });
    }
}
