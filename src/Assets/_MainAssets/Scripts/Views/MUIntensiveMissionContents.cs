/*
 * Plays the intensive-mission presentation as a queue of step actions, each run by the next button
 * or chained from the step before it. InitContents stores the data and queues resource loads for
 * the character and the data. Only when that group finishes does it build _stepActions: a
 * new-mission or progress step for the current list, or else progress for the previous list
 * followed by the swap to the current list, and then a notice step and an end step that calls
 * completion. StartContents must run after those loads, because _stepActions is null until then.
 * Each step collects UUUpdate animations and passes them to StartStep, which locks the UI while
 * they play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UU;
using static UU.UUUIExt;

public class MUIntensiveMissionContents : UUMonoBehaviour {
  [SerializeField] MUUIActor2D _chara = null;
  [SerializeField] Image _poster = null;
  [SerializeField] Text _limit = null;
  [SerializeField] MUIntensiveMissionListItemView[] _itemViews = null;
  [SerializeField] MessageUISet _messageRed = null;
  [SerializeField, FormerlySerializedAs("_messageNormal")] MessageUISet _messageBlue = null;
  [SerializeField] MessageUISet _messageYellow = null;
  [SerializeField] MessageUISet _messageStart = null;
  [SerializeField] MessageUISet _messageCongratulation = null;
  [SerializeField] MessageUISet _messageNextInfo = null;
  [SerializeField] MessageUISet _messageDeadline = null;
  [SerializeField] MessageUISet _messageEnd= null;
  [SerializeField] MUUIButton _nextButton = null;
  [SerializeField] GameObject _prefabFxComplete = null;
  [SerializeField] AudioClip _seComplete = null;

  /// <summary>
  /// Pending steps. OnNext runs the first one and removes it, so each step runs once, in the order
  /// it was built.
  /// </summary>
  List<Action> _stepActions = null;
  /// <summary>
  /// The message set most recently shown through AddShowMessageAnimation, kept so a later step can
  /// hide it; it is null once hidden.
  /// </summary>
  MessageUISet _currentMessage = null;
  /// <summary>
  /// The poster's resting local position, taken in Awake; AddNewAnimation returns the poster to it
  /// even after AddRemoveAnimation has moved it 100 units down.
  /// </summary>
  Vector3 _posterPosition = Vector3.zero;
  MUIntensiveMissionData _data = null;

  void Awake() {
    _nextButton.onClick.AddListener(OnNext);
    _posterPosition = _poster.transform.localPosition;
  }

  public void InitContents(MUIntensiveMissionData data, List<UUResources.IRequest> requests, Action completion) {
    _data = data;

    _chara.SetActive(false);
    _chara.resourceId = _data.actor;
    var subrequests = new List<UUResources.IRequest>();
    _chara.AddResourcesRequests(subrequests);
    _data.AddResourcesRequests(subrequests);

    // Label followed by the event end, formatted as month, day and 24-hour time.
    _limit.text = "開催終了日時：" + data.eventEndDate.ToString("M月d日 HH:mm");

    requests.Add(new UUResources.RequestGroup(subrequests.ToArray(), result => {
      _stepActions = new List<Action>();
      // With no previous list, the current board is shown at once, and firstFlg picks the start
      // animation instead of progress. With a previous list, the old board is shown first, its
      // progress is replayed, and then the boards are swapped.
      if(data.prevList.Count == 0) {
        SetWhiteboard(data.currentList, _data.posterSprite);
        if(_data.firstFlg) {
          AddStep_New(_stepActions, completion);
        } else {
          AddStep_Progress(_stepActions, _data.currentList);
        }
      } else {
        SetWhiteboard(data.prevList, _data.prevPosterSprite);
        AddStep_Progress(_stepActions, data.prevList);
        AddStep_Next(_stepActions);
      }
      // The notice and end steps are added in every branch, so the step that calls completion is
      // always last.
      AddStep_Notice(_stepActions);
      AddStep_End(_stepActions, completion);
    }));
  }

  public void StartContents() {
    OnNext();
  }

  /// <summary>
  /// When nothing is left this does nothing, so presses after the last step are ignored. Chained
  /// calls from StartStep are delayed one frame, so the current step has already been removed when
  /// they run.
  /// </summary>
  void OnNext() {
    if(_stepActions.Count > 0) {
      _stepActions[0].Invoke();
      _stepActions.RemoveAt(0);
    }
  }

  void AddShowMessageAnimation(List<UUUpdate> list, MessageUISet ui, string message) {
    ui.AddShowMessageAnimation(list, message);
    _currentMessage = ui;
  }

  /// <summary>
  /// A hide is added only while a message is showing; the reference is then cleared, so a second
  /// call adds nothing.
  /// </summary>
  void AddHideMessageAnimation(List<UUUpdate> list) {
    if(_currentMessage != null) {
      _currentMessage.AddHideMessageAnimation(list);
      _currentMessage = null;
    }
  }

  /// <summary>
  /// The red notice is added only when at least one item in the given list has receivedNow set.
  /// </summary>
  void AddSendPresentMessageAnimation(List<UUUpdate> list, MUIntensiveMissionListData missions) {
    if(missions.receivedNow) {
      _messageRed.AddMessageAnimation(list, "報酬はプレゼントボックスへ送られました");
    }
  }

  void AddStep_New(List<Action> step, Action completion) {
    // Items and poster are hidden as soon as the steps are built, so AddNewAnimation brings them
    // in from nothing.
    RemoveItems();
    RemovePoster();
    step.Add(() => {
      var updates = new List<UUUpdate>();
      updates.Add(UUUpdateWait.New(0.5f));
      AddCharaStartAnimation(updates);
      updates.Add(UUUpdateWait.New(0.5f));
      _messageStart.AddMessageAnimation(updates, "集中課題が開始されました");
      AddNewAnimation(updates);
      StartStep(updates);
    });
  }

  void AddShowNextInfoAnimation(List<UUUpdate> list) {
    // If nextMissionDate is set, it is shown. If not, something is shown only while eventEndDate
    // is later than MUGameTime.time: a complete current list shows the end message only when
    // something was received now, and an incomplete list shows the deadline. After the event has
    // ended nothing is added.
    if(_data.nextMissionDate == default(DateTime)) {
      if(_data.eventEndDate > MUGameTime.time) {
        if(_data.currentList.isComplete) {
          if(_data.currentList.receivedNow) {
            AddShowMessageAnimation(list, _messageEnd, "集中課題を終えました");
          }
        } else {
          AddShowMessageAnimation(list, _messageDeadline, _data.eventEndDate.ToString("M月d日 HH:mm"));
        }
      }
    } else {
      AddShowMessageAnimation(list, _messageNextInfo, _data.nextMissionDate.ToString("M月d日 HH:mm"));
    }
  }

  void AddStep_Progress(List<Action> step, MUIntensiveMissionListData missions) {
    step.Add(() => {
      var updates = new List<UUUpdate>();
      updates.Add(UUUpdateWait.New(0.5f));
      AddCharaStartAnimation(updates);
      updates.Add(UUUpdateWait.New(0.5f));
      AddProgressAnimation(updates);
      AddAchievedAnimation(updates);
      // The celebration plays only when the list is complete and something was received now.
      if(missions.isComplete && missions.receivedNow) {
        updates.Add(UUUpdateWait.New(0.5f));
        AddShowMessageAnimation(updates, _messageCongratulation, "おめでとうございます!!\n発生中の集中課題をすべて達成しました！");

        updates.Add(UUUpdateOneAction.New(() => {
          MUGameManager.instance.PlaySEOneShot(_seComplete);
          var fx = transform.AddChild<ParticleSystem>(_prefabFxComplete);
          fx.transform.SetLocalPositionZ(-100);
          // Emission stops after 2 s, and the object is destroyed 5 s after that, leaving time for
          // particles already emitted to finish.
          this.DelayActionWithSeconds(() => {
            fx.Stop();
            this.DelayActionWithSeconds(() => {
              Destroy(fx.gameObject);
            }, 5f);
          }, 2f);
        }));
      }
      StartStep(updates);
    });
  }

  void AddStep_Notice(List<Action> step) {
    step.Add(() => {
      var updates = new List<UUUpdate>();
      AddHideMessageAnimation(updates);
      AddSendPresentMessageAnimation(updates, _data.currentList);
      AddShowNextInfoAnimation(updates);
      StartStep(updates);
    });
  }

  void AddStep_Next(List<Action> step) {
    // StartStep is called with auto set to true, so the second step, which shows the current list,
    // starts one frame after the removal without a button press.
    step.Add(() => {
      var updates = new List<UUUpdate>();
      AddHideMessageAnimation(updates);
      AddSendPresentMessageAnimation(updates, _data.prevList);
      _messageStart.AddMessageAnimation(updates, "集中課題が更新されました");
      AddRemoveAnimation(updates);
      StartStep(updates, true);
    });
    step.Add(() => {
      var updates = new List<UUUpdate>();
      // The board is swapped when this step runs, after the remove animation has hidden every item
      // and the poster.
      SetWhiteboard(_data.currentList, _data.posterSprite);
      AddNewAnimation(updates);
      updates.Add(UUUpdateWait.New(1.0f));
      StartStep(updates);
    });
  }

  void AddStep_End(List<Action> step, Action completion) {
    step.Add(() => {
      var updates = new List<UUUpdate>();
      AddHideMessageAnimation(updates);
      updates.Add(UUUpdateOneAction.New(() => {
        _chara.PlayVoice(_data.message, _data.voiceClip);
      }));
      // Completion runs only when this 2 s wait finishes after the voice starts.
      updates.Add(UUUpdateWait.New(2.0f, finished => {
        completion();
      }));
      StartStep(updates);
    });
  }

  void AddCharaStartAnimation(List<UUUpdate> list) {
    var ep = _chara.transform.position.x;
    // The start point is one and a half rect widths left of the current x; for a width of 200, the
    // character slides in from 300 units to the left.
    var sp = ep - _chara.GetComponent<RectTransform>().sizeDelta.x * 1.5f;
    list.Add(UUUpdateQueues.New(new List<UUUpdate>(){
      UUUpdateOneAction.New(() => {
        _chara.SetActive(true);
        _chara.transform.SetPositionX(sp);
      }),
      UUAnimation.NewEaseOut(0.8f, d => {
        _chara.transform.SetPositionX(Mathf.Lerp(sp, ep, d));
      })
    }));
  }

  void SetWhiteboard(MUIntensiveMissionListData missions, Sprite poster) {
    for(int i = 0; i < _itemViews.Length; ++i) {
      var item = _itemViews[i];
      // View slot i shows mission item i, fetched with SafeAt.
      item.SetStatus(i, new MUIntensiveMissionListItemView.ItemInfo(missions.SafeAt(i)));
    }
    _poster.sprite = poster;
    // The poster is hidden when no sprite exists, for example when no poster name was given and
    // nothing was loaded.
    _poster.gameObject.SetActive(_poster.sprite != null);
  }

  void StartStep(List<UUUpdate> updates, bool auto = false) {
    // With an empty list, the next step runs one frame later without locking anything, so a notice
    // step with nothing to show does not wait for a press. An auto step unlocks only after calling
    // OnNext.
    if(updates.Count > 0) {
      MUGameManager.instance.LockUI();
      this.Loop(UUUpdateQueues.New(updates, finished => {
        if(auto) {
          this.DelayActionWithFrameCount(() => {
            OnNext();
            MUGameManager.instance.UnlockUI();
          }, 1);
        } else {
          MUGameManager.instance.UnlockUI();
        }
      }), true);
    } else {
      this.DelayActionWithFrameCount(() => {
        OnNext();
      }, 1);
    }
  }

  void AddProgressAnimation(List<UUUpdate> list) {
    float delay = 0.0f;
    var updates = new List<UUUpdate>();
    foreach(var item in _itemViews) {
      // Only views that add an animation push the delay forward, so three progressing items start
      // at 0, 0.2 and 0.4 s.
      if(item.AddProgressAnimation(updates, delay)) {
        delay += 0.2f;
      }
    }
    if(updates.Count > 0) {
      list.Add(UUUpdates.New(updates, finished => {}));
    }
  }

  void AddAchievedAnimation(List<UUUpdate> list) {
    float delay = 0.0f;
    var updates = new List<UUUpdate>();
    foreach(var item in _itemViews) {
      if(item.AddAchievedAnimation(updates, delay)) {
        delay += 0.3f;
      }
    }
    // Reward animations are added only when something was achieved, starting 0.5 s after the last
    // achieved start: with two achieved items at 0 and 0.3, delay is 0.6, so the first reward
    // starts at 1.1 s.
    if(updates.Count > 0) {
      delay += 0.5f;
      foreach(var item in _itemViews) {
        if(item.AddGetRewardAnimation(updates, delay)) {
          delay += 0.2f;
        }
      }
      list.Add(UUUpdates.New(updates, finished => {}));
    }
  }

  void RemoveItems() {
    foreach(var item in _itemViews) {
      item.Remove();
    }
  }

  void AddRemoveAnimation(List<UUUpdate> list) {
    float delay = 0f;
    var updates = new List<UUUpdate>();
    foreach(var item in _itemViews) {
      if(item.AddRemoveAnimation(updates, delay)) {
        delay += 0.1f;
      }
    }
    {
      // The poster starts sliding 100 units down and fading out once the item delays have added
      // up, for example after 0.3 s for three items.
      var sp = _poster.transform.localPosition;
      var ep = sp + new Vector3(0, -100, 0);
      updates.Add(UUAnimation.NewEaseIn(0.3f, delay, d => {
        _poster.transform.localPosition = Vector3.Lerp(sp, ep, d);
        _poster.SetAlpha(1f - d);
      }));
    }
    list.Add(UUUpdates.New(updates, finished => {}));
  }

  void RemovePoster() {
    _poster.SetAlpha(0f);
  }

  void AddNewAnimation(List<UUUpdate> list) {
    float delay = 0f;
    var updates = new List<UUUpdate>();
    foreach(var item in _itemViews) {
      if(item.AddNewAnimation(updates, delay)) {
        delay += 0.2f;
      }
    }
    {
      // The poster enters from 100 units above its resting position while fading in.
      var sp = _posterPosition + new Vector3(0, 100, 0);
      updates.Add(UUAnimation.NewEaseOut(0.3f, delay, d => {
        _poster.transform.localPosition = Vector3.Lerp(sp, _posterPosition, d);
        _poster.SetAlpha(d);
      }));
    }
    list.Add(UUUpdates.New(updates, finished => {}));
  }

  [Serializable]
  class MessageUISet {
    [SerializeField] CanvasGroup _group = null;
    [SerializeField] Text _text = null;

    public void AddShowMessageAnimation(List<UUUpdate> list, string message) {
      list.Add(UUUpdateQueues.New(new List<UUUpdate>(){
        UUUpdateOneAction.New(() => {
          _group.gameObject.SetActive(true);
          _text.text = message;
          _group.alpha = 0.0f;
        }),
        UUAnimation.NewEaseOut(0.3f, d => {
          _group.transform.SetLocalPositionY(Mathf.Lerp(100, 0, d));
          _group.alpha = d;
        })
      }));
    }

    public void AddHideMessageAnimation(List<UUUpdate> list) {
      list.Add(UUAnimation.NewEaseIn(0.3f, d => {
        _group.transform.SetLocalPositionY(Mathf.Lerp(0, -100, d));
        _group.alpha = 1.0f - d;
      }));
    }

    /// <summary>
    /// Shows the message, holds it for 1.5 s, then hides it. This does not go through the view's
    /// _currentMessage, so such messages hide themselves.
    /// </summary>
    public void AddMessageAnimation(List<UUUpdate> list, string message) {
      var updates = new List<UUUpdate>();
      AddShowMessageAnimation(updates, message);
      updates.Add(UUUpdateWait.New(1.5f));
      AddHideMessageAnimation(updates);
      list.Add(UUUpdateQueues.New(updates));
    }
  }
}
