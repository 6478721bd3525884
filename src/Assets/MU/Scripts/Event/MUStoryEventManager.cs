/*
 * Runs the story-event scene. At setup it chains server requests one after another: event period,
 * repertoire list, one NPC singer per repertoire entry with its costume master data, and used
 * boost items. It then loads resources and opens the top menu on the singer taken from the
 * player's last log, or from the first repertoire entry. The top menu and cast selection canvases
 * are swapped by a static request from ChangeCanvasAction, which Update picks up and a coroutine
 * plays behind a fade; the fade stays up while the static _isApiConnecting flag is set. Button
 * callbacks open mission, performer, status and boost item dialogs, and StartActionPart checks
 * tickets, computes the performer's status and hands an MUACStartData to the ActionPart scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static Weltavan.ServerApi.SApis.Play.Event;
using static Weltavan.ServerApi.SApis.MUServerApisEditCostume;
using static Weltavan.ServerApi.SApis.Costume;
using static Weltavan.ServerApi.SApis.Play;
using Weltavan;
using UU;

public class MUStoryEventManager : MUScene
{
	/// <summary>
	/// Values double as canvas ids for GetCanvas; Length has no canvas, so GetCanvas returns null
	/// for it and coChangeCanvas ignores it.
	/// </summary>
	public enum MUSTORY_EVENT_CHANGE_CANVAS
	{
		TOP_MENU,
		SELECT_CAST,
		Length,
	};
	
	[SerializeField]
	private MUStoryEventUIMenu _uiCanvas;
	[SerializeField]
	private MUStoryEventTopMenu _topMenuCanvas;
	[SerializeField]
	private MUStoryEventSelectCast _selectCastCanvas;
	[SerializeField]
	private MUStoryEventActor _actorCanvas;
	[SerializeField]
	private MUStoryEventBackGround _bgCanvas;
	/// <summary>
	/// Canvases that ShowCanvas toggles; only members of this list are deactivated, and they are
	/// matched by canvasName, not by reference.
	/// </summary>
	[SerializeField]
	private List<MUBaseCanvas> _changeCanvasList;
	[SerializeField]
	private List<MUStory.StageIconData> _stageIconList;
	[SerializeField]
	private GameObject _hideImage;
	
	/// <summary>
	/// Static, so ChangeCanvasAction works without an instance; these values outlive the scene
	/// object, which is why SetupScene resets _isChangeAction and _currentCanvas.
	/// </summary>
	public static MUSTORY_EVENT_CHANGE_CANVAS _currentCanvas;
	private static MUSTORY_EVENT_CHANGE_CANVAS _setCanvas;
	private static MUSTORY_EVENT_CHANGE_CANVAS _prevCanvas;
	private static bool _isChangeAction = false;
	/// <summary>
	/// Duration in seconds of each half of the fade in coChangeCanvasAction, so a transition takes
	/// at least 0.4 s.
	/// </summary>
	private float _defaultDelayTime = 0.2f;
	//APIコネクト中かどうか
	private static bool _isApiConnecting = false;
	
	private MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;
	private JWDataList<MUSelectPerformanceJWData.EventSpecialData> _eventSpecialList;

	private MUActorSelector _actorSelector;
	private List<MUSelectPerformanceJWData.PlayNPCSingerData> _npcDataList;
	
	/// <summary>
	/// Replaced by a fresh empty instance at the start of every CallUseBoostItemDataApi call.
	/// </summary>
	private MUSelectPerformanceJWData.UsingEventBoostItemData _usingItemData;
	
	[SerializeField]
	private MUStoryEventBoostItemWindow _boostitemwindow;
	
	/// <summary>
	/// Event period data; SetupScene treats null the same as an expired period.
	/// </summary>
	private MUSelectPerformanceJWData.EventRenditionData _rendition;
	
	protected override GameObject GetDialogRoot()
	{
		return _uiCanvas.GetDialogRoot();
	}

	/// <summary>
	/// Uses the selected repertoire's singerList string as the singer id for GetNPCData; the top
	/// menu calls this through its singerNpcName event.
	/// </summary>
	public string GetNpcName()
	{
		return GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).singerOwnerName;
	}
	
	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		// The scene data is expected as a string holding the repertoire id, which is handed to
		// _topMenuCanvas.Init once resources are loaded.
		int repertoireId = UUExt.SafeParseInt(data as string);
		
		_actorSelector = MUActorSelector.CreateAndLoadResources(base.transform);
	
		// Through this event the top menu can trigger a full NPC reload, which empties
		// _npcDataList and fetches one singer per repertoire entry again.
		_topMenuCanvas.requestSingerNpcDataApi += CallNPCDataApi;
		_topMenuCanvas.singerNpcName += GetNpcName;
		
		// Requests run one after another: event info, repertoire list, NPC singers with costumes,
		// used boost items, then resource loading. The series list request is started alongside
		// and not awaited, so _seriesList may arrive later.
		CallEventInfoApi(() =>
		{
			//実装期間外対応
			if(_rendition == null || DateTime.Now > _rendition.endDate)
			{
				// A missing or expired period finishes the progress bar, covers the scene with
				// _hideImage and shows a dialog whose button goes to StoryTop; completion still
				// runs so scene loading ends.
				progress(1.0f);
				_hideImage.SetActive(true);
				MUDialogs.Show("イベント開催期間外", "イベントの開催期間が終了しました。" , () =>  MUGame.ChangeScene(MUSceneID.StoryTop, MUSceneTransitionType.QuickStar), "閉じる");
				completion();
				return;		
			}
			
			//コンボ時ブーストアイテムの表示変更
			_selectCastCanvas.BoostItemActive(_rendition.eventtype == MUSelectPerformanceJWData.EventType.DONATION ? 1 : 0);
			//スキルカテゴリ取得
			CallCostumeMasterSeriesListDataApi(() => { });
			//ライブデータ取得
			CallRepertoireApi(() =>
			{
				// The NPC chain must follow the repertoire request, since it reads
				// _topMenuCanvas.repertoireList to know which singers to fetch.
				progress(0.1f);
				//パフォーマー情報取得
				CallNPCDataApi(() =>
				{
					CallUseBoostItemDataApi(() =>
					{
						progress(0.2f);
						// Top menu, background and UI canvases each append their requests to one
						// list so they load as a single group.
						var requests = new List<UUResources.IRequest>();
		
						_topMenuCanvas.AddResource(requests);
						_bgCanvas.AddResource(requests);
						_uiCanvas.AddResourcesRequests(requests);
						
						// Runs after the NPC chain so every singer in _npcDataList is already
						// known.
						EarlyDrawActor();
						
						// Group progress pv from 0 to 1 is mapped onto 0.2 to 1.0: pv 0.5 reports
						// 0.2 + 0.4 = 0.6.
						UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) =>
						{
							_actorCanvas.SetPerformer(_topMenuCanvas.logData);
							
							_topMenuCanvas.Init(_stageIconList,repertoireId);
							
							//NPC用キャストIDを選択してくる
							string npcOwnerId = string.Empty;
							//前回選択でないならば基準NPCを選ぶ
							if(_topMenuCanvas.logData.repertoireId == 0)
							{
								// No previous play logged (repertoireId 0): take the singer of the
								// first repertoire entry.
								npcOwnerId = GetNPCData(_topMenuCanvas.repertoireList[0].singerList).singerOwnerName;
							}
							else
							{
								// Looks for an NPC whose singerId string equals the logged
								// singerId, e.g. logged 12 matches "12"; the outer loop repeats
								// the same check for each repertoire entry, and the last match
								// wins.
								string loastSelectedNpcId = string.Empty;
								foreach(var item in _topMenuCanvas.repertoireList)
								{
									foreach(var npc in _npcDataList)
									{ 
										//前回選択したシンガーIDと一致したNPCを定義
										if(npc.singerId == _topMenuCanvas.logData.singerId.ToString())
										{
											loastSelectedNpcId = npc.singerId;
										}
									}	
								}
								// Maps the found singer id back to that NPC's owner name.
								foreach(var npc in _npcDataList)
								{
									//該当したNPCネームを設定
									if(npc.singerId == loastSelectedNpcId)
									{
										npcOwnerId = npc.singerOwnerName;
									}
								}
								//もしマッチしないならば(データの不具合による別登録対応)基準NPCを利用する
								if(loastSelectedNpcId == string.Empty)
								{
									npcOwnerId = GetNPCData(_topMenuCanvas.repertoireList[0].singerList).singerOwnerName;
								}
							}

							// The owner name goes to the top menu's move action, whose completion
							// labels the scene Top and ends SetupScene.
							_topMenuCanvas.FinishMoveAction(true, 
							() =>
							{
								_uiCanvas.UpdateSceneLabel("Top");
								completion();
								Debug.Log(_actorCanvas.GetPerformerId());
							},
							npcOwnerId);
						},
						(float pv) => progress(0.2f + pv * 0.8f));
					});
				});
			});
		});
		
		// These lines sit outside every callback, so they run without waiting for the request
		// chain: the top menu is shown at once and any pending canvas change request is dropped.
		_isChangeAction = false;
		_currentCanvas = MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU;
		ShowCanvas(_topMenuCanvas);
	}
	
	//画面が白くなる(ちらつき)対策としてあらかじめ各キャラクターを呼んでおく
	private void EarlyDrawActor()
	{
		// Each NPC must have at least one costume, since costumes[0] is read without a check.
		foreach(var npcData in _npcDataList)
		{
 			_actorCanvas.EarlyDrawActor(npcData.costumes[0]);
		}
	}
	
	/// <summary>
	/// Linear search by singerId string; returns null when no loaded NPC matches, and callers that
	/// read fields from the result need a match.
	/// </summary>
	private MUSelectPerformanceJWData.PlayNPCSingerData GetNPCData(string id)
	{
		foreach(var npcdata in _npcDataList)
		{
			if(npcdata.singerId == id)
			{
				return npcdata;
			}
		}
		return null;
	}
	
	public void CallUseBoostItemDataApi(System.Action completion)
	{
		// Reset first, so a response with a non-zero code leaves an empty record rather than the
		// previous one.
		_usingItemData = new MUSelectPerformanceJWData.UsingEventBoostItemData();
		
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { 
		new Weltavan.ServerApi.SApis.Play.Event.UsedBoostItem((api, responce) =>
		{
			// Only code 0 updates _usingItemData and the boost item window.
			if(responce.code == 0)
			{
				_usingItemData = JWData.Create<MUSelectPerformanceJWData.UsingEventBoostItemData>(responce.data, null);
				_boostitemwindow.SetItemInfo(_usingItemData);
			}
			else if(responce.code == 1014)
			{
				completion();
			}
		}),
		}, 
		() => 
		{
			completion();
		});
	}
	
	
	//シンガー情報一覧取得
	private void CallNPCDataApi(System.Action completion)
	{
		// The first request always targets repertoireList[0], because the list was just emptied
		// and its Count is the index of the next entry to fetch.
		_isApiConnecting = true;
		_npcDataList = new List<MUSelectPerformanceJWData.PlayNPCSingerData>();
		
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { 
		new Weltavan.ServerApi.SApis.Play.SingerList(int.Parse(_topMenuCanvas.repertoireList[_npcDataList.Count].singerList), (api, responce) =>
		{
			var npcData = JWData.Create<JWDataList<MUSelectPerformanceJWData.PlayNPCSingerData>>(SafeValue.AsDictionary(responce.data, null), "list", null);
			//先に入れておかないと非同期に生成してリストの順序がぐちゃぐちゃになる
			_npcDataList.Add(npcData[0]);
		}),
		}, 
		() => 
		{
			_isApiConnecting = false;
			
			// Costume master data is requested for the NPC just added before the chain moves on.
			var costumes = _npcDataList[_npcDataList.Count - 1].costumes;
			
			CallCostumeMasterDataApi(costumes, () =>
			{
				// Recurses through the id overload until there is one NPC per repertoire entry; 3
				// entries give 3 singer requests and 3 costume requests in sequence, with
				// _npcDataList[i] belonging to repertoireList[i].
				if(_npcDataList.Count == _topMenuCanvas.repertoireList.Count)
					completion();
				else
					CallNPCDataApi(int.Parse(_topMenuCanvas.repertoireList[_npcDataList.Count].singerList), completion);
			});
		});
	}
	
	//ロード時に参照するパフォーマー情報取得(id指定)
	private void CallNPCDataApi(int id, System.Action completion)
	{
		// Fetches the given singer id and keeps the existing list, which is how the chain
		// continues after the first entry.
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { 
		new Weltavan.ServerApi.SApis.Play.SingerList(id, (api, responce) =>
		{
			var npcData = JWData.Create<JWDataList<MUSelectPerformanceJWData.PlayNPCSingerData>>(SafeValue.AsDictionary(responce.data, null), "list", null);
			//先に入れておかないと非同期に生成してリストの順序がぐちゃぐちゃになる
			_npcDataList.Add(npcData[0]);
		}),
		}, 
		() => 
		{
			_isApiConnecting = false;
			
			var costumes = _npcDataList[_npcDataList.Count - 1].costumes;
			
			CallCostumeMasterDataApi(costumes, () =>
			{
				if(_npcDataList.Count == _topMenuCanvas.repertoireList.Count)
					completion();
				else
					CallNPCDataApi(int.Parse(_topMenuCanvas.repertoireList[_npcDataList.Count].singerList), completion);
			});
		});
	}
	
	/// <summary>
	/// The response body is not read here; the request is only awaited before the caller continues.
	/// </summary>
	private void CallCostumeMasterDataApi(List<int> ids, System.Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.Costume.MasterList(ids, (api, responce) =>{ }) }, 
		() => 
		{
			_isApiConnecting = false;
			completion();
		});
	}
	
	private void CallCostumeMasterSeriesListDataApi(System.Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { 
		new Weltavan.ServerApi.SApis.MUServerApisEditCostume.MasterSeriesList(new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(), (api, responce) =>
		{
			// The series list feeds the status windows and the same-series costume lookup in
			// StartActionPart.
			_seriesList = JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(SafeValue.AsDictionary(responce.data, null), "result", null);
		}),
		}, 
		() => 
		{
			_isApiConnecting = false;
			
			completion();
		});
	}
	
	private void CallRepertoireApi(System.Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { 
		new Weltavan.ServerApi.SApis.Play.Event.List((api, responce) =>
		{
			// Fills the top menu's repertoireList and logData, which the NPC chain and
			// SetupScene's last-singer lookup rely on, and stores the event special list for the
			// status window.
			MUSelectPerformanceJWData.RepertoireListData repertoireListData = JWData.Create<MUSelectPerformanceJWData.RepertoireListData>(responce.data, null);
			_topMenuCanvas.repertoireList = repertoireListData.repertoireList;
			_topMenuCanvas.logData = repertoireListData.logData;
			
			_topMenuCanvas.SetUpNPCSingerName();
			
			_eventSpecialList = JWData.Create<JWDataList<MUSelectPerformanceJWData.EventSpecialData>>(SafeValue.AsDictionary(responce.data, null), "eventSpecial", null);
		}),
		}, 
		() => 
		{
			_isApiConnecting = false;
			completion();
		});
	}
	
	private void CallEventInfoApi(Action completion)
	{
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { 
		new Weltavan.ServerApi.SApis.Play.Event.Info((api, responce) =>
		{
			if(responce.code == 0)
			{
				// Only code 0 fills _rendition; code 1011 sets it to null, which SetupScene treats
				// as outside the event period.
				_rendition = JWData.Create<MUSelectPerformanceJWData.EventRenditionData>(responce.data, null);
			}
			else if(responce.code == 1011)
			{
				_rendition = null;
				completion();
			}
		}),
		}, 
		() => 
		{
			completion();
		});
	}
	//==============================================
	#region - Show Canvas -
	//==============================================
	private void Update()
	{
		// Starts at most one transition per request, because coChangeCanvas clears _isChangeAction
		// before its first yield, inside this same StartCoroutine call.
		if(!_isChangeAction)
			return;
		
		StartCoroutine(coChangeCanvas(_action));
	}
	
	private static Action _action;
	public static void ChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS c, Action a = null)
	{
		// Only records the request, which Update plays on the next frame; a second call before
		// then replaces both the target and the action.
		_setCanvas = c;
		_isChangeAction = true;
		
		_action = null;
		_action = a;
	}
	
	private MUBaseCanvas GetCanvas(MUSTORY_EVENT_CHANGE_CANVAS c)
	{
		switch(c)
		{
		case MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU:
			return _topMenuCanvas;
		case MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST:
			return _selectCastCanvas;
		}
		return null;
	}
	
	//==============================================
	// Show Canvas
	//==============================================
	private void ChangeCanvas()
	{
		// Length, or any value without a canvas, leaves the visible canvases unchanged.
		MUBaseCanvas target = GetCanvas(_setCanvas);
		if(target == null)
			return;
		ShowCanvas(target);
	}
	
	private void ShowCanvas(MUBaseCanvas target)
	{
		foreach(MUBaseCanvas c in _changeCanvasList)
		{
			// Every list entry sharing the target's canvasName is activated and all others are
			// deactivated.
			bool isActive = c.canvasName == target.canvasName;
			c.gameObject.SetActive(isActive);
		}
	}
	
	private IEnumerator coChangeCanvas(Action action = null)
	{
		_isChangeAction = false;
		switch(_setCanvas)
		{
		case MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU:
		case MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST:
			// Moves from the canvas recorded in _currentCanvas to the requested one, running the
			// action stored by ChangeCanvasAction.
			yield return StartCoroutine(coChangeCanvasAction
				(_currentCanvas, _setCanvas, action));
			break;
		}
		yield break;
	}
	
	private IEnumerator coChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS from_, MUSTORY_EVENT_CHANGE_CANVAS to_, Action action = null)
	{
		MUBaseCanvas current = GetCanvas(from_);
		MUBaseCanvas next = GetCanvas(to_);
		
		// Buttons on both canvases stay disabled for the whole transition so no new request can
		// start midway.
		current.SetButtonEnable(false);
		next.SetButtonEnable(false);
		
		_uiCanvas.fadeImage.enabled = true;
		// Fades the overlay in over _defaultDelayTime; the swap below happens only after the
		// screen is covered.
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime,0f,0f,1f);
		
		yield return new WaitForSeconds(_defaultDelayTime);
		
		current.group.alpha = 0f;
		next.group.alpha = 1f;
		
		ChangeCanvas();
		
		// The caller's action runs while the overlay hides the screen, after the new canvas is
		// active.
		if(action != null)
			action();
		
		// Previous and current are updated before the wait loop, so OnPushReturn already sees the
		// new canvas.
		_prevCanvas = _currentCanvas;
		_currentCanvas = _setCanvas;
		
		//通信中は待機して挙動しないようにする
		while(_isApiConnecting)
		{
			yield return null;
		}
		
		Debug.Log("unk");
		// Fades back out and then re-enables input on both canvases.
		uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime,0f,1f,0f);
		yield return new WaitForSeconds(_defaultDelayTime);
		
		_uiCanvas.fadeImage.enabled = false;
		current.SetButtonEnable(true);
		next.SetButtonEnable(true);
	}
	
	//==============================================
	#endregion - Show Canvas -
	//==============================================
	
	
	#region - Callback -
	public void OnPushReturn()
	{
		// TOP_MENU leaves the scene; SELECT_CAST goes back to the top menu and resets actor
		// display, label and background while the fade covers the screen.
		switch(_currentCanvas)
		{
		case MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU:
			MUGameManager.instance.GoBackToPrevScene();
			break;
		case MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST:
			ChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS.TOP_MENU, 
			() => 
			{
				_actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.NONE);
				
				_uiCanvas.UpdateSceneLabel("Top");
				_bgCanvas.UpdateBG(MUStoryEventBackGround.TextureType.TOP);
			});
			break;
		}
	}
	
	#region - top - 
	public void OnPushMusicMission()
	{
		MURepertoireMissionData missionData = null;
		// The mission list is requested for the selected repertoire's mission id and the current
		// stage's difficulty.
		int repertoire = this._topMenuCanvas.GetMusicUnit().repertoire.repertoireMissionId;
		MUStageDifficulty.Type type = this._topMenuCanvas.GetMusicUnit().currentStage.difficulty;
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
		{
			new Weltavan.ServerApi.SApis.Play.Mission(repertoire, type, (api, responce) => 
			{
				missionData = JWData.Create<MURepertoireMissionData>(responce.data, null);
			})
	    }, delegate()
		{
			List<UUResources.IRequest> list = new List<UUResources.IRequest>();
			// Loading covers the first combo reward's icon, at the path combined from "icon" and
			// its resourceId, plus the requests the mission list adds itself; the dialog opens
			// only after the group has loaded.
			list.Add(new UUResources.Request<Sprite>(System.IO.Path.Combine("icon", missionData.missionDataList.comboList[0].reward.resourceId), delegate(UUResources.Result<Sprite> result)
			{
			}, null));
			missionData.missionDataList.AddResourcesRequests(list);
			UUResources.RequestGroup.LoadGroup(list.ToArray(),(UUResources.Result<UnityEngine.Object> result) => 
			{
				MUDialogs.ShowSongMissions(missionData.missionDataList, null, null);
			}, null, null, 16);
		});
	}
	
	public void OnPushSelectMusic()
	{
		Debug.Log(_topMenuCanvas.GetMusicUnit().repertoire.music.stageList.Count);
		Debug.Log(_topMenuCanvas.GetMusicUnit().currentStage.musicId);
		// Switches to cast selection; the action runs behind the fade and prepares the performer,
		// status window, actor layout and background.
		ChangeCanvasAction(MUSTORY_EVENT_CHANGE_CANVAS.SELECT_CAST,()=>
		{
			_uiCanvas.UpdateSceneLabel("SelectCast");
			
			Debug.Log(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count);
			_actorCanvas.SetPerformerAppearance(_topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList());
			_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(),_seriesList,_topMenuCanvas.GetMusicUnit().repertoire.starAttr,_eventSpecialList, GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList));
			
			
			// The actor layout follows the NPC's costume count: 3, 2 and 1 costumes pick the
			// three, two and single cast modes, and any other count keeps the current mode.
			if(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count == 3)
			{
				_actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.SELECT_CAST_THREE,()=>
				{
					// Sets the flag that coChangeCanvasAction polls, so the fade-out is held back
					// while it stays set, for 0.5 s, giving the costumes time to load.
					_isApiConnecting = true;
					StartCoroutine(coWaitReadCostume(0.5f,()=>
					{
						_isApiConnecting = false;
					}));
				});
			}
			else if(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count == 2)
			{
				_actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.SELECT_CAST_TWO,()=>
				{
					_isApiConnecting = true;
					StartCoroutine(coWaitReadCostume(0.5f,()=>
					{
						_isApiConnecting = false;
					}));
				});
			}
			else if(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes.Count == 1)
			{
				_actorCanvas.SetShowActorMode(MUStoryEventActor.ShowMode.SELECT_CAST,()=>
				{
					_isApiConnecting = true;
					StartCoroutine(coWaitReadCostume(0.5f,()=>
					{
						_isApiConnecting = false;
					}));
				});
			}
			_bgCanvas.UpdateBG(MUStoryEventBackGround.TextureType.CAST);
		});
	}
	
	//コスチュームの読み込みを待つ
	private IEnumerator coWaitReadCostume(float waitTime, System.Action completion)
	{
		// Plain delay; completion runs once after waitTime seconds.
		yield return new WaitForSeconds(waitTime);
		completion();
	}
	
	public void OnPushEarlyUpdateActor()
	{
		// Passes the current NPC's costume list to the actor canvas.
		_actorCanvas.SetEvent3Singer(GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList).costumes);
	}
	#endregion
	
	#region - cast - 
	public void OnPushSelectCastActor()
	{
		_actorSelector.WaitLoading(() =>
		{
			// Rendition id 0 limits the choice to the singer shown on the actor canvas; otherwise
			// every performer of the repertoire is offered.
			if(_topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId == 0)
			{
				_actorSelector.SetActiveActors(new List<int>(){_actorCanvas.GetSingerId()}, true);
			}
			else
			{
				_actorSelector.SetActiveActors(_topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList(), false);
			}
			// Preselects the current performer; on confirm the chosen actor becomes the performer
			// and the status window is rebuilt.
			_actorSelector.selectedActor = (MUChara.ID)_actorCanvas.GetPerformerId();
			MUDCActorSelector.Show(_actorSelector, 
								() => 
									{
										_actorCanvas.SetPerformerCharaId(_actorSelector.selectedActor);
										_selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(),_seriesList,_topMenuCanvas.GetMusicUnit().repertoire.starAttr,_eventSpecialList, GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList));
									} , null,"パフォーマー選択", "決定","閉じる");
		});
	}

	public void OnPushShowStatusDetailButton()
	{
		MUSelectPerformanceDialogs.ShowStatusDetail(_actorCanvas.GetPerformerId(),_seriesList,_topMenuCanvas.GetMusicUnit().repertoire.starAttr);
	}

	public void OnPushBoostItem()
	{
		// After the boost item dialog reports back, the used item data is fetched again so the
		// boost window shows the new state.
		MUSelectPerformanceDialogs.ShowBoostItem(()=> {CallUseBoostItemDataApi(()=>{});});
	}
	
	public void OnPushSelectCastButton()
	{
		// StartActionPart runs when the start dialog confirms.
		MUSelectPerformanceDialogs.ShowStart(_topMenuCanvas.GetMusicUnit(), StartActionPart);
	}
	
	private void StartActionPart()
	{
		MUOwnUserData ownUser = MUGameManager.instance.ownUserData;
		var _musicUnit =  _topMenuCanvas.GetMusicUnit();
		
		// Blocks the start when tickets are below the stage cost: 2 tickets for a cost of 3 opens
		// the shortage dialog with a shortcut to the ticket shop.
		if (ownUser.ticket < _musicUnit.currentStage.cost)
		{
			MUDialogs.Show("チケット不足", "チケットが不足しています", delegate()
			{
				MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket, null, "閉じる", null, null, null);
			}, "チケット購入へ", null, "閉じる", null);
			return;
		}
		
		MUACStartData musicunitData =  new MUACStartData();

		MUActorData actorData = ownUser.GetActorData(_actorCanvas.GetPerformerId());
		var costumes = new List<MUCostumeData>();
		// Costume id 0 marks an empty slot and is skipped.
		foreach(int id in actorData.costumes) 
		{
			if (id != 0) costumes.Add(ownUser.costumes.AtId(id));
		}

		MUCostumeSettingJWData.CostumeSettingSeriesListInfo info = null;
		// Series info is looked up only when exactly two costumes are worn and they share a series
		// id. Series 5 and 5 finds the entry for 5, with the last match in _seriesList.result
		// winning; series 5 and 7 leaves info null.
		if (costumes.Count == 2 && costumes[0].seriesid == costumes[1].seriesid)
		{
			foreach(MUCostumeSettingJWData.CostumeSettingSeriesListInfo info2 in _seriesList.result) 
			{
				if (info2.costumeseriesid == costumes[0].seriesid)
				{
					info = info2;
				}
			}
		}

		// Status is computed from the actor, its raw costume ids including empty slots, the series
		// info and the repertoire's star attribute.
		var status = new MUOutputStatus.Status(actorData, actorData.costumes, info, 
			_topMenuCanvas.GetMusicUnit().repertoire.starAttr , null);
		
		MUSelectPerformanceJWData.PlayNPCSingerData npcData = GetNPCData(_topMenuCanvas.GetMusicUnit().repertoire.singerList);
		
		// NPC data must exist for the current repertoire's singer; its singerId string is parsed
		// to an int below.
		musicunitData.singerType = npcData.singerType;
		musicunitData.singerId = int.Parse(npcData.singerId);
		// The stage name comes from the first stage resource, and isSingerFollowed is always false
		// here.
		musicunitData.stageName = _musicUnit.currentStage.stageResourceList[0].resourceId;
		musicunitData.singerOwnerRank = npcData.singerOwnerRank;
		musicunitData.singerOwnerName = npcData.singerOwnerName;
		musicunitData.singerOwnerId = npcData.singerOwnerId;
		musicunitData.singerSkills = new List<MUSkillData>(){npcData.skill};
		musicunitData.actStatus = new MUActStatus{rhythm=status.rhythm,
			technique=status.technique,physical=status.physical,charisma=status.charisma };
		musicunitData.repertoireId = _musicUnit.repertoire.repertoireId;
		musicunitData.difficulty = _musicUnit.currentStage.difficulty;
		musicunitData.stageDisplayName = _musicUnit.repertoire.music.title;
		musicunitData.isSingerFollowed = false;
		musicunitData.eventRenditionId = _musicUnit.repertoire.eventRenditionId;
		musicunitData.performerId = (MUChara.ID)_actorCanvas.GetPerformerId();
		musicunitData.announceVoiceId = _musicUnit.repertoire.announceVoiceId;
		
		// Hands the assembled start data to the ActionPart scene.
		MUGameManager.instance.ChangeScene(MUSceneID.ActionPart, musicunitData, MUSceneTransitionType.ActionPart, true);

	}
	#endregion
	
	#endregion - Callback -
}
