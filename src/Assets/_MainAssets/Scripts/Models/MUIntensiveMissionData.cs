/*
 * Holds the data for an intensive-mission screen: the previous and current mission lists, the
 * poster and voice resource names, and two dates, each filled through PropertyProcess. Each item
 * adds a receivedNow flag to the shared mission data, and the list type folds its items into
 * whole-list completion and received-now answers. AddResourcesRequests queues loads for every
 * item, both posters and the voice. The sprite and clip fields stay null until those requests call
 * back, so read them only after the loads finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

public class MUIntensiveMissionItemData : MUMissionJWData.MissionData {
  bool _receivedNow = false;

  public bool receivedNow {
    get { return _receivedNow; }
  }

  /// <summary>
  /// True only for a completed item whose receivedNow flag is false, so a completed item with
  /// receivedNow set reports false here.
  /// </summary>
  public bool isReceived {
    get { return isComplete && !_receivedNow; }
  }

  protected override void PropertyProcess(PropertyProcessor proc, JWData parent) {
    base.PropertyProcess(proc, parent);
    proc.Property("receivedNow", ref _receivedNow, false);
  }
}

public class MUIntensiveMissionListData : JWDataList<MUIntensiveMissionItemData> {
  /// <summary>
  /// An empty list counts as complete, because the loop never reaches a false return.
  /// </summary>
  public bool isComplete {
    get {
      foreach(var item in this) {
        if(!item.isComplete) {
          return false;
        }
      }
      return true;
    }
  }

  /// <summary>
  /// One item with receivedNow set is enough to make this true; an empty list gives false.
  /// </summary>
  public bool receivedNow {
    get {
      foreach(var item in this) {
        if(item.receivedNow) {
          return true;
        }
      }
      return false;
    }
  }
}

public class MUIntensiveMissionData : JWData {
  string _actor = null;
  string _voice = null;
  string _message = null;
  string _poster = null;
  string _prevPoster = null;
  bool _firstFlg = false;
  DateTime _nextMissionDate;
  DateTime _eventEndDate;
  MUIntensiveMissionListData _prevList = new MUIntensiveMissionListData();
  MUIntensiveMissionListData _currentList = new MUIntensiveMissionListData();
  AudioClip _voiceClip = null;
  Sprite _posterSprite = null;
  Sprite _prevPosterSprite = null;

  public string actor {
    get { return _actor; }
  }

  public string voice {
    get { return _voice; }
  }

  public string message {
    get { return _message; }
  }

  public bool firstFlg {
    get { return _firstFlg; }
  }

  public DateTime nextMissionDate {
    get { return _nextMissionDate; }
  }

  public DateTime eventEndDate {
    get { return _eventEndDate; }
  }

  public MUIntensiveMissionListData prevList {
    get { return _prevList; }
  }

  public MUIntensiveMissionListData currentList {
    get { return _currentList; }
  }

  public Sprite posterSprite {
    get { return _posterSprite; }
  }

  public Sprite prevPosterSprite {
    get { return _prevPosterSprite; }
  }

  public AudioClip voiceClip {
    get { return _voiceClip; }
  }

  protected override void PropertyProcess(PropertyProcessor proc, JWData parent) {
    base.PropertyProcess(proc, parent);
    // Each string is given string.Empty as its default, and the IsNullOrEmpty checks below then
    // skip requests for poster names that are missing.
    proc.Property("actor", ref _actor, string.Empty);
    proc.Property("voice", ref _voice, string.Empty);
    proc.Property("message", ref _message, string.Empty);
    proc.Property("poster", ref _poster, string.Empty);
    proc.Property("prevPoster", ref _prevPoster, string.Empty);
    proc.Property("firstFlg", ref _firstFlg, false);
    // The dates default to default(DateTime), and the view treats that value of nextMissionDate as
    // having no next mission.
    proc.Property("nextMissionDate", ref _nextMissionDate, default(DateTime));
    proc.Property("eventEndDate", ref _eventEndDate, default(DateTime));
    // Both nested lists are processed with this object as their parent.
    proc.DataProperty("prevList", ref _prevList, this);
    proc.DataProperty("currentList", ref _currentList, this);
  }

  public void AddResourcesRequests(List<UUResources.IRequest> requests) {
    foreach(var item in _prevList) {
      item.AddResourcesRequests(requests);
    }
    foreach(var item in _currentList) {
      item.AddResourcesRequests(requests);
    }
    // The texture is turned into a sprite in the callback; if the name is empty no request is
    // queued and the sprite stays null.
    if(!string.IsNullOrEmpty(_poster)) {
      requests.Add(new UUResources.Request<Texture>(_poster, result => {
        _posterSprite = result.asset.ToSprite();
      }));
    }
    if(!string.IsNullOrEmpty(_prevPoster)) {
      requests.Add(new UUResources.Request<Texture>(_prevPoster, result => {
        _prevPosterSprite = result.asset.ToSprite();
      }));
    }
    // The voice name goes to MUAudioVoice without an emptiness check here.
    MUAudioVoice.AddResourceRequests(requests, _voice, result => {
      _voiceClip = result.asset;
    });
  }
}
