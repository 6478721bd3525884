/*
 * Shows a detail panel for one player. ShowDetail stores the FollowerData in selectinfo, and
 * SetUpPlayerDetail then loads the actor model, wires the costume icons, and fills skills, stats,
 * name, level, comment and follow markers. The follow button goes through CallFollow, which picks
 * the unfollow API or MUFriendMg.Follow from isfollow, and each path updates isfollow and the
 * button label. Both follow paths read selectinfo.userId, so ShowDetail must run before either is
 * used.
 */
using static Weltavan.ServerApi.SApis.Friend;
using System;
using System.Collections.Generic;
using uTools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UU;
using static UUResources;
using static UUServerApi;

public class MURankingPlayerDetail : MonoBehaviour {
  [SerializeField]
  private MUActorController _actor;
  [SerializeField]
  private Text _userName;
  [SerializeField]
  private Text _rank;
  [SerializeField]
  private Text _comment;
  [SerializeField]
  private Camera _actorcamera;
  /// <summary>
  /// Set only by ShowDetail and read by the follow and unfollow calls for the target user id.
  /// </summary>
  private MUFriendJWData.FollowerData selectinfo;
  [SerializeField]
  private Text ftext;
  [SerializeField]
  private GameObject button;
  /// <summary>
  /// Local copy of the following state. It decides whether CallFollow follows or unfollows and is
  /// seeded from info.following.
  /// </summary>
  private bool isfollow;

  [SerializeField]
  private Text _rhythm;

  [SerializeField]
  private Text _technique;

  [SerializeField]
  private Text _physical;

  [SerializeField]
  private Text _charisma;

  [SerializeField]
  private MUFriendPlayerDetail.SkillDetail _singerSkill;

  [SerializeField]
  private MUFriendPlayerDetail.SkillDetail _actSkill;

  /// <summary>
  /// Needs at least two entries, since SetUpPlayerDetail and UpdateInfo index slots 0 and 1.
  /// </summary>
  [SerializeField]
  private List<MUItemIcon> iconList;

  [SerializeField]
  private Image _followIconImage;

  [SerializeField]
  private Image _followerIconImage;


  public string rhythm {
    get {
      return this._rhythm.text;
    }
    set {
      this._rhythm.text = value;
    }
  }

  public string technique {
    get {
      return this._technique.text;
    }
    set {
      this._technique.text = value;
    }
  }

  public string physical {
    get {
      return this._physical.text;
    }
    set {
      this._physical.text = value;
    }
  }

  public string charisma {
    get {
      return this._charisma.text;
    }
    set {
      this._charisma.text = value;
    }
  }

  /// <summary>
  /// Sends FriendUnFollow with an empty per-api callback. The second lambda passed to InvokeWWW
  /// resets the state, sets the label back to follow and shows a dialog, and the follow icon is
  /// hidden only when that dialog is closed.
  /// </summary>
  public void CallUnFollowApi() {
    MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[1] {
      new FriendUnFollow(this.selectinfo.userId, (api, responce) => { })
    }, () => {
      this.isfollow = false;
      this.ftext.text = "フォローする";
      MUDialogs.Show("フォローを外しました", () => UUExt.SetActive(this._followIconImage, false), "閉じる", null, null, null);
    });
  }

  public void CallFollow() {
    if(this.isfollow)
      this.CallUnFollowApi();
    else
      this.CallFollowApi();
  }

  /// <summary>
  /// State and label change only when the returned code is 0. This path does not turn the follow
  /// icon on.
  /// </summary>
  public void CallFollowApi() {
    MUFriendMg.Follow(this.selectinfo.userId, code => {
      if(code != 0)
        return;
      this.isfollow = true;
      this.ftext.text = "フォローを外す";
    }, null);
  }

  /// <summary>
  /// With exactly one costume, both skills come from that costume's skills[0] and skills[1] and
  /// only icon slot 0 is shown. Otherwise the singer skill comes from costume 0 and the act skill
  /// from costume 1, each from skills[0], and both icons are shown.
  /// </summary>
  public void UpdateInfo(MUFriendJWData.FollowerData data, MUCostumeSettingJWData.CostumeSettingSeriesList seriesList) {
    if(data.costumeInfoList.Count == 1) {
      this._singerSkill.name = data.costumeInfoList[0].skills[0].name;
      this._singerSkill.summary = data.costumeInfoList[0].skills[0].summary;
      this._actSkill.name = data.costumeInfoList[0].skills[1].name;
      this._actSkill.summary = data.costumeInfoList[0].skills[1].summary;
      UUExt.SetActive(this.iconList[0], true);
      this.iconList[0].SetCostumeIconForAppearanceID(MUCostumeMasterData.GetAppearanceId(data.costumeInfoList[0].outfitType));
      // The closure captures data, so the dialog shows the costume from this call.
      this.iconList[0].button.onClick.AddListener(() => {
        MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
        content.SetContentInMasterData(data.costumeInfoList[0], true);
        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton("衣装詳細", content, () => {}, "閉じる", null, null, null);
      });
      UUExt.SetActive(this.iconList[1], false);
    } else {
      this._singerSkill.name = data.costumeInfoList[0].skills[0].name;
      this._singerSkill.summary = data.costumeInfoList[0].skills[0].summary;
      this._actSkill.name = data.costumeInfoList[1].skills[0].name;
      this._actSkill.summary = data.costumeInfoList[1].skills[0].summary;
      UUExt.SetActive(this.iconList[0], true);
      UUExt.SetActive(this.iconList[1], true);
      this.iconList[0].SetCostumeIconForAppearanceID(MUCostumeMasterData.GetAppearanceId(data.costumeInfoList[0].outfitType));
      this.iconList[1].SetCostumeIconForAppearanceID(MUCostumeMasterData.GetAppearanceId(data.costumeInfoList[1].outfitType));
      this.iconList[0].button.onClick.AddListener(() => {
        MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
        content.SetContentInMasterData(data.costumeInfoList[0], true);
        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton("衣装詳細", content, () => {}, "閉じる", null, null, null);
      });
      this.iconList[1].button.onClick.AddListener(() => {
        MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
        content.SetContentInMasterData(data.costumeInfoList[1], true);
        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton("衣装詳細", content, () => { }, "閉じる", null, null, null);
      });
    }
    MUActorData favoriteActorData = MUGameManager.instance.ownUserData.favoriteActorData;
    MUCostumeSettingJWData.CostumeSettingSeriesListInfo seriesPInfo = null;
    // SetUpPlayerDetail passes null, which leaves seriesPInfo null. Otherwise the loop keeps the
    // last series whose id matches the first costume's seriesId.
    if(seriesList != null) {
      foreach(MUCostumeSettingJWData.CostumeSettingSeriesListInfo settingSeriesListInfo in seriesList.result) {
        if(settingSeriesListInfo.costumeseriesid == data.costumeInfoList[0].seriesId)
          seriesPInfo = settingSeriesListInfo;
      }
    }
    // The four stat texts are computed from the favorite actor, its costumes and the series info
    // chosen above.
    MUOutputStatus.Status status = new MUOutputStatus.Status(data.favoriteActor, data.favoriteActor.costumes, seriesPInfo);
    this.rhythm = status.rhythm.ToString();
    this.technique = status.technique.ToString();
    this.physical = status.physical.ToString();
    this.charisma = status.charisma.ToString();
  }

  public void SetUpPlayerDetail(MUFriendJWData.FollowerData info) {
    // UpdateInfo adds click listeners on every call, so clearing them first keeps each icon click
    // to a single dialog.
    this.iconList[0].button.onClick.RemoveAllListeners();
    this.iconList[1].button.onClick.RemoveAllListeners();
    List<MUCostumeData> list = new List<MUCostumeData>();
    // Costumes for which MUCostumeData.New returns null are dropped, so list can be shorter than
    // costumeInfoList.
    foreach(MUCostumeMasterData costumeMasterData in info.costumeInfoList) {
      MUCostumeData muCostumeData = MUCostumeData.New(costumeMasterData);
      if(muCostumeData != null)
        list.Add(muCostumeData);
    }
    // One costume fills slot 0. Two or more use only the first two, and only the first gets its
    // chara id. With none, ActorSetUp is not called and the model is left as it was.
    if(list.Count == 1) {
      MUActorAppearances muActorAppearances = new MUActorAppearances();
      MUActorAppearance.Elements elements = new MUActorAppearance.Elements(list[0].appearanceId);
      elements.chara = list[0].actorid;
      muActorAppearances[0] = elements;
      ActorSetUp(muActorAppearances);
    } else if(list.Count > 1) {
      MUActorAppearances muActorAppearances = new MUActorAppearances();
      MUActorAppearance.Elements elements1 = new MUActorAppearance.Elements(list[0].appearanceId);
      MUActorAppearance.Elements elements2 = new MUActorAppearance.Elements(list[1].appearanceId);
      elements1.chara = list[0].actorid;
      muActorAppearances[0] = elements1;
      muActorAppearances[1] = elements2;
      this.ActorSetUp(muActorAppearances);
    }
    // The follow button is hidden when the shown user is the local player.
    if(info.userId == MUGameManager.instance.ownUserData.userId)
      this.button.SetActive(false);
    else
      this.button.SetActive(true);
    this.UpdateInfo(info, null);
    this._userName.text = info.nickName;
    this.isfollow = info.following;
    if(info.following) {
      UUExt.SetActive(this._followIconImage, true);
      this.ftext.text = "フォローを外す";
    } else {
      UUExt.SetActive(this._followIconImage, false);
      this.ftext.text = "フォローする";
    }
    if(info.followed)
      UUExt.SetActive(this._followerIconImage, true);
    else
      UUExt.SetActive(this._followerIconImage, false);
    // The _rank text shows the player's level, not a ranking position.
    this._rank.text = info.level.ToString();
    this._comment.text = info.comment;
  }

  /// <summary>
  /// Builds the load requests for the appearance. Their callback activates this panel and applies
  /// the loaded appearance and motions to the actor.
  /// </summary>
  public void ActorSetUp(MUActorAppearances ap) {
    List<IRequest> requests = new List<IRequest>();
    requests.Add(MUActor.GetLoadRequests(ap, MUActSetData.def, (code, ars, motions) => {
      this.gameObject.SetActive(true);
      this._actor.SetAppearance(ars, motions);
    }));
    RequestGroup.LoadGroup(requests.ToArray(), result => { },
      pv => {}, null, 16);
  }

  public void ShowDetail(MUFriendJWData.FollowerData info) {
    this.selectinfo = info;
    this.SetUpPlayerDetail(info);
  }

  /// <summary>
  /// Disables the actor camera and hides the panel. Only ActorSetUp's load callback, among the
  /// methods here, sets the panel active again.
  /// </summary>
  public void HideenWindow() {
    this._actorcamera.enabled = false;
    this.gameObject.SetActive(false);
  }
}
