/*
 * Scene controller for the cast list. SetupScene fetches the actor profile and voice situation
 * data in one server batch, and adds a novel-event request only when the profile's
 * isStoryEventCall is set. Init then queues resources from the canvases, loads them, and opens the
 * canvas named by SetupData, or the top menu when data is null. Later canvas switches go through
 * the static ChangeCanvasAction, which only records a request. Update polls that request and
 * starts a coroutine that fades, runs the caller's action and swaps the active canvas. The request
 * state is static and shared by every instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Weltavan.ServerApi;

public class MUCastListManager : MUScene {
  /// <summary>
  /// showCanvas defaults to TOP_MENU.
  /// </summary>
  public class SetupData {
    public int characterId;
    public MUCastListManager.MUCastList_CHANGE_CANVAS showCanvas = MUCastListManager.MUCastList_CHANGE_CANVAS.TOP_MENU;
  }

  /// <summary>
  /// GetCanvas maps only TOP_MENU and SELECT_CAST to a canvas; PROFILE and Lenght map to null.
  /// </summary>
  public enum MUCastList_CHANGE_CANVAS {
    TOP_MENU,
    SELECT_CAST,
    PROFILE,
    Lenght,
  }

  [SerializeField]
  private MUCastListUIMenu _uiCanvas;
  [SerializeField]
  private MUCastListBackGround _bgCanvas;
  [SerializeField]
  private MUCastListTopMenu _topMenuCanvas;
  [SerializeField]
  private MUCastListSelectCast _selectCastCanvas;
  [SerializeField]
  private MUCastListActor _actorCanvas;

  [SerializeField]
  private List<MUBaseCanvas> _changeCanvasList;

  /// <summary>
  /// Set when the scene finishes loading and again after each completed switch; the transition
  /// coroutine uses it as the canvas to leave.
  /// </summary>
  public static MUCastList_CHANGE_CANVAS _currentCanvas;
  /// <summary>
  /// _setCanvas, _isChangeAction and _action together form one pending switch request, which
  /// coChangeCanvas consumes.
  /// </summary>
  private static MUCastList_CHANGE_CANVAS _setCanvas;
  private static bool _isChangeAction = false;
  private static Action _action;

  /// <summary>
  /// Length in seconds of each half of the fade, both the tween and the wait that follows it.
  /// </summary>
  private readonly float _defaultDelayTime = 0.2f;

  private MUCastListJWData.ActorProfile _actorProfile;
  private MUCastListJWData.EventStoryData _eventStoryData;

  protected override GameObject GetDialogRoot() {
    return _uiCanvas.DialogRoot();
  }

  /// <summary>
  /// The batch reports 0.1 and then 0.2, after which Init's 0–1 progress is mapped to 0.3 + pv ×
  /// 0.8. For example, pv 0.5 reports 0.7.
  /// </summary>
  public override void SetupScene(object data, Action<float> progress, Action completion) {
    
    MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
      new Weltavan.ServerApi.SApis.CastList.ActorMainList((api,response) => {
        progress(0.1f);
        // The profile is created only once per manager instance, so a repeated setup keeps the
        // first response.
        if (_actorProfile == null) {
          _actorProfile = UU.JWData.Create<MUCastListJWData.ActorProfile>(response.data);
        }
      }),
      new Weltavan.ServerApi.SApis.Voice.SituationList("cast", (api, response) => {
        progress(0.2f);
        var voicesituationdatasCollection = UU.SafeValue.AsDictionary(response.data, null);
        var voiceSituationDataList = UU.JWData.Create<UU.JWDataList<MUVoiceJWData.VoiceSituationData>>(voicesituationdatasCollection, "result");
        _selectCastCanvas.VoiceInit(voiceSituationDataList);
      })
    }, () => {

      // Without this flag _eventStoryData stays null and is passed to LvcInit as null.
      if(_actorProfile.isStoryEventCall) {
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
          new Weltavan.ServerApi.SApis.CastList.NovelEvents((api, response) => {
            if (_eventStoryData == null) {
              _eventStoryData = UU.JWData.Create<MUCastListJWData.EventStoryData>(response.data);
            }
          })
        }, () => {
          _actorCanvas.SetVoiceEvent(OnPushVoiceButton);

          // Discards any switch request still left in the static state, so Update does not start a
          // transition during setup.
          _isChangeAction = false;

          var requests = new List<UUResources.IRequest>();
          Init(data, (pv) => {
            progress(0.3f + pv * 0.8f);
          }, () => {
            completion();
          }, requests);
          return;
        });
      }else{
        _actorCanvas.SetVoiceEvent(OnPushVoiceButton);

        _isChangeAction = false;

        var requests = new List<UUResources.IRequest>();
        Init(data, (pv) => {
          progress(0.3f + pv * 0.8f);
        }, () => {
          completion();
        }, requests);
        return;
      }
    });
  }

  /// <summary>
  /// When data is null, the tutorial slide's requests are queued so the slide can be shown once
  /// loading ends.
  /// </summary>
  private void Init(object data, Action<float> progress, Action completion, List<UUResources.IRequest> requests) {

    _uiCanvas.AddResourcesRequests(requests);
    _bgCanvas.AddResourcesRequests(requests);
    _selectCastCanvas.AddResourcesRequests(requests);
    _topMenuCanvas.AddResourcesRequests(requests);

    var tutorialSlide = default(MUTutorialSlide);
    if (data == null) {
      tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Cast, requests);
    }

    UUResources.RequestGroup.LoadGroup(requests.ToArray(), (result) => {

      // data must be a SetupData here, since its fields are read straight after the as cast.
      if (data != null) {
        var setupData = data as SetupData;
        _bgCanvas.UpdateImage(setupData.showCanvas);
        _currentCanvas = setupData.showCanvas;
        _uiCanvas.UpdateSceneLabel ("Profile");

        Action cmp = () => {
          // For SELECT_CAST, completion is handed to CreateSpineData and fires only after the
          // actor's assets load. ShowCanvas runs straight away, before that load ends.
          if (setupData.showCanvas == MUCastList_CHANGE_CANVAS.SELECT_CAST) {
            _actorCanvas.ShowActor(false,setupData.characterId);
            _selectCastCanvas.SetActorImageActive(true);
            _selectCastCanvas.CreateSpineData(setupData.characterId, completion);
          } else {
            completion();
          }
  
          ShowCanvas(GetCanvas(_currentCanvas));
        };

        Action<List<int>> a = (List<int> list) => {
          _topMenuCanvas.LvcInit(_actorProfile,_eventStoryData);
          cmp();
        };

        // Init calls this callback synchronously, so LvcInit and cmp run inside the LoadGroup
        // callback.
        _selectCastCanvas.Init(a, _actorProfile);

      } else {
        _bgCanvas.UpdateImage(MUCastList_CHANGE_CANVAS.TOP_MENU);
        _currentCanvas = MUCastList_CHANGE_CANVAS.TOP_MENU;
        _uiCanvas.UpdateSceneLabel ("CastSelect");

        Action cmp = () => {
          // The tutorial is shown before the scene reports completion.
          MUTutorialSlide.Show(tutorialSlide);
          completion();
          ShowCanvas(GetCanvas(_currentCanvas));

        };

        Action<List<int>> b = (List<int> list) => {
          _topMenuCanvas.LvcInit(_actorProfile,_eventStoryData);
          cmp();
        };
        _selectCastCanvas.Init(b, _actorProfile);
      }

    }, (pv) => {
      progress(pv);
    }, null, 16);

  }

  /// <summary>
  /// The coroutine clears the flag before its first yield, so each request starts only one
  /// transition.
  /// </summary>
  void Update() {
    if (_isChangeAction == false) {
      return;
    }

    StartCoroutine(coChangeCanvas());
  }

  /// <summary>
  /// Static so that any code can request a switch. A second call before the next Update overwrites
  /// the first request and its action.
  /// </summary>
  public static void ChangeCanvasAction(MUCastList_CHANGE_CANVAS c, Action action = null) {
    _setCanvas = c;
    _isChangeAction = true;

    _action = null;
    _action = action;
  }

  private MUBaseCanvas GetCanvas(MUCastList_CHANGE_CANVAS target) {
    switch (target) {
    case MUCastList_CHANGE_CANVAS.TOP_MENU:
      return _topMenuCanvas; 
    case MUCastList_CHANGE_CANVAS.SELECT_CAST:
      return _selectCastCanvas; 
    default:
      return null;
    }
  }

  /// <summary>
  /// Targets with no canvas leave both the display and _currentCanvas unchanged.
  /// </summary>
  private void ChangeCanvas() {
    var nextCanvas = GetCanvas(_setCanvas);
    if(nextCanvas == null) {
      return;
    }

    // 表示をChange
    ShowCanvas(nextCanvas);
    _currentCanvas = _setCanvas;
  }

  /// <summary>
  /// Any target other than TOP_MENU or SELECT_CAST is dropped, and since the flag is already
  /// cleared it is not retried.
  /// </summary>
  private IEnumerator coChangeCanvas() {
    _isChangeAction = false;

    switch (_setCanvas) {
    case MUCastList_CHANGE_CANVAS.TOP_MENU:
      yield return StartCoroutine(coChangeCanvasAction(_currentCanvas,_setCanvas,_action));
      break;
    case MUCastList_CHANGE_CANVAS.SELECT_CAST:
      yield return StartCoroutine(coChangeCanvasAction(_currentCanvas,_setCanvas,_action));
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Buttons on both canvases stay disabled for the whole transition. The two tweens swap their
  /// last two arguments, so the second runs the first in reverse. The action runs while the fade
  /// image covers the screen, before ShowCanvas activates the target.
  /// </summary>
  IEnumerator coChangeCanvasAction(MUCastList_CHANGE_CANVAS from_,MUCastList_CHANGE_CANVAS to_,Action action = null) {
    var current = GetCanvas(from_);
    var next = GetCanvas(to_);

    current.SetButtonEnable(false);
    next.SetButtonEnable(false);

    _uiCanvas.fadeImage.enabled = true;
    uTools.uTweenAlpha.Begin(   
      _uiCanvas.fadeImage.gameObject,
      _defaultDelayTime,
      0f,
      0f,
      1f); 

    yield return new WaitForSeconds (_defaultDelayTime);

    // 表示・非表示を切り替え
    current.group.alpha = 0f;
    next.group.alpha = 1f;

    // アクション
    if (action != null) {
      action();
    }

    // canvasを切り替える
    ChangeCanvas ();

    uTools.uTweenAlpha.Begin(   
      _uiCanvas.fadeImage.gameObject,
      _defaultDelayTime,
      0f,
      1f,
      0f); 

    yield return new WaitForSeconds (_defaultDelayTime);

    _uiCanvas.fadeImage.enabled = false;
    current.SetButtonEnable(true);
    next.SetButtonEnable(true);
  }

  /// <summary>
  /// Compares by canvasName: every list entry with the target's name is activated and all others
  /// are deactivated. targetCanvas must not be null.
  /// </summary>
  private void ShowCanvas(MUBaseCanvas targetCanvas) {

    foreach (var canvas in _changeCanvasList) {
      var isActive = canvas.canvasName == targetCanvas.canvasName;
      canvas.gameObject.SetActive(isActive);
    }
  }

  // ボタンイベント
  public void OnPushReturnButton() {

    // Returns to the previous scene unless it was CharacterStory or CharacterStatus; in those two
    // cases it goes to Home.
    if (MUGameManager.instance.prevScene != MUSceneID.CharacterStory && MUGameManager.instance.prevScene != MUSceneID.CharacterStatus) {
      MUGame.ChangeScene(MUGameManager.instance.prevScene, MUSceneTransitionType.QuickStar);
    } else {
      MUGame.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
    }
  }

  /// <summary>
  /// CreateSpineData is called without a completion callback, so the fade-out does not wait for the
  /// actor's assets.
  /// </summary>
  public void OnPushCastSelect(MUCastListItemView item) {

    // ChagneCanvasAction
    var next = MUCastList_CHANGE_CANVAS.SELECT_CAST;
    ChangeCanvasAction(next, () => {
      _bgCanvas.UpdateImage(next);
      _actorCanvas.ShowActor(false,item.actorId);
      _selectCastCanvas.SetActorImageActive(true);

      _selectCastCanvas.CreateSpineData(item.actorId);
    });

  }

  public void OnPushActorImage(MUCastListActorImageInfo info) {
    // Opens the actor's story scene for the actor tied to the tapped image.
    var data = MUCharacterStoryManager.SetupData.New(info.actorId);
    MUGame.ChangeScene(MUSceneID.CharacterStory, data, MUSceneTransitionType.QuickStar);
  }

  public void OnPushEditCostume() {
    // The actor canvas's currentId is passed as the raw scene data.
    MUGame.ChangeScene(MUSceneID.EditCostume, _actorCanvas.currentId, MUSceneTransitionType.QuickStar);
  }

  public void OnPushActorStory() {
    var data = MUCharacterStoryManager.SetupData.New(_actorCanvas.currentId);
    MUGame.ChangeScene(MUSceneID.CharacterStory, data, MUSceneTransitionType.QuickStar);
  }

  /// <summary>
  /// SetupScene registers this handler on the actor canvas, and it forwards the press to the
  /// select-cast canvas.
  /// </summary>
  public void OnPushVoiceButton() {
    _selectCastCanvas.OnPushVoiceButton();
  }
}
