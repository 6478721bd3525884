/*
 * Scene controller for story rehearsal. SetupScene fetches the costume series list and the
 * rehearsal repertoire list, loads the canvases' resources, and then restores the requested
 * repertoire and the last performer. Switching between the top menu and cast selection goes
 * through static state. ChangeCanvasAction records a target and an optional action; Update sees
 * the flag and starts a coroutine that fades out, swaps canvases, runs the action, waits for
 * pending setup API calls and fades back in. Button handlers trigger these switches, open mission
 * and performer dialogs, and build the start data for the action-part scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UU;

public class MUStoryRehearsalManager : MUScene
{
    public enum MUSTORY_REHEARSAL_CHANGE_CANVAS
    {
        TOP_MENU = 0,
        SELECT_CAST,
        Length
    };

    [SerializeField]
    private MUStoryRehearsalUIMenu _uiCanvas = null;

    [SerializeField]
    private MUStoryRehearsalTopMenu _topMenuCanvas = null;

    [SerializeField]
    private MUStoryRehearsalSelectCast _selectCastCanvas = null;

    [SerializeField]
    private MUStoryRehearsalActor _actorCanvas = null;

    [SerializeField]
    private MUStoryRehearsalBackGround _bgCanvas = null;

    [SerializeField]
    private List<MUBaseCanvas> _changeCanvasList = null;

    [SerializeField]
    private List<MUStory.StageIconData> _stageIconList = null;

    /// <summary>
    /// Static, so the value is shared by every instance and can be read by static code; SetupScene
    /// resets it to TOP_MENU.
    /// </summary>
    public static MUSTORY_REHEARSAL_CHANGE_CANVAS _currentCanvas;
    private static MUSTORY_REHEARSAL_CHANGE_CANVAS _setCanvas;
    private static MUSTORY_REHEARSAL_CHANGE_CANVAS _prevCanvas;
    /// <summary>
    /// Set by ChangeCanvasAction and cleared as soon as coChangeCanvas starts, so one request
    /// starts one transition.
    /// </summary>
    private static bool _isChangeAction = false;
    /// <summary>
    /// Raised by the two setup API helpers while their request is in flight; the transition
    /// coroutine keeps the screen faded until it is false.
    /// </summary>
    private static bool _isApiConnecting = false;
    /// <summary>
    /// Duration of each fade half in seconds, so a full transition takes at least 0.2 + 0.2 = 0.4
    /// s.
    /// </summary>
    private float _defaultDelayTime = 0.2f;
    private MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;
    private MUActorSelector _actorSelector;
    private static Action _action;

    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.GetDialogRoot();
    }

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // The scene argument carries, as a string, the repertoire id to select.
        int repertoireId = UUExt.SafeParseInt(data as string);

        _actorSelector = MUActorSelector.CreateAndLoadResources(base.transform);

        CallCostumeMasterSeriesListDataApi(() =>
        {

        });

        // Resource loading starts only after the response has filled the top menu's repertoireList
        // and logData.
        CallRepertoireApi(() =>
        {
            // Progress reaches 0.1 when the list arrives, and the load's own progress pv maps onto
            // the remaining 0.9. For example, pv 0.5 reports 0.1 + 0.45 = 0.55.
            progress.Invoke(0.1f);
            var requests = new List<UUResources.IRequest>();

            _topMenuCanvas.AddResource(requests);
            _bgCanvas.AddResource(requests);
            _uiCanvas.AddResourcesRequests(requests);

            UUResources.RequestGroup.LoadGroup(
                requests.ToArray(),
                (result) =>
                {
                    // The menu is first initialized with id 0. After FinishMoveAction completes,
                    // it is initialized again with the requested repertoireId, and only then are
                    // the label and performer set and the scene reported complete.
                    _topMenuCanvas.Init(_stageIconList, 0);
                    _topMenuCanvas.FinishMoveAction(true, () =>
                    {
                        this._topMenuCanvas.Init(this._stageIconList, repertoireId);
                        this._uiCanvas.UpdateSceneLabel("Top");
                        this._actorCanvas.SetPerformer(this._topMenuCanvas.logData);
                        completion.Invoke();
                    });

                },
                (pv) =>
                {
                    progress.Invoke(0.1f + pv * 0.9f);
                });
        });

        // This runs synchronously, before either API response arrives, so the top menu is the
        // visible switchable canvas during loading.
        _isChangeAction = false;
        _currentCanvas = MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU;
        ShowCanvas(_topMenuCanvas);


    }

    void CallCostumeMasterSeriesListDataApi(System.Action completion)
    {
        _isApiConnecting = true;

        MUServerApi.instance.InvokeWWW(
          new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(
              new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(),
            (api, responce) =>
            {
                // The series list is read from the response's "result" key and later feeds the
                // status window and the start status.
                this._seriesList = UU.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(responce.data.AsDictionary(), "result");
            }),
          () =>
          {
              _isApiConnecting = false;
              completion();
          });
    }

    void CallRepertoireApi(System.Action completion)
    {
        _isApiConnecting = true;

        MUServerApi.instance.InvokeWWW(
          new Weltavan.ServerApi.SApis.Play.Rehearsal.List(
            (api, responce) =>
            {
                var jw = UU.JWData.Create<MUSelectPerformanceJWData.RepertoireListData>(responce.data);

                this._topMenuCanvas.repertoireList = jw.repertoireList;
                this._topMenuCanvas.logData = jw.logData;
            }

      ),
      () =>
      {
          _isApiConnecting = false;
          completion();
      });
    }

    /// <summary>
    /// Transitions start here because ChangeCanvasAction is static and has no instance on which to
    /// run a coroutine.
    /// </summary>
    private void Update()
    {
        if (!_isChangeAction)
        {
            return;
        }

        StartCoroutine(coChangeCanvas(_action));
    }

    /// <summary>
    /// Only records the request; the transition begins on the scene's next Update. A second call
    /// before then overwrites both the target and the action.
    /// </summary>
    public static void ChangeCanvasAction(MUSTORY_REHEARSAL_CHANGE_CANVAS c, Action a = null)
    {
        _setCanvas = c;
        _isChangeAction = true;
        _action = null;
        _action = a;
    }

    private MUBaseCanvas GetCanvas(MUSTORY_REHEARSAL_CHANGE_CANVAS c)
    {
        switch (c)
        {
            case MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU:
                return this._topMenuCanvas;
            case MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST:
                return this._selectCastCanvas;
            default:
                // Length and any other value map to no canvas, and ChangeCanvas then does nothing.
                return null;
        }
    }

    private void ChangeCanvas()
    {
        MUBaseCanvas c = this.GetCanvas(_setCanvas);
        if (c == null)
        {
            return;
        }
        ShowCanvas(c);
    }

    /// <summary>
    /// Activates the listed canvas whose canvasName matches the target and deactivates the other
    /// listed ones; canvases outside _changeCanvasList are not touched.
    /// </summary>
    private void ShowCanvas(MUBaseCanvas target)
    {
        foreach (MUBaseCanvas canvas in this._changeCanvasList)
        {
            bool isActive = (canvas.canvasName == target.canvasName)? true : false;
            canvas.gameObject.SetActive(isActive);
        }
    }

    private IEnumerator coChangeCanvas(System.Action action = null)
    {
        // Cleared before anything else so the next Update does not start a second coroutine for
        // the same request.
        _isChangeAction = false;

        // Only the two real canvases transition; a Length target ends the coroutine at once.
        switch (_setCanvas)
        {
            case MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU:
            case MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST:
                yield return StartCoroutine(
                    coChangeCanvasAction(_currentCanvas, _setCanvas, action));
                break;
        }
        yield break;
    }

    private IEnumerator coChangeCanvasAction(
      MUSTORY_REHEARSAL_CHANGE_CANVAS from_,
      MUSTORY_REHEARSAL_CHANGE_CANVAS to_,
      System.Action action = null)
    {
        MUBaseCanvas current = GetCanvas(from_);
        MUBaseCanvas next = GetCanvas(to_);
        // Buttons on both canvases stay disabled for the whole transition and are re-enabled only
        // after the fade-in.
        current.SetButtonEnable(false);
        next.SetButtonEnable(false);

        this._uiCanvas.fadeImage.enabled = true;

        uTools.uTweenAlpha.Begin(this._uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0.0f, 1.0f);
        yield return new WaitForSeconds(this._defaultDelayTime);

        // The group alphas are set before activation switches, so the next canvas is fully visible
        // once the fade lifts.
        current.group.alpha = 0.0f;
        next.group.alpha = 1.0f;

        ChangeCanvas();

        // The action runs while the screen is covered, so label, background and camera changes
        // happen out of sight.
        if (action != null)
        {
            action();
        }

        // _currentCanvas changes only here, after the swap; OnPushReturn reads it to choose
        // between leaving the scene and going back to the top menu.
        _prevCanvas = _currentCanvas;
        _currentCanvas = _setCanvas;

        // Polls once per frame until _isApiConnecting is false, keeping the fade in place
        // meanwhile.
        while (_isApiConnecting)
        {
            yield return null;
        }

        uTools.uTweenAlpha.Begin(this._uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0.0f);
        yield return new WaitForSeconds(this._defaultDelayTime);

        this._uiCanvas.fadeImage.enabled = false;
        current.SetButtonEnable(true);
        next.SetButtonEnable(true);

        yield break;
    }

    /// <summary>
    /// From the top menu the scene is left. From cast selection it returns to the top, and the
    /// action hides the performer camera and restores the Top label and top background.
    /// </summary>
    public void OnPushReturn()
    {
        switch (_currentCanvas)
        {
            case MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU:
                MUGameManager.instance.GoBackToPrevScene();
                break;
            case MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST:
                ChangeCanvasAction(MUSTORY_REHEARSAL_CHANGE_CANVAS.TOP_MENU,
                    () =>
                {
                    this._actorCanvas.SetCameraActive(false);
                    this._uiCanvas.UpdateSceneLabel("Top");
                    this._bgCanvas.UpdateBG(MUStoryRehearsalBackGround.TextureType.TOP);
                });
                break;
        }
    }

    public void OnPushMusicMission()
    {
        MURepertoireMissionData missionData = null;
        // The request uses the selected music unit's mission id and the difficulty of its current
        // stage.
        int missionId = this._topMenuCanvas.GetMusicUnit().repertoire.repertoireMissionId;
        MUStageDifficulty.Type difficulty = this._topMenuCanvas.GetMusicUnit().currentStage.difficulty;

        MUServerApi.instance.InvokeWWW(
          new Weltavan.ServerApi.SApis.Play.Mission(missionId, difficulty, (api, responce) =>
          {
              missionData = UU.JWData.Create<MURepertoireMissionData>(responce.data);
          }
        ),
          () =>
          {
              var requests = new List<UUResources.IRequest>();
              // The first combo entry's reward icon is requested here, so comboList needs at least
              // one element or the indexing throws. The other resources come from
              // AddResourcesRequests.
              requests.Add(new UUResources.Request<Sprite>(Path.Combine("icon", missionData.missionDataList.comboList[0].reward.resourceId), (result) =>
              {
              }));

              missionData.missionDataList.AddResourcesRequests(requests);

              // The mission dialog opens only after the whole request group has finished loading.
              UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) =>
              {
                  MUDialogs.ShowSongMissions(missionData.missionDataList);
              });
          });
    }

    public void OnPushSelectMusic()
    {
        // All of this runs as the transition action, while the screen is faded.
        ChangeCanvasAction(MUSTORY_REHEARSAL_CHANGE_CANVAS.SELECT_CAST,
            () =>
        {
            // The singer list arrives asynchronously. Its completion refreshes the status window a
            // second time, because the refresh below runs before singerList has been set.
            MUServerApi.instance.InvokeWWW(
              new Weltavan.ServerApi.SApis.Play.SingerList(
                0,
                (api, responce) =>
                {
                    var jw = UU.JWData.Create<UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList>>(responce.data.AsDictionary(), "list");

                    this._selectCastCanvas.singerList = jw;
                }
            ),
              () =>
              {
                  this._selectCastCanvas.UpdateStatusWindow(this._actorCanvas.GetPerformerId(), this._seriesList, this._topMenuCanvas.GetMusicUnit().repertoire.starAttr);
              });

            this._uiCanvas.UpdateSceneLabel("SelectCast");
            this._actorCanvas.SetPerformerAppearance();
            this._actorCanvas.SetCameraActive(true);
        
            this._bgCanvas.UpdateBG(MUStoryRehearsalBackGround.TextureType.CAST);

            // Immediate refresh using the performer, series list and starAttr that are already
            // known.
            this._selectCastCanvas.UpdateStatusWindow(this._actorCanvas.GetPerformerId(), this._seriesList, this._topMenuCanvas.GetMusicUnit().repertoire.starAttr);
        });
    }

    public void OnPushSelectCastActor()
    {
        // Waits for the selector created in SetupScene to finish loading before the dialog opens.
        _actorSelector.WaitLoading(() => {

            // Only the repertoire's performer list is offered, and the current performer is
            // preselected.
            this._actorSelector.SetActiveActors(this._topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList(), false);
            this._actorSelector.selectedActor = (MUChara.ID)this._actorCanvas.GetPerformerId();

            MUDCActorSelector.Show(this._actorSelector,
                                  () => {

                                      // On confirm, the performer and its motions are replaced and
                                      // the status window is recomputed for the new id.
                                      this._actorCanvas.SetPerformerCharaId(this._actorSelector.selectedActor);
                                      this._selectCastCanvas.UpdateStatusWindow(this._actorCanvas.GetPerformerId(), this._seriesList, this._topMenuCanvas.GetMusicUnit().repertoire.starAttr);
                                  },
                                  null,
                                  "パフォーマー選択",
                                  "決定",
                                  "閉じる",
                                  null
                    );

        });
    }

    public void OnPushShowStatusDetailButton()
    {
        MUSelectPerformanceDialogs.ShowStatusDetail(this._actorCanvas.GetPerformerId(), this._seriesList, this._topMenuCanvas.GetMusicUnit().repertoire.starAttr);
    }

    public void OnPushSelectCastButton()
    {
        // StartActionPart runs as the confirm callback of the start dialog.
        MUSelectPerformanceDialogs.ShowStart(this._topMenuCanvas.GetMusicUnit(),
                                             StartActionPart         
            );
    }

    private void StartActionPart()
    {
        MUOwnUserData ownUserData = MUGameManager.instance.ownUserData;

        var musicUnit = this._topMenuCanvas.GetMusicUnit();

        // Fewer tickets than the stage cost opens a shortage dialog whose button leads to the
        // ticket shop, and the scene does not change. Equal amounts pass: 3 tickets for cost 3
        // proceeds.
        if (ownUserData.ticket < musicUnit.currentStage.cost)
        {
            MUDialogs.Show("チケット不足", "チケットが不足しています", () =>
            {
                MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket, null, "閉じる");
            }, "チケット購入へ", null, "閉じる");
        }
        else
        {
            MUActorData actorData = ownUserData.GetActorData(this._actorCanvas.GetPerformerId());
            List<MUCostumeData> costumeList = new List<MUCostumeData>();
            foreach (int costumeId in actorData.costumes)
            {
                // Zero ids are skipped; every other id is looked up in the user's costume store.
                if (costumeId != 0) costumeList.Add(ownUserData.costumes.AtId(costumeId));
            }
            MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriesListInfo = null;
            // Series info is looked up only when exactly two costumes remain and share a seriesid.
            // Two costumes with seriesid 5 pick the entry whose costumeseriesid is 5, and a later
            // match overwrites an earlier one. One costume or mixed series leave seriesListInfo
            // null.
            if (costumeList.Count == 2 && costumeList[0].seriesid == costumeList[1].seriesid)
            {
                foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo info in this._seriesList.result)
                {
                    if (info.costumeseriesid == costumeList[0].seriesid)
                    {
                        seriesListInfo = info;
                    }
                }
            }
            MUACStartData muActStartData = new MUACStartData();
            // Computed from the actor, its costume ids, the possibly null series info and the
            // repertoire's starAttr; four of its values become the act status.
            MUOutputStatus.Status status = new MUOutputStatus.Status(actorData, actorData.costumes, seriesListInfo, musicUnit.repertoire.starAttr, null);
            muActStartData.singerType = this._selectCastCanvas.currentSingerData.singerType;
            // singerId is fixed to 0 and isSingerFollowed to false. The other singer fields come
            // from the cast canvas's currentSingerData.
            muActStartData.singerId = 0;
            // The stage name is the first stage resource id, so stageResourceList must not be
            // empty.
            muActStartData.stageName = musicUnit.currentStage.stageResourceList[0].resourceId;
            muActStartData.singerOwnerRank = this._selectCastCanvas.currentSingerData.singerOwnerRank;
            muActStartData.singerOwnerName = this._selectCastCanvas.currentSingerData.singerOwnerName;
            muActStartData.singerOwnerId = this._selectCastCanvas.currentSingerData.singerOwnerId;
            muActStartData.actStatus = new MUActStatus
            {
                rhythm = status.rhythm,
                technique = status.technique,
                physical = status.physical,
                charisma = status.charisma
            };
            muActStartData.repertoireId = musicUnit.repertoire.repertoireId;
            muActStartData.difficulty = musicUnit.currentStage.difficulty;
            muActStartData.stageDisplayName = musicUnit.repertoire.music.title;
            muActStartData.isSingerFollowed = false;
            muActStartData.eventRenditionId = musicUnit.repertoire.eventRenditionId;
            muActStartData.performerId = (MUChara.ID)this._actorCanvas.GetPerformerId();
            muActStartData.announceVoiceId = musicUnit.repertoire.announceVoiceId;
            MUACStartData data = muActStartData;
            // Passes the assembled start data to the action-part scene.
            MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, data, MUSceneTransitionType.ActionPart, true, null);
        }
    }
}
