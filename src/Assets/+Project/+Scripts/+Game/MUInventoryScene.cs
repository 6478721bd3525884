/*
 * Runs the inventory screen. During setup, one batch of server calls fetches the player's items
 * and the voice lines for the "inventory" situation. When the batch finishes, it builds the
 * costume and material lists, sets up the three tab groups and loads every UI resource in one
 * group. It then shows the tutorial slide and hands control back through the completion callback.
 * Setup progress climbs from 0.1 to 0.2 during the calls and from 0.2 to 1.0 during the resource
 * loads. Tab handlers later switch between the material and costume views and forward type and
 * character changes to the costume view.
 */
using UnityEngine;
using UU;
using static UUResources;
using Weltavan.ServerApi;
using System;
using System.Collections.Generic;
using System.Linq;

public class MUInventoryScene : MUScene
{
    [SerializeField] private GameObject _dialogRootObj;
    [SerializeField] private MUUILoadBackground _background;
    [SerializeField] private MUUIMenuRef _uiMenuRef;
    [SerializeField] MUUIListViewController _listviewController;
    [SerializeField] MUUIActor2D _actor2d;
    [SerializeField] MUCostumeReinforceCostumeListWindow _costumeview;
    [SerializeField] GameObject _materialview;
    [SerializeField] MUUIToggleGroup _charactorTab;
    [SerializeField] MUUIToggleGroup _coetumeTypeTab;
    [SerializeField] MUUIToggleGroup _listviewTab;

    List<MUCostumeWindowInfo.CostumeWindowInfo> savedCostumeItemList = new List<MUCostumeWindowInfo.CostumeWindowInfo>();
    List<ItemData> itemdataList = new List<ItemData>();

    protected override GameObject GetDialogRoot()
    {
        return _dialogRootObj;
    }

    public override void SetupScene(System.Object data, Action<float> progress, Action completion)
    {
        // These two locals are written by the response handlers and read by the final callback, so
        // their values depend on the responses having arrived first.
        MUVoiceJWData.VoicePlayData voicePlayData = null;
        // Starts as a fresh instance and is replaced once the item response is parsed.
        MUInventoryItemDataList invData = new MUInventoryItemDataList();

        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
            new SApis.MakeCostume.ItemData((api, response) => 
            {
                progress(0.1f);
                // The same response data is parsed twice: once here to update the shared user
                // data, and once below as this scene's item list, which also carries firstHadFlg.
                MUItemDataList itemListParse = JWData.Create<MUItemDataList>(response.data);
                MUGameManager.instance.ownUserData.SetItems(itemListParse.itemList);

                invData =  JWData.Create<MUInventoryItemDataList>(response.data);
            }),
           new SApis.Voice.SituationList("inventory", (api, responce) => {
                    progress(0.2f);
                    var situationListData = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);
                    if (situationListData != null)
                    {
                        voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData(situationListData);
                        if (voicePlayData != null)
                        {                           
                            // The actor only gets Kate's voice lines, and only if both the
                            // situation list and its play data were found.
                            _actor2d.voicePlayData = voicePlayData.GetSTDataList(MUChara.ID.Kate);
                        }
                    }
                }),
        }, () =>
        {
            GetData(invData);
            _charactorTab.SetUpTab();
            _coetumeTypeTab.SetUpTab();
            _listviewTab.SetUpTab();

            var loads = new List<IRequest>();

            var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Inventory, loads);
            _background.AddResourcesRequests(loads);
            _uiMenuRef.AddResourcesRequests(loads);
            _actor2d.AddResourcesRequests(loads);
            _costumeview.AddResourcesRequests(loads);
            // Voice resources are queued only when play data exists; otherwise the actor simply
            // has no lines to load.
            if (voicePlayData != null)
            {
                voicePlayData.AddResourcesRequests(loads);
            }
            RequestGroup.LoadGroup(loads.ToArray(),
                (result) =>
                {

                    //チュートリアルスライダーの表示
                    MUTutorialSlide.Show(tutorialSlide, null, true);
                    // The costume view is initialised and kept hidden until the costume tab is
                    // chosen.
                    _costumeview.Init(2);
                    _costumeview.Show(false);

                    completion();

                },
                (pv) =>
                {
                    // Maps load progress into the 0.2–1.0 range; for example, pv = 0.5 gives 0.2 +
                    // 0.4 = 0.6.
                    progress(0.2f + pv * 0.8f);
                });
        });
    }

    public override void StartScene()
    {
        base.StartScene();
		// Plays the Normal situation voice once the base scene start has run.
		_actor2d.PlayVoice(MUVoiceJWData.SituationType.Normal);

    }

    void GetData(MUInventoryItemDataList idata)
    {
        // Cleared first so that calling this again does not duplicate entries.
        savedCostumeItemList.Clear();
        var myCostume = MUGameManager.instance.ownUserData.costumes;

        foreach (var mycostumes in myCostume)
        {     
            // Wraps each of the user's owned costumes in a window-info entry, keeping their order.
            MUCostumeWindowInfo.CostumeWindowInfo information = new MUCostumeWindowInfo.CostumeWindowInfo(mycostumes);
            savedCostumeItemList.Add(information);
        }

        // Takes the parsed list by reference, replacing whatever was held before.
        itemdataList = idata.itemList;

        // The material list view is filled from the filtered items.
        _listviewController.SetItemInfos(GetItemInfo(GetItemInfos(MUItemData.ItemType.Material)));
    }

    List<ItemData> GetItemInfos(MUItemData.ItemType type)
    {
        // Keeps only items whose type is Normal or rMaterial.
        return itemdataList.Where(t => t.itemType == MUItemData.ItemType.Normal || t.itemType == MUItemData.ItemType.rMaterial).ToList();
    }


    public void OnPushTabButton(MUUITabButtonBase tab)
    {
        var t = tab as MUInventoryTabButton;

        // The Material tab shows the material panel and hides the costume view; the Costume tab
        // does the reverse.
        switch (t.category)
        {
            case MUInventoryTabButton.InventoryCategory.Material:
                _costumeview.Show(false);
                _materialview.SetActive(true);
                break;

            case MUInventoryTabButton.InventoryCategory.Costume:
                _costumeview.Show(true);
                _materialview.SetActive(false);

                break;
        }
    }

    void ChangeActiveWindow(GameObject on_, GameObject off_)
    {
        off_.SetActive(false);
        on_.SetActive(true);
    }

    /// <summary>
    /// Wraps each ItemData in an EditDatas entry in the same order; an empty input gives an empty
    /// list.
    /// </summary>
    List<MUUIListItemView.Info> GetItemInfo(List<ItemData> basedata)
    {
        var info = new List<MUUIListItemView.Info>();
        for (int i = 0; i < basedata.Count; i++)
        {
            MUItemInventoryItemIcon.EditDatas data = new MUItemInventoryItemIcon.EditDatas();
            data.item = basedata[i];
            info.Add(data);
        }
        return info;
    }



    public void OnChangeTabValue(MUUITabButtonBase btn)
    {
        var t = btn as MUCostumeReinforceTab;
        _costumeview.TypeChange(t.viewItemType);
    }

    public void OnChangeCharaTabValue(MUUITabButtonBase btn)
    {
        var t = btn as MUUICharactorTabButton;
        // The character enum is passed to the costume view as its int value.
        int ID = (int)t.charactorID;
        _costumeview.CharaChange(ID);
    }


    public void OnPressBackButton()
    {
        // The back button returns to whichever scene came before.
        MUGameManager.instance.GoBackToPrevScene();

    }

    /// <summary>
    /// Parses the item response's "result" array into ItemData entries.
    /// </summary>
    public class MUInventoryItemDataList : JWData
    {
        private List<MUInventoryScene.ItemData> _itemList;

        public List<MUInventoryScene.ItemData> itemList
        {
            get
            {
                return _itemList;
            }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            proc.DataProperty<ItemData>("result", ref _itemList, this);
        }
    }

    /// <summary>
    /// An item record extended with a flag read from firstHadFlg.
    /// </summary>
    public class ItemData : MUItemData
    {
        [SerializeField]
        private bool _hadflg;

        public ItemData()
        {

        }

        public bool hadflg
        {
            get { return _hadflg; }
        }

        protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent)
        {
            base.PropertyProcess(proc, parent);
            // Read after the base item properties; it defaults to false when the field is absent.
            proc.Property("firstHadFlg", ref _hadflg, false);
        }
    }
}
