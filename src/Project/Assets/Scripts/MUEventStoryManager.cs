/*
 * Drives the event-story screen: loading fetches the player's key items and the list of event
 * stories from the server, queues the images each list entry needs, and shows the event list or
 * reopens the story list remembered from an earlier visit. Picking an event fades to black, loads
 * that event's logo, actor and background, and swaps the top view for the story view. The static
 * _eventStoryData and currentstoryid are shared by the lookups, the unlock flow and the back
 * button, and they persist across scene loads. Pressing a story either opens a three-way unlock
 * dialog that can call UnlockStory, or starts the adventure scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUResources;
using static Weltavan.ServerApi.SApis;
public class MUEventStoryManager : MUScene
{
    [SerializeField]
    MUUIMenuRef _uiMenuRef;
    [SerializeField]
    GameObject _dialogroot;

    [SerializeField] 
    MUUILoadBackground _background;

    [SerializeField]
    MUEventStorySubView _topview;

    [SerializeField]
    MUEventStorySubView _storyview;

    [SerializeField]
    GameObject _labelObject;

    [SerializeField]
    MUUILoadBackground _subBackground;

    [SerializeField]
    Text _keycountText;

    /// <summary>
    /// Last event-story response from the server, replaced whenever the event list is fetched
    /// again. Being static, it outlives the scene, and every lookup by currentstoryid reads it.
    /// </summary>
    static EventStorySetUpData _eventStoryData;

    /// <summary>
    /// Wrapper passed to SetupScene as its data object; whether one is passed decides which scenes
    /// may reopen the story list.
    /// </summary>
    public class EventStorySetUpData
    {
        public MUCastListJWData.EventStoryData data;
        public static EventStorySetUpData New(MUCastListJWData.EventStoryData d)
        {
            return new EventStorySetUpData()
            {
                data = d,
            };
        }
    }
    /// <summary>
    /// Values shown by the unlock dialog, filled in by OnPressButton.
    /// </summary>
    public class DialogSetUpData
    {
        public string unlockstoryname;//解放するストーリー名

        /// <summary>
        /// Set from CheckUnlock, so true when the prerequisite story's status is not UNLOCK.
        /// </summary>
        public bool isunlocked;

        public Sprite iconImage;
        
        public string itemName;//アイテム名

        public int useItemcount;//使用個数

        public bool isuseItem;//アイテム所持枠

        public string commonText;//テキスト
    }


    /// <summary>
    /// Builds the scene in two server steps, then loads resources before calling completion.
    /// Progress reports 0.1 after the item refresh, 0.2 after the event list, and 0.1 + pv * 0.9
    /// while resources load, so pv = 0.5 reports 0.55.
    /// </summary>
    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        var setup = data as EventStorySetUpData;

        

        // The key count is shown from cached user data when a NovelKey item is present; otherwise
        // the item list is fetched first and the count is shown once it is stored.
        if(MUGameManager.instance.ownUserData.items.Any(t=>t.itemType==MUItemData.ItemType.NovelKey))
        {
            var count = MUGameManager.instance.ownUserData.items.First(t => t.itemType == MUItemData.ItemType.NovelKey).have;
            _keycountText.text = "" + count;
        }
        else
        {
            MUServerApi.instance.InvokeWWW(
                    new[] {
                    new MakeCostume.ItemData(
                        (UUServerApi.IApi api, UUServerApi.Response response) => {
                            progress(0.1f);
                            var itemDataUpdate = JWData.Create<MUItemDataList>(response.data);
                            MUGameManager.instance.ownUserData.SetItems(itemDataUpdate.itemList);

                        })
                    },
                    () =>
                    {
                        // First throws if the refreshed item list still holds no NovelKey item.
                        var count = MUGameManager.instance.ownUserData.items.First(t => t.itemType == MUItemData.ItemType.NovelKey).have;
                        _keycountText.text = "" + count;

                    }
                );
        }

        // requests collects every resource load for one LoadGroup call; listitem holds one
        // top-list entry per event.
        var requests = new List<IRequest>();
        var listitem = new List<MUUIListItemView.Info>();

        MUServerApi.instance.InvokeWWW(
            new[] {
                new CastList.NovelEvents(
                    (UUServerApi.IApi api, UUServerApi.Response responce) => {
                        progress(0.2f);
                        _eventStoryData = EventStorySetUpData.New(JWData.Create<MUCastListJWData.EventStoryData>(responce.data));
                        
                    })
            },
            () => {
                // The menu, background and tutorial slide add their loads to the same batch as the
                // list items, so one progress range covers all of them.
                _uiMenuRef.AddResourcesRequests(requests);
                _background.AddResourcesRequests(requests);
                var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.EventStory, requests);

                // Each event's entry queues its own images, keyed by eventRenditionId, before the
                // whole batch is loaded.
                for (int i = 0; i < _eventStoryData.data.storyinfo.Count;i++)
                {
                    var item = new MUEventStoryListItem.EventStoryInfo();
                    item.AddResourcesRequests(requests, _eventStoryData.data.storyinfo[i].eventRenditionId);
                    item.storyInfo = _eventStoryData.data.storyinfo[i];
                    listitem.Add(item);
                }

                // The top list shows events in the reverse of the server's order.
                listitem.Reverse();
                
                // With setup data, the remembered story list is reopened only when returning from
                // this same scene. Without setup data, a return from the Trade scene also reopens
                // it. In every other case currentstoryid is reset to 0, so the event list is
                // shown.
                if(setup!=null)
                {
                    RequestGroup.LoadGroup(
                        requests.ToArray(),
                        (Result<UnityEngine.Object> result) =>
                        {
                            _topview.SetListViewItem(listitem);
                            MUTutorialSlide.Show(tutorialSlide);
                            // ShowStorySelect receives completion and calls it itself after its
                            // fades, so completion is not called here in this branch.
                            if(MUGameManager.instance.prevScene== MUSceneID.EventStory && currentstoryid!=0)
                            {
                                ShowStorySelect(currentstoryid,completion);
                            }
                            else
                            {
                                Fade(1f, 0f);
                                completion.Invoke();
                            }
                        },
                        (float pv) => { progress(0.1f + pv * 0.9f); });
                }
                else
                {
                    if(_eventStoryData != null && currentstoryid!=0)
                    {
                        if(MUGameManager.instance.prevScene == MUSceneID.EventStory|| MUGameManager.instance.prevScene == MUSceneID.Trade)
                        {
                            RequestGroup.LoadGroup(
                                requests.ToArray(),
                                (Result<UnityEngine.Object> result) =>
                                {
                                    _topview.SetListViewItem(listitem);
                                    MUTutorialSlide.Show(tutorialSlide);
                                    ShowStorySelect(currentstoryid, completion);
                                },
                                (float pv) => { progress(0.1f + pv * 0.9f); });
                        }
                        else
                        {
                            // Resetting to 0 stops a later return from this scene from reopening a
                            // story list the player did not leave from.
                            currentstoryid = 0;
                            RequestGroup.LoadGroup(
                               requests.ToArray(),
                               (Result<UnityEngine.Object> result) =>
                               {
                                   _topview.SetListViewItem(listitem);
                                   MUTutorialSlide.Show(tutorialSlide);
                                   Fade(1f, 0f);
                                   completion.Invoke();
                               },
                               (float pv) => { progress(0.1f + pv * 0.9f); });
                        }
                    }
                    else
                    {
                        currentstoryid = 0;
                        RequestGroup.LoadGroup(
                               requests.ToArray(),
                               (Result<UnityEngine.Object> result) =>
                               {
                                   _topview.SetListViewItem(listitem);
                                   MUTutorialSlide.Show(tutorialSlide);
                                   Fade(1f, 0f);
                                   completion.Invoke();
                               },
                               (float pv) => { progress(0.1f + pv * 0.9f); });
                    }
                }

                
            }
        );
    }
	/// <summary>
	/// Gives the base scene the object that dialogs are placed under.
	/// </summary>
	protected override GameObject GetDialogRoot()
	{
		return _dialogroot;
	}
    [SerializeField]
    CanvasGroup _fadeBlackCanvas;
    /// <summary>
    /// Animates the alpha of the black overlay from 'from' to 'to', so Fade(0, 1) covers the screen
    /// and Fade(1, 0) reveals it. The optional completion runs when the animation reports finished.
    /// </summary>
    void Fade(float from, float to, System.Action completion = null)
    {
        var fadeAnimator = new UUUpdates();
        fadeAnimator.Play(
             new List<UUUpdate>(){
                    UUStandardAnimation.GetLinear(
                        0.5f,
                        0.1f,
                        from,
                        to,
                        (float value) => { _fadeBlackCanvas.alpha = value; },
                        (bool c) => { })
             },
       (bool d) =>
       {
           if (completion != null)
           {
               completion();
           }
       }
       );

        // The animator is advanced with Time.deltaTime through a loop tied to this component.
        UUExtEventDelegator.Loop(
            this,
            () =>
            {
                return fadeAnimator.Update(Time.deltaTime);
            },
            true);
    }
    void FadeOut()
    {


    }
    /// <summary>
    /// eventRenditionId of the event whose story list is open, or 0 when the event list is shown.
    /// Static so that SetupScene can reopen the same list after returning from another scene.
    /// </summary>
    public static int currentstoryid=0;

    /// <summary>
    /// Finds the open event in _eventStoryData, then the story whose novelNo matches. It returns
    /// true when that story's status is anything other than UNLOCK. Either First call throws if
    /// nothing matches.
    /// </summary>
    public bool CheckUnlock(int novelid)
    {
        var storyid = _eventStoryData.data.storyinfo.First(t => t.eventRenditionId == currentstoryid);

        return storyid.storydata.First(id => id.novelNo == novelid).status != MUCastListJWData.StoryData.BUTTON_STATE.UNLOCK;
    }

    /// <summary>
    /// Returns the summary of the prerequisite story, shown as the name of the story to unlock.
    /// </summary>
    public string UnlockTargetStory(int novelid)
    {
        var storyid = _eventStoryData.data.storyinfo.First(t => t.eventRenditionId == currentstoryid);

        return storyid.storydata.First(id => id.novelNo == novelid).summary;
    }



    /// <summary>
    /// Sends the unlock request for the story's novelNo, then fetches the event list again so the
    /// new statuses are shown. It then rebuilds the top list and reopens the current event's story
    /// list. The key cost is taken from the cached count only after the list is shown again.
    /// </summary>
    public void UnlockStory(MUCastListJWData.StoryData storydata)
    {
        MUCastListJWData.UnlockSendData sendData = new MUCastListJWData.UnlockSendData();

        sendData.novelId = storydata.novelNo;//解放したいストーリー番号

        MUServerApi.instance.InvokeWWW(
            new[] {
                new CastList.NovelUnlock(
                    sendData,
                    (UUServerApi.IApi api, UUServerApi.Response responce) => {
                    }),
            },
            ()=> {
            MUServerApi.instance.InvokeWWW(
                new[] {
                    new CastList.NovelEvents(
                        (UUServerApi.IApi api, UUServerApi.Response responce) => {
                            // Replaces the shared event data, so CheckUnlock and ShowStorySelect
                            // read the statuses after the unlock.
                            _eventStoryData = EventStorySetUpData.New(JWData.Create<MUCastListJWData.EventStoryData>(responce.data));
                        }),
                },
                ()=> {
                    List<IRequest> requests = new List<IRequest>();

                    var listitem = new List<MUUIListItemView.Info>();
                    for (int i = 0; i < _eventStoryData.data.storyinfo.Count; i++)
                    {
                        var item = new MUEventStoryListItem.EventStoryInfo();
                        item.AddResourcesRequests(requests, _eventStoryData.data.storyinfo[i].eventRenditionId);
                        item.storyInfo = _eventStoryData.data.storyinfo[i];
                        listitem.Add(item);
                    }

                    listitem.Reverse();

                    // Passing null for the progress callback means no progress is reported here.
                    RequestGroup.LoadGroup(
                        requests.ToArray(),
                        (Result<UnityEngine.Object> result) =>
                        {
                            _topview.SetListViewItem(listitem);
                            ShowStorySelect(currentstoryid, () => {
                                // The count is reduced in memory by unlockValue; the item list is
                                // not fetched again.
                                UseKey(storydata.unlockValue);
                            });

                        },
                        null);
                });
        });
    }

    /// <summary>
    /// Lowers the cached NovelKey count and refreshes its label. For example, have = 5 and count =
    /// 3 leaves 2. This throws if the user data holds no NovelKey item.
    /// </summary>
    public void UseKey(int count)
    {
        var key = MUGameManager.instance.ownUserData.items.First(t => t.itemType == MUItemData.ItemType.NovelKey);
        key.have -= count;

        _keycountText.text = "" + MUGameManager.instance.ownUserData.items.First(t => t.itemType == MUItemData.ItemType.NovelKey).have;
    }

    /// <summary>
    /// Opens the story list for event id: fade to black, hide the menu's info panels, then load the
    /// id + "_logo", id + "_actor" and id + "_bg" images. The list is built from _eventStoryData
    /// inside the load callback. The label is hidden, the fade back in starts and completion is
    /// called right after LoadGroup is started, not from its callback.
    /// </summary>
    void ShowStorySelect(int id,System.Action completion)
    {
        Fade(0f, 1f, ()=> {
            _uiMenuRef.uiMenu.isActiveTacaratInfo = false;
            _uiMenuRef.uiMenu.isActiveEnneInfo = false;
            _uiMenuRef.uiMenu.isActiveTicketInfo = false;
            List<IRequest> requests = new List<IRequest>();

            _storyview.AddResourceRequestLogo(requests, id + "_logo");
            _storyview.AddResourceRequestMainImage(requests, id+ "_actor");

            _subBackground.AddResourcesRequestsLoginBonus(requests,id+"_bg");


            RequestGroup.LoadGroup(
                requests.ToArray(),
                (Result<UnityEngine.Object> result) =>
                {
                    var l = new List<MUUIListItemView.Info>();
                    // The stories come from the shared event data found by id, so this works after
                    // a scene reload, when no top item is selected.
                    var storyUnit = _eventStoryData.data.storyinfo.First(d => d.eventRenditionId == id);
                    foreach (var data in storyUnit.storydata)
                    {
                        var item = new MUEventStorySelectListItem.StoryDataInfo();
                        item.storydata = data;
                        l.Add(item);
                    }

                    _topview.SetViewState(false);
                    _storyview.SetViewState(true);

                    _storyview.SetListViewItem(l);


                },
                null);
            _labelObject.SetActive(false);
            Fade(1f, 0f);
            completion.Invoke();
        });
    }

    /// <summary>
    /// Handler for pressing an event banner in the top list. It remembers the selected event in
    /// currentstoryid, then loads and opens its story list in the same way as ShowStorySelect. Here
    /// the stories come straight from the selected top item, and the fade back in starts inside the
    /// load callback.
    /// </summary>
    public void OnPressEventBanar()
    {
        Fade(0f, 1f, () => {

            currentstoryid = _topview.SelectedTopItem.storyInfo.eventRenditionId;

            _uiMenuRef.uiMenu.isActiveTacaratInfo = false;
            _uiMenuRef.uiMenu.isActiveEnneInfo = false;
            _uiMenuRef.uiMenu.isActiveTicketInfo = false;

            List<IRequest> requests = new List<IRequest>();

            _storyview.AddResourceRequestLogo(requests, _topview.SelectedTopItem.storyInfo.eventRenditionId + "_logo");
            _storyview.AddResourceRequestMainImage(requests, _topview.SelectedTopItem.storyInfo.eventRenditionId + "_actor");

            
            _subBackground.AddResourcesRequestsLoginBonus(requests, _topview.SelectedTopItem.storyInfo.eventRenditionId + "_bg");

            RequestGroup.LoadGroup(
                requests.ToArray(),
                (Result<UnityEngine.Object> result) =>
                {
                    var l = new List<MUUIListItemView.Info>();
                    foreach (var data in _topview.SelectedTopItem.storyInfo.storydata)
                    {
                        var item = new MUEventStorySelectListItem.StoryDataInfo();
                        item.storydata = data;
                        l.Add(item);
                    }

                    _topview.SetViewState(false);
                    _storyview.SetViewState(true);

                    
                    Fade(1f, 0f);
                    _storyview.SetListViewItem(l);
                },
                null);

            _labelObject.SetActive(false);


        });
    }

    /// <summary>
    /// If the story list is showing, it returns to the event list, clears currentstoryid and turns
    /// the menu's info panels back on. Otherwise it leaves to the previous scene.
    /// </summary>
    public void OInPressBackButton()
    {
        if (_storyview.gameObject.activeInHierarchy)
        {
            // Clearing the id means a later SetupScene shows the event list instead of reopening
            // this event.
            currentstoryid = 0;

            _topview.SetViewState(true);
            _storyview.SetViewState(false);

            _labelObject.SetActive(true);

            _uiMenuRef.uiMenu.isActiveTacaratInfo = true;
            _uiMenuRef.uiMenu.isActiveEnneInfo = true;
            _uiMenuRef.uiMenu.isActiveTicketInfo = true;
        }
        else
        {
            MUGameManager.instance.GoBackToPrevScene();
        }
    }

    /// <summary>
    /// Handler for pressing a story. A story whose status is UNLOCK opens the unlock dialog; any
    /// other status starts the story in the adventure scene.
    /// </summary>
    public void OnPressButton()
    {
        List<IRequest> requests = new List<IRequest>();

        var setUpData = new DialogSetUpData();

        // First throws when the user data holds no NovelKey item. This runs before the status
        // check, so it throws even when a story is only being started.
        var key = MUGameManager.instance.ownUserData.items.First(t => t.itemType == MUItemData.ItemType.NovelKey);

        if (_storyview.SelectedStoryItem.storydata.status == MUCastListJWData.StoryData.BUTTON_STATE.UNLOCK)//まだ解放されていないストーリー解放ダイアログの表示
        {
            setUpData.unlockstoryname = UnlockTargetStory(_storyview.SelectedStoryItem.storydata.unlockNovelId);
            
            // The prerequisite is checked by unlockNovelId, not by the pressed story's own number.
            setUpData.isunlocked = CheckUnlock(_storyview.SelectedStoryItem.storydata.unlockNovelId);

           
            setUpData.itemName = key.name;
            setUpData.useItemcount = _storyview.SelectedStoryItem.storydata.unlockValue;
            // Enough keys means have is at least unlockValue. For example, have = 3 and
            // unlockValue = 3 gives true.
            setUpData.isuseItem = key.have >= _storyview.SelectedStoryItem.storydata.unlockValue?true:false;

            //ストーリーが足りない
            if (!CheckUnlock(_storyview.SelectedStoryItem.storydata.unlockNovelId))
            {
                // The missing-prerequisite case wins over the key count, and the dialog only
                // offers a close button.
                setUpData.commonText = "<color=red>解放条件のストーリーが\n解放されていません</color>";

                // The key's icon is loaded from the "icon" folder by resourceId. The dialog opens
                // only after the load callback has set iconImage.
                requests.Add(new UUResources.Request<Texture2D>(
                System.IO.Path.Combine("icon", key.resourceId),
                (Result<Texture2D> result) =>
                {
                    setUpData.iconImage = result.asset.ToSprite();
                }));

                RequestGroup.LoadGroup(
                 requests.ToArray(),
                    (Result<UnityEngine.Object> result) =>
                    {
                        MUEventStoryDialog.ShowEventStoryUnlockDialog(
                   setUpData,
                   "イベントストーリー解放",
                   "閉じる");
                    });
            }
            else if (key.have >= _storyview.SelectedStoryItem.storydata.unlockValue) //足りる
            {
                setUpData.commonText = key.name + "\n所持数:" + key.have + "→" + (key.have - _storyview.SelectedStoryItem.storydata.unlockValue) + "\n\nストーリーを解放しますか？";

                requests.Add(new UUResources.Request<Texture2D>(
                System.IO.Path.Combine("icon", key.resourceId),
                (Result<Texture2D> result) =>
                {
                    setUpData.iconImage = result.asset.ToSprite();
                }));

                RequestGroup.LoadGroup(
                 requests.ToArray(),
                    (Result<UnityEngine.Object> result) =>
                    {
                        MUEventStoryDialog.ShowEventStoryUnlockDialog(
                      setUpData,
                      "イベントストーリー解放",
                      "はい",
                      "いいえ",
                      () => {

                          // Confirming looks up the scene's MUEventStoryManager and unlocks the
                          // currently selected story.
                          FindObjectOfType<MUEventStoryManager>().UnlockStory(_storyview.SelectedStoryItem.storydata);
                      });
                    });


            }
            else
            {
                // Example: have = 2 and unlockValue = 3 shows 2→-1 in red. The confirm button
                // leads to the Trade scene; returning from there reopens this story list through
                // SetupScene.
                setUpData.commonText = key.name + "\n所持数:" + key.have + "→<color=red>" + (key.have - _storyview.SelectedStoryItem.storydata.unlockValue) + "\n\n" + key.name + "が足りません</color>";

                requests.Add(new UUResources.Request<Texture2D>(
                System.IO.Path.Combine("icon", key.resourceId),
                (Result<Texture2D> result) =>
                {
                    setUpData.iconImage = result.asset.ToSprite();
                }));

                RequestGroup.LoadGroup(
                 requests.ToArray(),
                    (Result<UnityEngine.Object> result) =>
                    {
                        MUEventStoryDialog.ShowEventStoryUnlockDialog(
                     setUpData,
                    "イベントストーリー解放",
                    "交換所へ",
                    "閉じる", () => 
                    MUGame.ChangeScene(MUSceneID.Trade,"other")
                    );
                    });


            }
        }
        else//ゲーム開始
        {

            // The adventure scene gets the story's title, scriptid and userStoryId as a string,
            // plus the constants 0 and 15.
            var adventureDatas = MUADScene.SetupData.New(
            _storyview.SelectedStoryItem.storydata.title,
            _storyview.SelectedStoryItem.storydata.scriptid,
            _storyview.SelectedStoryItem.storydata.userStoryId.ToString(),
            0,
            15);

            // The background music fades out over 0.5 before the scene change to the adventure
            // part.
            MUGameManager.instance.audioBGM.FadeOutAndStop(0.5f);
            MUGameManager.instance.ChangeScene(MUSceneID.AdventurePart, adventureDatas);
        }
    }
}
