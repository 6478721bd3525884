/*
 * Runs the character story menu. It requests sprites for character name images and builds them
 * from the loaded textures, then fills a list view with the stories sorted by index. When an item
 * is chosen, the selected story is passed to the adventure scene. That scene's return action goes
 * back to this scene for the same character, or to Home if that fails. The AddResourcesRequests
 * overloads must run before CreateView, because CreateView reads the sprite dictionary they fill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UU;


public class MUCharacterStoryUIMenu : MUBaseCanvas {

    private const string ROOT_PATH = "ui/";
    /// <summary>
    /// The folder under Resources that ReadScript loads from.
    /// </summary>
    private readonly string fixPath = "AdventurePart/txt/";

    #region private Fields

    [SerializeField] private Image _actorName;

    /// <summary>
    /// item生成に使用する画像リスト
    /// キャラのアイコンのリスト
    /// </summary>
    [SerializeField] private List<string> _resourceNameList;

    /// <summary>
    /// Serializable so its Text references can be set in the Inspector; each property reads or
    /// writes the text of one label.
    /// </summary>
    [Serializable]
    public class DetailWindowInfo {
        [SerializeField] private Text storyValueText;
        [SerializeField] private Text titleText;
        [SerializeField] private Text detailText;

        public string storyValue {
            get {return storyValueText.text;}
            set {storyValueText.text = value;}
        }
        public string title {
            get {return titleText.text;}
            set {titleText.text = value; }
        }
        public string detail {
            get { return detailText.text; }
            set { detailText.text = value; }
        }
    }

    private DetailWindowInfo _detailWindowInfo;

    private MUCharacterStoryManager.CharacterStoryData.Info _selectedInfo;
    /// <summary>
    /// 持っているキャラ画像リスト
    /// </summary>
    private Dictionary<string, Sprite> _actorNameDic;

    private int cID;

    #endregion

    #region public fields

    /// <summary>
    /// リストビューコントローラ
    /// </summary>
    [SerializeField] private MUUIListViewController _listViewController;

    [SerializeField]
    private MUUIMenuRef _uiMenuRef;

    #endregion

    public event Func<List<MUCharacterStoryInfo>> GetCharacterStoryInfo;

    /// <summary>
    /// Requests only the first name in the list that contains the character ID as a substring, and
    /// then the menu's own requests.
    /// </summary>
    public void AddResourcesRequests (List<UUResources.IRequest> requests , int cid) {

        _actorNameDic = new Dictionary<string, Sprite>();

        foreach (string name in _resourceNameList) {
            // The match is a substring test, so an ID of 1 also matches a name that contains "12".
            if(name.Contains(cid.ToString())){

                requests.Add(new UUResources.Request<Texture2D>(ROOT_PATH + name, result => {
                   
                    if (result.code == UUResources.LoadResultCode.Success) {
                        Vector2 vec = new Vector2(result.asset.width,result.asset.height);
                        Sprite sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, vec ), Vector2.one / 2);
                        // Keys are texture names, so two loaded textures with the same name would
                        // make Dictionary.Add throw.
                        _actorNameDic.Add(result.asset.name, sprite); 
                    }
                }));
                // The menu reference's requests are added only inside a match, so when no name
                // matches they are not requested.
                _uiMenuRef.AddResourcesRequests(requests);
                break;
            }   
        }

    }

    /// <summary>
    /// Requests every name in the list, then adds the menu reference's requests once after the
    /// loop.
    /// </summary>
    public void AddResourcesRequests (List<UUResources.IRequest> requests) {

        _actorNameDic = new Dictionary<string, Sprite>();
        
        foreach (string name in _resourceNameList) {

            requests.Add(new UUResources.Request<Texture2D>(ROOT_PATH + name, result => {
                
                if (result.code == UUResources.LoadResultCode.Success) {
                    Vector2 vec = new Vector2(result.asset.width,result.asset.height);
                    Sprite sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, vec ), Vector2.one / 2);
                    _actorNameDic.Add(result.asset.name, sprite); 
                }
            }));
                
        }
         _uiMenuRef.AddResourcesRequests(requests);
    }

    // actorの名前画像とって設定
    private void SetActorName(int id) {

        // Each sprite is assigned in turn and resized to its native size, so the image ends up
        // with the last entry enumerated.
        foreach (var item in _actorNameDic) {
           _actorName.sprite = item.Value;
           _actorName.SetNativeSize();
        }
    }

    public GameObject GetDialogRoot () {
        return _uiMenuRef.gameObject;
    }

    public void CreateView(MUCharacterStoryManager.CharacterStoryData csd,MUCharacterStoryManager.SetupData setupData) {
        
        // Logs the story count and each title before the view is built.
        Debug.Log(csd._csdList.Count);
        foreach (var item in csd._csdList) {
            Debug.Log(item.title);
        }

        cID = setupData.characterId;
       
        // The view is built in a coroutine so that setting the actor image and filling the list
        // happen in separate frames.
        StartCoroutine(coc(csd, setupData));
    }

    private IEnumerator coc(MUCharacterStoryManager.CharacterStoryData csd,MUCharacterStoryManager.SetupData setupData) {

        // アクター写真の設定
        SetActorName(setupData.characterId);
        // Waits one frame after setting the actor image before the list is filled.
        yield return null;
        
        var itemInfoList = new List<MUUIListItemView.Info> ();

        // Sorts the stories in place by index, ascending, so the list shows them in index order
        // and not in server order.
        csd._csdList.Sort((a,b) => a.index - b.index);
        foreach (var csdInfo in csd._csdList) {
            itemInfoList.Add(new MUCharacterStoryListItemView.CSInfo(csdInfo));
        }

        _listViewController.SetItemInfos(itemInfoList);

    }

    // アイテムをクリックした時に呼ばれる
    public void OnSelectedListItem(MUUIListViewController lvc) {

        // The selected info must be a CSInfo; its story info is stored before moving on to the
        // adventure scene.
        MUCharacterStoryListItemView.CSInfo listInfo = lvc.selectedInfo as MUCharacterStoryListItemView.CSInfo;
        _selectedInfo = listInfo.info;
        OnPushSelectButton();
    }

    // アイテムをタップしてセクションに移行
    public void OnPushSelectButton () {
        // 選択した情報をadventure画面に送る
        MUADScene.SetupData data = MUADScene.SetupData.New(_selectedInfo.title, 
                                                            _selectedInfo.scriptid,
                                                            _selectedInfo.userStoryId.ToString(),
                                                            cID, 15,
                                                            null,
                                                            null,
                                                            () => {

                                                                // When the adventure ends, the game first tries to
                                                                // return to this scene with the same character ID,
                                                                // and falls back to Home if that fails.
                                                                if (!MUGameManager.instance.GoBackToPrevScene (MUCharacterStoryManager.SetupData.New (cID))) {
                                                                    MUGameManager.instance.ChangeScene (MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade, true);
                                                                }
                                                            });

        // 遷移時にBGMをフェードアウト
        MUGameManager.instance.audioBGM.FadeOutAndStop(0.5f, null);
       
        MUGameManager.instance.ChangeScene(MUSceneID.AdventurePart, data, MUSceneTransitionType.QuickStar, true);
    }

    // キャラ紹介画面に戻るボタンが押された時、前の画面に戻る
    public void OnPushReturnButton() {

        // Goes back to the previous scene if there is one, and otherwise changes to Home.
        if (!MUGameManager.instance.GoBackToPrevScene ()) {
            MUGameManager.instance.ChangeScene (MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade, true);
        }
    }

    // シナリオスクリプトName取得
    private List<string> ReadScript () {

        List<string> scriptNames = new List<string>();

        // Loads every asset under that Resources path and collects their names; returns an empty
        // list when nothing is found.
        var obj = Resources.LoadAll (fixPath);
        foreach (var item in obj) {
            scriptNames.Add(item.name);
        }

        return scriptNames;
    }

}
