/*
 * Drives the costume reinforcement scene: loading, choosing a costume, and moving between the
 * costume list and the material view. SetupScene fetches the user's items and voice situations,
 * then queues every sub-window's resources into one load and initialises the windows once it
 * completes. SelectContent asks the server for stats over the costume's remaining level range and
 * fetches its experience table unless one is cached in exptable. It then passes both to the
 * selected-costume window and shows the material list. Material count changes pass through
 * OnChangeMaterialCount, and the back button either returns to the list or leaves the scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UU;
using static UUResources;
using static UUServerApi;

using Weltavan.ServerApi;
using static Weltavan.ServerApi.SApis;

using ExpList = Weltavan.ServerApi.SApis.CostumeReinforce.ExpList;
using MUApi_CostumeReinforce_ParameterList = Weltavan.ServerApi.SApis.CostumeReinforce.ParameterList;
using MUApi_CostumeReinforce_CostumeExpList = Weltavan.ServerApi.SApis.CostumeReinforce.CostumeExpList;
using MUApi_Voice_SituationList = Weltavan.ServerApi.SApis.Voice.SituationList;

public class MUCostumeReinforceScene : MUScene
{
    protected override GameObject GetDialogRoot()
    {
        return _dialogRootObj;
    }

    [SerializeField]private MUUILoadBackground _background;
	[SerializeField]private MUUIActor2D _actor2d;
	[SerializeField]private MUCostumeReinforceCostumeListWindow _costumelist;
	[SerializeField]private MUCostumeReinforceMaterialListWindow _materiallist;
	[SerializeField]private  
	MUCostumeReinforceSelectCostumeWindow _selectcostumewindow;
	[SerializeField]private MUUIMenuRef _uiMenuRef;

	[SerializeField]private GameObject _dialogRootObj;
	[SerializeField]private CanvasGroup _actor2dobj;
    [SerializeField]private GameObject _mainView;
	[SerializeField] private MUUIToggleGroup _costumeTab;

    /// <summary>
    /// Caches each experience table fetched so far, keyed by its costumelevelid, so that a costume
    /// whose table was already seen skips the request.
    /// </summary>
    List<ExpList> exptable = new List<ExpList>();
    /// <summary>
    /// Holds the fetched table between the API callback and its completion.
    /// </summary>
    private ExpList list;
    private int charaid;

    /// <summary>
    /// A single bar object is reused for every selection; SetCostume reloads it each time.
    /// </summary>
    private MUCostumeReinforceSelectCostumeWindow.ExpBarData bardata = new MUCostumeReinforceSelectCostumeWindow.ExpBarData();

	private MUCostumeReinforceJWData.ParameterListResponce paramlist;
	public override string bgmName{
        get{ return "bgm_03"; }
    }

	/// <summary>
	/// The order matters: the count is stored in the shared data first, MathExp then recomputes
	/// experience from it, and CheckLevelMax uses the resulting isfull to flag the rows.
	/// </summary>
	public void OnChangeMaterialCount(MUCostumeReinforceMaterialListItem matinfo)
	{
		_materiallist.onChangeMaterial(matinfo);
		_selectcostumewindow.MathExp(_materiallist.materialdata);
		_materiallist.CheckLevelMax();
	}


    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {		
		charaid = 2; //デフォルト
		if(data != null)
		{
			// data must be a boxed int, since unboxing any other type throws InvalidCastException.
			charaid = (int)data;
		}

		MUVoiceJWData.VoicePlayData voicePlayData = null;

		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) =>
			{
				// Progress reports 0.1 and 0.2 as the responses arrive, then the load maps its
				// 0..1 into 0.2..1.0. For example, half loaded gives 0.2 + 0.5*0.8 = 0.6.
				progress(0.1f);
				var res = UU.JWData.Create<MUItemDataList>(response.data);
	            MUGameManager.instance.ownUserData.SetItems(res.itemList);
				
			})

			, new MUApi_Voice_SituationList("refine_costume", (api, responce) =>
			{
				progress(0.2f);
				var situationList = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);
				// A missing situation list or play data leaves voicePlayData null, so no voice
				// resources are queued below.
				if (situationList == null) {
					return;
				}
				voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData(situationList);
				if (voicePlayData == null) {
					return;
				}
				_actor2d.voicePlayData = voicePlayData.GetSTDataList(MUChara.ID.Kate);
				
			})
		}

			,()=>
			{
				//リソース取り込み
				var requests = new List<UUResources.IRequest>();
				_background.AddResourcesRequests(requests);
				_uiMenuRef.AddResourcesRequests(requests);
				_actor2d.AddResourcesRequests(requests);
				
				if( voicePlayData != null ){
				    voicePlayData.AddResourcesRequests(requests);
				}
				_costumelist.AddResourcesRequests(requests);
				// The material rows are built here from the item list that the ItemData callback
				// stored, so this must stay in the completion.
				_materiallist.AddResourcesRequests(requests);

				RequestGroup.LoadGroup(requests.ToArray() 
					,result =>
					{
						//コンテンツのロード後
						_materiallist.Init();
						_costumelist.Init(charaid);
						_costumeTab.SetUpTab();
						completion();
					}
					,pv => progress(0.2f + (pv * 0.8f))
				);
				

			}
		);
				
				
		
    }

	public override void StartScene ()
	{	
		base.StartScene ();
		// The idle voice is skipped while the tutorial runs.
		if(!MUGameManager.Tutorial.isActive) {
			_actor2d.PlayVoice(MUVoiceJWData.SituationType.Normal);
		}
	}

	/// <summary>
	/// コンテンツ選択のボタンを押された
	/// </summary>
	public void SelectContent()
	{
		// Hides the actor and stops it taking input; ChangeMainView restores both.
		_actor2dobj.alpha = 0;
        _actor2dobj.blocksRaycasts = false;

		var parseobj = new MUCostumeReinforceJWData.ParameterListSendData();
		// Requests the level after the current one up to maxLevel; a level 3 costume with max 10
		// asks for 4 through 10. Only paramlist.list[0] is used below.
		parseobj.minlevel = _costumelist.selectedcontent.basedata.level +1;
		parseobj.maxlevel = _costumelist.selectedcontent.maxLevel;
		parseobj.costumeids = new List<int>(){_costumelist.selectedcontent.basedata.id};

		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new MUApi_CostumeReinforce_ParameterList(parseobj,
				(api, responce)=>
				{					
					 paramlist = UU.JWData.Create<MUCostumeReinforceJWData.ParameterListResponce>(responce.data);
				}
			)
		}
		,
		()=>
		{
			if(exptable.Count == 0 || !exptable.Any(id => id.exptable.costumelevelid == _costumelist.selectedcontent.basedata.equipexpid))
			{
				MUServerApi.instance.InvokeWWW(
					new UUServerApi.IApi[]{
						new MUApi_CostumeReinforce_CostumeExpList(
							_costumelist.selectedcontent.basedata.equipexpid,
							(api,responce)=>
							{
								list = UU.JWData.Create<ExpList>(responce.data);
							}
						)
					},
					()=>
					{
                        // Caching the table here lets the next costume with the same equipexpid
                        // take the else branch.
                        exptable.Add(list);
						bardata.SetCostume(_costumelist.selectedcontent.basedata);
						// The bar is simulated from the costume's current level and experience
						// against the table before the window gets it.
						bardata.Simulatelevel(bardata.selectedcostumelevel,bardata.selectedcostumecurrentexp, list.exptable.list);
						_selectcostumewindow.SelectBaseCostume(_costumelist.selectedcontent, bardata, list, paramlist.list[0]);
						_materiallist.InitListItems();
                        _mainView.SetActive(false);
					}
				);
			}
			else
			{
                   var soul = exptable.FirstOrDefault(id => id.exptable.costumelevelid == _costumelist.selectedcontent.basedata.equipexpid);
                   bardata.SetCostume(_costumelist.selectedcontent.basedata);
				   bardata.Simulatelevel(bardata.selectedcostumelevel,bardata.selectedcostumecurrentexp, soul.exptable.list);
                   _selectcostumewindow.SelectBaseCostume(_costumelist.selectedcontent, bardata, soul, paramlist.list[0]);
				   _materiallist.InitListItems();
                   _mainView.SetActive(false);
               }
		}
		);
	}

    //コンテンツ詳細ボタン
    public void OnPressCostumeIcon ()
    {
        MUCommonItemInfoDialog.ShowDefaultCDDialog(_selectcostumewindow.currentcostumedata.basedata,"衣装詳細","閉じる");
    }

	public void ChangeMainView()
	{
        _actor2dobj.alpha = 1;
        _actor2dobj.blocksRaycasts = true;

        // Returning to the list also clears the material selections through HideView and hides the
        // selected-costume window.
        _mainView.SetActive(true);
        _materiallist.HideView();
		_selectcostumewindow.InitDecideButton();
		_selectcostumewindow.Show(false);

		_costumelist.UpdateItems();
	}

	/// <summary>
	/// バックボタンが押された時ののイベント
	/// </summary>
	public void OnPressBackButton()
	{
		// Back leaves the scene only from the main view; from the material view it returns to the
		// list.
		if(_mainView.activeInHierarchy)
		{
			MUGameManager.instance.GoBackToPrevScene();
		}
		else
		{
			ChangeMainView();
		}
	}


	public void OnChangeTabValue(MUUITabButtonBase btn)
	{
		//二次キャストする
		var taba = btn as MUCostumeReinforceTab;
		_costumelist.TypeChange(taba.viewItemType);
	}
		
	public void OnChangeCharaTabValue(MUUITabButtonBase btn)
	{
		var taba = btn as MUUICharactorTabButton;
		// The tab's charactorID is passed on as its int value.
		var intbtn = (int)taba.charactorID;
		_costumelist.CharaChange(intbtn);
	}	
}
