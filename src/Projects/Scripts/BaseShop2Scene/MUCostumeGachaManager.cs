/*
 * Runs a costume gacha scene that loads its series data and assets from the server, shows a top
 * menu of gacha series, and plays a draw sequence before showing a result canvas. SetupScene
 * chains server calls (gacha info, optional item info, costume master list), then loads every
 * asset in one group and calls Init, which sorts the series into tabs and shows the top menu.
 * Canvas switches are requested through the static ChangeCanvasAction, picked up by Update, and
 * carried out by a coroutine that fades out, swaps canvases, runs an optional callback and fades
 * back in. ShowGachaDialog checks the player's tickets or tacarat before a draw is started, and
 * the return and move-to-top handlers show pending result dialogs one at a time before leaving.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using UU;
using static UUResources;
using Weltavan;
using static Weltavan.ServerApi.SApis;
using static Weltavan.ServerApi.SApis.CostumeGacha;

public class MUCostumeGachaManager : MUScene
{
    public enum MUCostumeGacha_CHANGE_CANVAS{
        TOP_MENU,   // トップメニュー
        RESULT,     // 生成結果
        
        Length,     // 総数
    }
    /// <summary>
    /// Start-up parameter for the scene, also passed when the scene moves to
    /// MUSceneID.CreateCostume; seriesId selects the series first shown in the costume tab, and the
    /// parameterless constructor gives 0.
    /// </summary>
    public class SetupData{
        public readonly int seriesId;
        public SetupData(){
            this.seriesId = 0;
        }
        public SetupData(int seriesId_){
            this.seriesId = seriesId_;
        }
    }
    
    private SetupData       _setupData      = null;         // セットアップデータ
    [SerializeField]
    private MUCostumeGachaUIMenu _uiCanvas;                  // UI canvus
    [SerializeField]
    private MUCostumeGachaBackGround _bgCanvas;               // BG Canvas
    [SerializeField]
    private MUCostumeGachaTopMenu _topMenuCanvas;          // トップメニューキャンバス
    [SerializeField]
    private MUCostumeGachaActor _actorCanvas;               // 衣装描画済みキャンバス
    [SerializeField]
    private MUCostumeGachaResult _resultCanvas;             // 結果表示キャンバス
    [SerializeField]
    private List<MUBaseCanvas>  _changeCanvasList;          // 変更キャンバスリスト
    /// <summary>
    /// These three fields are static, so ChangeCanvasAction can be called without a manager
    /// instance; they are also shared by any other instance of this class and survive a scene
    /// reload until Init resets them.
    /// </summary>
    public static MUCostumeGacha_CHANGE_CANVAS     _currentCanvas  = MUCostumeGacha_CHANGE_CANVAS.TOP_MENU;        // 現在のキャンバス  
    private static MUCostumeGacha_CHANGE_CANVAS    _setCanvas      = MUCostumeGacha_CHANGE_CANVAS.TOP_MENU;        // 次のキャンバス       
    private static bool _isChangeAction = false;     // キャンバスアクションフラグ
    /// <summary>
    /// Full server list of series; Init splits it into _costumeGachaList (tabId 1) and
    /// _materialGachaList (any other tabId).
    /// </summary>
    private List<MUCostumeGachaJWData.GachaSeriesData> _gachaSeriesList; // ガチャシリーズリスト
    private List<MUCostumeGachaJWData.GachaSeriesData> _costumeGachaList; // ガチャシリーズの衣装ガチャリスト
    private List<MUCostumeGachaJWData.GachaSeriesData> _materialGachaList; // ガチャシリーズのマテリアルガチャリスト
    /// <summary>
    /// Keyed by the loaded texture's request path, which Init looks up with each series'
    /// bannerPath.
    /// </summary>
    private Dictionary<string,Sprite> _resourceBannerDic;                      // バナー画像辞書
    private Dictionary<string, Sprite> _resourceDetailDic;                      // 詳細画像辞書
    /// <summary>
    /// Callback run mid-fade by the next canvas switch; a later ChangeCanvasAction before Update
    /// runs replaces it.
    /// </summary>
    private static Action _action = null;                       // ステージに表示するアクション
    /// <summary>
    /// Seconds for each half of a canvas-switch fade, and the wait after each tween.
    /// </summary>
    private readonly float _defaultDelayTime = 0.2f;            // ディレイタイム
    /// <summary>
    /// Completion-effect prefab, loaded during setup and reloaded before each server draw;
    /// coShowCreateCostumePerformance(int) instantiates it and needs it loaded first.
    /// </summary>
    private GameObject _showObj = null;                           // 表示オブジェクト
    [SerializeField]
    private List<Camera> _cameraList  = null;                   // カメラリスト
     /// <summary>
     /// Series id taken from the top menu when a gacha dialog opens; OnPushMoveTopMenuButton passes
     /// it to the next scene.
     /// </summary>
     private int _seriesId = 0;                                 // シリーズID   

    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.GetDialogRoot();
    }
    
    public override string bgmName
    {
        get { return "bgm_04"; }
    }

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // A SetupData is used as is; a string is parsed to a series id (for example "12" gives
        // seriesId 12); any other value, null included, gives series 0.
        this._setupData = data as SetupData;
        if (this._setupData == null)
        {
            var str = data as string;
            if (str != null)
            {
                this._setupData = new SetupData(str.SafeParseInt());
            }
            else
            {
                this._setupData = new SetupData();
            }
        }
        // Subscribed before any data arrives, so top-menu actor changes reach the actor canvas
        // once the menu is built.
        this._topMenuCanvas._changeActor += _actorCanvas.ChangeActor;
        MUServerApi.instance.InvokeWWW(new GachaInfo((api, responce) =>
        {
            MUCostumeGachaJWData.GachaTopData data_ = responce.data.Create<MUCostumeGachaJWData.GachaTopData>();
            this._gachaSeriesList = data_.gachaSeriesList;
            progress(0.1f);
            JWDataList<MUItemData> itemDataList = new JWDataList<MUItemData>();
            List<int> itemIds = new List<int>();
            // Gathers each distinct item id used as a draw cost, skipping 0, 1 and 2; if none
            // remain, the item request is skipped and the else branch runs the same loading steps.
            foreach(MUCostumeGachaJWData.GachaSeriesData obj in _gachaSeriesList){
                foreach(var btnObj in obj.gachaButtonList){
                    if(!itemIds.Contains(btnObj.mainItemId) && btnObj.mainItemId != 0 && btnObj.mainItemId != 1 && btnObj.mainItemId != 2){
                        itemIds.Add(btnObj.mainItemId);
                    }
                }
            }
            if(itemIds.Count != 0){
                MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Item.ItemInfo((api2,responce2) => {
                    // Server items are matched to buttons by itemId; a button with no matching
                    // item keeps no item data, which ShowGachaDialog then treats as a tacarat
                    // cost.
                    itemDataList = responce2.data.SafeValue().AsDictionary(null).Create<JWDataList<MUItemData>>("result");
                    foreach (MUCostumeGachaJWData.GachaSeriesData obj in _gachaSeriesList){
                        foreach(var btnObj in obj.gachaButtonList){
                            foreach(var itemObj in itemDataList){
                                if(itemObj.itemId == btnObj.mainItemId){
                                    btnObj.SetItemData(itemObj);
                                }
                            }
                        }
                    }
                    // Progress runs 0.1 after gacha info, 0.2 after the master list, then 0.2 + pv
                    // * 0.8 while assets load, so pv = 0.5 reports 0.6 and pv = 1 reports 1.0.
                    SetupCostumeMasterList(() => {
                        progress(0.2f);
                        // リクエストリストアップ
                        var requests = new List<IRequest>();
                        AddResourcesRequests(requests);

                        // Adds the gacha tutorial slide's assets to the same group so it can be
                        // shown once loading ends, before completion hands control back.
                        var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Gacha, requests);

                        // リソースロード
                        RequestGroup.LoadGroup(requests.ToArray(),
                            (result)=>{
                                // Init must run after the group finishes, because it reads the
                                // banner sprites and _showObj that the load callbacks fill in.
                                this.Init();
                                
                                MUTutorialSlide.Show(tutorialSlide);
                                completion();
                            },
                            (pv) => {
                                progress(0.2f + (pv*0.8f));	// 進捗割合
                            }
                        );
                    });
                }, itemIds));
            }else{
                SetupCostumeMasterList(() => {
                    progress(0.2f);
                    // リクエストリストアップ
                    var requests = new List<IRequest>();
                    AddResourcesRequests(requests);

                    var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Gacha, requests);

                    // リソースロード
                    RequestGroup.LoadGroup(requests.ToArray(),
                        (result)=>{
                            this.Init();
                            
                            MUTutorialSlide.Show(tutorialSlide);
                            
                            completion();
                        },
                        (pv) => {
                            progress(0.2f + (pv*0.8f));	// 進捗割合
                        }
                    );
                });
            }
        }));
    }

    /// <summary>
    /// Adds every asset request the top menu needs: background and UI canvas assets, the
    /// completion-effect prefab and one banner texture per series. The dictionaries are recreated
    /// here, so calling this again drops banners loaded earlier.
    /// </summary>
    private void AddResourcesRequests(List<IRequest> requests)
    {
        this._bgCanvas.AddResourcesRequests(requests);
        this._uiCanvas.AddResourcesRequests(requests);
        requests.Add(new Request<GameObject>(System.IO.Path.Combine("gachacutin","costumegachacompletionmanager"), result => _showObj = result.asset));
        
        this._resourceBannerDic = new Dictionary<string,Sprite>();
        this._resourceDetailDic = new Dictionary<string, Sprite>();
        foreach(var data in _gachaSeriesList){
            requests.Add(new Request<Texture>(data.bannerPath, result => {
                var texture = result.asset as Texture2D;
                // A result that is not a Texture2D gets no banner entry, so that series keeps no
                // banner sprite in Init.
                if (texture != null) {
                    _resourceBannerDic.Add(result.path, texture.ToSprite());
                }
            }));
            
        }
    }
    
    /// <summary>
    /// Requests master data for the first costume id of each entry in every series' main costume
    /// data, without duplicates; each entry's costumeIdList must hold at least one id because index
    /// 0 is read. The completion callback runs only inside the server response.
    /// </summary>
    private void SetupCostumeMasterList(Action completion){
        var costumeIdList = new List<int>();
        foreach(var data in _gachaSeriesList){
            foreach(var costumeList in data.mainCostumeData.costumeIds){
                if(!costumeIdList.Contains(costumeList.costumeIdList[0])){
                    costumeIdList.Add(costumeList.costumeIdList[0]);
                }
            }
        }
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(costumeIdList,(api,responce) => {
            var costumeMasterList = responce.data.Create<JWDataList<MUCostumeMasterData>>();
            completion();
        }));
    }
    
    /// <summary>
    /// Finishes setup after assets load: attaches banners, splits series into the costume and
    /// material tabs, builds the top menu and shows it with fresh canvas-switch state.
    /// </summary>
    private void Init(){
        foreach(MUCostumeGachaJWData.GachaSeriesData obj in _gachaSeriesList){
            Sprite spt = null;
            if(_resourceBannerDic.TryGetValue(obj.bannerPath,out spt)){
                obj.SetBannerSprite(spt);
            }
        }
        this._costumeGachaList = new List<MUCostumeGachaJWData.GachaSeriesData>();
        this._materialGachaList = new List<MUCostumeGachaJWData.GachaSeriesData>();
            
        foreach(MUCostumeGachaJWData.GachaSeriesData obj in _gachaSeriesList){
            if(obj.tabId == 1){
                this._costumeGachaList.Add(obj);
            }else{
                this._materialGachaList.Add(obj);
            } 
        }
        // Only the costume tab is sorted, ascending by orderNo, so orders 3 and 1 are shown as 1
        // then 3; the material tab keeps server order.
        this._costumeGachaList.Sort((a,b) => {
            return a.orderNo - b.orderNo;
        });
        
        // Called with no toggle, so if the top menu has no current toggle it builds the costume
        // tab with the start-up series.
        OnPushGachaTypeButton();
        // ところどころinitしなきゃいけないのを省く
        this._actorCanvas.ChangeActor(this._topMenuCanvas.GetCurrentCostumeList());
        _isChangeAction = false;
        _currentCanvas = MUCostumeGacha_CHANGE_CANVAS.TOP_MENU;
        ShowCanvas(_topMenuCanvas);
        _uiCanvas.UpdateSceneLabel("Top");
    }
    
    /// <summary>
    /// Each frame, starts a switch when ChangeCanvasAction has asked for one; coChangeCanvas clears
    /// the flag before its first yield, so one request starts just one coroutine.
    /// </summary>
    void Update(){
        if(_isChangeAction){
            StartCoroutine(coChangeCanvas(_action));
        }
    }
    

    /// <summary>
    /// Records the target canvas and the callback for the next switch; the switch itself starts on
    /// the next Update. Two calls before that leave only the last target and callback.
    /// </summary>
    public static void ChangeCanvasAction(MUCostumeGacha_CHANGE_CANVAS c, Action a=null){
        _setCanvas = c;
        _isChangeAction = true;
        MUCostumeGachaManager._action = null;
        MUCostumeGachaManager._action = a;
    }
    
    /// <summary>
    /// Maps a canvas enum to its canvas; Length or any other value gives null.
    /// </summary>
    private MUBaseCanvas GetCanvas(MUCostumeGacha_CHANGE_CANVAS target){
        switch(target){
            case MUCostumeGacha_CHANGE_CANVAS.TOP_MENU:
                return this._topMenuCanvas;
            
            case MUCostumeGacha_CHANGE_CANVAS.RESULT:
                return this._resultCanvas;
            
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Shows the canvas chosen by _setCanvas and records it as current; an unmapped target changes
    /// nothing.
    /// </summary>
    private void ChangeCanvas(){
        MUBaseCanvas nextCanvas = GetCanvas(_setCanvas);
        if(nextCanvas == null){
            return;
        }
        ShowCanvas(nextCanvas);
        _currentCanvas = _setCanvas;
    }
    
    private IEnumerator coChangeCanvas(Action action=null){
        _isChangeAction = false;
        // Both known targets run the same transition from the current canvas; any other value ends
        // the coroutine without a switch.
        switch(_setCanvas){
            
            case MUCostumeGacha_CHANGE_CANVAS.TOP_MENU:{
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas,_setCanvas,action));
                break;
            }
            
            case MUCostumeGacha_CHANGE_CANVAS.RESULT:{
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas,_setCanvas,action));
                break;
            }  
        }
        yield break;
    }
    
    /// <summary>
    /// Buttons on both canvases are disabled for the whole transition so no input lands mid-fade.
    /// The fade image is brought to opaque over _defaultDelayTime (0.2 s), the canvases are swapped
    /// and the callback runs while the screen is covered, then it fades back over another 0.2 s.
    /// </summary>
    private IEnumerator coChangeCanvasAction(MUCostumeGacha_CHANGE_CANVAS from_,MUCostumeGacha_CHANGE_CANVAS to_,Action action=null){
        MUBaseCanvas current = GetCanvas(from_);
        MUBaseCanvas next = GetCanvas(to_);
        current.SetButtonEnable(false);
        next.SetButtonEnable(false);
        _uiCanvas.fadeImage.enabled = true;
        uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject,_defaultDelayTime,0f,0f,1f);
        yield return new WaitForSeconds(_defaultDelayTime);
        // Alpha is set before ChangeCanvas so the incoming canvas is already visible when it is
        // activated; if from and to are the same canvas, it ends at alpha 1.
        current.group.alpha = 0f;
        next.group.alpha = 1f;
        ChangeCanvas();
        // The callback runs after the switch, so it sees _currentCanvas already set to the new
        // target.
        if(action!=null){            
            action();
        }
        uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject,_defaultDelayTime,0f,1f,0f);
        yield return new WaitForSeconds(_defaultDelayTime);
        _uiCanvas.fadeImage.enabled = false;
        current.SetButtonEnable(true);
        next.SetButtonEnable(true);
        yield break;
    }    
    
    /// <summary>
    /// Activates only the canvas whose canvasName matches the target and deactivates every other
    /// one in the list; matching is by name, so canvases sharing a name are all shown.
    /// </summary>
    private void ShowCanvas(MUBaseCanvas targetCanvas){
        foreach(var checkCanvas in _changeCanvasList){
            bool isTarget = checkCanvas.canvasName == targetCanvas.canvasName;
            checkCanvas.gameObject.SetActive(isTarget);
        }
    }
    
    /// <summary>
    /// Confirming the dialog runs the locally generated draw for num costumes; cancelling does
    /// nothing. ShowMultiGachaPerformance below works the same way through the multi-draw dialog.
    /// </summary>
    public void ShowSingleGachaPerformance(int num){
        MUCostumeGachaDialogs.ShowSingleGacha(num,()=>{
            StartCoroutine(coShowCreateCostumePerformance(num));
        } ,()=>{
        });
    }
    
    public void ShowMultiGachaPerformance(int num){
        MUCostumeGachaDialogs.ShowMultiGacha(num,()=>{
            StartCoroutine(coShowCreateCostumePerformance(num));
        },()=>{
        });
    }
    
    /// <summary>
    /// Server-backed draw: waits for the draw result, refreshes tacarat and master data, loads the
    /// cut-in images, voices and effect assets, then switches to the result canvas. The "different"
    /// value is sent with the draw request.
    /// </summary>
    private IEnumerator coShowCreateCostumePerformance(MUCostumeGachaJWData.GachaButtonData data) {
        Sprite flowerSprite = null;
        Sprite bgSprite = null;
        MUCostumeGachaJWData.DrawCostumeData drawCostumeData = null;
        bool endFlg = false;
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.CostumeGacha.CostumeDrawing((api, responce) => {
            drawCostumeData = responce.data.Create<MUCostumeGachaJWData.DrawCostumeData>();
        }, data.different));    //補充ガチャコストの為検証
        while (drawCostumeData == null) yield return null;
        // Neither this request nor the master list request below is waited for; their callbacks
        // run whenever the responses arrive.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.TacaratInfo((api, responce) => {
            MUCostumeGachaJWData.TacaratData tacaratObj = responce.data.Create<MUCostumeGachaJWData.TacaratData>();
            MUGameManager.instance.ownUserData.freeTacarat = tacaratObj.free;
            MUGameManager.instance.ownUserData.paidTacarat = tacaratObj.paid;
        }, null));
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList((api, responce) => {
            var costumeMasterList = responce.data.Create<JWDataList<MUCostumeMasterData>>();
            foreach(var cosObj in drawCostumeData.costumeList){
                // Only costumes returned without master data are refreshed, once the master list
                // response arrives.
                if(cosObj.isNoneMasterData){
                    cosObj.UpdateMasterData();
                }
            }
        }));
        

        List < IRequest > requests = new List<IRequest>();
        List<AudioClip> clipList = new List<AudioClip>();
        List<Sprite> spriteList = new List<Sprite>();
        foreach (MUCostumeGachaJWData.DrawCostumeData.EffectData eObj in drawCostumeData.effectDataList) {
            foreach(string cutin in eObj.cutin){
                requests.Add(new Request<Texture2D>(System.IO.Path.Combine("charaimage", cutin), result =>
                {
                    if (result.code == RequestCode.Success)
                    {
                        // The sprite rectangle spans the whole texture from its origin, with the
                        // pivot at the centre.
                        Vector2 pivot = new Vector2(result.asset.width, result.asset.height);
                        Sprite image = Sprite.Create(result.asset, new Rect(Vector2.zero, pivot), Vector2.one / 2f);
                        image.name = result.asset.name;
                        spriteList.Add(image);
                    }
                }));
            }
            foreach(string voice in eObj.voice){
                // Voice names are lower-cased in the load path, and matching below is
                // case-insensitive for the same reason.
                requests.Add(new Request<AudioClip>(System.IO.Path.Combine("voice", voice.ToLower()), result =>
                {
                    if (result.code == RequestCode.Success)
                    {
                        clipList.Add(result.asset);
                    }
                }));
            }
        }
        requests.Add(new Request<GameObject>(System.IO.Path.Combine("gachacutin","costumegachacompletionmanager"), result => {
            _showObj = result.asset;
        }));
        requests.Add(new Request<Texture2D>(System.IO.Path.Combine("bg2d", "bg_0030"), result => {
            Vector2 pivot = new Vector2(result.asset.width, result.asset.height);
            Sprite image = Sprite.Create(result.asset, new Rect(Vector2.zero, pivot), Vector2.one / 2f);
            image.name = result.asset.name;
            bgSprite = image;
        }));
        requests.Add(new Request<Texture2D>(System.IO.Path.Combine("bg2d", "bgi_0052"), result =>
        {
            Vector2 pivot = new Vector2(result.asset.width, result.asset.height);
            Sprite image = Sprite.Create(result.asset, new Rect(Vector2.zero, pivot), Vector2.one / 2f);
            image.name = result.asset.name;
            flowerSprite = image;
        }));

        Debug.Log(requests.Count);
        if (requests.Count != 0) {
            RequestGroup.LoadGroup(requests.ToArray(),
                result => {
                    //for分ぶん回してスプライトとクリップ辞書にいれてく　//名前で判定
                    foreach (MUCostumeGachaJWData.DrawCostumeData.EffectData eObj in drawCostumeData.effectDataList) {
                        // Each effect gets only assets whose name equals the last entry in its
                        // list: with cutin ["a", "b"], only a sprite named "b" is attached, and
                        // two loaded sprites with that name are both added.
                        if (eObj.cutin.Count != 0) {
                            foreach (Sprite sp in spriteList) {
                                if (sp.name == eObj.cutin[eObj.cutin.Count - 1]) {
                                    eObj.sprite.Add(sp);
                                }
                            }
                        }
                        if (eObj.voice.Count != 0) {
                            foreach (AudioClip cl in clipList) {
                                if (cl.name.ToLower() == eObj.voice[eObj.voice.Count - 1].ToLower()) {
                                    eObj.clip.Add(cl);
                                }
                            }
                        }

                    }
                    // The result canvas is filled inside the switch callback, so the icons are set
                    // while the screen is faded out; the result canvas's raycaster is turned off
                    // here.
                    MUCostumeGachaManager.ChangeCanvasAction(MUCostumeGacha_CHANGE_CANVAS.RESULT, () => {
                        _actorCanvas.SetDrawMode(false);
                        _resultCanvas.SetResultIcon(drawCostumeData.costumeList, drawCostumeData.resultDataList, drawCostumeData.extraBonusList);
                        this._resultCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                        _uiCanvas.UpdateSceneLabel("Result");
                        endFlg = true;
                    });
                },
                null);
        } else {
            MUCostumeGachaManager.ChangeCanvasAction(MUCostumeGacha_CHANGE_CANVAS.RESULT, () => {
                _actorCanvas.SetDrawMode(false);
                _resultCanvas.SetResultIcon(drawCostumeData.costumeList, drawCostumeData.resultDataList, drawCostumeData.extraBonusList);
                this._resultCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                _uiCanvas.UpdateSceneLabel("Result");
                endFlg = true;
            });
        }
        yield break;
    }
    
    /// <summary>
    /// Local draw with no server call: picks num random costumes from the cached master list, adds
    /// the ones not yet owned, then plays the completion effect for the first pick. The cache must
    /// hold at least one entry and num must be at least 1, since showResultList[0] is read.
    /// </summary>
    private IEnumerator coShowCreateCostumePerformance(int num){

        // ランダム生成
        List<MUCostumeData> showResultList = new List<MUCostumeData>();
        MUOwnUserData ownUserData = MUGameManager.instance.ownUserData;
        for (int i=0; i<num; i++){

            // The upper bound is exclusive for the int overload, so the index runs from 0 to Count
            // - 1.
            int random = UnityEngine.Random.Range(0,MUCostumeMasterData.cache.Count);

            int cosId = MUCostumeMasterData.cache.At(random).id;

            MUCostumeData cosData = ownUserData.costumes.AtId(cosId);

            // A costume not yet owned is created and added to the player's data; an owned one is
            // only created for display, so repeat picks add nothing.
            if (cosData == null)
            {
                cosData = MUCostumeData.New(MUCostumeMasterData.cache.AtId(cosId));
                ownUserData.SafeAddCostume(cosData);
                showResultList.Add(cosData);
            }
            else
            {
                cosData = MUCostumeData.New(MUCostumeMasterData.cache.AtId(cosId));
                showResultList.Add(cosData);
                
            }
        }
        
        
        yield return new WaitForSeconds(0.1f);
        
        _uiCanvas.fadeImage.enabled = true;
        // Fades the screen to opaque over one second; the 0.98 s wait ends just before the tween
        // completes.
        uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject,1f,0f,0f,1f);
        yield return new WaitForSeconds(0.98f);
        
        foreach (Camera camera in this._cameraList){
            camera.gameObject.SetActive(false);
        }
        
        // Only queues the switch; it starts on the next Update, while the completion effect is
        // already being built below.
        MUCostumeGachaManager.ChangeCanvasAction(MUCostumeGacha_CHANGE_CANVAS.RESULT,() => {
            _actorCanvas.SetDrawMode(false);
            _uiCanvas.UpdateSceneLabel("Result");
        });
        
        // Created 4000 units to the right, apart from the scene content.
        GameObject obj = GameObject.Instantiate(_showObj,Vector3.right*4000f,Quaternion.identity) as GameObject;
        MUCreateCostumeCompletionManager manager = obj.GetComponent<MUCreateCostumeCompletionManager>();
        manager.Init(showResultList[0]);
        obj.SetActive(true);
        Animator anim = obj.GetComponent<Animator>();
        // Waits, one frame at a time, for a left click or tap before ending the effect; no timeout
        // applies.
        while(true){
            if(Input.GetMouseButtonDown(0)){
                break;
            }
            AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }
        // Waits for the number of seconds FadeOout returns before destroying the effect.
        yield return new WaitForSeconds(manager.FadeOout());
        UnityEngine.Object.Destroy(obj);
        
        foreach (Camera camera in this._cameraList){
            camera.gameObject.SetActive(true);
        }
        _actorCanvas.SetDrawMode(false);
        // Fades the screen from opaque back to clear over _defaultDelayTime.
        uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject,_defaultDelayTime,0f,1f,0f);
        yield return new WaitForSeconds(_defaultDelayTime);
        _uiCanvas.fadeImage.enabled = false;
    }
    
    /// <summary>
    /// On the top menu this leaves the scene. On the result canvas it shows each pending
    /// costume-update dialog in turn, removing one and calling itself again after each, and returns
    /// to the top menu only once the list is empty.
    /// </summary>
    public void OnPushReturnButton(){
        if(_currentCanvas == MUCostumeGacha_CHANGE_CANVAS.TOP_MENU){
            MUGameManager.instance.GoBackToPrevScene();
            return;
        }else{
            if(_resultCanvas.updateCostumeInfoList.Count != 0){
                MUCostumeGachaDialogs.ShowUpdateCostume(_resultCanvas.updateCostumeInfoList[0],()=>{
                    _resultCanvas.updateCostumeInfoList.RemoveAt(0);
                    OnPushReturnButton();
                });
                return;
            }
            // The callback turns draw mode back on and shows the menu again, reversing what the
            // draw set up.
            MUCostumeGachaManager.ChangeCanvasAction(MUCostumeGacha_CHANGE_CANVAS.TOP_MENU,() => {
                _actorCanvas.SetDrawMode(true);
                _uiCanvas.UpdateSceneLabel("Top");
                _uiCanvas.GetMenuRef().uiMenu.SetActive(true);
            });
        }
        
        
    }
    /// <summary>
    /// Shows every pending result dialog one per call, in order: costume updates, then given
    /// materials, then extra bonuses, calling itself again after each is closed. The scene changes
    /// to MUSceneID.CreateCostume with the last selected series only once none are left.
    /// </summary>
    public void OnPushMoveTopMenuButton(){
        if(_resultCanvas.updateCostumeInfoList.Count != 0){
            MUCostumeGachaDialogs.ShowUpdateCostume(_resultCanvas.updateCostumeInfoList[0],()=>{
                _resultCanvas.updateCostumeInfoList.RemoveAt(0);
                OnPushMoveTopMenuButton();
            });
        }else if(_resultCanvas.givedMaterialList.Count != 0){
            MUCostumeGachaDialogs.ShowCostumeMaterial(_resultCanvas.givedMaterialList[0],()=>{
                _resultCanvas.givedMaterialList.RemoveAt(0);
                OnPushMoveTopMenuButton();
            });
        }else if(_resultCanvas.extraBonusList != null){
            if(_resultCanvas.extraBonusList.Count != 0){
                MUCostumeGachaDialogs.ShowExtraBonus(_resultCanvas.extraBonusList[0],()=>{
                    _resultCanvas.extraBonusList.RemoveAt(0);
                    // After the last bonus, SetExtraBonusInfo(null) is called before the next call
                    // checks extraBonusList again.
                    if(_resultCanvas.extraBonusList.Count == 0){
                        _resultCanvas.SetExtraBonusInfo(null);
                    }
                    this.OnPushMoveTopMenuButton();
                });
            }
        }else{
            // _seriesId is the series last chosen in ShowGachaDialog, or 0 if no dialog was opened
            // in this scene.
            MUGameManager.instance.ChangeScene(MUSceneID.CreateCostume, new SetupData(_seriesId), MUSceneTransitionType.QuickStar);
        }
        
    }
    
    /// <summary>
    /// Tab toggle handler. With no current toggle it builds the costume tab; otherwise it ignores
    /// toggles turning off and re-selecting the current tab. The toggle named "Material" builds the
    /// material tab with series 0, and any other toggle builds the costume tab with the start-up
    /// series.
    /// </summary>
    public void OnPushGachaTypeButton(Toggle t=null){
        if(_topMenuCanvas.currentToggle == null){
            _topMenuCanvas.GachaWindowInit(ShowGachaDialog,_costumeGachaList,_actorCanvas.UpdateMainCostume,_setupData.seriesId);
            _topMenuCanvas.currentToggle = t;
            return;
        }
        if(t.isOn){
            if(_topMenuCanvas.currentToggle.Equals(t)){
                return;
            }
            if(t.name == "Material"){
                _topMenuCanvas.GachaWindowInit(ShowGachaDialog,_materialGachaList,_actorCanvas.UpdateMainCostume,0);
            }else{
                _topMenuCanvas.GachaWindowInit(ShowGachaDialog,_costumeGachaList,_actorCanvas.UpdateMainCostume,_setupData.seriesId);
            }
            _topMenuCanvas.currentToggle = t;
        }
    }
    
    public void ShowGachaDialog(string title, MUCostumeGachaJWData.GachaButtonData gachaData){
        // A button with item data costs tickets; one without item data costs tacarat.
        if(gachaData.itemData != null){
            if(gachaData.mainUseAmount > gachaData.itemData.have){
                // The dialog shows how many tickets are missing: needing 10 while holding 3 shows
                // 7.
                MUDialogs.Show("チケット不足","チケットが不足しています\nあと<color=orange>" +  (gachaData.mainUseAmount - gachaData.itemData.have).ToString() + "</color>枚",() => {
                    return;
                },"閉じる",null);
                return;
            }
        }else{
            if(MUGameManager.instance.ownUserData.tacarat < gachaData.mainUseAmount){
                MUDialogs.Show("タカラット不足","タカラットが不足しています",() => {
					// The confirm button of the tacarat shortage dialog opens the tacarat shop
					// list.
					MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Takaratto, null, "閉じる");
				},"タカラット購入へ",null,"閉じる");
                return;
            }
        }    
        // Recorded only after both checks pass, so a refused draw leaves the series passed on by
        // the move-to-top handler unchanged.
        _seriesId = _topMenuCanvas.currentSeriesId;
        MUCostumeGachaDialogs.ShowGacha(title,gachaData,()=>{
            // Only COSTUME-type buttons start a draw on confirm; any other type closes with no
            // effect, and both branches start the same server-backed draw.
            if(gachaData.gachaType == MUCostumeGachaJWData.GachaDataType.COSTUME){
                if(gachaData.itemData != null){
                    StartCoroutine(coShowCreateCostumePerformance(gachaData));
                }else{
                    StartCoroutine(coShowCreateCostumePerformance(gachaData));	// 補充ガチャ非対応
                }
            }
            
        },()=>{
        });
    }
}
