/*
 * Builds the waiting-room cast picker by first loading a texture for every configured cast entry,
 * then listing the entries whose actor is unlocked in the given actor list, sorted, with the entry
 * matching charaId preselected. If the actor list holds an unlocked actor with id 15, a
 * master-data request is sent and the list is built in its completion instead. The chosen id is
 * kept in selectedId: SetContent sets it, and OnPushCast updates it when a row is pushed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weltavan;
using Weltavan.ServerApi;
using static Weltavan.ServerApi.SApis.Costume;
using UU;
using static UUResources;
using static UUDebug;


public class MUWaitingRoomChangeCastDialogContent : MUDialogContent
{
	[SerializeField]
	private MUUIListViewController	_lvc	= null;

	[SerializeField]
	private List<CastStatus>		_castStatusList	= null;

	private int _selectedId	= 0;
	public int selectedId{
		get { return _selectedId; }
	}

	public static MUWaitingRoomChangeCastDialogContent GetContent(){
		return InstantiateAndGetComponent<MUWaitingRoomChangeCastDialogContent> ("Dialog/MUWaitingRoomChangeCastDialogContent");
	}
	
	public void SetContent(JWDataList<MUWaitingRoomJWData.ActorList> actorInfoList, int charaId = 0){
		GetResourcesAction (() => {
			List<MUUIListItemView.Info> itemInfoList = new List<MUUIListItemView.Info> ();
			int tmpIndex = 0;
			bool costumeRequested = false;

			List<CastStatus> tmpList = new List<MUWaitingRoomChangeCastDialogContent.CastStatus>();
			// Each configured entry gets its matching actor attached. Only entries with a nonzero
			// unlocked flag enter tmpList, and costumeRequested limits the request below to one
			// per call.
			foreach (CastStatus cs in _castStatusList) {
				foreach (MUWaitingRoomJWData.ActorList al in actorInfoList) {
					if (cs.id == al.actorId) {
						cs.actorInfo = al;
						if(cs.actorInfo.unlocked != 0){
						  tmpList.Add(cs);
						}

						if (!costumeRequested && cs.actorInfo.actorId == 15 && cs.actorInfo.unlocked == 1) {
							CallCostumeMasterDataApi (() => {
								// The sort and build run inside the completion and read tmpList
								// from there, which is why the code after the loop returns early
								// once the request has been made.
								tmpList.Sort ((a, b) => {
									return a.actorInfo.idx - b.actorInfo.idx;
								});
								for(int i = 0; i < tmpList.Count; i++){
									MUWaitingRoomCastListItemView.CastInfo c = new MUWaitingRoomCastListItemView.CastInfo(tmpList[i].id, tmpList[i].name, tmpList[i].sp);
									if (c.id == charaId) {
										tmpIndex = i;
									}
									itemInfoList.Add (c);
								}

								_lvc.SetItemInfos (itemInfoList);

								_lvc.selectedIndex = tmpIndex;
								_selectedId	= charaId;
							});
							costumeRequested = true;
						}
					}
				}
			}
			if (costumeRequested) {
				return;
			}
			// Sorts ascending by idx: for idx 3 and 1 the comparer returns 2, so the entry with
			// idx 1 comes first.
			tmpList.Sort ((a, b) => {
				return a.actorInfo.idx - b.actorInfo.idx;
			});
			for(int i = 0; i < tmpList.Count; i++){
				MUWaitingRoomCastListItemView.CastInfo c = new MUWaitingRoomCastListItemView.CastInfo(tmpList[i].id, tmpList[i].name, tmpList[i].sp);
				// If charaId is not in the list, tmpIndex stays 0, so the first row is selected
				// while selectedId still holds charaId.
				if (c.id == charaId) {
					tmpIndex = i;
				}
				itemInfoList.Add (c);
			}
			_lvc.SetItemInfos (itemInfoList);

			_lvc.selectedIndex = tmpIndex;
			_selectedId	= charaId;

		});
	}

	private void CallCostumeMasterDataApi(Action completion){
		List<int> itemList  = new List<int> () { 900913153 };
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{ new MasterList(itemList, (api, responce) => {})}, () => {
			completion.Invoke();
		});
	}


    private void GetResourcesAction(Action completion){
		var requestList	= new List<IRequest> ();

		foreach (var cs in _castStatusList) {
			// Each texture is wrapped in a sprite that covers the whole image with a centred
			// pivot. The sprite is then given to every entry whose spName equals the texture name,
			// and a null asset leaves those entries' sp unchanged.
			requestList.Add (new Request<Texture2D> ("ui/"+ cs.spName,(result) => {
			if (result.asset != null) {
				Vector2 pivot = new Vector2(result.asset.width, result.asset.height);
				Sprite sp = Sprite.Create(result.asset, new Rect(Vector2.zero, pivot), Vector2.one/2);
				sp.name = result.asset.name;
				foreach (var c in _castStatusList) {
					if (sp.name == c.spName) {
						c.sp = sp;
					}
				}
			}
			}));
		}
					
		// completion is invoked only from the group load callback, so SetContent builds its list
		// from there.
		RequestGroup.LoadGroup (requestList.ToArray (), result => {
			completion.Invoke();
		});
	}

	public void OnPushCast(MUUIListViewController lvc){
		MUWaitingRoomCastListItemView.CastInfo ci = lvc.selectedInfo as MUWaitingRoomCastListItemView.CastInfo;
		_selectedId	= ci.id;
	}

	[Serializable]
	public class CastStatus{
		[SerializeField]
		private int		_id	= 0;
		public int id {
			get { return _id; }
		}

		[SerializeField]
		private string		_spName	= null;
		public string spName {
			get { return _spName; }
		}

		private Sprite		_sp	= null;
		public Sprite sp{
			get { return _sp; }
			set { _sp = value; }
		}

		private MUWaitingRoomJWData.ActorList	_actorInfo	= null;
		private string		_name	= null;
		public string name{
			get { return _actorInfo.name; }
		}
		public MUWaitingRoomJWData.ActorList actorInfo{
			get { return _actorInfo; }
			set { _actorInfo = value; }
		}
	}
}
