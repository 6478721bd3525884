/*
 * Scene controller for the story event exchange screen. Setup and refresh run the same chain:
 * fetch the event-item list, then the exchange list, then queue the label, UI, background and icon
 * loads. Once all of them have loaded, the lists and icons are handed to the top menu. SetupScene
 * also calls its completion, while UpdateData is the refresh used after a purchase. The button
 * handlers open the ranking scene, open the exchange dialog or go back.
 */
using System.Collections.Generic;
using System.Linq;
using static Weltavan.ServerApi.SApis.Trade;
using static Weltavan.ServerApi.SApis;
using UnityEngine;
using static UUResources;
using UU;

public class MUStoryEventTradeManager : MUScene
{
    [SerializeField]
    private AutoResizeWindow _window;
    [SerializeField]
    private MUStoryEventTradeBackGround _bgCanvas;
    [SerializeField]
    private MUStoryEventTradeUIMenu _uiCanvas;
    [SerializeField]
    private MUStoryEventTradeTopMenu _topMenuCanvas;

    /// <summary>
    /// Exchange entries from the exchange-list call, replaced on each load.
    /// </summary>
    private JWDataList<MUTradeData.ItemData> _itemDataList;
    /// <summary>
    /// Event items from the item-type list call, used for names, cost icons and window height.
    /// </summary>
    private JWDataList<MUStoryEventTradeJWData.UseEventTradeItem> _useEvemtItemList;
    /// <summary>
    /// Sprites tagged icon or iconplain, filled by the load callbacks.
    /// </summary>
    private List<IconState> _iconList;
    private MUStoryEvent.SetupData _setupData;

    #region public Methods
    /// <summary>
    /// 返り値にダイアログのルートを返す
    /// </summary>
    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.GetDialogRoot();
    }

    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        // Any data that is not SetupData falls back to an empty path, which skips the background
        // load.
        this._setupData = data as MUStoryEvent.SetupData;
        if(this._setupData == null)
		{
			this._setupData = new MUStoryEvent.SetupData(string.Empty);
		}

        // The calls are nested because Init reads both lists, and the top menu gets them only
        // after every queued load has finished.
        this.CallUseEventItemApi(()=>{
            this.CallExchangeListApi(()=>{
                var requests = new List<IRequest>();
                this.Init(requests);

                RequestGroup.LoadGroup( requests.ToArray(), result =>
                {
                    _topMenuCanvas.Init(_itemDataList, _useEvemtItemList, _iconList);

                    completion();
                });
            });
        });
    }

    public void UpdateData()
    {
        if(this._setupData == null)
		{
			this._setupData = new MUStoryEvent.SetupData(string.Empty);
		}

        // There is no completion here; the screen updates in place.
        this.CallUseEventItemApi(()=>{
            this.CallExchangeListApi(()=>{
                var requests = new List<IRequest>();
                this.Init(requests);

                RequestGroup.LoadGroup( requests.ToArray(), result =>
                {
                    _topMenuCanvas.Init(_itemDataList, _useEvemtItemList, _iconList);
                });
            });
        });
    }

    #endregion

    #region private Methods

    private void Init(List<IRequest> requests)
    {
        _uiCanvas.UpdateSceneLabel("Top");
        _uiCanvas.AddRequests(requests);
        _bgCanvas.AddRequests(requests, this._setupData.bgPath);
        // _topMenuCanvas 用
        this.AddIconRequest( requests );

        // The window grows by one row per item whose itemType is "event".
        _window.SetHeight(_useEvemtItemList.Count(t => t.itemType == "event"));
    }

    private void AddIconRequest(List<IRequest> requests)
    {
        // Recreated on every Init, so a refresh replaces the old sprites. Entries appear only as
        // each load succeeds, and a failed load adds none.
        _iconList = new List<IconState>();
        var nameList = new List<string>();
        //交換ボタンで消費するアイテムの取得
        foreach( var itemData in _itemDataList )
        {
            if( !nameList.Equals(itemData.reward.resourceid))
            {
                nameList.Add(itemData.reward.resourceid);
                // The sprite is named after the texture asset so EventTradeItemInfo can match it
                // to reward.resourceid; it covers the full rect with a centred pivot.
                requests.Add( new Request<Texture2D>( "icon/"+ itemData.reward.resourceid, result => {
                    if( result.code == ResultCode.Success )
                    {
                        var size = new Vector2( result.asset.width, result.asset.height);
                        var icon = Sprite.Create( result.asset, new Rect( Vector2.zero, size ), Vector2.one/2);
                        icon.name = result.asset.name;
                        _iconList.Add( new IconState("icon", icon) );
                    }
                }));
            }

            if( !nameList.Equals(itemData.sendItemResourceId))
            {
                nameList.Add(itemData.reward.resourceid);
                //アイテム交換に必要なデータを取る
                requests.Add( new Request<Texture2D>( "iconplain/" + itemData.sendItemResourceId , result=>{
                    // Cost icons come from iconplain and are tagged to match, as the exchange-icon
                    // lookup in EventTradeItemInfo expects.
                    if( result.code == ResultCode.Success)
                    {
                        var size = new Vector2( result.asset.width, result.asset.height);
                        var icon = Sprite.Create( result.asset, new Rect( Vector2.zero, size ), Vector2.one/2);
                        icon.name = result.asset.name;
                        _iconList.Add( new IconState("iconplain", icon) );
                    }
                }));
            }
        }
        //ダイアログに渡すために後半で出てきたアイテムを保存しておく
        foreach(var useData in _useEvemtItemList )
        {
            if (!nameList.Equals(useData.resourceId))
            {
                nameList.Add(useData.resourceId);
                // Event items are also loaded from iconplain, which covers items that no exchange
                // entry refers to.
                requests.Add( new Request<Texture2D>( "iconplain/"  + useData.resourceId, result => {
                    if( result.code == ResultCode.Success )
                    {
                        var size = new Vector2( result.asset.width, result.asset.height);
                        var icon = Sprite.Create( result.asset, new Rect( Vector2.zero, size ), Vector2.one/2);
                        icon.name = result.asset.name;
                        _iconList.Add( new IconState("iconplain", icon) );
                    }
                }));
            }
        }
    }

    private void CallExchangeListApi(System.Action completion)
    {
        // Requests event-type exchanges with actorid 0.
        var sendData = new MUTradeData.ExchangeListSendData()
        {
            actorid = 0,
            type = MUTradeData.DisplayType.Event,
        };
        MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[] {
            new ExchangeList( sendData, ( api, responce ) => {
                // Entries are read from the response's list key.
                _itemDataList = JWData.Create< JWDataList<MUTradeData.ItemData> >( SafeValue.AsDictionary( responce.data ), "list" );
            })},()=>{
                completion();
            });
    }

    private void CallUseEventItemApi(System.Action completion)
    {
        MUServerApi.instance.InvokeWWW( new UUServerApi.IApi[] {
                new Weltavan.ServerApi.SApis.Play.Event.ItemTypeList( "event",( api, responce ) => {
                    // Items of type event, read from the itemList key.
                    _useEvemtItemList = JWData.Create< JWDataList< MUStoryEventTradeJWData.UseEventTradeItem > >( SafeValue.AsDictionary( responce.data ), "itemList" );
            })},()=>{
                completion();
        });
    }
    #endregion

    #region event from canvas
    /// <summary>
    /// トップボタン
    /// </summary>
    public void OnPushEventRanking()
    {
        // Passes the same setup data on, so the background path carries over.
        MUGameManager.instance.ChangeScene( MUSceneID.StoryEventRanking, this._setupData, MUSceneTransitionType.QuickStar );
    }

    /// <summary>
    /// アイテム交換ボタン
    /// </summary>
    public void OnPushTradeButton(MUUIListViewController lvc)
    {
        var info = lvc.selectedInfo as MUStoryEventTradeListItemView.EventTradeItemInfo;
        var devoteItemName = string.Empty;
        // Name of the item spent on this exchange, matched by resource id; the last match wins,
        // and it stays empty if none matches.
        foreach(var i in _useEvemtItemList)
        {
            if (i.resourceId == info.itemData.sendItemResourceId)
                devoteItemName = i.name;
        }
        // No extra OK work is needed, because the content's OnOk already buys and refreshes.
        MUStoryEventTradeDialogs.ShowEventTradeConfirmDialog(info, devoteItemName, ()=> {

        });
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnPushReturn()
    {
        MUGameManager.instance.GoBackToPrevScene();
    }

    #endregion

    #region nested Method

    [System.Serializable]
    public class AutoResizeWindow
    {
        [SerializeField]
        private RectTransform rt;
        [SerializeField]
        private int contentsize;
        [SerializeField]
        private int margin;

        public void SetHeight(int count)
        {
            // For example, margin 20, contentsize 100 and count 3 give a height of 320.
            rt.SetHeight(margin + contentsize * count);
        }
    }

    /// <summary>
    /// Pairs a loaded sprite with the folder tag it came from, icon or iconplain.
    /// </summary>
    public class IconState
    {
        private string _abCategories;
        private Sprite _sp;

        public IconState(string categori, Sprite sp)
        {
            this._abCategories = categori;
            this._sp = sp;
        }

        public string categori { get { return _abCategories; } }
        public Sprite sp { get { return _sp; } }
    }
    #endregion
}
