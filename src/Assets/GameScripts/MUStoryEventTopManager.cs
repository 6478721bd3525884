/*
 * Loads the event top screen as a chain of requests: event info, rewards, event items, reward
 * costume masters and the boost item in use. Each request starts in the completion of the one
 * before. The order matters because later requests read what earlier ones stored on
 * _topMenuCanvas: the reward request needs rendition's id, and the costume request needs
 * rewardData. Resources are then loaded as one group, and the background, actor and menu are set
 * up before completion. Button handlers move to other scenes, step back through the menu's states,
 * or refetch the boost item after the boost dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;
using static Weltavan.ServerApi.SApis.Costume;
using static Weltavan.ServerApi.SApis.Play.Event;

/// <summary>
/// イベントトップ（StoryEventTop）のシーン
/// イベント情報・報酬・イベントアイテム・報酬衣装を読み込んでトップ画面（MUStoryEventTopTopMenu）に渡す
/// ブーストアイテムの一覧で使うと、使用中のブーストアイテムを取り直す
/// </summary>
public class MUStoryEventTopManager : MUScene
{
  [SerializeField]
  private MUStoryEventTopUIMenu _uiCanvas;
  [SerializeField]
  private MUStoryEventTopTopMenu _topMenuCanvas;
  [SerializeField]
  private MUStoryEventTopActor _actorCanvas;
  [SerializeField]
  private MUStoryEventTopBackGround _bgCanvas;
  [SerializeField]
  private MUStoryEventBoostItemWindow _boostitemwindow;

  /// <summary>
  /// Boost item in use, replaced only when the server answers with code 0.
  /// </summary>
  private MUSelectPerformanceJWData.UsingEventBoostItemData _usingItemData;

  protected override GameObject GetDialogRoot()
  {
    return _uiCanvas.GetDialogRoot();
  }

  public override void SetupScene(object data, Action<float> progress, Action completion)
  {
    CallEventInfoApi(() =>
    {
      CallRewardDataApi(() =>
      {
        CallEventItemApi(() =>
        {
          CallCostumeMasterDataApi(() =>
          {
            CallUseBoostItemDataApi(() =>
            {
              // The canvases append their own requests to one list so everything loads as a single
              // group, with progress passed on to the scene loader.
              var requests = new List<UUResources.IRequest>();
              _uiCanvas.AddResourcesRequests(requests);
              _topMenuCanvas.AddResourcesRequests(requests);
              _topMenuCanvas.AddEventCDNResource(requests);
              _topMenuCanvas.AddTradeIconResource(requests);
              UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
              {
                // Runs only after the group load, since the background texture and the point
                // reward costumes come from the data and resources fetched above.
                _bgCanvas.bg = _topMenuCanvas.rendition.images.backGroundImageTex;
                _actorCanvas.SetAppearance(_topMenuCanvas.rewardData.GetFeature("point").GetCostumes());
                // Lets the menu switch the actor camera through the actor canvas.
                _topMenuCanvas.actorCameraActive = _actorCanvas.SetCameraActive;
                _topMenuCanvas.Init();
                _topMenuCanvas.SetActorAction();
                _uiCanvas.UpdateSceneLabel("Top");
                completion();
              },
              (float pv) => progress(pv));
            });
          });
        });
      });
    });
  }

  void CallEventInfoApi(Action completion)
  {
    // The first delegate parses and stores the response; the second calls completion, which moves
    // the chain in SetupScene on to the next step.
    MUServerApi.instance.InvokeWWW(new Info((api, responce) =>
    {
      _topMenuCanvas.rendition = JWData.Create<MUSelectPerformanceJWData.EventRenditionData>(responce.data);
    }),
    () =>
    {
      completion();
    });
  }

  void CallRewardDataApi(Action completion)
  {
    // Reads rendition set by CallEventInfoApi, so this must run after it.
    MUServerApi.instance.InvokeWWW(new Reward(_topMenuCanvas.rendition.eventRenditionId, (api, responce) =>
    {
      _topMenuCanvas.rewardData = JWData.Create<MUSelectPerformanceJWData.EventRewardData>(responce.data);
    }),
    () =>
    {
      completion();
    });
  }

  void CallEventItemApi(Action completion)
  {
    // Requests the "event" item type; the list is read from the "itemList" key of the response
    // dictionary.
    MUServerApi.instance.InvokeWWW(new ItemTypeList("event", (api, responce) =>
    {
      _topMenuCanvas.tradeItemList = JWData.Create<JWDataList<MUStoryEventTradeJWData.UseEventTradeItem>>(responce.data.AsDictionary(), "itemList");
    }),
    () =>
    {
      completion();
    });
  }

  // 報酬衣装（pt報酬・ランキング報酬）のマスタ
  void CallCostumeMasterDataApi(Action completion)
  {
    // The point feature must exist here; ranking may be missing and is then skipped, so ids can
    // hold point costumes only.
    var ids = new List<int>(_topMenuCanvas.rewardData.GetFeature("point").GetCostumes());
    var ranking = _topMenuCanvas.rewardData.GetFeature("ranking");
    if(ranking != null)
      ids.AddRange(ranking.GetCostumes());
    // The response handler is empty; only the completion is used, to continue the chain.
    MUServerApi.instance.InvokeWWW(new MasterList(ids, (api, responce) =>
    {
    }),
    () =>
    {
      completion();
    });
  }

  // 使用中のブーストアイテム取得（使用中でない時は 1014）
  public void CallUseBoostItemDataApi(Action completion)
  {
    // Reset before each request so an answer other than 0 leaves an empty record rather than the
    // previous item.
    _usingItemData = new MUSelectPerformanceJWData.UsingEventBoostItemData();

    MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
      new Weltavan.ServerApi.SApis.Play.Event.UsedBoostItem((api, responce) =>
      {
        // Code 0 means an item is in use: its data is parsed and handed to the boost window.
        if(responce.code == 0)
        {
          _usingItemData = JWData.Create<MUSelectPerformanceJWData.UsingEventBoostItemData>(responce.data, null);
          _boostitemwindow.SetItemInfo(_usingItemData);
        }
        else if(responce.code == 1014)
        {
          completion();
        }
      }),
    },
    () =>
    {
      completion();
    });
  }

  public void OnPushBoostItem()
  {
    // After the boost item dialog finishes, the item in use is fetched again so the window follows
    // the change; nothing else waits on it.
    MUSelectPerformanceDialogs.ShowBoostItem(() => { CallUseBoostItemDataApi(() => {}); });
  }

  // イベントライブの準備へ
  public void OnPushStandby()
  {
    MUGame.ChangeScene(MUSceneID.StoryEvent, MUSceneTransitionType.QuickStar);
  }

  // イベント交換所へ（背景はイベントのもの）
  public void OnPushTrade()
  {
    // Passes this event's background image into the trade scene's setup data.
    MUGameManager.instance.ChangeScene(MUSceneID.StoryEventTrade, new MUStoryEvent.SetupData(_topMenuCanvas.rendition.images.background), MUSceneTransitionType.QuickStar);
  }

  // 戻る：ストーリー・報酬の画面からはトップへ、トップからは前のシーンへ
  public void OnPushReturn()
  {
    // STORY goes back through the menu's own return handler, REWARD resets the menu and replays
    // the actor action, and any other state leaves the scene.
    switch(_topMenuCanvas.state)
    {
    case MUStoryEventTopTopMenu.STATE.STORY:
      _topMenuCanvas.OnPushReturnEventTopButton();
      break;
    case MUStoryEventTopTopMenu.STATE.REWARD:
      _topMenuCanvas.ReSet();
      _topMenuCanvas.SetActorAction();
      break;
    default:
      MUGameManager.instance.GoBackToPrevScene();
      break;
    }
  }
}
