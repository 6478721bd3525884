/*
 * Edits the worn costumes of one actor, whose ID arrives as the scene data. SetupScene fetches the
 * series master, gathers the user's costumes for that actor, puts every icon and window resource
 * into one load group, and then fills the list and calls completion. Tapping a row opens the
 * comparison window. CostumeChange builds the change on a clone and sends it to the server; only a
 * response code of 0 replaces _actorInfo, updates the user's actor data and rebuilds the list. The
 * nested CostumeSettingActorInfo keeps the worn costumes in slot order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UU;
using static UUResources;
using Weltavan.ServerApi;

// 着替え (EditCostume). data = アクターID
public class MUCostumeSettingScene : MUScene
{
	[SerializeField]
	private GameObject _dialogRoot;
	[SerializeField]
	private MUUILoadBackground _background;
	[SerializeField]
	private MUUIMenuRef _uiMenuRef;
	[SerializeField]
	private MUCostumeSettingActorStatusWindow _statusWindow;
	[SerializeField]
	private MUCostumeComparisonStatusWindow _comparisonWindow;
	[SerializeField]
	private MUCostumeSettingParameterWindow _parameterWindow;
	[SerializeField]
	private MUUIListViewController _listViewController;
	[SerializeField]
	private MUCostumeSortFilter _sortFilter;
	[SerializeField]
	private MUUIToggleGroup _costumeTypeTab;

	/// <summary>
	/// Replaced only after the server accepts a change, so a refused change leaves the worn
	/// costumes as they were.
	/// </summary>
	private CostumeSettingActorInfo _actorInfo;
	private MUCostumeSettingJWData.CostumeSettingSeriesList _series;
	/// <summary>
	/// Filled once in SetupScene, one entry per costume of this actor; UpdateList rewrites each
	/// entry's isSelect and isSetBonus in place.
	/// </summary>
	private List<MUCostumeWindowInfo.CostumeWindowInfo> _costumeInfos = new List<MUCostumeWindowInfo.CostumeWindowInfo>();
	private MUCostumeWindowInfo.CostumeType _costumeType = MUCostumeWindowInfo.CostumeType.All;
	private MUCostumeSortFilter.SortData _sortData;

	protected override GameObject GetDialogRoot()
	{
		return _dialogRoot;
	}

	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		int actorId = Convert.ToInt32(data);

		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
			new SApis.MUServerApisEditCostume.MasterSeriesList(new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(), (api, response) => {
				progress(0.1f);
				_series = JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(response.data);
			}),
		}, () => {
			var me = MUGameManager.instance.ownUserData;
			var costumes = new List<MUCostumeData>();
			foreach(var c in me.costumes) {
				if(c.actorid == actorId) {
					costumes.Add(c);
				}
			}
			_actorInfo = new CostumeSettingActorInfo(actorId, me.GetActorCostumes((MUChara.ID)actorId), costumes);
			_sortData = new MUCostumeSortFilter.SortData();

			var loads = new List<IRequest>();
			foreach(var c in costumes) {
				var info = new MUCostumeWindowInfo.CostumeWindowInfo(c, 0);
				// The icon sprite is set only on Success; otherwise this callback leaves
				// costumeIconImage unset.
				loads.Add(new Request<Texture2D>(Path.Combine("icon", info.GetResourceid(c)), (result) => {
					if(result.code == ResultCode.Success) {
						info.costumeIconImage = result.asset.ToSprite();
					}
				}));
				_costumeInfos.Add(info);
			}
			// Every window appends to the same list, so the single LoadGroup below waits for all
			// of them before completion runs.
			_background.AddResourcesRequests(loads);
			_uiMenuRef.AddResourcesRequests(loads);
			_statusWindow.SetSeriesMaster(_series);
			_statusWindow.InitWindowInfo(_actorInfo);
			_statusWindow.AddActorResourcesRequests(loads);

			RequestGroup.LoadGroup(loads.ToArray(), (result) => {
				_costumeTypeTab.SetUpTab();
				_comparisonWindow.gameObject.SetActive(false);
				_parameterWindow.UpdateCostumeInfo(actorId);
				UpdateList();
				completion();
			}, (pv) => {
				progress(0.1f + pv * 0.9f);
			});
		});
	}

	// 着ている衣装に印を付け, 種類・並び替え・絞り込みの通りに並べる
	private void UpdateList()
	{
		var worn = _actorInfo.currentselectcostumeid();
		foreach(var info in _costumeInfos) {
			info.isSelect = worn.Contains(info.id);
			info.isSetBonus = _actorInfo.IsSetBonusWith(info);
		}
		// Passes a copy, so any reordering done there leaves the order of _costumeInfos untouched.
		var list = _sortFilter.GetSortFilteredCostumesData(new List<MUCostumeWindowInfo.CostumeWindowInfo>(_costumeInfos), _sortData, _actorInfo.actorid, _costumeType);
		_listViewController.SetItemInfos(null);
		_listViewController.SetItemInfos(_sortFilter.ExChangeData(list));
	}

	// 一覧の衣装を選ぶと, 着替えた後の能力を比べる
	public void TapListItem(MUCostumeWindowInfo.CostumeWindowInfo info)
	{
		_parameterWindow.UpdateCostumeInfo(info, _actorInfo.actorid);
		_comparisonWindow.gameObject.SetActive(true);
		_comparisonWindow.SetInfo(_actorInfo, _actorInfo.Clone(), info, info.costumeType, _series);
		_comparisonWindow.ActiveButton();
	}

	// 着替えて保存する
	public void CostumeChange(MUCostumeWindowInfo.CostumeWindowInfo info, Action completion)
	{
		// Changes a clone, so _actorInfo stays as it was until the server accepts.
		var changed = _actorInfo.Clone();
		changed.CostumeChange(info.costumeType, info, _actorInfo.costumes);

		var ids = changed.currentcostumesid;
		var sendData = new MUCostumeSettingJWData.CostumeSettingSendData();
		sendData.actorid = _actorInfo.actorid;
		// Both positions are always sent; currentcostumesid pads an empty slot with 0, so a set
		// with ID 1001 is sent as [1001, 0].
		sendData.position = new List<int> { 0, 1 };
		sendData.costumeids = ids;

		MUServerApi.instance.InvokeWWW(new SApis.MUServerApisEditCostume.ActorSetCostume(sendData, (api, response) => {
			if(response.code != 0) {
				return;
			}
			_actorInfo = changed;
			MUGameManager.instance.ownUserData.GetActorData(_actorInfo.actorid).SetCostume(new List<int>(ids));
			// The status window is updated only once its resources for the new outfit are
			// preloaded.
			_statusWindow.PreLoadResource(_actorInfo, () => {
				_statusWindow.UpdateWindowInfo(_actorInfo);
			});
			UpdateList();
			if(completion != null) {
				completion();
			}
		}));
	}

	public void OnChangeTabValue(MUUITabButtonBase btn)
	{
		var t = btn as MUCostumeReinforceTab;
		_costumeType = t.viewItemType;
		UpdateList();
	}

	public void OnPushSortButton()
	{
		// The dialog receives _sortData and UpdateList, so the list is rebuilt through that
		// callback.
		MUCommonItemInfoDialog.ShowCostumeSortDialog(_sortData, "並び替え", "決定", null, UpdateList);
	}

	public void OnPushReturnButton()
	{
		MUGameManager.instance.GoBackToPrevScene();
	}

	// 着替え中のアクターと衣装
	public class CostumeSettingActorInfo
	{
		private int _actorid;
		private List<MUCostumeData> _currentcostumesdata;
		private List<MUCostumeData> _costumes;

		public CostumeSettingActorInfo(int actorid_, List<MUCostumeData> current_, List<MUCostumeData> costumes_)
		{
			_actorid = actorid_;
			_currentcostumesdata = current_;
			_costumes = costumes_;
		}

		public CostumeSettingActorInfo Clone()
		{
			// Copies the worn list but shares the owned list. CostumeChange assigns a new worn
			// list, so a change on the clone never reaches the original.
			return new CostumeSettingActorInfo(_actorid, new List<MUCostumeData>(_currentcostumesdata), _costumes);
		}

		public int actorid { get { return _actorid; } }

		// アクターの持つ衣装
		public List<MUCostumeData> costumes { get { return _costumes; } }

		// 着ている衣装 (セット 1 着, またはトップス・ボトムス)
		public List<MUCostumeData> currentcostumesdata { get { return _currentcostumesdata; } }

		// 着ている衣装の ID を位置 (0: セット/トップス, 1: ボトムス) の順に. 空きは 0
		public List<int> currentcostumesid {
			get {
				var ids = new List<int> { 0, 0 };
				// Bounded by both counts: tops 3001 with bottoms 3002 gives [3001, 3002], and a
				// set with ID 1001 gives [1001, 0].
				for(int i = 0; i < _currentcostumesdata.Count && i < ids.Count; i++) {
					ids[i] = _currentcostumesdata[i].id;
				}
				return ids;
			}
		}

		/// <summary>
		/// Unlike currentcostumesid this is unpadded, so it has one entry for a set and two for
		/// tops and bottoms.
		/// </summary>
		public List<int> currentselectcostumeid()
		{
			var ids = new List<int>();
			foreach(var c in _currentcostumesdata) {
				ids.Add(c.id);
			}
			return ids;
		}

		// トップスとボトムスが同じシリーズならセットボーナス
		public bool issetbonus {
			get {
				return _currentcostumesdata.Count == 2 && _currentcostumesdata[0].seriesid == _currentcostumesdata[1].seriesid;
			}
		}

		// その衣装に着替えるとセットボーナスになるか
		public bool IsSetBonusWith(MUCostumeWindowInfo.CostumeWindowInfo info)
		{
			var type = info.costumeType;
			// A set never counts, and there is no bonus unless two pieces are worn.
			if(type == MUCostumeWindowInfo.CostumeType.Set || _currentcostumesdata.Count != 2) {
				return false;
			}
			// New tops are compared with the worn bottoms and new bottoms with the worn tops; tops
			// of series 6 over bottoms of series 6 give true.
			var other = (type == MUCostumeWindowInfo.CostumeType.Tops) ? _currentcostumesdata[1] : _currentcostumesdata[0];
			return other.seriesid == info.basedata.seriesid;
		}

		public MUActorAppearances currentappearances {
			get {
				var aps = new MUActorAppearances();
				// Slots are filled in order, then the first appearance gets the actor's ID as its
				// chara.
				for(int i = 0; i < _currentcostumesdata.Count && i < aps.Length; i++) {
					aps[i] = (MUActorAppearance)_currentcostumesdata[i].appearanceId;
				}
				var aa = (MUActorAppearance.Elements)aps[0];
				aa.chara = _actorid;
				aps[0] = (MUActorAppearance)aa;
				return aps;
			}
		}

		// セットは 1 着で着る. トップス (ボトムス) をセットの上に着るときは, もう片方を初期衣装にする
		public void CostumeChange(MUCostumeWindowInfo.CostumeType type, MUCostumeWindowInfo.CostumeWindowInfo info, List<MUCostumeData> costumes_)
		{
			// A single worn item is a set.
			var wearingSet = _currentcostumesdata.Count == 1;
			switch(type) {
			case MUCostumeWindowInfo.CostumeType.Set:
				_currentcostumesdata = new List<MUCostumeData> { info.basedata };
				break;
			case MUCostumeWindowInfo.CostumeType.Tops:
				_currentcostumesdata = new List<MUCostumeData> { info.basedata, wearingSet ? FindCostume(costumes_, MUCostumeSettingDefaultCostume.GetBottoms(_actorid)) : _currentcostumesdata[1] };
				break;
			case MUCostumeWindowInfo.CostumeType.Bottoms:
				_currentcostumesdata = new List<MUCostumeData> { wearingSet ? FindCostume(costumes_, MUCostumeSettingDefaultCostume.GetTops(_actorid)) : _currentcostumesdata[0], info.basedata };
				break;
			}
			// Removing nulls leaves a one-item list when a default half is not owned.
			_currentcostumesdata.RemoveAll(c => c == null);
		}

		private static MUCostumeData FindCostume(List<MUCostumeData> costumes_, ulong appearanceId)
		{
			// Returns the first costume with that appearance ID, or null if there is none.
			return costumes_.Find(c => c.appearanceId == appearanceId);
		}
	}
}
