/*
 * Runs the story event ranking scene. On setup it chains server calls for the held event item, the
 * ranking, the reward table, the reward costume master and the event images, and each step feeds
 * the next. It then loads textures and fills the top menu and reward canvases. Switching canvases
 * goes through static fields: ChangeCanvasAction records the target and raises a flag, and Update
 * sees the flag and starts a coroutine. The coroutine fades to black, swaps the active canvas,
 * runs an optional callback, waits for any reward request to finish and fades back. Donating items
 * re-fetches rewards and the held item and redraws the top menu.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Weltavan;
using static Weltavan.ServerApi.SApis.Costume;
using static Weltavan.ServerApi.SApis.Play.Event;
using static Weltavan.ServerApi.SApis.Profile;
using UnityEngine;
using Object = UnityEngine.Object;
using uTools;
using UU;
using static UUResources;

#endregion

public class MUStoryEventRankingManager : MUScene
{
    /// <summary>
    /// Canvases the scene can switch between. GetCanvas has no canvas for Length and returns null
    /// for it, and coChangeCanvas does nothing for it.
    /// </summary>
    public enum MUSTORY_EVENT_RANKING_CHANGE_CANVAS
    {
        TOP_MENU,
        REWARD,
        Length,
    }

    [SerializeField] private MUStoryEventRankingUIMenu _uiCanvas;
    [SerializeField] private MUStoryEventRankingTopMenu _topMenuCanvas;
    [SerializeField] private MUStoryEventRankingBackGround _bgCanvas;
    [SerializeField] private MUStoryEventRankingReward _rewardCanvas;
    [SerializeField] private MUStoryEventRankingActor _actorCanvas;

    /// <summary>
    /// The canvases that ShowCanvas toggles. Only entries whose canvasName matches the target stay
    /// active.
    /// </summary>
    [SerializeField] private List<MUBaseCanvas> _changeCanvasList;

    /// <summary>
    /// Static, so all instances share it. It is set to TOP_MENU during setup and updated after each
    /// switch, and OnPushReturn reads it to decide what Return does.
    /// </summary>
    public static MUSTORY_EVENT_RANKING_CHANGE_CANVAS _currentCanvas;
    /// <summary>
    /// Target recorded by ChangeCanvasAction and read when the change coroutine runs.
    /// </summary>
    private static MUSTORY_EVENT_RANKING_CHANGE_CANVAS _setCanvas;
    private static MUSTORY_EVENT_RANKING_CHANGE_CANVAS _prevCanvas;
    /// <summary>
    /// Raised by ChangeCanvasAction and polled by Update. coChangeCanvas clears it, so one request
    /// starts one coroutine.
    /// </summary>
    private static bool _isChangeAction;
    /// <summary>
    /// True while CallRewardDataApi waits for its reply. coChangeCanvasAction keeps the screen
    /// faded out until it drops.
    /// </summary>
    private static bool _isApiConnecting;
    private MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;
    private MUSelectPerformanceJWData.EventRewardData _rewardData;
    private string _CDNPath;
    private MUStoryEvent.SetupData _setupData;
    /// <summary>
    /// The held event item picked by CallGivedEventItemDataApi. Its value1 keys the reward request,
    /// and its num is the amount donated and the count shown.
    /// </summary>
    private MUStoryEventTradeJWData.UseEventTradeItem _givedItem;
    private MUSelectPerformanceJWData.EventStoryRankingData _rankingData;
    /// <summary>
    /// Seconds per fade step. A switch fades out for 0.2 s and back in for 0.2 s, so it takes at
    /// least 0.4 s plus any wait on the reward request.
    /// </summary>
    private float _defaultDelayTime = 0.2f;
    /// <summary>
    /// Callback queued with the pending canvas change. Each ChangeCanvasAction call replaces it.
    /// </summary>
    private static Action _action;

    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.GetDialogRoot();
    }

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // Any input that is not a SetupData, including null, falls back to a SetupData built from
        // an empty string.
        _setupData = data as MUStoryEvent.SetupData;

        if (_setupData == null)
        {
            _setupData = new MUStoryEvent.SetupData(string.Empty);
        }
        // The calls are nested because each reads what the previous one stored. The reward request
        // needs _givedItem.value1, the costume master request needs the ranking outfit from
        // _rewardData, and AddEventCDNResource needs _CDNPath from the event info call.
        CallGivedEventItemDataApi(
            () =>
            {
                CallRankingDataApi(
                    () =>
                    {
                        CallRewardDataApi(
                            () =>
                            {
                                CallCostumeMasterDataApi(
                                    () =>
                                    {
                                        CallEventInfoApi(
                                            () =>
                                            {
                                                var requests = new List<IRequest>();
                                                _bgCanvas.AddRequests(requests, _setupData.bgPath);
                                                _uiCanvas.AddResourcesRequests(requests);
                                                _topMenuCanvas.AddRequests(requests, _givedItem.resourceId);
                                                AddEventCDNResource(requests);
                                                RequestGroup.LoadGroup(
                                                    requests.ToArray(),
                                                    result =>
                                                    {
                                                        // Fills the canvases from the fetched data once the
                                                        // group load reports back. completion is invoked
                                                        // only here.
                                                        _actorCanvas.UpdateMainCostume(_rewardData.GetFeature("ranking").outfits);
                                                        _rewardCanvas.SetShowCostumeStatus(_rewardData);
                                                        _topMenuCanvas.SetInfo(_rankingData, _givedItem.num);
                                                        _topMenuCanvas.CreateView(_rankingData);
                                                        // The donate button is enabled only when num is
                                                        // non-zero; with num 0 it stays disabled at half
                                                        // alpha.
                                                        _topMenuCanvas.SetGivedBtnActive(_givedItem.num != 0 ? true : false);
                                                        // Stores the player's icon on the held item so
                                                        // OnPushDevote can show it in the donation dialog.
                                                        _givedItem.itemIcon = _topMenuCanvas.GetIcon();
                                                        _uiCanvas.UpdateSceneLabel("Top");
                                                        _rewardCanvas.SetRank(_rankingData.myRank.rank);
                                                        completion();
                                                    });
                                                 // Runs right after the load is started. It clears
                                                 // any change request raised before setup and marks
                                                 // the top menu as current for OnPushReturn and the
                                                 // next switch.
                                                 _isChangeAction = false;
                                                _currentCanvas = MUSTORY_EVENT_RANKING_CHANGE_CANVAS.TOP_MENU;
                                                ShowCanvas(_topMenuCanvas);
                                            });
                                    });
                            });
                    });
            });

    }

    /// <summary>
    /// Re-fetches the reward table and then the held item, and redraws the top menu. _rankingData
    /// is not fetched again, so the shown ranks and points keep their earlier values.
    /// </summary>
    public void UpdateInfo(Action completion)
    {
        CallRewardDataApi(
            () =>
            {
                CallGivedEventItemDataApi(
                    () =>
                    {
                        _topMenuCanvas.SetInfo(_rankingData, _givedItem.num);
                        _topMenuCanvas.CreateView(_rankingData);
                        _topMenuCanvas.SetGivedBtnActive(_givedItem.num != 0 ? true : false);
                        _givedItem.itemIcon = _topMenuCanvas.GetIcon();
                        completion();
                    });
            });
    }

    /// <summary>
    /// Requests master data for the ranking reward outfit. Once the request completes, it reads
    /// that costume from MUCostumeMasterData.cache and shows it in a content dialog with one close
    /// button.
    /// </summary>
    public void OnPushCostumeDetailButton()
    {
        var costumeData = new MUCostumeMasterData();
        MUServerApi.instance.InvokeWWW(new MasterList(new List<int>() { _rewardData.GetFeature("ranking").outfits }, (api, responce) =>
     {
     }),
     () =>
     {
         costumeData = MUCostumeMasterData.cache.AtId(_rewardData.GetFeature("ranking").outfits);
         var content = MUCommonCostumeInfoDialogContent.GetContent();
         content.SetContentInMasterData(costumeData, false);

         MUContentDialog.GetContentDialog(false, true, null)
                        .ShowWithButton("衣装詳細", content, () => { }, "閉じる");
     });

    }

    /// <summary>
    /// Queues the event's ranking image from _CDNPath and hands the loaded texture to the top menu.
    /// CallEventInfoApi must run first, or the path is still null.
    /// </summary>
    public void AddEventCDNResource(List<IRequest> requests)
    {
        requests.Add(new Request<Texture>(_CDNPath,
            result =>
            {
                _topMenuCanvas.actorImage = result.asset;
            }));
    }

    private void CallEventInfoApi(Action completion)
    {
        MUServerApi.instance.InvokeWWW(
       new Info((api, responce) =>
       {
           var info = JWData.Create<MUSelectPerformanceJWData.EventRenditionData>(responce.data);
           // The ranking image path, used later by AddEventCDNResource.
           _CDNPath = info.images.ranking;
       }),
       () =>
       {
           completion();
       });
    }

    /// <summary>
    /// The response body is not read here. The step only has to finish before resource loading
    /// starts.
    /// </summary>
    private void CallCostumeMasterDataApi(Action completion)
    {
        MUServerApi.instance.InvokeWWW(new MasterList(new List<int>() { _rewardData.GetFeature("ranking").outfits }, (api, responce) =>
     {
     }),
     () =>
     {
         completion();
     });
    }


    private void CallRewardDataApi(Action completion)
    {
        // Raised before the request and lowered in the finishing callback, so a canvas switch
        // started in between waits with the screen covered.
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(
   new Reward(_givedItem.value1, (api, responce) =>
   {
       _rewardData = JWData.Create<MUSelectPerformanceJWData.EventRewardData>(responce.data);
   }),
   () =>
    {
        _isApiConnecting = false;
        completion();
    });
    }

    private void CallGivedEventItemDataApi(Action completion)
    {
        // Reset first, so a reply with no matching item leaves a freshly constructed item rather
        // than the previous one.
        _givedItem = new MUStoryEventTradeJWData.UseEventTradeItem();
        MUServerApi.instance.InvokeWWW(
       new ItemTypeList("event", (api, responce) =>
       {
           var useEventItemList = JWData.Create<JWDataList<MUStoryEventTradeJWData.UseEventTradeItem>>(responce.data
               .AsDictionary(), "itemList");
           // Keeps the last item whose itemType is not "event". With several such items, only the
           // final one survives.
           foreach (var item in useEventItemList)
           {
               if (item.itemType != "event")
               {
                   _givedItem = item;
               }
           }
       }),
       () =>
       {
           completion();
       });

    }

    private void CallRankingDataApi(Action completion)
    {
        // Reset first, so the previous ranking is not reused if the reply handler does not run.
        _rankingData = new MUSelectPerformanceJWData.EventStoryRankingData();
        MUServerApi.instance.InvokeWWW(
        new EventRanking("1-10", (api, responce) =>
       {
           _rankingData = JWData.Create<MUSelectPerformanceJWData.EventStoryRankingData>(responce.data);
       }),
       () =>
       {
           completion();
       });

    }

    private void CallDevoteItem(Action completion)
    {
        MUServerApi.instance.InvokeWWW(
         new EventDonation(_givedItem.num, (api, responce) =>
     {
         Debug.Log("ASGIRHTAGJAESBIORSYNAISRL");
     }),
     () =>
     {
         Debug.Log("><!!!!");
         completion();
     });
    }


    /// <summary>
    /// Polls the flag every frame. coChangeCanvas clears it before its first yield, so this starts
    /// one coroutine per request.
    /// </summary>
    void Update()
    {
        if (!_isChangeAction)
        {
            return;
        }
        StartCoroutine(coChangeCanvas(_action));
    }

    /// <summary>
    /// Static entry point that canvases can call without a scene reference. If it is called twice
    /// before the next frame, the later target and callback win.
    /// </summary>
    public static void ChangeCanvasAction(MUSTORY_EVENT_RANKING_CHANGE_CANVAS c, Action a = null)
    {
        _setCanvas = c;
        _isChangeAction = true;
        _action = null;
        _action = a;
    }

    private MUBaseCanvas GetCanvas(MUSTORY_EVENT_RANKING_CHANGE_CANVAS c)
    {
        switch (c)
        {
            case MUSTORY_EVENT_RANKING_CHANGE_CANVAS.TOP_MENU:
                return _topMenuCanvas;
            case MUSTORY_EVENT_RANKING_CHANGE_CANVAS.REWARD:
                return _rewardCanvas;
            default:
                return null;
        }
    }


    private void ChangeCanvas()
    {
        var obj = GetCanvas(_setCanvas);
        if (obj == null)
        {
            return;
        }
        ShowCanvas(obj);
    }

    /// <summary>
    /// Matches by canvasName rather than by reference, so list entries with the target's name are
    /// activated and all others are deactivated.
    /// </summary>
    private void ShowCanvas(MUBaseCanvas target)
    {
        foreach (var c in _changeCanvasList)
        {
            var isShow = (c.canvasName == target.canvasName) ? true : false;
            c.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Only TOP_MENU and REWARD start a transition.
    /// </summary>
    private IEnumerator coChangeCanvas(Action action = null)
    {
        _isChangeAction = false;
        switch (_setCanvas)
        {
            case MUSTORY_EVENT_RANKING_CHANGE_CANVAS.TOP_MENU:
            case MUSTORY_EVENT_RANKING_CHANGE_CANVAS.REWARD:
                {
                    yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
                }
                break;
        }

    }

    private IEnumerator coChangeCanvasAction(MUSTORY_EVENT_RANKING_CHANGE_CANVAS from_,
                                             MUSTORY_EVENT_RANKING_CHANGE_CANVAS to_,
                                             Action action = null)
    {
        var current = GetCanvas(from_);
        var next = GetCanvas(to_);
        // Buttons on both canvases stay disabled for the whole transition.
        current.SetButtonEnable(false);
        next.SetButtonEnable(false);

        _uiCanvas.fadeImage.enabled = true;
        // The fade image goes opaque over _defaultDelayTime, and the swap waits for that, so it
        // happens while the screen is covered.
        uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 0f, 1f);
        yield return new WaitForSeconds(_defaultDelayTime);
        current.group.alpha = 0;
        next.group.alpha = 1;
        // Activates the target canvas. The optional callback then runs while the screen is still
        // covered, for example switching the actor's draw mode.
        ChangeCanvas();
        if (action != null)
        {
            action();
        }

        // _prevCanvas keeps the canvas being left.
        _prevCanvas = _currentCanvas;
        _currentCanvas = _setCanvas;

        // Waits frame by frame while a reward request is in flight before revealing the new
        // canvas.
        while (_isApiConnecting)
        {
            yield return null;
        }

        uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 1f, 0f);
        yield return new WaitForSeconds(_defaultDelayTime);
        _uiCanvas.fadeImage.enabled = false;
        current.SetButtonEnable(true);
        next.SetButtonEnable(true);
    }

    /// <summary>
    /// Switches to the reward canvas and turns the actor's draw mode on while the screen is
    /// covered.
    /// </summary>
    public void OnPushShowReward()
    {
        ChangeCanvasAction(MUSTORY_EVENT_RANKING_CHANGE_CANVAS.REWARD, () => { _actorCanvas.SetDrawMode(true); });
    }


    /// <summary>
    /// From the top menu, Return first closes an open player detail panel and leaves the scene only
    /// when none is open. From the reward canvas it returns to the top menu and turns the draw mode
    /// off.
    /// </summary>
    public void OnPushReturn()
    {
        if (_currentCanvas == MUSTORY_EVENT_RANKING_CHANGE_CANVAS.TOP_MENU)
        {
            if (_topMenuCanvas.isPlayerDetail)
            {
                _topMenuCanvas.UnShowPlayerDetail();
                return;
            }
            MUGameManager.instance.GoBackToPrevScene();
        }
        else
        {
            ChangeCanvasAction(MUSTORY_EVENT_RANKING_CHANGE_CANVAS.TOP_MENU, () => { _actorCanvas.SetDrawMode(false); });
        }
    }

    public void OnPushDevote()
    {
        // A held item with value1 of 0 counts as nothing to give, so a notice is shown and no
        // request is sent.
        if (_givedItem.value1 == 0)
        {
            MUDialogs.Show("贈り物", "贈り物がありません");
            return;
        }

        // Icon, count and points are captured before the request, so the dialog shows the values
        // from before the donation.
        Sprite sp = _givedItem.itemIcon;
        int num = _givedItem.num;
        int point = _rankingData.myRank.point;

        // Donates the full held count. The dialog and the refresh run only when the response code
        // is 0.
        MUServerApi.instance.InvokeWWW(
     new EventDonation(_givedItem.num, (api, responce) =>
 {
     if (responce.code == 0)
     {
         MUSelectPerformanceDialogs.ShowDevoteItem(sp,
                                                   num,
                                                   point,
                                                   () =>
                                                   {
                                                       // After the dialog callback, UpdateInfo refreshes
                                                       // rewards and the held item; the nested calls then
                                                       // fetch both again and redraw the top menu.
                                                       UpdateInfo(() =>
                                                       {
                                                           CallRewardDataApi(() =>
                                                           {
                                                               CallGivedEventItemDataApi(() =>
                                                               {
                                                                   _topMenuCanvas.SetInfo(_rankingData, _givedItem.num);
                                                                   _topMenuCanvas.CreateView(_rankingData);
                                                                   _topMenuCanvas.SetGivedBtnActive(_givedItem.num != 0 ? true : false);
                                                                   _givedItem.itemIcon = _topMenuCanvas.GetIcon();

                                                               });
                                                           });
                                                       });
                                                   });
     }
     
 }),
 () =>
 {
 });

    }


}
