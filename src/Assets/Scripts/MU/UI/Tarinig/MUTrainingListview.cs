/*
 * Builds and drives a scrollable training list in which each training group is a header row, and
 * one group at a time can be expanded to show its individual trainings underneath. InitList builds
 * the whole list from currenttrainingdata, expanding whichever group matches selecttrainingtype.
 * OnSelectListItem either toggles or moves that expansion in place, or runs the checks for
 * starting a training. The fields innerindex, innercount and _isopeninneritem record where the
 * expanded rows sit, and every insert or remove must keep them in step. Row images are loaded as a
 * request group before any rows are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UU;
using static Weltavan.ServerApi.SApis.Costume;

public class MUTrainingListView : MonoBehaviour {
	[SerializeField]
	MUTrainingScene _scene = null;
	[SerializeField]
	MUUIListViewController _listview = null;

	/// <summary>
	/// True while a group's detail rows are in the list; innerindex and innercount are only
	/// meaningful while this is set.
	/// </summary>
	bool _isopeninneritem = false;
	public bool isopeninneritem {
		get {
			return _isopeninneritem; 
		}
	}
		
	/// <summary>
	/// Number of detail rows currently inserted under the open header.
	/// </summary>
	int innercount = 0;

	/// <summary>
	/// List position of the first detail row, so the open header sits at innerindex - 1.
	/// </summary>
	int innerindex = 0;

	List<MUTrainingJWData.TrainingData> currenttrainingdata;
	MUTrainingJWData.TrainingDetailData selecttraining = null;
	MUActorData actordata;


	[SerializeField]
	TrainingAnimator _traininganimation= null;
	MUTrainingJWData.TrainingExeResponceData exedata;
	string trainingGroupName = string.Empty;

	const string listbg_path_rhythm    = "ui_traininglist_rhythm_top";
	const string listbg_path_technique  = "ui_traininglist_technique_top";
	const string listbg_path_charisma  = "ui_traininglist_charisma_top";
	const string listbg_path_physical  = "ui_traininglist_physical_top";
	const string listbg_path_special_hibiki = "ui_traininglist_special_hibiki_top";
	const string listbg_path_special_mizu   = "ui_traininglist_special_mizu_top";
	const string listbg_path_special_sora   = "ui_traininglist_special_sora_top";

	/// <summary>
	/// traininggroupid of the group that InitList shows expanded, and that OnSelectListItem updates
	/// as groups are opened and closed.
	/// </summary>
	int selecttrainingtype = 10;
	public void Init( MUTrainingJWData.TrainingResponceData basedata ,MUActorData actor) {
		this.actordata = actor;
		this.currenttrainingdata = basedata.groupTrainingList;
		_isopeninneritem = false;
		InitList ();
	}
	string prefix = "ui/";

	/// <summary>
	/// Builds a detail row's texture path from its effect type plus a coach suffix for "special" or
	/// a level suffix otherwise. For example, "rhythm" at Lv2 gives
	/// "ui/ui_traininglist_rhythm_normal", and "special" with coach Hibiki gives
	/// "ui/ui_traininglist_special_hibiki". An unmatched coach or level leaves only the base path.
	/// </summary>
	private string getimagename(MUTrainingJWData.TrainingDetailData d) {
		string path = "ui/ui_traininglist_";
		path += d.effecttype;

		if (d.effecttype == "special") {
			switch (d.coachid) {
			case (int)MUConstant.SpecialCoachId.Hibiki:
				path += "_hibiki";
				break;
			case (int)MUConstant.SpecialCoachId.Sora:
				path += "_sora";
				break;
			case (int)MUConstant.SpecialCoachId.Mizu:
				path += "_mizu";
				break;
			}
		} else {
			switch (d.effectfintype) {
			case (int)MUConstant.TrainingLevel.Lv1:
				path += "_easy";
				break;
			case (int)MUConstant.TrainingLevel.Lv2:
				path += "_normal";
				break;
			case (int)MUConstant.TrainingLevel.Lv3:
				path += "_hard";
				break;
			}
		}

		return path;
	}

	public void ChangeActor() {
	}




	/// <summary>
	/// リストを更新.
	/// </summary>
	/// <param name="infos">Infos.</param>
	public void UpdateList( List<MUTrainingJWData.TrainingData> infos ) {
		this.currenttrainingdata = infos;
		InitList ();
	}
	void InitList() {
		List<UUResources.IRequest> requests = new List<UUResources.IRequest> ();
		// Clears the view first, so the old rows are not left visible while the new textures load.
		_listview.SetItemInfos(null);

		List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
		for( int i = 0; i < currenttrainingdata.Count; i++ ) {
			// 項目用.
			MUTrainingJWData.MUTrainingTrainingListItemViewInfo info = new MUTrainingJWData.MUTrainingTrainingListItemViewInfo();
			string path = string.Empty;
			// A group name with no matching case leaves path empty, so the request asks for just
			// the prefix.
			switch (currenttrainingdata [i].trainingGroupName) 
			{
			case "リズム":
				path = listbg_path_rhythm;
				break;
			case "テクニック":
				path = listbg_path_technique;
				break;
			case "カリスマ":
				path = listbg_path_charisma;
				break;
			case "フィジカル":
				path = listbg_path_physical;
				break;
			case "スペシャル":
				// The special header picks its image from the coach of the group's first training,
				// so the group's trainingList must not be empty.
				switch (currenttrainingdata [i].trainingList [0].coachid) 
				{
				case (int)MUConstant.SpecialCoachId.Hibiki:
					path = listbg_path_special_hibiki;
					break;
				case (int)MUConstant.SpecialCoachId.Sora:
					path = listbg_path_special_sora;
					break;
				case (int)MUConstant.SpecialCoachId.Mizu:
					path = listbg_path_special_mizu;
					break;
				}
				break;
			}

			requests.Add(new UUResources.Request<Texture2D>(prefix+path, result => {
				info.image = result.asset.ToSprite();
			}));

			info.data = currenttrainingdata[i];
			info.detaildata = null;
			if( this.selecttrainingtype == currenttrainingdata[i].traininggroupid ) {
				info.isactive = true;

				// アイテムを開いた状態にする.
				List<MUUIListItemView.Info> inneritems = GetInnerItem(info,requests);

				infos.Add(info);
				// Read after the header is added, so it is the index of the first detail row.
				innerindex = infos.Count;
				innercount = inneritems.Count;
				infos.AddRange(inneritems);

				this._isopeninneritem = true;
			} else {
				infos.Add(info);
			}
		}
		// Rows are handed to the view only after every texture callback has filled in info.image.
		UUResources.RequestGroup.LoadGroup (requests.ToArray(),result=>{

			_listview.SetItemInfos(infos);
		});
	}
	/// <summary>
	/// Creates one detail row per training in the group with the same traininggroupid as
	/// selectinfo. Each row's texture request is appended to the caller's list, so the images exist
	/// only once the caller loads that list. The money and favor values are copied when the row is
	/// built.
	/// </summary>
	private List<MUUIListItemView.Info> GetInnerItem( MUTrainingJWData.MUTrainingTrainingListItemViewInfo selectinfo,List<UUResources.IRequest> req ) {
		// タッチされたらそれに合わせて、
		// detailを置く操作を行う.
		
		var traininginfo = (currenttrainingdata).FirstOrDefault(id => { return id.traininggroupid == selectinfo.data.traininggroupid; });
		
		List<MUUIListItemView.Info> items = new List<MUUIListItemView.Info>();
		foreach( var d in traininginfo.trainingList ) {
			MUTrainingJWData.MUTrainingTrainingListItemViewInfo info = new MUTrainingJWData.MUTrainingTrainingListItemViewInfo();
			info.enne = MUGameManager.instance.ownUserData.enne;
			info.fav = actordata.favor;
			info.data = traininginfo;
			info.detaildata = d;
			req.Add(new UUResources.Request<Texture2D>(getimagename( d ),result=>{
				info.image = result.asset.ToSprite();
			}));
			items.Add(info);
		}
		
		return items;
	}
	public void OnSelectListItem() {
		var info = this._listview.selectedInfo;
		int index = this._listview.selectedIndex;
		
		// トレーニング詳細を表示する項目ならば
		List<UUResources.IRequest> reuest = new List<UUResources.IRequest> ();
		// Rows with no detaildata are group headers; all others are individual trainings.
		var wc = info as MUTrainingJWData.MUTrainingTrainingListItemViewInfo;
		if( wc.detaildata == null ) {
			
			// The new detail rows are built and loaded before it is known whether they will be
			// shown; collapsing discards them.
			List<MUUIListItemView.Info> inneritems = GetInnerItem(wc,reuest);

			UUResources.RequestGroup.LoadGroup(reuest.ToArray(),result=>{
				if( _isopeninneritem ) {
					// 開いた項目より上の項目を選択した.
					if( index < innerindex - 1 ) {
						//配置してある部分を削除
						_listview.RemoveItemInfos( innerindex,innercount );
						
						index++; // 実際にはindexが１だけは増える.
						
					} else if( index == innerindex-1 ) {
						//配置してある部分を削除
						_listview.RemoveItemInfos( innerindex,innercount );
						
						// Clicking the open header only collapses it, and the reset stops InitList
						// from re-expanding this group.
						selecttrainingtype = 0;
						_isopeninneritem = false;
						return;
					} else {
						//配置してある部分を削除
						_listview.RemoveItemInfos( innerindex,innercount );
						// The clicked header has moved up by innercount, and the insert goes one
						// row after it. Example: group at 1 open with 3 rows at 2–4, click index
						// 5; after removal the header is at 2, and index becomes 5 - 2 = 3.
						index -= innercount - 1;
					}
				} else {
					// With nothing open, the detail rows go directly below the clicked header.
					index++;
				}
				selecttrainingtype = wc.data.traininggroupid;
				_listview.InsertItemInfos(index,inneritems);
				
				// 情報を保持しておく.
				innerindex = index;//今の特訓内容のデータが置いてある番号
				innercount = inneritems.Count;//特訓内容の項目数
				_isopeninneritem = true;//特訓内容が表示されているかどうか
				_listview.RefreshItemInfos();
			});
		
		
		} else {
			
			// Checks run in a fixed order: stat already at maximum, then favor requirement, then
			// money, then special versus normal training. The first failure shows a dialog and
			// stops.
			if( isfullstatus(wc.detaildata).Length > 0 ) {
				MUDialogs.Show( "トレーニング実行不可","これ以上<color=red>" + isfullstatus(wc.detaildata) + "</color>のステータスは上がりません。",null,"閉じる",null,null,null );
			} else {
				if( actordata.favor < wc.detaildata.restrictedFavor ) {
					MUDialogs.Show ("トレーニング実行不可", "まだこのトレーニングを行うことはできません",null, "閉じる", null, null, null);
				} else {
					if (MUGameManager.instance.ownUserData.enne < wc.detaildata.useMoney) {
						MUDialogs.Show ("トレーニング実行不可", "必要な<color=red>エンヌ</color>が不足しています", null, "閉じる", null, null, null);
					} else {
						if (wc.detaildata.isspecialtraining) {
							SpecialTrainingNotice(wc);
						} else {
							MUTrainingDialog.ShowTrainingNoticeDialog(wc, "トレーニング実行確認", MUChara.Infos.GetName (actordata.actorId), "実行", "閉じる",
								() => {
									_scene.OnSelectTrainingListItem(wc);
								}, null, null
							);
							// Recorded when the confirmation dialog opens, not when the player
							// confirms.
							trainingGroupName = wc.data.trainingGroupName;
						}
					}
				}
			}
		}
	}

	// 受け入れられたトレーニング.
	private void SpecialTrainingNotice( MUTrainingJWData.MUTrainingTrainingListItemViewInfo iteminfo ) {
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

		MUActorAppearances ap = new MUActorAppearances ();

		var costumeIds = new List<int> ();
		// Only positive costume ids that the local master cache lacks are collected for fetching.
		if (iteminfo.detaildata.coachcostume.tops > 0 && MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.tops) == null) {
			costumeIds.Add (iteminfo.detaildata.coachcostume.tops);
		}
		if (iteminfo.detaildata.coachcostume.bottoms > 0 && MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.bottoms) == null) {
			costumeIds.Add (iteminfo.detaildata.coachcostume.bottoms);
		}
		if (iteminfo.detaildata.coachcostume.set > 0 && MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.set) == null) {
			costumeIds.Add (iteminfo.detaildata.coachcostume.set);
		}

		// Both branches build the same appearance, load the same coach resources and show the same
		// dialog. They differ only in whether master data is fetched first, in which case the work
		// runs in the API completion callback.
		if (costumeIds.Count > 0) {
			// ローカルマスタで持っていないコスチュームがあればサーバーから取ってくる
			MUServerApi.instance.InvokeWWW (
				new UUServerApi.IApi[] { 
					new MasterList(costumeIds, (api, responce)=>{}) 
				}, 
				() => {
					// A positive set id gives a single full-costume element in slot 0 and clears
					// slot 1. Otherwise tops and bottoms each fill one slot.
					if (iteminfo.detaildata.coachcostume.set > 0) {
						MUCostumeMasterData master = MUCostumeMasterData.cache.AtId(costumeIds[0]);
						MUActorAppearance.Elements top = new MUActorAppearance.Elements(master.appearanceId);
						top.chara = iteminfo.detaildata.coachid;
						ap[0] = top;
						ap[1] = 0;
					}
					else {
						MUCostumeMasterData costumeMasterTop = MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.tops);
						MUCostumeMasterData costumeMasterBottom = MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.bottoms);

						MUActorAppearance.Elements top = new MUActorAppearance.Elements(costumeMasterTop.appearanceId);
						MUActorAppearance.Elements bottom = new MUActorAppearance.Elements(costumeMasterBottom.appearanceId);
						top.chara = iteminfo.detaildata.coachid;
						bottom.chara = iteminfo.detaildata.coachid;
						ap[0] = top;
						ap[1] = bottom;
					}

					_traininganimation.AddCoachActorResourcesRequests(requests, iteminfo.detaildata.coachid, ap);
					UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => {

						MUTrainingDialog.ShowSpecialTrainingNoticeDialog(iteminfo, "トレーニング実行確認", MUChara.Infos.GetName (actordata.actorId), "実行", "閉じる",
							() => {
								_scene.OnSelectTrainingListItem(iteminfo);
							}, null, null
						);
						trainingGroupName = iteminfo.data.trainingGroupName;
					},
						(float pv) => {
					});
				}
			);
		}
		else {
			if (iteminfo.detaildata.coachcostume.set > 0) {
				MUCostumeMasterData master = MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.set);
				MUActorAppearance.Elements top = new MUActorAppearance.Elements(master.appearanceId);
				top.chara = iteminfo.detaildata.coachid;
				ap[0] = top;
				ap[1] = 0;
			}
			else {
				MUCostumeMasterData costumeMasterTop = MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.tops);
				MUCostumeMasterData costumeMasterBottom = MUCostumeMasterData.cache.AtId(iteminfo.detaildata.coachcostume.bottoms);
			
				MUActorAppearance.Elements top = new MUActorAppearance.Elements(costumeMasterTop.appearanceId);
				MUActorAppearance.Elements bottom = new MUActorAppearance.Elements(costumeMasterBottom.appearanceId);
				top.chara = iteminfo.detaildata.coachid;
				bottom.chara = iteminfo.detaildata.coachid;
				ap[0] = top;
				ap[1] = bottom;
			}
			

			_traininganimation.AddCoachActorResourcesRequests(requests, iteminfo.detaildata.coachid,ap);
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => {

				MUTrainingDialog.ShowSpecialTrainingNoticeDialog(iteminfo, "トレーニング実行確認", MUChara.Infos.GetName (actordata.actorId), "実行", "閉じる",
					() => {
						_scene.OnSelectTrainingListItem(iteminfo);
					}, null, null
				);
				trainingGroupName = iteminfo.data.trainingGroupName;
			},
				(float pv) => {
			});
		}
			
	}

	// ステータスの最大値を調べるためのメソッド。
	private string isfullstatus(MUTrainingJWData.TrainingDetailData d) {
		switch (d.effecttype) {
		  case "rhythm":
			if( actordata.rhythmexp == actordata.rhythmnextexp )
				return "リズム";
			break;
		  case "technique":
			if ( actordata.techniqueexp == actordata.techniquenextexp )
				return "テクニック";
			break;
		  case "physical":
			if (actordata.physicalexp == actordata.physicalnextexp)
				return "フィジカル";
			break;
		  case "charisma":
			if (actordata.charismaexp == actordata.charismanextexp)
				return "カリスマ";
			break;
		}
		return string.Empty;
	}
}
