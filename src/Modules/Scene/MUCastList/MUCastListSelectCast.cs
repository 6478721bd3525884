/*
 * Shows one cast member's profile: name plate, portrait and back image, paper colours, detail
 * text, and a random voice line on demand. VoiceInit must run before CreateSpineData, because it
 * creates the voice cache that CreateSpineData reads. Init must run before CreateSpineData,
 * because it stores the profile that UpDateNameText reads. The first CreateSpineData call for an
 * actor loads that actor's voices plus the images of every configured profile entry, then fills
 * the UI. A later call for the same actor fills the UI straight from the cached sprites.
 * OnPushVoiceButton plays a random clip cached for the current actor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MUCastListSelectCast : MUBaseCanvas {

  /// <summary>
  /// Per-actor resource names and colours are set in the inspector. The three sprite fields stay
  /// null until CreateSpineData's load callbacks fill them, matching each loaded texture to an
  /// entry by its asset name.
  /// </summary>
  [System.Serializable]
  public class ActorProfileAssetData{

    [SerializeField]
    private int _id;
    [SerializeField]
    private string _namePlate;
    [SerializeField]
    private string _mainImage;
    [SerializeField]
    private string _backImage;

    [SerializeField]
    private Color _paperColor;
    [SerializeField]
    private Color _backPaperColor;

    private Sprite _nameSprite;
    private Sprite _imageSprite;
    private Sprite _backImageSprite;

    public int id 
    {get{return _id;}}
    public string namePlate
    {get{return _namePlate;}}
    public string mainImage
    {get{return _mainImage;}}
    public string backImage
    {get{return _backImage;}}
    public Color mainPaper
    {get{return _paperColor;}}
    public Color backPaper 
    {get{return _backPaperColor;}}
    public Sprite nameSprite 
    {
      get{return _nameSprite;}
      set{_nameSprite = value;}
    }
    public Sprite imageSprite 
    {
      get{return _imageSprite;}
      set{_imageSprite = value;}
    }

    public Sprite backImageSprite 
    {
      get{return _backImageSprite;}
      set{_backImageSprite = value;}
    }
  }

  /// <summary>
  /// Each string property reads or writes the text of its own Text component, so a Text left
  /// unassigned in the inspector throws when that property is used.
  /// </summary>
  [System.Serializable]
  public class DetailWindow {
    
    [SerializeField]
    private Text _cv;
    [SerializeField]
    private Text _birthDay;
    [SerializeField]
    private Text _age;
    [SerializeField]
    private Text _bloodType;
    [SerializeField]
    private Text _constellation;
    [SerializeField]
    private Text _height;
    [SerializeField]
    private Text _birthPlace;
    [SerializeField]
    private Text _affiliation;
    [SerializeField]
    private Text _ability;
    [SerializeField]
    private Text _beStar;
    [SerializeField]
    private Text _favorite;
    [SerializeField]
    private Text _favor;
    [SerializeField]
    public Image _namePlate;

    /// <summary>
    /// Every Text field receives the same component, so all twelve string properties read and write
    /// that one Text.
    /// </summary>
    public DetailWindow(Text t,Image i){
      _cv = t;
      _birthDay = t;
      _age  = t;
      _bloodType = t;
      _constellation = t;
      _height = t;
      _birthPlace = t;
      _affiliation = t;
      _ability = t;
      _beStar = t;
      _favorite = t;
      _favor = t;
      _namePlate = i;
    }
    public Image namePlate{get{return _namePlate;}}

    public string cv {
      get{return _cv.text;}
      set{_cv.text = value;}
    }
    public string birthDay {
      get{return _birthDay.text;}
      set{_birthDay.text = value;}
    }
    public string age {
      get{return _age.text;}
      set{_age.text = value;}
    }
    public string bloodType {
      get{return _bloodType.text;}
      set{_bloodType.text = value;}
    }
    public string constellation {
      get{return _constellation.text;}
      set{_constellation.text = value;}
    }
    public string height {
      get{return _height.text;}
      set{_height.text = value;}
    }
    public string birthPlace {
      get{return _birthPlace.text;}
      set{_birthPlace.text = value;}
    }
    public string affiliation {
      get{return _affiliation.text;}
      set{_affiliation.text = value;}
    }
    public string ability {
      get{return _ability.text;}
      set{_ability.text = value;}
    }
    public string beStart {
      get{return _beStar.text;}
      set{_beStar.text = value;}
    }
    public string favorite {
      get{return _favorite.text;}
      set{_favorite.text = value;}
    }
    public string favor {
      get{return _favor.text;}
      set{_favor.text = value;}
    }

    /// <summary>
    /// getSprite is the outer GetNameSprite, so the name plate is null until CreateSpineData has
    /// loaded that actor's name sprite.
    /// </summary>
    public void UpdateInfo(MUCastListJWData.ActorProfile.Info info,Func<int,Sprite> getSprite)
    {
      namePlate.sprite = getSprite(info.actorId);
      namePlate.SetNativeSize();

      cv = "CV : "+info.charaVoice;

      // The birthday must split on '-' into at least three parts, read as year, month and day. One
      // leading zero is dropped only from a two-character part, so "1998-04-07" becomes "4月7日"
      // while "10" stays "10".
      var birth = info.birthday.Split('-');
      var newmonth = birth[1];
      if(newmonth.Length == 2){
        if(newmonth[0].ToString() == "0"){
          newmonth = newmonth[1].ToString();
        }
      }
      var newday = birth[2];
      if(newday.Length == 2){
        if(newday[0].ToString() == "0"){
          newday = newday[1].ToString();
        }
      }
      birthDay = newmonth + "月" + newday + "日";

      age = info.age.ToString() + "歳";
      bloodType = info.bloodType;
      constellation = info.horoscope;
      height = info.height;

      birthPlace = info.birthplace;
      affiliation = info.belong;
      ability = info.animal;
      beStart = info.ability;
      favorite = info.favorite;
      // For example, a favor of 3 shows as "×3".
      favor = "×" + info.favor.ToString();
    }
  }

  [SerializeField]
  private GameObject _actorContainer;
  [SerializeField]
  private DetailWindow _detailWindow;
  [SerializeField]
  private List<ActorProfileAssetData> _profileResourceDataList;

  [SerializeField]
  private MUUIBadge _badge;

  [SerializeField]
  private Image _actor2dImage;
  [SerializeField]
  private Image _actor2dBackImage;
  [SerializeField]
  private Image _mainPaper;
  [SerializeField]
  private Image _backPaper;

  [SerializeField]
  private Image _cover1;
  [SerializeField]
  private Image _cover2;

  private GameObject _obj;
  /// <summary>
  /// Set by CreateSpineData and UpDateNameText. OnPushVoiceButton reads it to choose whose clips to
  /// play.
  /// </summary>
  private int _currentid;
  private MUAudioVoice _audioVoice;
  /// <summary>
  /// Keyed by actor id. An entry is added before its clips finish loading, so a present key means
  /// loading has already begun, not that it has finished.
  /// </summary>
  private Dictionary<int, List<AudioClip>> _voiceDic;
  private UU.JWDataList<MUVoiceJWData.VoiceSituationData> _voiceDataList;

  public int currentId {
    get{ return _currentid; }
  }

  private MUCastListJWData.ActorProfile _actorProfile;

  /// <summary>
  /// Each callback turns the whole texture into a sprite with a centred pivot for a cover image.
  /// The manager's Init queues these requests before it starts its LoadGroup.
  /// </summary>
  public void AddResourcesRequests(List<UUResources.IRequest> requests) {

    requests.Add(new UUResources.Request<Texture2D>("ui/ui_label_profile_window_base_2", (result) => {
      var s = new Vector2((float)result.asset.width,(float)result.asset.height);
      var d = Sprite.Create(result.asset,new Rect(Vector2.zero,s),Vector2.one / 2);
      d.name = result.asset.name;
      _cover1.sprite = d;
    }));

    requests.Add(new UUResources.Request<Texture2D>("ui/ui_label_profile_window_base_3", (result) => {
      var s = new Vector2((float)result.asset.width,(float)result.asset.height);
      var d = Sprite.Create(result.asset,new Rect(Vector2.zero,s),Vector2.one / 2);
      d.name = result.asset.name;
      _cover2.sprite = d;
    }));
  }

  public void VoiceInit(UU.JWDataList<MUVoiceJWData.VoiceSituationData> voiceDataList){
    _voiceDic = new Dictionary<int, List<AudioClip>> ();
    _voiceDataList = voiceDataList;
  }

  /// <summary>
  /// The loop has no break, so if two entries share an id the last one wins. The result is null
  /// when there is no match or the sprite is not loaded yet.
  /// </summary>
  private Sprite GetNameSprite(int actorId){

    Sprite sp = null;

    foreach(var a in _profileResourceDataList){
      if(a.id == actorId){
        sp = a.nameSprite;
      }
    }

    return sp;
  }

  /// <summary>
  /// Same last-match scan as GetNameSprite, returning the portrait sprite.
  /// </summary>
  private Sprite GetActorSprite(int actorId){
    Debug.Log(actorId);
    Sprite sp = null;

    foreach(var a in _profileResourceDataList){
      if(a.id == actorId){
        sp = a.imageSprite;
      }
    }

    return sp;
  }

  /// <summary>
  /// Same last-match scan, returning the back image sprite.
  /// </summary>
  private Sprite GetActorBackSprite(int actorId){

    Sprite sp = null;

    foreach(var a in _profileResourceDataList){
      if(a.id == actorId){
        sp = a.backImageSprite;
      }
    }

    return sp;
  }

  /// <summary>
  /// Actor ids are gathered in infoList order and mockInit is called synchronously, so the caller's
  /// follow-up work runs before Init returns.
  /// </summary>
  public void Init(Action<List<int>> mockInit, MUCastListJWData.ActorProfile actorProfile){
    _actorProfile = actorProfile;

    var idList = new List<int>();

    foreach(var a in _actorProfile.infoList){
      idList.Add(a.actorId);
    }
      
    mockInit(idList);
  }

  /// <summary>
  /// completion runs after the UI is filled, whether from cache or after loading. Callers that pass
  /// no completion get no signal when loading ends.
  /// </summary>
  public void CreateSpineData(int id, Action completion = null) {

    _currentid = id;

    List<AudioClip> spineData = new List<AudioClip>();
    // A hit takes this branch even if the first load for this id is still running; any sprites not
    // yet loaded are then assigned as null.
    if (_voiceDic.TryGetValue(_currentid,out spineData)) {
      UpDateNameText(id);
      UpdateColor(id);

      _actor2dImage.sprite = GetActorSprite(id);
      _actor2dImage.SetNativeSize();

      _actor2dBackImage.sprite = GetActorBackSprite(id);

      if(completion != null){
        completion();
      }
      return;
    }

    // The empty list is added before the loads start, so the voice callbacks have a list to append
    // to.
    _voiceDic.Add(_currentid, new List<AudioClip>());

    List<string> resourceKeyList = new List<string>();

    // Only the situation entries whose actorId equals the selected id provide voice resource keys.
    foreach (var item in _voiceDataList) {
      if (_currentid == item.voiceData.actorId) {
        resourceKeyList.Add(item.voiceData.resourceId);
      }
    }

    var requests = new List<UUResources.IRequest> ();
    foreach(var p in resourceKeyList){

      // The path is "voice/" plus the lowercased key. Failed loads are skipped, so the list can
      // end up shorter than the key list, or empty.
      requests.Add(new UUResources.Request<AudioClip>(Path.Combine("voice", p.ToLower()),(res) => {
        if(res.code == UUResources.ResultCode.Success)
        {
          _voiceDic[_currentid].Add(res.asset);
        }
      }));
    }

    // Images are requested for every profile entry, not just the selected actor. Each callback
    // assigns the sprite to all entries whose image name equals the loaded asset's name.
    foreach(var da in _profileResourceDataList){
      requests.Add(new UUResources.Request<Texture2D>(Path.Combine("charaimage",da.mainImage),(res)=>{
        if(res.code == UUResources.ResultCode.Success){
          foreach(var d in _profileResourceDataList){
            if(d.mainImage == res.asset.name)
            {
              var s = new Vector2((float)res.asset.width,(float)res.asset.height);
              var sp = Sprite.Create(res.asset,new Rect(Vector2.zero,s),Vector2.one / 2);
              sp.name = res.asset.name;
              d.imageSprite = sp;
            }
          }
        }
      }));

      requests.Add(new UUResources.Request<Texture2D>(Path.Combine("charaimage",da.backImage),(res)=>{
        if(res.code == UUResources.ResultCode.Success){
          foreach(var d in _profileResourceDataList){
            if(d.backImage == res.asset.name)
            {
              var s = new Vector2((float)res.asset.width,(float)res.asset.height);
              var sp = Sprite.Create(res.asset,new Rect(Vector2.zero,s),Vector2.one / 2);
              sp.name = res.asset.name;
              d.backImageSprite = sp;
            }
          }
        }
      }));

      // Name plates load from "ui", while portraits and back images load from "charaimage".
      requests.Add(new UUResources.Request<Texture2D>(Path.Combine("ui",da.namePlate),(res)=>{
        if(res.code == UUResources.ResultCode.Success){
          foreach(var d in _profileResourceDataList){
            if(d.namePlate == res.asset.name)
            {
              var s = new Vector2((float)res.asset.width,(float)res.asset.height);
              var sp = Sprite.Create(res.asset,new Rect(Vector2.zero,s),Vector2.one / 2);
              sp.name = res.asset.name;
              d.nameSprite = sp;
            }
          }
        }
      }));
    }

    // The callback does not check ok; sprites for any failed load simply stay null when the UI is
    // filled.
    UUResources.RequestGroup.LoadGroup(requests.ToArray(), (ok) => {

      UpDateNameText(id);
      UpdateColor(id);

      _actor2dImage.sprite = GetActorSprite(id);
      _actor2dImage.SetNativeSize();

      _actor2dBackImage.sprite = GetActorBackSprite(id);

      if(completion != null){
        completion();
      }
    }, null, null, 16);
  }

  /// <summary>
  /// Needs _actorProfile from Init. The detail window resolves the name plate through
  /// GetNameSprite.
  /// </summary>
  private void UpDateNameText(int id) {
    string charadesigner = null;
    MUADCharacterID.characterID.TryGetValue (id, out charadesigner);
    _detailWindow.UpdateInfo(_actorProfile.GetInfo(id),GetNameSprite);
    _currentid = id;
  }

  /// <summary>
  /// Unlike the sprite getters, this breaks on the first matching id.
  /// </summary>
  private void UpdateColor(int id){
    foreach(var a in _profileResourceDataList){
      if(a.id == id){
        _mainPaper.color = a.mainPaper;
        _backPaper.color = a.backPaper;
        break;
      }
    }
  }

  /// <summary>
  /// Waits one frame, then instantiates _obj under the actor container without changing its local
  /// transform.
  /// </summary>
  private IEnumerator coCreateSpine() {

    yield return null;

    var obj = Instantiate (_obj, Vector3.zero, Quaternion.identity) as GameObject;
    obj.transform.SetParent (_actorContainer.transform, false);
  }

  public void SetActorImageActive(bool isActive) {
    _actorContainer.SetActive(isActive);
  }

  /// <summary>
  /// MUAudioVoice is added lazily, on the first press only.
  /// </summary>
  public void OnPushVoiceButton() {
    if (_audioVoice == null) {
      _audioVoice = gameObject.AddComponent<MUAudioVoice> ();
    }

    List<AudioClip> clipList = new List<AudioClip>();
    if (_voiceDic.TryGetValue(_currentid,out clipList) && clipList.Count > 0) {

      // Random.Range with int arguments excludes the maximum, so with 3 clips the index is 0, 1 or
      // 2.
      _audioVoice.Play(clipList[UnityEngine.Random.Range(0, clipList.Count)]);
    }
  }
}
