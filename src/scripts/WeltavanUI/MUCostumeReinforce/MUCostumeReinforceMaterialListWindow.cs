/*
 * Lists the user's reinforcement materials for the chosen costume, tracks how many of each are
 * selected, and sends the reinforce request. AddResourcesRequests builds one ItemInfo per owned
 * material and queues its icon load. Those same ItemInfo objects are handed to the list view as
 * its rows, so count and max-level flags set here show up in the rows. Init hides the window and
 * InitListItems shows and fills it. After OnPressDecide's confirmation dialog, PlayAnimation posts
 * the selected counts, applies the returned costume and item deductions, starts the effect, and
 * Reset clears the selections; OnAnimationFinish then shows the result from the shared
 * CostumeStatus.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MUCostumeReinforceMaterialListWindow : MonoBehaviour
{
	/// <summary>
	/// Returns the live list itself, so callers such as the scene read and change the same entries
	/// this window uses.
	/// </summary>
	public List<MUCostumeReinforceMaterialListItem.ItemInfo> materialdata
	{
		get{ return _materialdata; }
	}

	[SerializeField]private MUCostumeReinforceSelectCostumeWindow _selectcostumewindow;
	[SerializeField]private GameObject _windowobject;
	[SerializeField] private MUUIListViewController _listview;
	[SerializeField] private GameObject _effectanimation;
	[SerializeField] private MUItemIcon _animinicon;

	private MUCostumeReinforceJWData.ClosetRefineResponseData responsedata;
	private MUCostumeData refinedata;
	private CostumeStatus status;
	/// <summary>
	/// Filled by AddResourcesRequests and never cleared here. listitem adds these entries directly
	/// as row infos, so each row and its entry are one object.
	/// </summary>
	private List<MUCostumeReinforceMaterialListItem.ItemInfo> _materialdata = new List<MUCostumeReinforceMaterialListItem.ItemInfo>();

	public void Init()
	{
		_selectcostumewindow.InitDecideButton();
		_windowobject.SetActive(false);
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			var itemsData = MUGameManager.instance.ownUserData.items;

			// Only items of type rMaterial become rows, kept in the order of the user's item data.
			var itemsDatas = itemsData.Where(type => type.itemType == MUItemData.ItemType.rMaterial).ToList();

			foreach(var data in itemsDatas)
			{
				var iteminfo = new MUCostumeReinforceMaterialListItem.ItemInfo(data);
				
				// The callback captures this iteration's iteminfo, so when the icon arrives later
				// the sprite lands on the entry already added to _materialdata. A failed load
				// leaves imsource unset.
				requests.Add(
					new UUResources.Request<Texture2D>(
						System.IO.Path.Combine("icon", iteminfo.itemdata.resourceId),
						result =>
						{
							if(result.code == UUResources.ErrorCode.Ok)
							{
								var texSize = new Vector2(result.asset.width, result.asset.height);
								// The sprite covers the whole texture with a centred pivot; a
								// 128x128 icon gives Rect(0,0,128,128) and pivot (0.5,0.5).
								var sp = Sprite.Create(result.asset, new Rect(Vector2.zero, texSize), Vector2.one / 2);	
								iteminfo.imsource = sp;
							}
						})
					);
				_materialdata.Add(iteminfo);
			}
		}
	
	public void onChangeMaterial(MUCostumeReinforceMaterialListItem matinfo)
	{
		var index = _materialdata.ToList().IndexOf(matinfo.data);
		_materialdata[index].materialselectcount = matinfo.data.materialselectcount;
	}

	/// <summary>
	/// When the costume window reports isfull, every entry is flagged as max level. Otherwise the
	/// flags are cleared only if the first entry is flagged, which works because this method and
	/// the reset paths always set the flag on all entries together.
	/// </summary>
	public void CheckLevelMax()
	{
		if(_selectcostumewindow.isfull)
		{
			for(int i = 0; i < _materialdata.Count; i++)
			{
				_materialdata[i].ismaxlevel = true;
			}
			// Removing and reinserting every row rebuilds the rows so they pick up the new
			// ismaxlevel value.
			_listview.RemoveItemInfos(0, _materialdata.Count);
			_listview.InsertItemInfos(0, listitem());
		}
		else
		{
			if(_materialdata.Count > 0 && _materialdata[0].ismaxlevel == true)
			{
				for(int i = 0; i < _materialdata.Count; i++)
				{
					_materialdata[i].ismaxlevel = false;
				}
				_listview.RemoveItemInfos(0, _materialdata.Count);
				_listview.InsertItemInfos(0, listitem());
			}
		}
	}
	public void InitListItems()
	{
		_windowobject.SetActive(true);
		_listview.SetItemInfos(null);
		_listview.SetItemInfos(listitem());
		// Runs after the rows are set, so a costume that is already full shows flagged rows
		// straight away.
		CheckLevelMax();
	}

	/// <summary>
	/// Zeroes every selection and max-level flag, then hides the window. Unlike Reset, it leaves
	/// the costume window alone and does not rebuild the list.
	/// </summary>
	public void HideView()
	{
		foreach(var data in materialdata)
		{
			if(data.materialselectcount > 0)
			{
				data.materialselectcount = 0;;
			}
			data.ismaxlevel = false;
		}
		_windowobject.SetActive(false);
	}

	private List<MUUIListItemView.Info> listitem()
	{
		var items = new List<MUUIListItemView.Info>();

		foreach(var data in _materialdata)
		{
			items.Add(data);
		}

		return items;
	}

	/// <summary>
	/// Clears the selections and the costume window's items, then calls InitListItems, which makes
	/// the window active again with fresh rows.
	/// </summary>
	public void Reset()
	{
		foreach(var data in materialdata)
		{
			if(data.materialselectcount > 0)
			{
				data.materialselectcount = 0;;
			}
			data.ismaxlevel = false;
		}
		_selectcostumewindow.ResetItems();
		InitListItems();
	}
	
	/// <summary>
	/// The status is kept for PlayAnimation and OnAnimationFinish to fill and show. The request is
	/// sent only from the detail dialog's callback.
	/// </summary>
	public void OnPressDecide(CostumeStatus st)
	{
		status = st;
		MUCostumeReinforceDialog.ShowCostumeReinforceDetailDialog(materialdata.ToArray(), status, 
		()=>{
			PlayAnimation();}
		);
	}

	public void PlayAnimation()
	{
		// Builds two parallel lists in which refineCostumeIds[i] is an item id and nums[i] is its
		// selected count. For example, two of item 10 and none of item 11 gives ids [10] and nums
		// [2].
		var costumeid = new  MUCostumeReinforceJWData.ClosetRefineCostumeSendData();
		costumeid.costumeid = _selectcostumewindow.currentcostumedata.basedata.id;
		costumeid.refineCostumeIds = new List<int>();
		costumeid.nums = new List<int>();
		foreach(var data in materialdata)
		{
			if(data.materialselectcount > 0)
			{
				costumeid.refineCostumeIds.Add(data.itemdata.itemId);
				costumeid.nums.Add(data.materialselectcount);
			}
		}

		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new Weltavan.ServerApi.SApis.CostumeReinforce.ClosetRefineCostume(
				costumeid,
                (api, responce)=>
                {
					responsedata = UU.JWData.Create<MUCostumeReinforceJWData.ClosetRefineResponseData>(responce.data);
					// A -1 response code is reported as the costume already being at max level,
					// with no materials consumed, and Reset drops the selection.
					if(responce.code == -1)
					{
					MUDialogs.Show("強化失敗", "衣装のレベルが最大です。\n<color=red>※素材は消費されていません</color>"
						,null
						, "閉じる"
						,null);
						Reset();
					}
				}
			)
		}
		,
		()=>
		{
			// Runs after the API call: it starts the effect, records the returned costume as
			// status.after, updates the costume window and the local data, and gives the animation
			// the costume's icon.
			_effectanimation.SetActive(true);
			refinedata = responsedata.result.info;
			status.after = refinedata;
			_selectcostumewindow.RefinCostume(refinedata);
			UpDataMasterData(refinedata);
			_animinicon.mainImage = _selectcostumewindow.iconimage;
		}
		);
	}

	public void OnAnimationFinish()
	{
		_effectanimation.SetActive(false);
		MUCommonItemInfoDialog.ShowRefineCDDialog(status, "強化結果", "閉じる", null, null, null, null);
		MUGameManager.Tutorial.InvokeExternalEvent("costumeReinforceScene_AnimationFinish");
	}

	/// <summary>
	/// Replaces the matching owned costume with the refined one and stores the list back. It then
	/// subtracts each selected count from the held item counts and finally calls Reset.
	/// </summary>
	private void UpDataMasterData(MUCostumeData refineddata)
	{
		var costumes_ = MUGameManager.instance.ownUserData.costumes.ToList();

		var d = costumes_.FirstOrDefault(i => i.id == refinedata.id);
		d.UpdateCostumeData(refinedata);

		MUGameManager.instance.ownUserData.SetCostumes(costumes_);

		var costInfo = MUCostumeData.New(MUCostumeMasterData.cache.AtId(refineddata.id));
		var items = MUGameManager.instance.ownUserData.items;
		foreach(var item in materialdata)
		{
			if(item.materialselectcount > 0)
			{
				items.AtId(item.itemdata.itemId).have -= item.materialselectcount;
			}
		}

		Reset();
	}

    /// <summary>
    /// Carries the base costume and the predicted level, stats and experience shown in the detail
    /// and result dialogs. after is set only once the server replies, and the copy constructor
    /// copies the same fields as the main one.
    /// </summary>
    public class CostumeStatus
	{
		private MUCostumeData _before;
		private MUCostumeData _after;

		private int _afterlevel;
        public int r;
        public int t;
        public int c;
        public int p;
		private int _afterrhythm;
		private int _aftertec;
		private int _afterphysical;
		private int _aftercharisma;
		private int _getexp;
		private float _barval;
		private int _next;

        public CostumeStatus(MUCostumeData basedata_, int level, int rhythm, int tec, int physical, int charisma, int exp, float bar, int nex)
		{
			before = basedata_;
			afterlevel = level;
			aftercharisma = charisma;
            afterphysical = physical;
            afterrhythm = rhythm;
            aftertec = tec;
			getexp = exp;

            next = nex;

		}
		public CostumeStatus(CostumeStatus st)
		{
			before = st.before;
			afterlevel = st.afterlevel;
			aftercharisma = st.aftercharisma;
			afterphysical = st.afterphysical;
			afterrhythm = st.afterrhythm;
			aftertec = st.aftertec;
			getexp = st.getexp;

            next = st.next;
		}


		public MUCostumeData before
		{
			get{return _before;}
			set{_before = value;}
		}
		public MUCostumeData after
		{
			get{return _after;}
			set{_after = value;}
		}
		public int afterlevel
		{
			get{return _afterlevel;}
			set{_afterlevel = value;}
		}
		public int afterrhythm
		{
			get{return _afterrhythm;}
			set{_afterrhythm = value;}
		}
		public int aftertec
		{
			get{return _aftertec;}
			set{_aftertec = value;}
		}
		public int afterphysical
		{
			get{return _afterphysical;}
			set{_afterphysical = value;}
		}
		public int aftercharisma
		{
			get{return _aftercharisma;}
			set{_aftercharisma = value;}
		}
		public int getexp
		{
			get{return _getexp;}
			set{_getexp = value;}
		}
		public float barval
		{
			get{return _barval;}
			set{_barval = value;}
		}
        public int next
		{
			get{return _next;}
			set{_next = value;}
		}


	}

}
