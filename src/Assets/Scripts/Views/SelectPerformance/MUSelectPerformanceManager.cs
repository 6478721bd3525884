/*
 * Runs the performance selection scene: a top menu, a music list, a cast setup screen and an event
 * top screen, each a canvas whose visibility this class switches. Button handlers fetch server
 * data the first time it is needed and cache it on the canvases. They then request a screen change
 * through the static ChangeCanvasAction. Update sees the request and runs a fade coroutine that
 * swaps canvases and runs the handler's follow-up action, then waits for the shared
 * _isApiConnecting flag to clear before fading back in. The music and cast canvases are built from
 * Resources the first time their properties are read, and StartActionPart packs the chosen
 * repertoire, singer, performer and costume stats into start data for the action scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using uTools;
using UU;
using static UUResources;
using static UUServerApi;
using static Weltavan.ServerApi.SApis;
using static Weltavan.ServerApi.SApis.Play;
using static Weltavan.ServerApi.SApis.Play.Event;
using static Weltavan.ServerApi.SApis.Play.Rehearsal;
using static Weltavan.ServerApi.SApis.MUServerApisEditCostume;
using MUSelectPerformanceJWData;
using static MUCostumeSettingJWData;

/// <summary>
/// Derives from MUScene and overrides SetupScene and GetDialogRoot, so scene loading calls into
/// SetupScene and dialogs are placed under the UI canvas.
/// </summary>
public class MUSelectPerformanceManager : MUScene
{
    /// <summary>
    /// Screens the scene can switch between. GetCanvas maps only TOP_MENU, SELECT_MUSIC,
    /// SELECT_CAST and EVENT_TOP to a canvas. Length holds the member count, 7, and is not a
    /// screen.
    /// </summary>
    public enum MUSELECT_PERFORMANCE_CHANGE_CANVAS
    {
        TOP_MENU = 0,
        SELECT_MUSIC,
        SELECT_CAST,
        SHOW_START,
        EVENT_TOP,
        EVENT_SELECT_CAST_2D,
        CAST_SELECT,
        Length,
    };
    [SerializeField]
    private MUSelectPerformanceBackGround _bgCanvas;
    [SerializeField]
    private MUSelectPerformanceUIMenu _uiCanvas;
    [SerializeField]
    private MUSelectPerformanceTopMenu _topMenuCanvas;
    [SerializeField]
    private MUSelectPerformanceActor _actorCanvas;
    [SerializeField]
    private MUSelectPerformanceEventTop _eventTopCanvas;
    [SerializeField]
    private MUActorCastSelect _castSelectCanvas;
    /// <summary>
    /// Every canvas that ShowCanvas turns on or off. The two lazily built canvases append
    /// themselves here when created, so a screen switch leaves them alone until they exist.
    /// </summary>
    [SerializeField]
    private List<MUBaseCanvas> _changeCanvasList;
    // 現在のキャンバス
    public static MUSELECT_PERFORMANCE_CHANGE_CANVAS _currentCanvas;
    // 設定したい次のキャンバス
    static private MUSELECT_PERFORMANCE_CHANGE_CANVAS _setCanvas;
    // 前のキャンバス
    static private MUSELECT_PERFORMANCE_CHANGE_CANVAS _prevCanvas;
    // 切り替え中
    static private bool _isChangeAction = false;
    // APIの接続中
    static private bool _isApiConnecting = false;
    // シリーズデータ
    private CostumeSettingSeriesList _seriesList;

    /// <summary>
    /// Assigned as the world camera of the cast canvas when it is instantiated.
    /// </summary>
    [SerializeField]
    private Camera _mainCamera;

    /// <summary>
    /// Stays null until selectMusicCanvas is first read.
    /// </summary>
    private MUSelectPerformanceSelectMusic _selectMusicCanvas;
    /// <summary>
    /// The first read builds the canvas. Unity's overloaded == also treats a destroyed object as
    /// null, so a destroyed canvas would be built again on the next read.
    /// </summary>
    private MUSelectPerformanceSelectMusic selectMusicCanvas
    {
        get
        {
            if (_selectMusicCanvas == null) {
                return CreateSelectMusicCanvas();
            }
            return _selectMusicCanvas;
        }
    }

    /// <summary>
    /// Instantiates the SelectMusicCanvas prefab at (0, 0, -1500), since Vector3.back * 1500 gives
    /// that point. It wires the singer, mission and music button callbacks back to this manager,
    /// then parents the canvas under the manager, keeping its world position by default. It then
    /// registers the canvas in _changeCanvasList so later switches can hide it.
    /// </summary>
    private MUSelectPerformanceSelectMusic CreateSelectMusicCanvas()
    {
        GameObject resource = Resources.Load<GameObject>("SelectMusicCanvas");
        GameObject obj = Instantiate(resource, Vector3.back * 1500f, Quaternion.identity) as GameObject;
        _selectMusicCanvas = obj.GetComponent<MUSelectPerformanceSelectMusic>();
        _selectMusicCanvas.singerSelectAction = OnPushSelectSingerButton;
        _selectMusicCanvas.showMissionAction = OnPushShowMission;
        _selectMusicCanvas.selectMusicAction = OnPushSelectMusicButton;
        _selectMusicCanvas.transform.SetParent(transform);
        _changeCanvasList.Add(_selectMusicCanvas);
        return _selectMusicCanvas;
    }

    private MUSelectPerformanceSelectCast _selectCastCanvas;
    private MUSelectPerformanceSelectCast selectCastCanvas
    {
        get
        {
            if (_selectCastCanvas == null) {
                return CreateSelectCastCanvas();
            }
            return _selectCastCanvas;
        }
    }

    /// <summary>
    /// Builds the cast canvas the same way at (0, 0, -2500). UIWindowPosInit runs before the
    /// callbacks are wired, and the canvas is given _mainCamera as its world camera.
    /// </summary>
    private MUSelectPerformanceSelectCast CreateSelectCastCanvas()
    {
        GameObject resource = Resources.Load<GameObject>("SelectCastCanvas");
        GameObject obj = Instantiate(resource, Vector3.back * 2500f, Quaternion.identity) as GameObject;
        _selectCastCanvas = obj.GetComponent<MUSelectPerformanceSelectCast>();
        _selectCastCanvas.UIWindowPosInit();
        _selectCastCanvas.chooseSingerAction = OnPushChooseSingerButton;
        _selectCastCanvas.selectCastActorAction = OnPushSelectCastActorButton;
        _selectCastCanvas.selectCastAction = OnPushSelectCastButton;
        _selectCastCanvas.showStatusDetailAction = OnPushShowStatusDetailButton;
        _selectCastCanvas.transform.SetParent(transform);
        _changeCanvasList.Add(_selectCastCanvas);
        _selectCastCanvas.GetComponent<Canvas>().worldCamera = _mainCamera;
        return _selectCastCanvas;
    }

    /// <summary>
    /// Reads the performer from the actor canvas and the star attribute of the current music unit.
    /// _seriesList is still null until the series list request started in SetupScene has returned.
    /// </summary>
    public void OnPushShowStatusDetailButton()
    {
        MUSelectPerformanceDialogs.ShowStatusDetail(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
    }

    /// <summary>
    /// Pairs a costume type string with a sprite; the list of these is handed to each repertoire's
    /// SetStageIcon.
    /// </summary>
    [System.Serializable]
    public class StageIconData
    {
        public string costumeType;
        public Sprite icon;
    }

    /// <summary>
    /// Clips are looked up by name in GetMockClip.
    /// </summary>
    [SerializeField]
    private List<AudioClip> _clipList;
    [SerializeField]
    private List<StageIconData> _stageIconList;

    /// <summary>
    /// Scans every clip without stopping early, so with duplicate names the last match wins. When
    /// nothing matches it returns the first clip: with clips A and B, a request for C returns A. An
    /// empty list would throw ArgumentOutOfRangeException in that case.
    /// </summary>
    private AudioClip GetMockClip(string clipName)
    {
        AudioClip clip = null;
        foreach (var audio in _clipList) {
            if (clipName == audio.name) {
                clip = audio;
            }
        }
        if (clip == null) {
            return _clipList[0];
        } else {
            return clip;
        }
    }

    /// <summary>
    /// Dialogs opened by the scene are parented under the UI canvas's dialog root.
    /// </summary>
    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.GetDialogRoot();
    }

    /// <summary>
    /// The static canvas state outlives a single load of the scene, so it is reset here before
    /// anything else runs.
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // Cleared first because a previous visit could have left the static flag set.
        _isApiConnecting = false;
        _castSelectCanvas.SetDrawMode(false, null);
        // Passes an empty completion. The series list is only stored in _seriesList for later
        // status windows and StartActionPart, and loading does not wait for it.
        CallCostumeMasterSeriesListDataApi(() => { });
        // Scene completion waits on the event info, because the top image path comes from the
        // rendition that this call fills in.
        CallEventInfoApi(() => {
            var requests = new List<IRequest>();

            // テクスチャーの取得
            requests.Add(new Request<Texture>(_eventTopCanvas.rendition.images.top, (Result<Texture> result) => {
                _eventTopCanvas.rendition.images.topImage = result.asset;
                // Compares local DateTime.Now with the rendition's close date. The top image is
                // stored in both cases, but the top menu label is only replaced while the event is
                // still open.
                if (DateTime.Now < _eventTopCanvas.rendition.closeDate) {
                    _topMenuCanvas.eventTopLabel = result.asset;
                }
            }));
            // May append the tutorial slide's own resource requests to the same list and returns
            // the slide, or null when there is nothing to show.
            MUTutorialSlide slide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Story, requests);

            // The else branch reports full progress and completes immediately when no request was
            // queued.
            if (requests.Count > 0) {
                // completion runs before the slide is shown, so the scene is ready when the
                // tutorial appears.
                RequestGroup.LoadGroup(requests.ToArray(), (Result<UnityEngine.Object> result) => {
                    completion();
                    if (slide != null) {
                        MUTutorialSlide.Show(slide);
                    };
                },
                (float pv) => { progress(pv); },
                null);
            }
            else {
                progress(1.0f);
                completion();
            }
        });

        // These lines run as soon as the two API calls have been issued, without waiting for their
        // callbacks, so the top menu is shown while loading continues.
        _isChangeAction = false;
        _currentCanvas = MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU;
        ShowCanvas(_topMenuCanvas);
    }

    /// <summary>
    /// The request's callback converts the downloaded Texture2D into a sprite covering the whole
    /// texture with its pivot at (0.5, 0.5), since Vector2.one / 2 gives that point.
    /// </summary>
    private void CallWWWResourceTexture(string path, Action<Sprite> completion)
    {
        var requests = new List<IRequest>();
        requests.Add(new Request<Texture2D>(path, (Result<Texture2D> result) => {
            var tex = result.asset;
            var texSize = new Vector2(tex.width, tex.height);
            Sprite sp = Sprite.Create(tex, new Rect(Vector2.zero, texSize), Vector2.one / 2f);
            completion(sp);
        }));
    }

    /// <summary>
    /// Yields on the WWW object until the download ends. On an error the completion receives null,
    /// so callers must handle a missing sprite.
    /// </summary>
    private IEnumerator coCallWWWResourceTexture(string path, Action<Sprite> completion)
    {
        var www = new WWW(path);
        yield return www;
        if (www.error == null) {
            var tex = www.texture;
            var texSize = new Vector2(tex.width, tex.height);
            Sprite sp = Sprite.Create(tex, new Rect(Vector2.zero, texSize), Vector2.one / 2f);
            completion(sp);
        }
        else {
            completion(null);
        }
    }

    /// <summary>
    /// Each Call*Api method follows one pattern: set _isApiConnecting, send one API, parse the
    /// response into a canvas field, then clear the flag and call completion. The flag is a single
    /// bool shared by all of them, so when two calls overlap, as in SetupScene, the first one to
    /// finish clears it.
    /// </summary>
    private void CallEventInfoApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Info(delegate (IApi api, Response responce) {
                // Later calls read from this rendition: Reward uses its eventRenditionId and
                // SetupScene uses its images and close date.
                _eventTopCanvas.rendition = JWData.Create<EventRenditionData>(responce.data);
            }),
        },
        delegate () {
            _isApiConnecting = false;
            completion();
        });
    }

    /// <summary>
    /// Depends on CallEventInfoApi having filled the rendition, because its eventRenditionId is
    /// read while the request is built.
    /// </summary>
    private void CallEventRewardDataApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Reward(_eventTopCanvas.rendition.eventRenditionId, delegate (IApi api, Response responce) {
                _eventTopCanvas.rewardData = JWData.Create<EventRewardData>(responce.data);
            }),
        },
        delegate () {
            _isApiConnecting = false;
            completion();
        });
    }

    /// <summary>
    /// Fills repertoireList. OnPushDefaultPerformanceButton treats null there as not loaded yet.
    /// </summary>
    private void CallNormalPreformanceDataApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Weltavan.ServerApi.SApis.Play.List(delegate (IApi api, Response responce) {
                _topMenuCanvas.repertoireList = JWData.Create<RepertoireListData>(responce.data).repertoireList;
            })
        },
        delegate() {
            _isApiConnecting = false;
            completion();
        });
    }

    /// <summary>
    /// Chains three requests: the event list, then the NPC singer, then the costume master data.
    /// completion runs only after all three.
    /// </summary>
    private void CallEventPreformanceDataApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Weltavan.ServerApi.SApis.Play.Event.List(delegate (IApi api, Response responce) {
                _topMenuCanvas.eventRepertoireList = JWData.Create<EventRepertoireListData>(responce.data).repertoireList;
            })
        },
        delegate () {
            _isApiConnecting = false;
            // Builds the event music unit and selects it on the music canvas before the NPC call,
            // which reads the first entry of eventRepertoireList.
            _topMenuCanvas.eventMusicUnit = selectMusicCanvas.InitMusicUnit(_topMenuCanvas.eventRepertoireList);
            selectMusicCanvas.SetMusicUnit(_topMenuCanvas.eventMusicUnit, false, true);
            CallNPCSingerDataApi(delegate () {
                completion();
            });
        });
    }

    /// <summary>
    /// Fills rehearsalRepertoireList, which OnPushRehearsalTopButton checks for null.
    /// </summary>
    private void CallRehearsalPreformanceDataApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Weltavan.ServerApi.SApis.Play.Rehearsal.List(delegate (IApi api, Response responce) {
                _topMenuCanvas.rehearsalRepertoireList = JWData.Create<RepertoireListData>(responce.data).repertoireList;
            })
        },
        delegate () {
            _isApiConnecting = false;
            completion();
        });
    }

    /// <summary>
    /// The series list is read from the "result" key of the response's data dictionary.
    /// </summary>
    private void CallCostumeMasterSeriesListDataApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(new CostumeSettingSeriesListSendData(), delegate (IApi api, Response responce) {
                _seriesList = JWData.Create<CostumeSettingSeriesList>(SafeValue.AsDictionary(responce.data), "result");
            })
        },
        delegate () {
            _isApiConnecting = false;
            completion();
        });
    }

    /// <summary>
    /// Requires a non-empty eventRepertoireList, because the first entry's eventRenditionId is
    /// sent. Only the first singer in the returned list is kept.
    /// </summary>
    private void CallNPCSingerDataApi(Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Weltavan.ServerApi.SApis.Play.SingerList(_topMenuCanvas.eventRepertoireList[0].eventRenditionId, delegate (IApi api, Response responce) {
                JWDataList<PlayNPCSingerData> data = JWData.Create <JWDataList<PlayNPCSingerData>>(SafeValue.AsDictionary(responce.data), "list");
                selectCastCanvas.npcSinger = data[0];
            })
        },
        delegate () {
            _isApiConnecting = false;
            // The NPC singer's costume ids become the input of the costume master request.
            var ids = selectCastCanvas.npcSinger.costumes;
            CallCostumeMasterDataApi(ids, delegate () {
                completion();
            });
        });
    }

    /// <summary>
    /// The response handler is empty, so this call's effect here is the round trip and the
    /// _isApiConnecting window it holds.
    /// </summary>
    private void CallCostumeMasterDataApi(List<int> ids, Action completion)
    {
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Weltavan.ServerApi.SApis.Costume.MasterList(ids, delegate (IApi api, Response responce) {
            })
        },
        delegate () {
            _isApiConnecting = false;
            completion();
        });
    }

    /// <summary>
    /// Activates the music canvas with its camera off; half a second later the coroutine turns the
    /// camera back on and deactivates the canvas again. Reading selectMusicCanvas here builds the
    /// canvas if it does not exist yet.
    /// </summary>
    private void DelayInit()
    {
        UUExt.SetActive(selectMusicCanvas, true);
        selectMusicCanvas.SetCameraEnable(false);
        StartCoroutine(coDelayInit());
    }

    private IEnumerator coDelayInit()
    {
        yield return new WaitForSeconds(0.5f);
        selectMusicCanvas.SetCameraEnable(true);
        UUExt.SetActive(selectMusicCanvas, false);
    }

    /// <summary>
    /// Polls for a pending request each frame. coChangeCanvas clears the flag in its first
    /// statement, which runs synchronously inside StartCoroutine, so each request starts only one
    /// coroutine.
    /// </summary>
    void Update()
    {
        if (_isChangeAction == false) {
            return;
        }

        StartCoroutine(coChangeCanvas(_action));
    }

    /// <summary>
    /// Holds the follow-up action of the pending request; each new request overwrites it.
    /// </summary>
    static Action _action;
    /// <summary>
    /// Static so any code can request a switch without a reference to the manager. It only records
    /// the request, and the switch happens on the manager's next Update. If two requests arrive
    /// before then, the last target and action win.
    /// </summary>
    public static void ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS c, Action a = null)
    {
        _setCanvas = c;
        _isChangeAction = true;
        _action = null;
        _action = a;
    }

    /// <summary>
    /// SHOW_START, EVENT_SELECT_CAST_2D, CAST_SELECT and Length all fall to the default branch and
    /// give null.
    /// </summary>
    private MUBaseCanvas GetCanvas(MUSELECT_PERFORMANCE_CHANGE_CANVAS c)
    {
        switch (c)
        {
			case MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU:
                return _topMenuCanvas;
            case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC:
                return selectMusicCanvas;
            case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_CAST:
                return selectCastCanvas;
            case MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_TOP:
                return _eventTopCanvas;
            default:
                return null;
        }
    }

    /// <summary>
    /// Reads the static _setCanvas rather than taking a parameter. When GetCanvas returns null,
    /// visibility is left unchanged.
    /// </summary>
    private void ChangeCanvas()
    {
        MUBaseCanvas next = GetCanvas(_setCanvas);
        if (next == null) {
            return;
        }
        ShowCanvas(next);
    }

    /// <summary>
    /// Matches canvases by canvasName, not by reference, so every listed canvas sharing the
    /// target's name is turned on. For a list of top and music canvases with music as the target,
    /// top is turned off and music on.
    /// </summary>
    private void ShowCanvas(MUBaseCanvas target)
    {
        foreach (var canvas in _changeCanvasList)
        {
            bool active = canvas.canvasName == target.canvasName;
            canvas.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Length of each half of the fade. A full switch takes at least 0.4 seconds, plus any time
    /// spent waiting on the API flag.
    /// </summary>
    static readonly float _defaultDelayTime = 0.2f;
    /// <summary>
    /// Clears the flag before its first yield. For CAST_SELECT or Length no case matches, so the
    /// request is dropped and its action never runs.
    /// </summary>
    private IEnumerator coChangeCanvas(Action action = null)
    {
        _isChangeAction = false;
        switch (_setCanvas)
        {
		case MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU:
        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC:
            yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
            break;
        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_CAST:
            yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
            break;
        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SHOW_START:
            yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
            break;
        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_TOP:
            yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
            break;
        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_SELECT_CAST_2D:
            yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
            break;
        }

        yield break;
    }

	/// <summary>
	/// Uses the same fade as coChangeCanvasAction, but does not update _prevCanvas or
	/// _currentCanvas and does not wait for the API flag.
	/// </summary>
	private IEnumerator coChangeGuestCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS from_, MUSELECT_PERFORMANCE_CHANGE_CANVAS to_, Action action = null)
    {
        MUBaseCanvas current = GetCanvas(from_);
        MUBaseCanvas next = GetCanvas(to_);

        // Buttons on both canvases stay off during the fade, so a second tap cannot start another
        // switch mid transition.
        current.SetButtonEnable(false);
        next.SetButtonEnable(false);

        _uiCanvas.fadeImage.enabled = true;
        // Starts an alpha tween on the fade image and then waits the same _defaultDelayTime, so
        // the swap below happens once the tween has run.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0.0f, 1.0f);
        yield return new WaitForSeconds(_defaultDelayTime);

        current.group.alpha = 0.0f;
        next.group.alpha = 1.0f;
        ChangeCanvas();
        if (action != null) {
            action();
        }
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0.0f);
        yield return new WaitForSeconds(_defaultDelayTime);
        _uiCanvas.fadeImage.enabled = false;

        current.SetButtonEnable(true);
        next.SetButtonEnable(true);

        yield break;
	}

    /// <summary>
    /// Main switch sequence: fade out, swap canvases, run the action, record the new screen, wait
    /// for API calls, then fade back in.
    /// </summary>
    private IEnumerator coChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS from_, MUSELECT_PERFORMANCE_CHANGE_CANVAS to_, Action action = null)
    {
        MUBaseCanvas current = GetCanvas(from_);
        MUBaseCanvas next = GetCanvas(to_);

        current.SetButtonEnable(false);
        next.SetButtonEnable(false);

        _uiCanvas.fadeImage.enabled = true;
        // The fade image is enabled before tweening and waited on, so the canvas swap below
        // happens under the cover.
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0.0f, 1.0f);
        yield return new WaitForSeconds(_defaultDelayTime);

        // Group alpha is set by hand as well as through the active state that ChangeCanvas sets.
        current.group.alpha = 0.0f;
        next.group.alpha = 1.0f;
        ChangeCanvas();
        // The action runs while the screen is covered. It may start a Call*Api request, and the
        // flag that request sets holds the fade below.
        if (action != null) {
            action();
        }

        // Updated only after the action, so inside the action _currentCanvas still names the
        // screen being left.
        _prevCanvas = _currentCanvas;
        _currentCanvas = _setCanvas;

        // Waits one frame at a time while any Call*Api request is in flight. If the flag stays
        // set, the fade never lifts and the buttons stay off.
        while (_isApiConnecting) {
            yield return null;
        }

        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0.0f);
        yield return new WaitForSeconds(_defaultDelayTime);
        _uiCanvas.fadeImage.enabled = false;

        // Buttons come back on only after the fade image is disabled again.
        current.SetButtonEnable(true);
        next.SetButtonEnable(true);

        yield break;
    }

    /// <summary>
    /// Back navigation depends on _currentCanvas and, on the music and cast screens, on the
    /// repertoire's eventRenditionId. Id 0 takes the branches labelled Normal, -1 those labelled
    /// Rehearsal, and any other id the event branches.
    /// </summary>
    public void OnPushReturnButton()
    {
        switch (_currentCanvas) {
        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU:
            // Returns to the previous scene when the game manager can; otherwise it changes to
            // Home.
            if (MUGameManager.instance.GoBackToPrevScene() == false) {
                MUGame.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
            }
            break;

        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC:
            // Ids 0 and -1 both go back to the top menu, and the BGM fade starts immediately here.
            // In the event branch the fade runs inside the action instead, under the cover.
            if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == 0) {
                MUGameManager.instance.audioBGM.Fade(1.0f, 1.0f, null);
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU, () => {
                    _uiCanvas.UpdateSceneLabel("TopMenu");
                });
            } else  if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == -1) {
                MUGameManager.instance.audioBGM.Fade(1.0f, 1.0f, null);
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU, () => {
                    _uiCanvas.UpdateSceneLabel("TopMenu");
                });
            } else {
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_TOP, () => {
                    MUGameManager.instance.audioBGM.Fade(1.0f, 1.0f, null);
                    _uiCanvas.UpdateSceneLabel("EventTop");
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.EVENT_TOP_SELECT);
                });
            }
            break;

        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_CAST:
            // Each branch goes back to the music screen, with a label and background chosen by the
            // same id.
            if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == 0) {
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC, () => {
                    _uiCanvas.UpdateSceneLabel("SelectMusicNormal");
                    _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.NONE);
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.COMMON);
                });
            } else if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == -1) {
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC, () => {
                    _uiCanvas.UpdateSceneLabel("SelectMusicRehearsal");
                    _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.NONE);
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.COMMON);
                });
            } else {
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC, () => {
                    _uiCanvas.UpdateSceneLabel("EventTop");
                    _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.NONE);
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.EVENT_SELECT_MUSIC);
                });
            }
            break;

        case MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_TOP:
            // Back on the event screen depends on its sub-state. TOP and STORY leave for the top
            // menu and reset the event canvas. REWARD stays on the same canvas. Any other state
            // does nothing.
            switch (_eventTopCanvas.state) {
            case MUSelectPerformanceEventTop.STATE.TOP:
            case MUSelectPerformanceEventTop.STATE.STORY:
                ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.TOP_MENU, () => {
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.COMMON);
                    _eventTopCanvas.ResetState();
                    _uiCanvas.ActiveHeader(true);
                    _uiCanvas.UpdateSceneLabel("TopMenu");
                });
                break;
            case MUSelectPerformanceEventTop.STATE.REWARD:
                    // No ChangeCanvasAction is requested here, so the canvas stays the same and
                    // only the actor mode, actor action and label change.
                    _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.NONE);
                    _eventTopCanvas.SetActorAction();
                    _uiCanvas.UpdateSceneLabel("EventTop");
                break;
            }
            break;
        }
    }

    /// <summary>
    /// Closes the cast select overlay without applying anything.
    /// </summary>
    public void OnPushCastSelectActorOKButton()
    {
        _castSelectCanvas.SetDrawMode(false, null);
    }

    /// <summary>
    /// Loads on first use and then calls itself. The second pass takes the else branch because
    /// repertoireList is no longer null.
    /// </summary>
    public void OnPushDefaultPerformanceButton()
    {
        if (_topMenuCanvas.repertoireList == null) {
            CallNormalPreformanceDataApi(() => {
                // Each repertoire gets a clip found by its off-vocal clip name and a stage icon
                // before the music unit is built from the list.
                foreach (var i in _topMenuCanvas.repertoireList) {
                    i.clip = GetMockClip(i.music.offVocalClip);
                    i.SetStageIcon(_stageIconList);
                }
                _topMenuCanvas.musicUnit = selectMusicCanvas.InitMusicUnit(_topMenuCanvas.repertoireList);
                OnPushDefaultPerformanceButton();
            });
        } else {
            // After the switch and the list's move animation, refreshes the detail window, singer
            // and music. It then fetches the singer list for the current singer and refreshes the
            // status window once the response has replaced singerList.
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC, () => {
                _uiCanvas.UpdateSceneLabel("SelectMusicNormal");
                selectMusicCanvas.SetMusicUnit(_topMenuCanvas.musicUnit, true, false);
                //選択してからの位置
                selectMusicCanvas.FinishMoveAction(true, () => {
                    selectMusicCanvas.UpdateDetailWindowInfo();
                    _actorCanvas.SetSingerAppearance(selectMusicCanvas.GetMusicUnit().currentSelectSinger);
                    selectMusicCanvas.SetMusic();
                    selectMusicCanvas.SetSingerName(selectMusicCanvas.GetMusicUnit().currentSelectSinger);

                    MUServerApi.instance.InvokeWWW(new IApi[]
                    {
                        new SingerList(selectMusicCanvas.GetMusicUnit().currentSelectSinger, delegate (IApi api, Response responce) {
                            var list = JWData.Create<JWDataList<PlaySingerList>>(SafeValue.AsDictionary(responce.data), "list");
                            selectCastCanvas.singerList = list;
                        })
                    },
                    delegate () {
                        selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
                    });
            });
            });
        }
    }

    /// <summary>
    /// Follows the same lazy load and recursion as the normal path, with the rehearsal list and
    /// unit. The singer name is shown as "-" and the singer list is requested with id 0.
    /// </summary>
    public void OnPushRehearsalTopButton()
    {
        if (_topMenuCanvas.rehearsalRepertoireList == null) {
            CallRehearsalPreformanceDataApi(() => {
                foreach (var i in _topMenuCanvas.rehearsalRepertoireList) {
                    i.clip = GetMockClip(i.music.offVocalClip);
                    i.SetStageIcon(_stageIconList);
                }
                _topMenuCanvas.rehearsalMusicUnit = selectMusicCanvas.InitMusicUnit(_topMenuCanvas.rehearsalRepertoireList);
                OnPushRehearsalTopButton();
            });
        } else {
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC, () => {
                _uiCanvas.UpdateSceneLabel("SelectMusicRehearsal");
                selectMusicCanvas.SetMusicUnit(_topMenuCanvas.rehearsalMusicUnit, false, false);
                //選択してからの位置
                selectMusicCanvas.FinishMoveAction(true, () => {
                    selectMusicCanvas.UpdateDetailWindowInfo();
                    selectMusicCanvas.SetMusic();
                    selectMusicCanvas.SetSingerName("-");

                    MUServerApi.instance.InvokeWWW(new IApi[]
                    {
                        new SingerList(0, delegate (IApi api, Response responce) {
                            var list = JWData.Create<JWDataList<PlaySingerList>>(SafeValue.AsDictionary(responce.data), "list");
                            selectCastCanvas.singerList = list;
                        })
                    },
                    delegate () {
                        selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
                    });
            });
            });
        }
    }

    /// <summary>
    /// Reward data is fetched on the first visit only. The fetch runs inside the switch action, so
    /// the fade waits for it. Later visits reuse rewardData and skip Init.
    /// </summary>
    public void OnPushEventTopButton()
    {
        if (_eventTopCanvas.rewardData == null) {
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_TOP, () => {
                CallEventRewardDataApi(() => {
                    // Init runs only after the reward data has arrived.
                    _eventTopCanvas.Init();
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.EVENT_TOP_SELECT);
                    _eventTopCanvas.SetActorAction();
                    _uiCanvas.ActiveHeader(false);
                    _uiCanvas.UpdateSceneLabel("EventTop");
                });
            });
        } else {
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.EVENT_TOP, () => {
                _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.EVENT_TOP_SELECT);
                _eventTopCanvas.SetActorAction();
                _uiCanvas.ActiveHeader(false);
                _uiCanvas.UpdateSceneLabel("EventTop");
            });
        }
    }

    /// <summary>
    /// The cast screen is set up differently for ids 0, -1 and any other id. All three switch to
    /// SELECT_CAST.
    /// </summary>
    public void OnPushSelectMusicButton()
    {
        if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == 0) {
            // Normal: shows the chosen singer and fetches the singer list before refreshing the
            // status window.
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_CAST, () => {
                _uiCanvas.UpdateSceneLabel("SelectCast");
                _actorCanvas.SetSingerAppearance(selectMusicCanvas.GetMusicUnit().currentSelectSinger);
                _actorCanvas.SetPerformerAppearance();
                _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.SELECT_CAST);
                _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.SELECT_CAST);

                MUServerApi.instance.InvokeWWW(new IApi[]
                {
                    new SingerList(selectMusicCanvas.GetMusicUnit().currentSelectSinger, delegate (IApi api, Response responce) {
                        var list = JWData.Create<JWDataList<PlaySingerList>>(SafeValue.AsDictionary(responce.data), "list");
                        selectCastCanvas.singerList = list;
                    })
                },
                delegate () {
                    selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
                });
            });
        }
        else if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == -1) {
            // Rehearsal: no singer appearance and no singer list request, and the status window is
            // refreshed at once with both flags false.
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_CAST, () => {
                _uiCanvas.UpdateSceneLabel("SelectCast");
                _actorCanvas.SetPerformerAppearance();
                _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.SHOW_REHEARSAL);
                _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.SELECT_CAST);
                selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr, false, false);
            });
        }
        else {
            // Event: performers come from the repertoire's performer list and the status window
            // flags are both true.
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_CAST, () => {
                _uiCanvas.UpdateSceneLabel("SelectCast");
                _actorCanvas.SetPerformerAppearance(selectMusicCanvas.GetMusicUnit().repertoire.GetPerformerList());
                //アクティブ処理を行っていないので
                selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr, true, true);
                _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.SELECT_CAST_THREE);
                _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.EVENT_SELECT_CAST);
            });
        }
    }

	/// <summary>
	/// Opens a picker over the repertoire's singers with the current choice preselected. The cancel
	/// callback does nothing.
	/// </summary>
	public void OnPushSelectSingerButton()
	{
        MUSelectPerformanceDialogs.ShowSelectSinger(selectMusicCanvas.GetMusicUnit().repertoire.GetSingerList(), selectMusicCanvas.GetMusicUnit().currentSelectSinger, 
        (int id) => {
            // Stored on the music unit; StartActionPart later uses it as singerId and to pick the
            // stage resource.
            selectMusicCanvas.GetMusicUnit().currentSelectSinger = id;
            _actorCanvas.SetSingerAppearance(id);
            selectMusicCanvas.UpdateDetailWindowInfo();
            selectMusicCanvas.SetSingerName(id);

            MUServerApi.instance.InvokeWWW(new IApi[]
            {
                new SingerList(id, delegate (IApi api, Response responce) {
                    var list = JWData.Create<JWDataList<PlaySingerList>>(SafeValue.AsDictionary(responce.data), "list");
                    selectCastCanvas.singerList = list;
                })
            },
            delegate () {
                selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
            });
        }, () => {

        });
	}

	/// <summary>
	/// Fetches the mission data for the repertoire and current difficulty, preloads its resources,
	/// then shows the mission dialog.
	/// </summary>
	public void OnPushShowMission()
	{
        MURepertoireMissionData missionData = null;
        var missionId = selectMusicCanvas.GetMusicUnit().repertoire.repertoireMissionId;
        var difficulty = selectMusicCanvas.GetMusicUnit().currentStage.difficulty;
        MUServerApi.instance.InvokeWWW(new IApi[]
        {
            new Play.Mission(missionId, difficulty, delegate (IApi api, Response responce) {
                // Assigned in the response handler; the completion below reads it.
                missionData = JWData.Create<MURepertoireMissionData>(responce.data);
            })
        },
        delegate () {
            var requests = new List<IRequest>();
            // Builds the path with Path.Combine("icon", resourceId) using the platform separator.
            // It requires at least one combo entry. The callback is empty, so the request only
            // preloads the sprite.
            requests.Add(new Request<Sprite>(Path.Combine("icon", missionData.missionDataList.comboList[0].reward.resourceId), (Result<Sprite> result) => {
            }));

            missionData.missionDataList.AddResourcesRequests(requests);

            // The dialog opens only after the whole resource group has loaded.
            RequestGroup.LoadGroup(requests.ToArray(), (Result<UnityEngine.Object> result) => {
                MUDialogs.ShowSongMissions(missionData.missionDataList);
            });
        });
	}

    // 編成に進む
    public void OnPushSelectCastButton()
    {
        // StartActionPart runs from the start dialog's confirm.
        MUSelectPerformanceDialogs.ShowStart(selectMusicCanvas.GetMusicUnit(), StartActionPart);
    }

    private bool isActionPart = false;

    /// <summary>
    /// Checks tickets, computes the performer's stats with costume and series data, fills start
    /// data by repertoire type, and changes to the action scene.
    /// </summary>
    private void StartActionPart()
    {
        var ownUserData = MUGameManager.instance.ownUserData;
        var musicUnit = selectMusicCanvas.GetMusicUnit();
        // Not enough tickets ends the method with a dialog that offers the ticket shop; for
        // example 2 tickets against a cost of 3 stops here without a scene change.
        if (ownUserData.ticket < musicUnit.currentStage.cost) {
            MUDialogs.Show("チケット不足", "チケットが不足しています", () => {
                MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket);
            }, "チケット購入へ", null, "閉じる", null);
            return;
        }

        MUACStartData startData = new MUACStartData();

        var actorData = ownUserData.GetActorData(_actorCanvas.GetPerformerId());
        List<MUCostumeData> costumes = new List<MUCostumeData>();
        // Costume id 0 is skipped; the other ids are looked up in the user's owned costumes.
        foreach (var id in actorData.costumes) {
            if (id != 0) costumes.Add(ownUserData.costumes.AtId(id));
        }
        CostumeSettingSeriesListInfo seriesListInfo = null;
        // A series entry applies only when exactly two costumes share a series id. With two
        // costumes of series 4, the last entry of _seriesList.result with costumeseriesid 4 is
        // used; otherwise it stays null. _seriesList must have loaded by this point.
        if (costumes.Count == 2 && (costumes[0].seriesid == costumes[1].seriesid)) {
            foreach (var series in _seriesList.result) {
                if (series.costumeseriesid == costumes[0].seriesid) {
                    seriesListInfo = series;
                }
            }
        }
        var status = new MUOutputStatus.Status(actorData, actorData.costumes, seriesListInfo, musicUnit.repertoire.starAttr, null);
        isActionPart = true;
        // Start data depends on the repertoire id: 0 uses the friend singer chosen on the cast
        // screen, -1 uses the same singer data with singer id 0, and any other id uses the NPC
        // singer.
        if (musicUnit.repertoire.eventRenditionId == 0) {
            startData.singerType = selectCastCanvas.currentSingerData.singerType;
            startData.singerId = musicUnit.currentSelectSinger;
            // The stage resource is indexed by singerId - 1, so singer 3 uses
            // stageResourceList[2]. singerId must be at least 1 and within the list.
            startData.stageName = musicUnit.currentStage.stageResourceList[startData.singerId - 1].resourceId;
            startData.singerOwnerRank = selectCastCanvas.currentSingerData.singerOwnerRank;
            startData.singerOwnerName = selectCastCanvas.currentSingerData.singerOwnerName;
            startData.singerOwnerId = selectCastCanvas.currentSingerData.singerOwnerId;
            // With one singer costume only singerTops is set; otherwise tops and bottoms come from
            // the first two singer appearances.
            if (selectCastCanvas.currentSingerData.costumes.Count == 1) {
                startData.singerTops = _actorCanvas.GetSingerAppearances()[0].id;
            }
            else {
                startData.singerTops = _actorCanvas.GetSingerAppearances()[0].id;
                startData.singerBottoms = _actorCanvas.GetSingerAppearances()[1].id;
            }
        }
        else if (musicUnit.repertoire.eventRenditionId == -1) {
            startData.singerType = selectCastCanvas.currentSingerData.singerType;
            startData.singerId = 0;
            startData.stageName = musicUnit.currentStage.stageResourceList[0].resourceId;
            startData.singerOwnerRank = selectCastCanvas.currentSingerData.singerOwnerRank;
            startData.singerOwnerName = selectCastCanvas.currentSingerData.singerOwnerName;
            startData.singerOwnerId = selectCastCanvas.currentSingerData.singerOwnerId;
        }
        else {
            // The NPC singer is the one stored by CallNPCSingerDataApi, and its singer id is fixed
            // at 8800.
            startData.singerType = selectCastCanvas.npcSinger.singerType;
            startData.singerId = 8800;
            startData.stageName = musicUnit.currentStage.stageResourceList[0].resourceId;
            startData.singerOwnerRank = selectCastCanvas.npcSinger.singerOwnerRank;
            startData.singerOwnerName = selectCastCanvas.npcSinger.singerOwnerName;
            startData.singerOwnerId = selectCastCanvas.npcSinger.singerOwnerId;
        }
        MUActStatus actStatus;
        actStatus = new MUActStatus();
        // Only rhythm, technique, physical and charisma are copied from the computed status into
        // the action status.
        actStatus.rhythm = status.rhythm;
        actStatus.technique = status.technique;
        actStatus.physical = status.physical;
        actStatus.charisma = status.charisma;
        startData.actStatus = actStatus;
        startData.repertoireId = musicUnit.repertoire.repertoireId;
        startData.difficulty = musicUnit.currentStage.difficulty;
        startData.stageDisplayName = musicUnit.repertoire.music.title;
        startData.isSingerFollowed = false;
        startData.eventRenditionId = musicUnit.repertoire.eventRenditionId;
        // The performer id is cast to the MUChara.ID enum.
        startData.performerId = (MUChara.ID)_actorCanvas.GetPerformerId();
        startData.announceVoiceId = musicUnit.repertoire.announceVoiceId;
        // startData is passed as the scene data of the action scene.
        MUGame.ChangeScene(MUSceneID.ActionPart, startData, MUSceneTransitionType.ActionPart);
    }

    //設定のタップ
    public void OnPushSelectCastActorButton()
    {
        // The first callback prepares the overlay as the dialog opens, the second applies the
        // choice and the third cancels.
        MUCastSelectDialog.GetContentDialog(false).ShowWithButton("パフォーマー選択", () => {
            if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == 0) {
                // Normal repertoire: the list holds only the current singer id.
                List<int> list = new List<int>{ _actorCanvas.GetSingerId() };
                _castSelectCanvas.SetDrawMode(true, list, _actorCanvas.GetPerformerId());
            } else {
                // Every other repertoire starts from ids 1 to 8 and removes each listed performer;
                // performers {2, 5} leave {1, 3, 4, 6, 7, 8}. List.Remove ignores ids that are not
                // present.
                List<int> list = new List<int>{ 1, 2, 3, 4, 5, 6, 7, 8 };
                foreach (var id in selectMusicCanvas.GetMusicUnit().repertoire.GetPerformerList()) {
                    list.Remove(id);
                }
                _castSelectCanvas.SetDrawMode(true, list, _actorCanvas.GetPerformerId());
            }
        }, () => {
            //設定画面に戻ってアクターを再描画
            _actorCanvas.SetPerformerAppearance(_castSelectCanvas.GetAppearance());
            // The status window is refreshed with the same per-type flags as in
            // OnPushSelectMusicButton.
            if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == 0) {
                selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
            } else if (selectMusicCanvas.GetMusicUnit().repertoire.eventRenditionId == -1) {
                selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr, false, false);
            } else {
                selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr, true, true);
            }

            // The overlay closes after the new appearance has been applied.
            _castSelectCanvas.SetDrawMode(false, null);
        }, "設定", () => {
            _castSelectCanvas.SetDrawMode(false, null);
        }, "戻る");
    }

    /// <summary>
    /// Fades the BGM and passes the performer id as the EditCostume scene data.
    /// </summary>
    public void OnPushEditCostumeButton()
    {
        MUGameManager.instance.audioBGM.Fade(1.0f, 1.0f);
        MUGame.ChangeScene(MUSceneID.EditCostume, _actorCanvas.GetPerformerId() as object, MUSceneTransitionType.QuickStar);
    }

    public void OnPushChooseSingerButton()
    {
        // The chosen singer becomes currentSingerData, which StartActionPart reads for singer type
        // and owner fields.
        MUSelectPerformanceSelectFriendDialogContent.Show(selectCastCanvas.singerList, (PlaySingerList singerData) => {
            _actorCanvas.SetSingerAppearance(singerData);
            //アイドルステータスとしてアピールを表示する(選択したアイドルによってアピールが異なる)
            selectCastCanvas.currentSingerData = singerData;
            selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr);
        });
    }

    public void OnPushShowStartButton()
    {
    }

    /// <summary>
    /// Changes to the CreateCostume scene.
    /// </summary>
    public void OnPushPickUpGachaButton()
    {
        MUGame.ChangeScene(MUSceneID.CreateCostume, MUSceneTransitionType.QuickStar);
    }

    public void OnPushEventStoryButton()
    {
        _eventTopCanvas.OnPushEventStory();
    }

    /// <summary>
    /// Loads on first use and then calls itself. The load chain also fetches the NPC singer, so the
    /// else branch can read npcSinger.
    /// </summary>
    public void OnPushEventStandByButton()
    {
        if (_topMenuCanvas.eventRepertoireList == null) {
            CallEventPreformanceDataApi(() => {
                foreach (var i in _topMenuCanvas.eventRepertoireList) {
                    i.clip = GetMockClip(i.music.offVocalClip);
                    i.SetStageIcon(_stageIconList);
                }
                _topMenuCanvas.eventMusicUnit = selectMusicCanvas.InitMusicUnit(_topMenuCanvas.eventRepertoireList);
                OnPushEventStandByButton();
            });
        } else {
            ChangeCanvasAction(MUSELECT_PERFORMANCE_CHANGE_CANVAS.SELECT_MUSIC, () => {
                _uiCanvas.UpdateSceneLabel("EventTop");
                selectMusicCanvas.SetMusicUnit(_topMenuCanvas.eventMusicUnit, false, true);
                //選択してからの位置
                selectMusicCanvas.FinishMoveAction(true, () => {
                    selectMusicCanvas.UpdateDetailWindowInfo();
                    selectMusicCanvas.SetMusic();
                        // The singer name shown is the NPC singer's owner name.
                        selectMusicCanvas.SetSingerName(selectCastCanvas.npcSinger.singerOwnerName);
                    _bgCanvas.SetBackGround(MUSelectPerformanceBackGround.SpriteType.EVENT_SELECT_MUSIC);
                    selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, selectMusicCanvas.GetMusicUnit().repertoire.starAttr, true, true);
                    // The event performers are drawn with the NPC singer's costume ids.
                    _actorCanvas.SetEvent3Singer(selectCastCanvas.npcSinger.costumes);
                }, selectCastCanvas.npcSinger.singerOwnerName);
            });
        }
    }

    public void OnPushEventRulesButton()
    {
        _eventTopCanvas.OnPushEventRulesButton();
    }

    public void OnPushSlayerCostumeListButton()
    {
        _eventTopCanvas.OnPushSlayerCostumeButton();
    }

    /// <summary>
    /// Switches to the reward view inside the same canvas without ChangeCanvasAction, so
    /// _currentCanvas stays EVENT_TOP. OnPushReturnButton then chooses its branch by the event
    /// canvas state.
    /// </summary>
    public void OnPushRewardButton()
    {
        _uiCanvas.UpdateSceneLabel("EventReward");
        _eventTopCanvas.OnPushRewardView();
        _actorCanvas.SetShowActorMode(MUSelectPerformanceActor.ShowMode.SHOW_EVENT_REWARD);
    }

    public void OnPushReturnEventTopButton()
    {
        _eventTopCanvas.OnPushReturnEventTopButton();
    }

    /// <summary>
    /// Fills only stageName, from the first entry of MUACStage.GetStageList(); every other start
    /// data field keeps its default. The scene change runs only when the start dialog confirms.
    /// </summary>
    public void OnPushEventShowStartButton()
    {
        MUACStartData startData = new MUACStartData();
        Action action = () => {
            isActionPart = true;
            startData.stageName = MUACStage.GetStageList()[0];
            MUGame.ChangeScene(MUSceneID.ActionPart, startData, MUSceneTransitionType.ActionPart);
        };

        MUSelectPerformanceDialogs.ShowStart(selectMusicCanvas.GetMusicUnit(), action);
    }
}
