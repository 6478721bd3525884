/*
 * Holds one user's profile (id, name, rank, favourite actor), a fixed set of per-actor slots, and
 * costume and item collections. Costumes are shared with the actor data, which resolves
 * appearances and costume lists against them. PropertyProcess reads and writes all of this state
 * except items. The UpdateBySApi overloads start server requests whose callbacks feed responses
 * back into the same object, then wait for them with a shared counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

public class MUUserData : JWData {
	protected int _userId = 0;
	protected string _name = null;
	protected int _rank = 0;
	/// <summary>
	/// One slot per character, filled by InitActorsData; an ID's numeric value minus one gives its
	/// slot.
	/// </summary>
	protected MUActorData[] _actors = null;
	protected MUChara.ID _favoriteActorId = MUChara.ID.Momo;
	protected MUActSetData _actSet = new MUActSetData();
	protected JWDataListDictionary<MUCostumeData> _costumes = new JWDataListDictionary<MUCostumeData>();
	protected JWDataListDictionary<MUItemData> _items = new JWDataListDictionary<MUItemData>();

	//
	// ==============================
	// constructor
	// ==============================
	public MUUserData() {
		InitActorsData();
	}

	//
	// ==============================
	// properties
	// ==============================
	public int userId {
		get {
			return _userId;
		}
	}
	public string name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}
	public int rank {
		get {
			return _rank;
		}
		set {
			_rank = value;
		}
	}
	private MUActorData[] actors {
		get {
			return _actors;
		}
	}
	public MUActSetData actSet {
		get {
			return _actSet;
		}
	}
	public JWDataCollectionReader<MUCostumeData> costumes {
		get {
			return _costumes;
		}
	}
	public JWDataCollectionReader<MUItemData> items {
		get {
			return _items;
		}
	}
	/// <summary>
	/// Installs a new collection instead of clearing the old one, so a reader taken earlier from
	/// items keeps the old contents.
	/// </summary>
	public void SetItems(List<MUItemData> list) {
		_items = new JWDataListDictionary<MUItemData>();
		_items.AddRange(list);
	}
	public void SafeAddItem(MUItemData data) {
		_items.Add(data);
	}

	/// <summary>
	/// Replaces only an existing entry with the same id whose removal succeeds; otherwise nothing
	/// is added. UpdateMasterData runs on the incoming data before it is stored.
	/// </summary>
	public void UpdateCostumeData(MUCostumeData data) {
		var current = _costumes.AtId(data.id);
		if(current != null && _costumes.Remove(current)) {
			data.UpdateMasterData();
			_costumes.Add(data);
		}
	}

	public void SetCostumes(List<MUCostumeData> list) {
		_costumes = new JWDataListDictionary<MUCostumeData>();
		_costumes.AddRange(list);
	}
	public void SafeAddCostume(MUCostumeData data) {
		_costumes.Add(data);
	}
	public void SafeAddCostumeRange(JWDataList<MUCostumeData> data) {
		_costumes.AddRange(data);
	}

	public MUActorAppearances favoriteActorAppearances {
		get {
			var actorData = favoriteActorData;
			if(actorData != null)
				return actorData.GetActorAppearances(_costumes);
			return new MUActorAppearances();
		}
	}
	public MUActorAppearance favoriteActorAppearance {
		get {
			var actorData = favoriteActorData;
			if(actorData != null)
				return actorData.GetActorAppearance(_costumes);
			return new MUActorAppearance();
		}
		// Does nothing when the favourite ID has no actor data.
		set {
			var actorData = favoriteActorData;
			if(actorData != null)
				actorData.SetActorAppearance(_costumes, value);
		}
	}
	public MUChara.ID favoriteActorId {
		get {
			return _favoriteActorId;
		}
		set {
			_favoriteActorId = value;
		}
	}
	public MUActorData favoriteActorData {
		get {
			return GetActorData(_favoriteActorId);
		}
		set {
			SetActorData(_favoriteActorId, value);
		}
	}

	//
	// ==============================
	// public method: actor
	// ==============================
	private void InitActorsData() {
		_actors = new MUActorData[]{
			new MUActorData(MUChara.ID.Momo),
			new MUActorData(MUChara.ID.Ayari),
			new MUActorData(MUChara.ID.Nanase),
			new MUActorData(MUChara.ID.Masiro),
			new MUActorData(MUChara.ID.Yura),
			new MUActorData(MUChara.ID.Waon),
			new MUActorData(MUChara.ID.Hatuhi),
			new MUActorData(MUChara.ID.Nao),
		};
	}
	/// <summary>
	/// None is ignored; any other ID writes slot value-1, so an ID with value 3 writes slot 2.
	/// </summary>
	public void SetActorData(MUChara.ID actorId, MUActorData data) {
		if(actorId == MUChara.ID.None)
			return;
		int index = (int)actorId - 1;
		_actors[index] = data;
	}
	/// <summary>
	/// Unlike the enum overload, this skips the None check and indexes through SafeGet.
	/// </summary>
	public MUActorData GetActorData(int actorId) {
		return _actors.SafeGet(actorId - 1);
	}
	public MUActorData GetActorData(MUChara.ID actorId) {
		if(actorId == MUChara.ID.None)
			return null;
		int index = (int)actorId - 1;
		return _actors[index];
	}
	public MUActorAppearances GetActorAppearances(MUChara.ID actorId) {
		var actorData = GetActorData(actorId);
		return (actorData != null) ? actorData.GetActorAppearances(_costumes) : new MUActorAppearances();
	}
	/// <summary>
	/// Costume ids listed by the actor with no matching entry in the user's costumes are skipped.
	/// </summary>
	public List<MUCostumeData> GetActorCostumes(MUChara.ID actorId){
		var retVal = new List<MUCostumeData>();
		var actorData = GetActorData(actorId);
		foreach(var costumeId in actorData.costumes){
			var costumeData = _costumes.AtId(costumeId);
			if(costumeData != null){
				retVal.Add(costumeData);
			}
		}
		return retVal;
	}


	//
	// ==============================
	// implements: JWData
	// ==============================
	protected override void PropertyProcess(JWData.PropertyProcessor proc, JWData parent) {
		proc.Property("userId", ref _userId, 0);
		proc.Property("name", ref _name, string.Empty);
		proc.Property("userRank", ref _rank, 0);
		proc.EnumProperty<MUChara.ID>("favoriteActorId", ref _favoriteActorId);
		proc.DataProperty("costumes", ref _costumes, this);
		// Actors are read into a local first so the stored array changes only when the input has
		// an "actors" entry.
		if(proc.isReader) {
			MUActorData[] actors = null;
			proc.DataProperty("actors", ref actors, this);
			if(actors != null) {
				// Resets every slot to a fresh default so characters absent from the input do not
				// keep stale data.
				InitActorsData();
				foreach(var actor in actors) {
					// Entries with actorId 0 or less are dropped. Others are stored at actorId -
					// 1, matching the slot rule in SetActorData.
					if(actor.actorId > 0) {
						_actors.SafeSet((MUChara.ID)(actor.actorId - 1), actor);
					}
				}
			}
			// A missing or None favourite falls back to Momo, so favoriteActorData can resolve
			// after loading.
			if(_favoriteActorId == MUChara.ID.None) {
				_favoriteActorId = MUChara.ID.Momo;
			}
		}
		else {
			proc.DataProperty("actors", ref _actors, this);
		}
	}
	/// <summary>
	/// Collects the ids of costumes flagged isNoneMasterData, in collection order.
	/// </summary>
	public List<int> GetNoneMasterCostumeIds(){
		var returnList = new List<int>();
		foreach(var costume in costumes){
			if(costume.isNoneMasterData){
				returnList.Add(costume.id);
			}
		}
		return returnList;
	}
	/// <summary>
	/// Each selected request adds one to count before it is sent, and its callback subtracts one.
	/// The lambdas share the captured count, so with all three flags count is 3 and reaches 0 only
	/// after all three responses. GeneralInfo and Status both merge their response through
	/// ReadJsonObject.
	/// </summary>
	public void UpdateBySApi(Action completion, bool generalInfo = true, bool costume = true, bool actor = true) {
		int count = 0;
		if(generalInfo) {
			++count;
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.GeneralInfo((api, response) => {
				ReadJsonObject(response.data, null);
				--count;
			}));
		}
		if(costume) {
			++count;
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.UserList(false, (api, response) => {
				SafeAddCostumeRange(response.data as JWDataList<MUCostumeData>);
				--count;
			}));
		}
		if(actor) {
			++count;
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Actor.Status((api, response) => {
				ReadJsonObject(response.data, null);
				--count;
			}));
		}
		// If no request was selected, completion runs at once, synchronously.
		if(count == 0) {
			if(completion != null) {
				completion();
			}
		}
		else {
			// The poll callback returns true to keep polling and false to stop after completion
			// has run once.
			MUServerApi.instance.Loop(() => {
				// 何もしないと呼び続ける
				if(count <= 0) {
					if(completion != null) {
						completion();
					}
					return false;
				}
				return true;
			}, true);
		}
	}

	/// <summary>
	/// Unrecognised names start no request. Repeated names start and count one request each, so
	/// ["actor/status","x"] leaves count at 1.
	/// </summary>
	public void UpdateBySApi(List<string> apiNames, Action completion) {
		int count = 0;
		foreach(var str in apiNames) {
			switch (str) {
				case "user/generalInfo":
					++count;
					MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.GeneralInfo((api, response) => {
						ReadJsonObject(response.data, null);
						--count;
					}));
					break;
				case "costume/userList":
					++count;
					MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.UserList(false, (api, response) => {
						SafeAddCostumeRange(response.data as JWDataList<MUCostumeData>);
						--count;
					}));
					break;
				case "actor/status":
					++count;
					MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Actor.Status((api, response) => {
						ReadJsonObject(response.data, null);
						--count;
					}));
					break;
			}
		}
		if(count == 0) {
			if(completion != null) {
				completion();
			}
		}
		else {
			MUServerApi.instance.Loop(() => {
				// 何もしないと呼び続ける
				if(count <= 0) {
					if(completion != null) {
						completion();
					}
					return false;
				}
				return true;
			}, true);
		}
	}
}
