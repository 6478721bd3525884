/*
 * Drives an event's top screen: the owner assigns rendition, rewardData, novelDataList and
 * tradeItemList, queues texture loads through AddEventCDNResource and AddTradeIconResource, and
 * then calls Init, which fills every panel from that data and asks the server for the story list.
 * Three CanvasGroup panels (top, story, reward) are switched by coroutines and tweens that fade
 * groups, move the actor and record the current STATE. Donation events get a second flow:
 * OnPushDevote sends the held donation item, keeps the response in __data, and UpdateInfo redraws
 * counts and rewards from it. Many fields set by Init, such as eventtype, _givedItem and the actor
 * states, are read later by the button handlers, so Init has to run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UU;
using uTools;
using static Weltavan.ServerApi.SApis.Play.Event;

public class MUStoryEventTopTopMenu : MUBaseCanvas
{
  /// <summary>
  /// Pairs a scene object with a serialized local position; Update snaps the object back to that
  /// position, and SetRankingEventUI calls it for each entry of _rankingUIList.
  /// </summary>
  [Serializable]
  class UIState
  {
    [SerializeField] GameObject _obj;
    [SerializeField] Vector3 _pos;

    public void Update()
    {
      _obj.transform.localPosition = _pos;
    }
  }

  /// <summary>
  /// Small panel showing the current points, the points still needed for the next reward, and that
  /// reward's icon, name and count.
  /// </summary>
  [Serializable]
  public class NextRewardWindow
  {
    [SerializeField] UnityEngine.UI.Text _currentPoint;
    [SerializeField] UnityEngine.UI.Text _nextPoint;
    [SerializeField] MUItemIcon _rewardIcon;
    [SerializeField] UnityEngine.UI.Text _rewardItem;
    [SerializeField] UnityEngine.UI.Text _completionText;

    public void UpdateRewardWindow(MUSelectPerformanceJWData.EventRenditionData rewardData)
    {
      _currentPoint.text = rewardData.point.now.ToString() + "pt";
      // A next threshold of 0 prints "0pt" instead of the difference; otherwise the remaining
      // amount is shown, e.g. now 1200 and next 1500 gives "300pt".
      if(rewardData.point.next == 0)
        _nextPoint.text = rewardData.point.next.ToString() + "pt";
      else
        _nextPoint.text = (rewardData.point.next - rewardData.point.now).ToString() + "pt";
      // A null reward name means no reward remains: the icon is hidden, the completion text is
      // shown, and the early return skips the icon image assignment.
      if(rewardData.point.rewardData.name == null)
      {
        _rewardItem.text = string.Empty;
        _rewardIcon.SetActive(false);
        _completionText.SetActive(true);
        return;
      }
      else if(rewardData.point.rewardData.name == "エンヌ")
      {
        _rewardItem.text = rewardData.point.rewardData.num + "\n" + rewardData.point.rewardData.name;
      }
      else
      {
        var summaryText = rewardData.point.rewardData.name;
        // Names of 8 or more characters are split once, after the first Length/2 characters. A
        // 9-character name has halfTextCount 4, so the break comes after character 4, giving 4 +
        // 5. checkFlag stops a second break at i = 8.
        if(rewardData.point.rewardData.name.Length >= 8)
        {
          summaryText = string.Empty;
          var checkFlag = false;
          var halfTextCount = rewardData.point.rewardData.name.Length/2;
          for(var i=1; i<=rewardData.point.rewardData.name.Length; ++i)
          {
            summaryText += rewardData.point.rewardData.name[i-1];
            if(i%halfTextCount == 0 && i+1 <= rewardData.point.rewardData.name.Length && !checkFlag)
            {
              summaryText += "\n";
              checkFlag = true;
            }
          }
        }
        // Every name except the special one gets a third line holding the count followed by a unit
        // literal.
        _rewardItem.text = summaryText + "\n" + rewardData.point.rewardData.num + " 個";
      }
      _rewardIcon.mainImage = rewardData.point.rewardData.image;
    }
  }

  /// <summary>
  /// Shows one icon per entry of the event's novel list, with a sprite chosen from its status
  /// string.
  /// </summary>
  [Serializable]
  public class EventNovelStatus
  {
    [SerializeField] Sprite _yetsp;
    [SerializeField] Sprite _lockedsp;
    [SerializeField] Sprite _finished;
    [SerializeField] List<UnityEngine.UI.Image> _statusIconList;

    public void UpdateStatus(MUSelectPerformanceJWData.EventRenditionData data)
    {
      // All icons are hidden first, so slots beyond the current list's length stay hidden when the
      // list is shorter than before.
      foreach(var icon in _statusIconList)
      {
        icon.gameObject.SetActive(false);
      }  

      // Indexes _statusIconList by novel position, so the list needs at least as many icons as
      // there are novels. A status string not matched below keeps whatever sprite the icon already
      // had.
      for(int i=0; i<data.eventNovelStatus.novelList.Count; ++i)
      {
        _statusIconList[i].SetActive(true);
        switch(data.eventNovelStatus.novelList[i])
        {
        case "yet":
          _statusIconList[i].sprite = _yetsp;
          break;
        case "locked":
          _statusIconList[i].sprite = _lockedsp;
          break;
        case "finished":
          _statusIconList[i].sprite = _finished;
          break;
        }
      }
    }
  }

  /// <summary>
  /// Screen modes recorded in _state; Length is only a count marker.
  /// </summary>
  public enum STATE
  {
    TOP,
    STORY,
    REWARD,
    Length
  }
  
  /// <summary>
  /// Local position and scale of the actor group for one layout: _firstState for the top screen and
  /// _secondState for the story screen.
  /// </summary>
  class ActorState
  {
    public Vector3 _pos;
    public Vector3 _scale;

    public ActorState(Vector3 pos, Vector3 scale)
    {
      _pos = pos;
      _scale = scale;
    }
  }

  public enum EVENT_TYPE
  {
    MARATHON,
    RANKING,
    DONATION,
    Length
  }

  /// <summary>
  /// _move is the sideways offset, in local units, between the actor shadow and the actor image;
  /// _delay is the duration in seconds of each tween and fade.
  /// </summary>
  const float _move = 20f;
  const float _delay = 0.3f;
  /// <summary>
  /// Chosen in Init from the rendition. Only MARATHON or DONATION is ever assigned, and the default
  /// 0 is MARATHON. DONATION routes the reward buttons and ReSet to the donation panels.
  /// </summary>
  EVENT_TYPE eventtype = 0;

  [SerializeField] RawImage _actorShadow = null;
  [SerializeField] RawImage _actorImage = null;
  [SerializeField] RawImage _coachImage = null;
  [SerializeField] RawImage _eventLogo = null;
  [SerializeField] RawImage _pickUpGachaImage = null;

  [SerializeField] CanvasGroup _actor = null;
  [SerializeField] CanvasGroup _first = null;
  [SerializeField] CanvasGroup _second = null;
  [SerializeField] CanvasGroup _reward = null;
  [SerializeField] CanvasGroup _rewardoanation = null;
  /// <summary>
  /// Created in Init; ResetState and the transition coroutines read them, so they are null until
  /// Init has run.
  /// </summary>
  ActorState _firstState;
  ActorState _secondState;

  [SerializeField] MUUIListViewController _lvc = null;
  
  [SerializeField] Sprite _dummyRewardIcon;
  [SerializeField] MUUIListViewController _rewardView = null;
  [SerializeField] MUUIListViewController _rewardonationView = null;
  [SerializeField] MUUIListViewController _rewardevoteView = null;
  [SerializeField] UnityEngine.UI.Text _rewardSummary = null;
  [SerializeField] UnityEngine.UI.Text _rewardonationSummary = null;
  [SerializeField] UnityEngine.UI.Text _currentPoint = null;
  [SerializeField] UnityEngine.UI.Text _currentPointdevoteview = null;

  [SerializeField] UnityEngine.UI.Text _eventDate = null;
  [SerializeField] NextRewardWindow _nextRewardWindow = null;
  [SerializeField] EventNovelStatus _eventNovelWindow = null;
  [SerializeField] MUStoryEventTopRewardDetailWindow _rewardDetailWindow = null;
  [SerializeField] MUStoryEventTopRewardDetailWindow _rewardonationDetailWindow = null;

  [SerializeField] MUUIButton _standbyButton = null;
  [SerializeField] MUUIButton _ruluButton = null;
  [SerializeField] MUUIButton _sylerButton = null;
  [SerializeField] MUUIButton _boostitemButton = null;
  [SerializeField] UnityEngine.UI.Text _dateText = null;
  [SerializeField] GameObject _shoeEndSummary = null;
  [SerializeField] GameObject _BoostItemUI = null;
  [SerializeField] GameObject _EventItemWindowUI = null;
  [SerializeField] List<UIState> _marathonUIList = null;
  [SerializeField] List<UIState> _rankingUIList = null;
  [SerializeField] List<MUStoryEventTradeItem> _eventTradeItemList = null;
  [SerializeField] List<MUStoryEventTradeItem> _eventTradeItemListDonation = null;

  [SerializeField] UnityEngine.UI.Text _donationrewardviewalldevotecounttext = null;
  [SerializeField] UnityEngine.UI.Text _donationrewardviewcurrentitemcounttext = null;
  [SerializeField] UnityEngine.UI.Text _donationrewardviewcurrentitemcounttext2 = null;
  [SerializeField] UnityEngine.UI.Text _donationrewardviewnoticetexttext = null;
  [SerializeField] UnityEngine.UI.Text _donationrewardviewuserdevotecounttext = null;
  [SerializeField] UnityEngine.UI.Text _donationrewardviewuserdevotecounttext2 = null;
  [SerializeField] MUStoryEventImageFitText _topdevotecount = null;
  [SerializeField] MUStoryEventImageFitText _topitemcount = null;

  /// <summary>
  /// Handles of the running transition coroutines, kept so a new press can stop the previous run
  /// before starting again.
  /// </summary>
  private IEnumerator _coEventStory = null;
  private IEnumerator _coEventTop = null;
  private STATE _state;

  /// <summary>
  /// Supplied by the owner through the setter. OnPushRewardView and ReSet invoke it without a null
  /// check, so it has to be set first.
  /// </summary>
  Action<bool> _actorCameraActive;
  public Action<bool> actorCameraActive { set{ _actorCameraActive = value; } }
  public STATE state { get{ return _state; } }

  MUSelectPerformanceJWData.EventRenditionData _rendition;
  public MUSelectPerformanceJWData.EventRenditionData rendition {
    get { return _rendition; }
    set { _rendition = value; }
  }

  MUSelectPerformanceJWData.EventRewardData _rewardData;
  public MUSelectPerformanceJWData.EventRewardData rewardData {
    get { return _rewardData; }
    set { _rewardData = value; }
  }

  JWDataList<MUSelectPerformanceJWData.EventNovelData> _novelDataList;
  public JWDataList<MUSelectPerformanceJWData.EventNovelData> novelDataList {
    get { return _novelDataList; }
    set { _novelDataList = value; }
  }

  JWDataList<MUStoryEventTradeJWData.UseEventTradeItem> _tradeItemList;
  public JWDataList<MUStoryEventTradeJWData.UseEventTradeItem> tradeItemList {
    get { return _tradeItemList; }
    set { _tradeItemList = value; }
  }

  /// <summary>
  /// Slides built by the first OnPushEventRules or DummyRule call and reused by both afterwards, so
  /// later presses skip loading.
  /// </summary>
  List<MUTutorialSlideDialog.SlideInfo> slide;

  /// <summary>
  /// The shadow, actor and coach images all use the same actor texture at native size. That texture
  /// is loaded by the request AddEventCDNResource adds, so the load has to finish before Init.
  /// </summary>
  void SetActorImage()
  {
    _actorShadow.texture = _rendition.images.actorImageTex;
    _actorShadow.SetNativeSize();

    _actorImage.texture = _rendition.images.actorImageTex;
    _actorImage.SetNativeSize();

    _coachImage.texture = _rendition.images.actorImageTex;
    _coachImage.SetNativeSize();
  }

  public void SetEventLogo(Texture sp)
  {
    _eventLogo.texture = sp;
  }

  public void SetPickUpGacha(Texture sp)
  {
    _pickUpGachaImage.texture = sp;
  }

  /// <summary>
  /// The response handler stores the story list in _novelDataList. completion is passed as the
  /// second callback, where Init reads that list to build the story view.
  /// </summary>
  void CallEventStoryApi(Action completion)
  {
    MUServerApi.instance
      .InvokeWWW(new[]{new EventNovelStory(_rendition.eventRenditionId, (api, responce) => 
      {
        _novelDataList = responce.data.AsDictionary().Create<JWDataList<MUSelectPerformanceJWData.EventNovelData>>("list");
      })}, 
      () => 
      {
        completion();
      });
  }

  /// <summary>
  /// Does nothing until a rendition has been assigned.
  /// </summary>
  public void AddResourcesRequests(List<UUResources.IRequest> requests)
  {
    if(_rendition != null)
      _rendition.AddResourcesRequests(requests);
  }

  /// <summary>
  /// Fills every panel from _rendition, _rewardData and _tradeItemList, which must be assigned
  /// beforehand. The trade item icons it copies come from AddTradeIconResource, so they appear only
  /// if that load finished first.
  /// </summary>
  public void Init()
  {
    // Every MUStoryEventTopUIParts in the scene resizes and repositions itself for the event type,
    // not only those under this canvas.
    var list = UnityEngine.Object.FindObjectsOfType<MUStoryEventTopUIParts>().ToList();
    foreach(var i in list)
    {
      i.UpdateSize(_rendition.eventtype);
      i.UpdatePosition(_rendition.eventtype);
    }

    // After the end date the event is in its display-only period: the action buttons and gacha
    // banner are hidden and the end summary is shown.
    if(DateTime.Now > _rendition.endDate)
    {
      _standbyButton.SetActive(false);
      _ruluButton.SetActive(false);
      _sylerButton.SetActive(false);
      _dateText.text = "イベントページ掲載期間";
      _shoeEndSummary.SetActive(true);
      _pickUpGachaImage.SetActive(false);

      eventtype = EVENT_TYPE.MARATHON;  

      if(_rendition.eventtype == MUSelectPerformanceJWData.EventType.DONATION)
      {
        eventtype = EVENT_TYPE.DONATION;
        _boostitemButton.SetActive(false);
        _currentPointdevoteview.text = "現在のイベントpt:"+_rendition.point.now+"pt";
        int c = 0;
        // The trade item typed "donation" becomes _givedItem, and the last one wins if several
        // exist; its icon is loaded into tradeplaneicons. Other items fill donation slots in
        // order, and c counts only those, so the slot list must be at least that long.
        foreach(var i in _tradeItemList)
        {
          if(i.itemType == "donation")
          {
            _givedItem = i;
            AddTradeIconRequest(i.resourceId);
          }
          else
          {
            _eventTradeItemListDonation[c].SetActive(true);
            _eventTradeItemListDonation[c].icon = i.itemIcon;
            _eventTradeItemListDonation[c].value = i.num.ToString();
            c++;
          }
        }
      }
    }
    else
    {
      if(_rendition.eventtype == MUSelectPerformanceJWData.EventType.DONATION)
      {
        eventtype = EVENT_TYPE.DONATION;
        _currentPointdevoteview.text = "現在のイベントpt:"+_rendition.point.now+"pt";
        int c = 0;
        foreach(var i in _tradeItemList)
        {
          if(i.itemType == "donation")
          {
            _givedItem = i;
            AddTradeIconRequest(i.resourceId);
          }
          else
          {
            _eventTradeItemListDonation[c].SetActive(true);
            _eventTradeItemListDonation[c].icon = i.itemIcon;
            _eventTradeItemListDonation[c].value = i.num.ToString();
            c++;
          }
        }
      }
      else if(_rendition.eventtype == MUSelectPerformanceJWData.EventType.MARATHON)
      {
        eventtype = EVENT_TYPE.MARATHON;  
      }

      // While the event is running, every trade item, including the donation one, fills
      // _eventTradeItemList by index. The list therefore needs one slot per trade item.
      int num = 0;
      foreach(var i in _tradeItemList)
      {
        _eventTradeItemList[num].SetActive(true);
        _eventTradeItemList[num].icon = i.itemIcon;
        _eventTradeItemList[num].value = i.num.ToString();
        num++;
      }
    }

    _state = STATE.TOP;

    // The story layout keeps the same scale and shifts the actor 400 units to the left.
    _firstState = new ActorState(new Vector3(0, 0, 0), Vector3.one);
    _secondState = new ActorState(new Vector3(-400, 0, 0), Vector3.one);

    _coEventStory = null;
    _coEventTop = null;

    // The list is cleared before the asynchronous story request, so old entries are not shown
    // while it is in flight.
    _lvc.SetItemInfos(null);
    CallEventStoryApi(() => 
    {
      List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
      foreach(var i in _novelDataList)
      {
        infos.Add(new MUSelectPerformanceEventStoryItemListView.EventStoryInfo(i));
      }
      _lvc.SetItemInfos(infos);
    });

    SetActorImage();

    _currentPoint.text = "現在のイベントpt:"+_rendition.point.now+"pt";

    {
      // A reward counts as achieved when its threshold is at most the current points. Unachieved
      // rewards are listed first, each group in source order. With 500 points and thresholds 300,
      // 500 and 800, the order is 800, 300, 500.
      var achivedRewards = new List<MUUIListItemView.Info>();
      var unAchivedRewards = new List<MUUIListItemView.Info>();
      {
        foreach(var o in _rewardData.pointRewardList)
        {
          bool achived = o.point <= _rendition.point.now;
          if(achived)
            achivedRewards.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(o, achived));
          else
            unAchivedRewards.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(o, achived));
        }
      }

      var views = new List<MUUIListItemView.Info>();
      foreach(var i in unAchivedRewards)
        views.Add(i);
      foreach(var i in achivedRewards)
        views.Add(i);

      if(eventtype == EVENT_TYPE.DONATION)
      {
        _rewardonationSummary.text = _rewardData.GetFeature("point").summary;
        // Passing null before the new list clears the view so it is rebuilt from the new infos.
        _rewardonationView.SetItemInfos(null);
        _rewardonationView.SetItemInfos(views);
        _rewardonationDetailWindow.SetInfo(_rewardData, false);

        // The same two lists are reused for the donation rewards, which are judged against the
        // player's donation count in ev_do_data, not against event points.
        achivedRewards.Clear();
        unAchivedRewards.Clear();

        var rewards = new List<MUUIListItemView.Info>();
        
        _donationrewardviewcurrentitemcounttext.text = _rendition.ev_do_data.pointdata.num.ToString();
        _topdevotecount.SetText(_rendition.ev_do_data.pointdata.now, "×", string.Empty);
        _topitemcount.SetText(_rendition.ev_do_data.pointdata.num, "×", string.Empty);
        _donationrewardviewuserdevotecounttext.text = _rendition.ev_do_data.pointdata.now.ToString();
        // "N0" formats the total with group separators and no decimals for the current culture,
        // e.g. 12345 becomes "12,345".
        _donationrewardviewalldevotecounttext.text = _rewardData.alldonationcount.count.ToString("N0");

        foreach(var o in _rewardData.donationRewardList.self)
        {
          bool achived = o.point <= _rendition.ev_do_data.pointdata.now;
          if(achived)
            achivedRewards.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(o, achived));
          else
            unAchivedRewards.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(o, achived));
        }

        foreach(var i in unAchivedRewards)
          rewards.Add(i);
        foreach(var i in achivedRewards)
          rewards.Add(i);

        _rewardevoteView.SetItemInfos(rewards);
      }
      else
      {
        _rewardSummary.text = _rewardData.GetFeature("point").summary;
        _rewardView.SetItemInfos(null);
        _rewardView.SetItemInfos(views);
        _rewardDetailWindow.SetInfo(_rewardData, false);
      }
    }

    // After the end date the period shown runs from the end to the close date; before it, from the
    // start to the end date.
    if(DateTime.Now > _rendition.endDate)
      _eventDate.text = GetPeriodText(_rendition.endDate, _rendition.closeDate);
    else
      _eventDate.text = GetPeriodText(_rendition.startDate, _rendition.endDate);

    // The next-reward panel and novel status icons are filled last, straight from the rendition.
    _nextRewardWindow.UpdateRewardWindow(_rendition);
    _eventNovelWindow.UpdateStatus(_rendition);
  }

  /// <summary>
  /// Applies the ranking layout: snaps the listed objects to their stored positions, shows the
  /// boost-item and event-item windows, and hides the gacha banner.
  /// </summary>
  void SetRankingEventUI()
  {
    foreach(var i in _rankingUIList)
    {
      i.Update();
    }
    _BoostItemUI.SetActive(true);
    _EventItemWindowUI.SetActive(true);
    _pickUpGachaImage.SetActive(false);
  }

  /// <summary>
  /// An empty rule list falls back to DummyRule's fixed image names.
  /// </summary>
  public void OnPushEventRules()
  {
    if(_rendition.rule.Count == 0)
    {
      DummyRule();
      return;
    }
		// The first press builds the slides and opens the dialog from the load group's completion;
		// later presses reuse the cached slides. Unlike DummyRule, these requests pass true to
		// AddResourcesRequests.
		if(slide == null) 
    {
			slide = new List<MUTutorialSlideDialog.SlideInfo>();
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			foreach(var imagename in _rendition.rule)
      {
				MUTutorialSlideDialog.SlideInfo info = new MUTutorialSlideDialog.SlideInfo();
				info.SetName(imagename);
				info.AddResourcesRequests(requests, true);
				slide.Add(info);
			}
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => 
      {
        var dialog = MUTutorialSlideDialog.GetContentDialog(false);
        dialog.ShowWithButton(slide);
      });
		}
    else
    {
      var dialog = MUTutorialSlideDialog.GetContentDialog(false);
      dialog.ShowWithButton(slide);
    }
  }

  /// <summary>
  /// Shows the fixed tutorial slides, with the same build-once caching as OnPushEventRules and the
  /// same shared slide field.
  /// </summary>
  public void DummyRule()
  {
    var dummy = new List<string>() {
      "tutorial_event_01",
      "tutorial_event_02",
      "tutorial_event_03",
      "tutorial_event_04",
    };

    if(slide == null)
    {
			slide = new List<MUTutorialSlideDialog.SlideInfo>();
			List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
			foreach(var imagename in dummy) {
				MUTutorialSlideDialog.SlideInfo info = new MUTutorialSlideDialog.SlideInfo();
				info.SetName(imagename);
				info.AddResourcesRequests(requests);
				slide.Add(info);
			}
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => 
      {
        var dialog = MUTutorialSlideDialog.GetContentDialog(false);
        dialog.ShowWithButton(slide);
      });
		}
    else
    {
      var dialog = MUTutorialSlideDialog.GetContentDialog(false);
      dialog.ShowWithButton(slide);
    }
  }

  /// <summary>
  /// Each request stores its texture back into rendition.images. The logo and gacha banner are also
  /// applied as soon as they load. gachaMImageTex is later used by OnPushSlayerCostumeButton, and
  /// actorImageTex by SetActorImage in Init.
  /// </summary>
  public void AddEventCDNResource(List<UUResources.IRequest> requests)
  {
    requests.Add(new UUResources.Request<Texture>(_rendition.images.actor, result => {
      _rendition.images.actorImageTex = result.asset;
    }));
    requests.Add(new UUResources.Request<Texture>(_rendition.images.background, result => {
      _rendition.images.backGroundImageTex = result.asset;
    }));
    requests.Add(new UUResources.Request<Texture>(_rendition.images.eventLogo, result => {
      _rendition.images.eventLogoImageTex = result.asset;
      SetEventLogo(result.asset);
    }));
    requests.Add(new UUResources.Request<Texture>(_rendition.images.gachaS, result => {
      _rendition.images.gachaSImageTex = result.asset;
      SetPickUpGacha(result.asset);
    }));
    requests.Add(new UUResources.Request<Texture>(_rendition.images.gachaM, result => {
      _rendition.images.gachaMImageTex = result.asset;
    }));
  }
  
  /// <summary>
  /// Loads one "iconplain/" texture in its own request group with an empty completion. On success
  /// it builds a full-size sprite with a centred pivot and assigns that same sprite to every image
  /// in tradeplaneicons.
  /// </summary>
  public void AddTradeIconRequest(string rid)
  {
    var requests = new List<UUResources.IRequest>();
    requests.Add(new UUResources.Request<Texture2D>("iconplain/"+rid, result => 
    {
      if(result.code == UUResources.RequestError.OK)
      {
        Vector2 Size = new Vector2(result.asset.width, result.asset.height);
        var image =  Sprite.Create(result.asset, new Rect(Vector2.zero, Size), Vector2.one * 0.5f);
        image.name = result.asset.name;
        foreach(var i in tradeplaneicons)
        {
          i.sprite = image;
        }
      }
    }));
    UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => {});
  }

  /// <summary>
  /// Adds one request per trade item to the caller's group. A loaded texture is matched back to
  /// items by comparing the asset name with resourceId, so it reaches an item only when the
  /// texture's name equals that id, and every item sharing the id gets the same sprite.
  /// </summary>
  public void AddTradeIconResource(List<UUResources.IRequest> requests)
  {
    foreach(var i in _tradeItemList)
    {
      requests.Add(new UUResources.Request<Texture2D>("iconplain/"+i.resourceId, result => {
        if(result.code == UUResources.RequestError.OK)
        {
          Vector2 Size = new Vector2(result.asset.width, result.asset.height);
          var image =  Sprite.Create(result.asset, new Rect(Vector2.zero, Size), Vector2.one * 0.5f);
          image.name = result.asset.name;
          foreach(var o in _tradeItemList)
          {
            if(o.resourceId == image.name)
              o.itemIcon = image;
          }
        }
      }));
    }
  }

  /// <summary>
  /// Writes each end as year/month/day without zero padding, then the culture's short time, joined
  /// by " ~ ".
  /// </summary>
  string GetPeriodText(DateTime from, DateTime to)
  {
    return from.Year + "/" + from.Month + "/" + from.Day + " " + from.ToShortTimeString() + " ~ "
      + to.Year + "/" + to.Month + "/" + to.Day + " " + to.ToShortTimeString();
  }

  /// <summary>
  /// Hides and blocks the top, story and actor groups and shows the reward panel for the event
  /// type. For donation events, id 0 opens the point-reward view with the actor camera on; any
  /// other id opens the donation-reward view with the coach image instead. tg.InitButtons(id) sets
  /// the toggles to match.
  /// </summary>
  public void OnPushRewardView(int id)
  {
    _actorCameraActive(true);
    if(eventtype == EVENT_TYPE.DONATION)
    {
      _rewardoanation.gameObject.SetActive(true);
      var groups = new List<CanvasGroup>() {_first, _second, _actor};
      foreach(var group in groups)
      {
        group.blocksRaycasts = false;
        group.alpha = 0;
      }
      _rewardoanation.blocksRaycasts = true;
      _rewardoanation.alpha = 1;
      _state = STATE.REWARD;

      if(id == 0)
      {
        pointrewardObject.SetActive(true);
        devoterewardObject.SetActive(false);
        actorcamera.SetCameraActive(true);
        _coachImage.SetActive(false);
      }
      else
      {
        devoterewardObject.SetActive(true);
        pointrewardObject.SetActive(false);
        actorcamera.SetCameraActive(false);
        _coachImage.SetActive(true);
      }

      tg.InitButtons(id);
    }
    else
    {
      _reward.gameObject.SetActive(true);
      var groups = new List<CanvasGroup>() {_first, _second, _actor};
      foreach(var group in groups)
      {
        group.blocksRaycasts = false;
        group.alpha = 0;
      }
      _reward.blocksRaycasts = true;
      _reward.alpha = 1;
      _state = STATE.REWARD;
    }
  }

  /// <summary>
  /// Turns the actor camera off and reactivates the reward panel's game object for the current
  /// event type; alpha, raycasts and _state are left as they were.
  /// </summary>
  public void ReSet()
  {
    _actorCameraActive(false);
    if(eventtype == EVENT_TYPE.DONATION)
    {
      _rewardoanation.gameObject.SetActive(true);
    }
    else
    {
      _reward.gameObject.SetActive(true);
    }
  }
  [SerializeField] List<UnityEngine.UI.Image> tradeplaneicons;

  [SerializeField] MUUIToggleGroup tg;
  [SerializeField] GameObject pointrewardObject;
  [SerializeField] GameObject devoterewardObject;
  [SerializeField] MUStoryEventTopActor actorcamera;

  public void OnPushSlayerCostumeButton()
  {
    MUSelectPerformanceDialogs.ShowSlayerCostume(_rendition.images.gachaMImageTex, _rendition.eventSpecialList, OnPushSlayerCostumeButton, _rendition.gachaId);
  }

  public void OnPushPickUpGacha()
  {
    MUGame.ChangeScene(MUSceneID.CreateCostume, MUSceneTransitionType.QuickStar);
  }

  /// <summary>
  /// Jumps straight back to the top layout with no tweens: only the actor and first groups are
  /// visible, only the first group takes input, the actor returns to _firstState, and both
  /// transition coroutines are stopped.
  /// </summary>
  public void ResetState()
  {
    _state = STATE.TOP;

    _actor.alpha = 1;
    _first.alpha = 1;
    _second.alpha = 0;
    _reward.alpha = 0;
    _rewardoanation.alpha = 0;

    _actor.transform.localPosition = _firstState._pos;
    _actor.transform.localScale = _firstState._scale;
    _actorShadow.transform.localPosition = Vector3.zero;
    _actorImage.transform.localPosition = Vector3.zero;

    _first.blocksRaycasts = true;
    _second.blocksRaycasts = false;
    _reward.blocksRaycasts = false;
    _rewardoanation.blocksRaycasts = false;

    ResetCoroutine(_coEventStory);
    ResetCoroutine(_coEventTop);
  }

  /// <summary>
  /// Stops the given coroutine when one is passed in.
  /// </summary>
  void ResetCoroutine(IEnumerator co)
  {
    if(co != null)
      StopCoroutine(co);
    co = null;
  }

  /// <summary>
  /// After the reset, the shadow moves right and the image moves left by _move over _delay, which
  /// opens the offset between them.
  /// </summary>
  public void SetActorAction()
  {
    ResetState();

    uTweenPosition.Begin(_actorShadow.gameObject, Vector3.zero, Vector3.right * _move, _delay, 0).easeType = EaseType.easeOutQuad;
    uTweenPosition.Begin(_actorImage.gameObject, Vector3.zero, Vector3.left * _move, _delay, 0).easeType = EaseType.easeOutQuad;
  }

  /// <summary>
  /// The story group is activated before its fade-in starts, and any earlier story transition is
  /// stopped so two runs cannot drive the same groups.
  /// </summary>
  public void OnPushEventStory()
  {
    _second.gameObject.SetActive(true);

    ResetCoroutine(_coEventStory);
    _coEventStory = coEventStory();  
    StartCoroutine(_coEventStory);
  }

  /// <summary>
  /// Runs in order: recentre shadow and image, fade out the top group, move and scale the actor to
  /// _secondState, wait _delay, reopen the shadow offset, then fade in the story group. Input on
  /// the story group and the STORY state are set only at the end. Each loop copies the tween's
  /// current alpha into the CanvasGroup until it reaches its target.
  /// </summary>
  IEnumerator coEventStory()
  {
    uTweenPosition.Begin(_actorShadow.gameObject, _actorShadow.transform.localPosition, Vector3.zero, _delay, 0).easeType = EaseType.easeOutQuad;
    uTweenPosition.Begin(_actorImage.gameObject, _actorImage.transform.localPosition, Vector3.zero, _delay, 0).easeType = EaseType.easeOutQuad;

    uTweenAlpha alpha = uTweenAlpha.Begin(_first.gameObject, _delay, 0, 1, 0);
    _first.blocksRaycasts = false;
    // The top group stops taking input before its fade begins, so its buttons cannot be pressed
    // mid-transition.
    while(_first.alpha > 0)
    {
      yield return null;
      _first.alpha = alpha.alpha;
    }
    _first.alpha = 0;

    uTweenPosition.Begin(_actor.gameObject, _firstState._pos, _secondState._pos, _delay, 0).easeType = EaseType.easeOutQuad;
    uTweenScale.Begin(_actor.gameObject, _firstState._scale, _secondState._scale, _delay, 0).easeType = EaseType.easeOutQuad;
    yield return new WaitForSeconds(_delay);

    uTweenPosition.Begin(_actorShadow.gameObject, Vector3.zero, Vector3.right * _move, _delay, 0).easeType = EaseType.easeOutQuad;
    uTweenPosition.Begin(_actorImage.gameObject, Vector3.zero, Vector3.left * _move, _delay, 0).easeType = EaseType.easeOutQuad;

    uTweenAlpha _secondAlpha = uTweenAlpha.Begin(_second.gameObject, _delay, 0, 0, 1);
    while(_second.alpha < 1)
    {
      yield return null;
      _second.alpha = _secondAlpha.alpha;
    }
    _second.alpha = 1;
    _second.blocksRaycasts = true;
    _state = STATE.STORY;
  }

  public void OnPushReturnEventTopButton()
  {
    ResetCoroutine(_coEventTop);
    _coEventTop = coEventTop();
    StartCoroutine(_coEventTop); 
  }

  /// <summary>
  /// Sets TOP and blocks story input at once, then fades the actor and story groups out together.
  /// The loop ends as soon as either reaches 0, and both are then forced to 0. The actor is snapped
  /// back to _firstState and faded in with the top group. Input and the shadow offset return, and
  /// the story group is deactivated.
  /// </summary>
  IEnumerator coEventTop()
  {
    _state = STATE.TOP;
    _second.blocksRaycasts = false;

    uTweenPosition.Begin(_actorShadow.gameObject, _actorShadow.transform.localPosition, Vector3.zero, _delay, 0).easeType = EaseType.easeOutQuad;
    uTweenPosition.Begin(_actorImage.gameObject, _actorImage.transform.localPosition, Vector3.zero, _delay, 0).easeType = EaseType.easeOutQuad;

    uTweenAlpha actorAlpha = uTweenAlpha.Begin(_actor.gameObject, _delay, 0, 1, 0);
    uTweenAlpha _secondAlpha = uTweenAlpha.Begin(_second.gameObject, _delay, 0, 1, 0);
    while(_actor.alpha > 0 && _second.alpha > 0)
    {
      yield return null;

      _actor.alpha = actorAlpha.alpha;
      _second.alpha = _secondAlpha.alpha;
    }
    _actor.alpha = 0;
    _second.alpha = 0;

    _actor.transform.localPosition = _firstState._pos;
    _actor.transform.localScale = _firstState._scale;

    uTweenAlpha actorAlpha2 = uTweenAlpha.Begin(_actor.gameObject, _delay, 0, 0, 1);
    uTweenAlpha firstAlpha = uTweenAlpha.Begin(_first.gameObject, _delay, 0, 0, 1);

    // This loop also stops when either group reaches full alpha, and both are then forced to 1.
    while(_first.alpha < 1 && _actor.alpha < 1)
    {
      yield return null;

      _first.alpha = firstAlpha.alpha;
      _actor.alpha = actorAlpha2.alpha;
    }

    _actor.alpha = 1;
    _first.alpha = 1;

    _first.blocksRaycasts = true;

    uTweenPosition.Begin(_actorShadow.gameObject, Vector3.zero, Vector3.right * _move, _delay, 0).easeType = EaseType.easeOutQuad;
    uTweenPosition.Begin(_actorImage.gameObject, Vector3.zero, Vector3.left * _move, _delay, 0).easeType = EaseType.easeOutQuad;

    _second.gameObject.SetActive(false);
  }

  /// <summary>
  /// Looks up the costume named by the "point" feature's outfits id in the cached costume master
  /// data and shows its details in a dialog with one close button.
  /// </summary>
  public void OnPushDetailCostume()
  {
    var master = MUCostumeMasterData.cache.AtId(_rewardData.GetFeature("point").outfits);
    var content = MUCommonCostumeInfoDialogContent.GetContent();
    content.SetContentInMasterData(master, false);
    MUContentDialog.GetContentDialog(false).ShowWithButton("衣装詳細", content, () => {}, "閉じる");
  }

  /// <summary>
  /// tab has to be an MUStoryEventTabButton, since the cast gives null for any other type. In both
  /// branches the actor camera and coach image are toggled opposite to each other, so only one of
  /// them shows.
  /// </summary>
  public void OnPushTabBtn(MUUITabButtonBase tab)
  {
    var button = tab as MUStoryEventTabButton;
    
    if(button.viewtype == MUStoryEventTabButton.ViewType.POINTREWARD)
    {
      devoterewardObject.SetActive(true);
      pointrewardObject.SetActive(false);
      actorcamera.SetCameraActive(false);
      _coachImage.SetActive(true);
    }
    else
    {
      pointrewardObject.SetActive(true);
      devoterewardObject.SetActive(false);
      actorcamera.SetCameraActive(true);
      _coachImage.SetActive(false);
    }
  }

  /// <summary>
  /// Last donation response, read by UpdateInfo for the new total and by RewardDialog for newly
  /// earned rewards.
  /// </summary>
  [SerializeField] MUSelectPerformanceJWData.EventDonationResponceData __data;

  /// <summary>
  /// Requires a donation item with a nonzero count; _givedItem stays null when Init found no item
  /// typed "donation". The whole held count is sent. After the response, the donation dialog is
  /// shown, and closing it runs UpdateInfo.
  /// </summary>
  public void OnPushDevote()
  {
    if(_givedItem == null)
    {
      MUDialogs.Show("贈り物", "贈り物がありません");
      return;
    }
    if(_givedItem.num == 0)
    {
      MUDialogs.Show("贈り物", "贈り物がありません");
      return;
    }
    MUServerApi.instance.InvokeWWW(new[]{new EventDonation(_givedItem.num, (api, responce) => 
      {
        __data = JWData.Create<MUSelectPerformanceJWData.EventDonationResponceData>(responce.data);
      })}, 
      () => 
      {
        MUSelectPerformanceDialogs.ShowDevoteItem(_givedItem.itemIcon, _givedItem.num, 0, ()=>
        {
          UpdateInfo(()=>{});
        });
      });
  }
  /// <summary>
  /// Set in Init from the trade item typed "donation".
  /// </summary>
  MUStoryEventTradeJWData.UseEventTradeItem _givedItem;

  /// <summary>
  /// Sends the same donation request as OnPushDevote, stores the response in __data, then calls
  /// completion.
  /// </summary>
  void CallDevoteItem(Action completion)
  {
    MUServerApi.instance
      .InvokeWWW(new[]{new EventDonation(_givedItem.num, (api, responce) => 
      {
        __data = JWData.Create<MUSelectPerformanceJWData.EventDonationResponceData>(responce.data);
      })}, 
      () => 
      {
        completion();
      });
  }

  /// <summary>
  /// Assumes the whole held count was donated, so the local count and the item counters are set to
  /// 0. The donation total is taken from __data.now. The reward list is rebuilt with the same
  /// achieved rule and unachieved-first order as Init.
  /// </summary>
  public void UpdateInfo(Action completion)
  {
    _givedItem.num = 0;
    _donationrewardviewcurrentitemcounttext.text = "0";
    _donationrewardviewuserdevotecounttext.text = __data.now.ToString();
    _topdevotecount.SetText(__data.now, "×", string.Empty);
    _topitemcount.SetText(0, "×", string.Empty);

    var achivedRewards = new List<MUUIListItemView.Info>();
    var unAchivedRewards = new List<MUUIListItemView.Info>();

    foreach(var o in _rewardData.donationRewardList.self)
    {
      bool achived = o.point <= __data.now;
      if(achived)
        achivedRewards.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(o, achived));
      else
        unAchivedRewards.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(o, achived));
    }

    var rewards = new List<MUUIListItemView.Info>();

    foreach(var i in unAchivedRewards)
      rewards.Add(i);
    foreach(var i in achivedRewards)
      rewards.Add(i);

    _rewardevoteView.SetItemInfos(null);
    _rewardevoteView.SetItemInfos(rewards);

    // Reward dialogs open only when the response listed at least one reward.
    if(__data.reward.Count > 0)
    {
      RewardDialog(0);
    }
  }

  /// <summary>
  /// Shows the reward at index; closing any dialog but the last opens the next, so rewards appear
  /// one at a time. With 3 rewards the chain runs 0, 1, 2, and closing the last does nothing. index
  /// must be below the reward count.
  /// </summary>
  void RewardDialog(int index)
  {
    if(index == __data.reward.Count-1)
    {
      MUCommonItemInfoDialog.ShowIEventRewardtemDetailDialog(__data.reward[index], "達成報酬", "閉じる", () => 
      {
      });
    }
    else
    {
      MUCommonItemInfoDialog.ShowIEventRewardtemDetailDialog(__data.reward[index], "達成報酬", "閉じる", () => 
      {
        RewardDialog(index+1);
      });
    }
  }

  /// <summary>
  /// Opens the shared donation event information dialog; no state here is read or changed.
  /// </summary>
  public void OnPressEventDetail()
  {
    MUDialogs.ShowDonationEventInfo();
  }
}
