/*
 * A touchable friend actor in the scene. Assigning followerData rebuilds the actor's appearance
 * from that follower's costumes. A tap is a press followed by a release within 0.5 seconds:
 * OnPointerDown stores the deadline, and OnPointerUp raycasts from the camera and, on a hit before
 * the deadline, passes the follower to the detail callback and this actor to the select callback.
 * The click and drag handlers are empty overrides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MUFriendTouchActor : MUTouchActor {
  [SerializeField]
  private GameObject _uiContainer;

  [SerializeField]
  private TextMesh _nameText;

  [SerializeField]
  private SpriteRenderer _icon;

  [SerializeField]
  private GameObject _uiSet;

  /// <summary>
  /// Filled with three motions in Start.
  /// </summary>
  private List<MUActor.MotionID> _motionList;

  public Action<MUFriendJWData.FollowerData> _showDetailCanvas;

  public Action<MUFriendTouchActor> _updateSelectActor;

  public Action<string> _updateSceneLabel;

  //実行時代入変数
  private MUFriendJWData.FollowerData _followerData;

  /// <summary>
  /// Time.time at which a press stops counting as a tap.
  /// </summary>
  private float _pointerDown;


  public void uiActive(bool isActive) {
    this._uiSet.SetActive(isActive);
  }

  public MUActorController actor {
    get {
      return this._controller;
    }
  }

  public bool iconEnable {
    get {
      return this._icon.enabled;
    }
  }

  public MUFriendJWData.FollowerData followerData {
    get {
      return this._followerData;
    }

    // Setting the data also rebuilds the appearance right away, so the costume list must already
    // be filled.
    set {
      this._followerData = value;
      this.UpdateActorCostume();
    }
  }

  private void UpdateActorCostume() {
    List<MUCostumeData> list = new List<MUCostumeData>();
    foreach(MUCostumeMasterData costumeMasterData in this._followerData.costumeInfoList) {
      MUCostumeData muCostumeData = MUCostumeData.New(costumeMasterData);
      if(muCostumeData != null) {
        list.Add(muCostumeData);
      }
    }
    // One costume sets a single appearance with its chara id. Two or more build a two-slot
    // appearance from the first two, and only slot 0 gets a chara id. With none, the current
    // appearance is kept.
    if(list.Count == 1) {
      MUActorAppearance.Elements elements = new MUActorAppearance.Elements(list[0].appearanceId);
      elements.chara = list[0].actorid;
      this.actor.appearance = elements;
    } else if(list.Count > 1) {
      MUActorAppearances muActorAppearances = new MUActorAppearances();
      MUActorAppearance.Elements elements1 = new MUActorAppearance.Elements(list[0].appearanceId);
      MUActorAppearance.Elements elements2 = new MUActorAppearance.Elements(list[1].appearanceId);
      elements1.chara = list[0].actorid;
      muActorAppearances[0] = elements1;
      muActorAppearances[1] = elements2;
      this.actor.appearances = muActorAppearances;
    }
  }

  private void Start() {
    this._motionList = new List<MUActor.MotionID>();
    this._motionList.Add(MUActor.MotionID.Bow);
    this._motionList.Add(MUActor.MotionID.Congratulation);
    this._motionList.Add(MUActor.MotionID.WaveHands);
  }

  public void UpdateInfo(string followerName, bool showIcon) {
    this._nameText.text = followerName;
    this._icon.enabled = showIcon;
  }

  /// <summary>
  /// Takes the name from _followerData, so followerData must be assigned first.
  /// </summary>
  public void UpdateInfo(bool showIcon) {
    this._nameText.text = this._followerData.nickName;
    this._icon.enabled = showIcon;
  }

  public override void OnPointerUp(PointerEventData eventData) {
    Ray ray = this._camera.ScreenPointToRay(eventData.position);
    RaycastHit raycastHit;
    // The ray can hit any collider, not only this actor.
    if(!Physics.Raycast(ray, out raycastHit)) {
      return;
    }
    // For example, a press at 10.0 sets the deadline to 10.5. A release at 10.3 opens the detail,
    // and one at 10.6 does not. _updateSelectActor is called without its own null check.
    if(Time.time < this._pointerDown && this._showDetailCanvas != null) {
      this._showDetailCanvas(this._followerData);
      this._updateSelectActor(this);
    }
  }

  public override void OnPointerDown(PointerEventData eventData) {
    this._pointerDown = Time.time + 0.5f;
  }

  public override void OnPointerClick(PointerEventData eventData) {
  }

  public override void OnBeginDrag(PointerEventData eventData) {
  }

  public override void OnDrag(PointerEventData eventData) {
  }

  public override void OnEndDrag(PointerEventData eventData) {
  }
}
