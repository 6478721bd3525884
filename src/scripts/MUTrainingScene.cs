/*
 * Runs the training scene: it picks a character, lists that character's trainings from the server,
 * executes a chosen training and then replays the resulting status changes. SetupScene gets the
 * first character id from the tutorial, the caller's data or a server call, and CastChange loads
 * the actor appearance, the 2D model for the status window and the training list.
 * OnSelectTrainingListItem stores the server's execution result in exedata, which OnFinishDialog
 * and UpdateStatusUI read later, so those only work after a training has been executed. _charaId
 * is the shared current selection that asynchronous callbacks compare against.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Weltavan.ServerApi.SApis;

public class MUTrainingScene : MUScene
{
		

		[SerializeField]
		MUUILoadBackground[] _backgrounds;

		[SerializeField]
		MUTrainingCharactorStatusWindow _charawindow;
		[SerializeField]
		MUUIMenuRef _uiMenuRef;
		[SerializeField]
		GameObject _dialogRootObj;

		MUTrainingJWData.TrainingResponceData currenttrainingdata;
		MUTrainingJWData.TrainingExeResponceData exedata;
		MUTrainingJWData.TrainingListSendData senddata;
		MUActorData actordata;
		MUTrainingJWData.TrainingDetailData selecttraining;

		[SerializeField]	MUActorController _actor;
		[SerializeField]	TrainingAnimator _animation;
		[SerializeField]	MUTrainingListView _listview;
		[SerializeField]	MUUIButton _selectCastButton;

		/// <summary>
		/// Cache of loaded 2D character prefabs keyed by character id, filled in CastChange so that
		/// returning to a character skips reloading its model.
		/// </summary>
		Dictionary<int,GameObject> chara2ds = new Dictionary<int,GameObject>();

		/// <summary>
		/// 現在選択中のキャラクター
		/// </summary>
		int _charaId;

		/// <summary>
		/// キャラ選択UI制御管理
		/// </summary>
		MUActorSelector _actorSelector;

		/// <summary>
		/// キャラ数分存在するデフォルトプレハブ名辞書
		/// </summary>
		Dictionary<int, string> characterDefaultPrefabID=new Dictionary<int, string>(){
			{1,"momo_00200"},
			{2,"ayari_00200"},
			{3,"nanase_00200"},
			{4,"mashiro_00200"},
			{5,"yura_00200"},
			{6,"waon_00200"},
			{7,"hatsuhi_00200"},
			{8,"nao_00200"},			
		};

		protected override GameObject GetDialogRoot() {
			return _dialogRootObj;
		}

		/// <summary>
		/// シーンのBGM名。
		/// </summary>
		public override string bgmName { get { return "bgm_02";}}

		private string Getcharaidtopath(int charaid)
		{
			// FirstOrDefault yields a default pair for an unknown id, so this returns null when
			// the id is missing from characterDefaultPrefabID.
			return characterDefaultPrefabID.FirstOrDefault(k=>k.Key==charaid).Value;
		}

		protected override void Awake()
		{
			base.Awake();

			// チュートリアル中にアクターセレクタを開いた場合、
			// キャラセレクト実行を要求するアクションを登録する
			if (MUGameManager.Tutorial.isActive)
			{
				var exc_training_SelectCast = "training_SelectCast";
				// The command parameter is parsed as a character id, falling back to Unknown. The
				// command is unregistered on destroy so it does not outlive the scene. In this
				// mode the select button gets no listener.
				MUGameManager.Tutorial.RegistryExternalCommand(exc_training_SelectCast, param => 
					_actorSelector.SelectCastForTutorial(param.ParseForEnum(MUChara.ID.Unknown), (MUChara.ID)_charaId,
						exc_training_SelectCast, id => // キャラ切り替え実行
						{
							SetCast(id);
						}));

				onDestroy += () =>	MUGameManager.Tutorial.UnregistryExternalCommand(exc_training_SelectCast);
			}
			else
			{
				// キャラ選択ボタンのタップ
				_selectCastButton.onClick.AddListener(OnPressCastSelectButton);
			}
		}

	// シーン初期セットアップ
	// 各表示リソース読み込み、各画面初期設定など
    public override void SetupScene(object data_, System.Action<float> progress, System.Action completion)
    {

		// キャラ選択セットアップ
		_actorSelector = MUActorSelector.CreateAndLoadResources(this.transform);


		// チュートリアルチェック
		if(MUGameManager.Tutorial.sectionTarget=="Training:tut0130")
		{
			// This tutorial section skips the server call and starts with character id 2 at
			// progress 0.
			SetupScene(2,0,progress,completion);
			return;
		}

		// 強制コールバック用パラメータなければ通信
		if (data_ == null)
		{
			// The server chooses the first character; progress starts at 0.1 because this request
			// has already taken some time.
			MUServerApi.instance.InvokeWWW(new MUServerApisTraining.TrainingActorGet((api, responce) =>
			{
				var responceData = UU.JWData.Create<MUTrainingJWData.TrainingActorGetResponceData>(responce.data);
				SetupScene(responceData.actorid,0.1f,progress,completion);
			})); 
			return;	//コールバックでプログレス更新
		}
		else 
		{
			
			// data_ must be a boxed int here, otherwise the cast throws.
			SetupScene((int)data_,0.0f,progress,completion);
		}
    }
	
	private void SetupScene(int charaId, float startProgress, System.Action<float> progress, System.Action completion)
	{
		_charaId = charaId;
		
		progress(startProgress);
		// The coroutine defers CastChange by one frame while the resource group below starts
		// loading.
		StartCoroutine(coCastChange());
		
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

		_uiMenuRef.AddResourcesRequests(requests);

		// チュートリアルスライド画像
		var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Training, requests);		

		// 背景
		foreach (var back in _backgrounds)
		{
			back.AddResourcesRequests(requests);
		}
		
		// Group progress pv (0 to 1) is scaled into the range left after startProgress: with 0.1
		// and pv 0.5 the reported value is 0.1 + 0.5 * 0.9 = 0.55.
		UUResources.RequestGroup.LoadGroup(requests.ToArray(),
			result => 
			{
				MUTutorialSlide.Show(tutorialSlide, null, true);
				completion();
			},
			pv => progress(startProgress + pv * (1.0f - startProgress)));
	}

	/// <summary>
	/// キャラ選択ボタンタップ
	/// ※ほぼチュートリアル前提なので、パラメータ引き渡しが不可能な箇所もある。
	/// 改修する場合は切り分けなど検討下さい。
	/// </summary>
	void OnPressCastSelectButton()
	{
		// The dialog opens only after the selector's resources finish loading, and it is preset to
		// the current character.
		_actorSelector.WaitLoading(() => 
		{
			_actorSelector.selectedActor = (MUChara.ID)_charaId;
			MUDCActorSelector.Show(_actorSelector, () => 
			{
				SetCast(_actorSelector.selectedActor);
			}, null, null, null, null, null);
		});
	}

	public void ActorSetUp(System.Action<float> progress = null, System.Action completion = null)
	{
		List <UUResources.IRequest> requests = new List<UUResources.IRequest>();
		
		// Both callbacks are optional; the null checks let CastChange call this with no arguments.
		_animation.AddStudenetActorResourcesRequests(requests);
		
		UUResources.RequestGroup.LoadGroup(requests.ToArray(),
		   result =>
		{
			if (completion != null) 
			{ 
				completion(); 
			}
		},
		  (UUResources.OnProgress)(pv => 
		{
			if (progress != null) 
			{
				progress(pv);
			}
		}
		));
	}
	
	/// <summary>
	/// 表示するキャラクターを切り替える
	/// </summary>
	/// <param name="charaId"></param>
	void SetCast(MUChara.ID charaId)
	{
		_charaId = (int)charaId;
		CastChange();
	}

	/// <summary>
	/// 表示するキャラクターを切り替える
	/// </summary>
	void CastChange()
	{
		// Appearance, actor resources, status window and training list are all rebuilt for
		// _charaId on each switch.
		this.actordata = MUGameManager.instance.ownUserData.GetActorData(_charaId);

		MUActorAppearances appearances = actordata.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);

		_animation.SetStudentAppearances(appearances);

		ActorSetUp();

		senddata = new MUTrainingJWData.TrainingListSendData();

		senddata.actorid = _charaId;

		if (chara2ds.Any(k => k.Key == _charaId))
		{
			_charawindow.SetInfo(actordata,chara2ds[_charaId]);
		}
		else
		{
			// The id is captured at request time. If the user switches again before the load ends,
			// the prefab is still cached, but the window is updated only while that id is still
			// current.
			int loadCharaId = _charaId;
			UUResources.RequestGroup.LoadGroup(new UUResources.IRequest[]
			{
				new UUResources.Request<GameObject>(Getcharaidtopath(loadCharaId), result =>
				{
					if (result.code == UUResources.ResultCode.Success)
					{ 
						chara2ds.SafeAdd(loadCharaId, result.asset);

						if (loadCharaId == _charaId)
						{
							_charawindow.SetInfo(actordata,result.asset);
						}
					}
				})
			}, "actor2d");
		}

		// The list view is initialised in the completion callback, after the response has been
		// parsed into currenttrainingdata.
		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{new MUServerApisTraining.TrainingActorList(senddata, (api,responce) => 
		{ 
			currenttrainingdata = UU.JWData.Create<MUTrainingJWData.TrainingResponceData>(responce.data);

		})},()=> 
		{
			_listview.Init(currenttrainingdata,actordata);
		});
	}

	IEnumerator coCastChange()
	{
		yield return null;
		CastChange();
		yield return null;
	}

	public void OnSelectTrainingListItem(MUTrainingJWData.MUTrainingTrainingListItemViewInfo item)
	{
		// Kept for the finish dialog and GoStory, which run after the training animation.
		this.selecttraining = item.detaildata;
		MUTrainingJWData.TrainingExeSendData sendData = new MUTrainingJWData.TrainingExeSendData();
		sendData.actorid = _charaId;
		sendData.trainingid = item.detaildata.trainingId;

		MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]{new MUServerApisTraining.TrainingActorExe(sendData, (api, responce) => 
		{ 
			exedata = UU.JWData.Create<MUTrainingJWData.TrainingExeResponceData>(responce.data);
			// Response code 8001 shows a notice dialog from inside the response callback.
			if (responce.code == 8001)
			{
				// 実行可能回数を超えた為処理ここで中断
				MUDialogs.Show("トレーニング実行不可", "実行可能回数を超えています", null, "閉じる", null, null, null);
			}
		})}, () =>
		{
			_animation.PlayTrainingAnimation(item);
		});
	}

	public void OnFinishDialog()
	{
		// ダイアログ表示
		MUTrainingDialog.ShowTrainingFinishDialog(exedata, selecttraining,actordata, "トレーニング結果", "閉じる", null, () =>
		{
			UpdateStatusUI();
		}, null, null);

	}



	private void GoStory()
	{
		// A coachid above 10 opens that coach's story; otherwise the current character's story is
		// opened.
		if (selecttraining.coachid > 10)
			MUGame.ChangeScene(MUSceneID.CharacterStory, MUCharacterStoryManager.SetupData.New( selecttraining.coachid),MUSceneTransitionType.QuickStar);
		else
			MUGame.ChangeScene(MUSceneID.CharacterStory,MUCharacterStoryManager.SetupData.New(_charaId),MUSceneTransitionType.QuickStar);
	}

	/// <summary>
	/// ステータス表示変更
	/// </summary>
	public void UpdateStatusUI()
	{
		// There are four branches: status up or not, each with or without unlocked stories. A
		// status gain uses the multiple animation when upstatuscount exceeds 1 and the single one
		// otherwise. The status dialog then chains the unlock dialog when stories were unlocked.
		// That dialog names only the first unlocked story, and its confirm button calls GoStory.
		if (exedata.allstatus.isStatusUp)
		{
			if (exedata.allstatus.unlockstorys.Count > 0)
			{
				//ストーリー解放あればここで実行
				if (exedata.allstatus.upstatuscount > 1)
				{
					_charawindow.UpdateInfoStatusUpMultiple(exedata.allstatus, exedata.allstatus.upstatuscount, () =>
					{ 
						MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(_charaId), "閉じる", null,
							() => 
							{
								MUTrainingDialog.ShowUnlockStoryDialog("新規ストーリー解放", exedata.allstatus.unlockstorys[0].storyname, "ストーリーへ", "閉じる",
									() => 
									{
										GoStory();
									},
									()=>
									{
										return;
									});
							});
					});
				}
				else
				{
					_charawindow.UpdateInfoStatusUpSingle(exedata.allstatus, () =>
					{
						MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(_charaId), "閉じる", null,
							() => 
							{
								MUTrainingDialog.ShowUnlockStoryDialog("新規ストーリー解放", exedata.allstatus.unlockstorys[0].storyname, "ストーリーへ", "閉じる",
									() => 
									{
										GoStory();
									},
									()=>
									{
										return;
									});
							});
					});
				}
			}
			else
			{
				// なければ通常
				if (exedata.allstatus.upstatuscount > 1)
				{
					_charawindow.UpdateInfoStatusUpMultiple(exedata.allstatus, exedata.allstatus.upstatuscount, () =>
					{ 
						MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(_charaId), "閉じる");
					});
				}
				else
				{
					_charawindow.UpdateInfoStatusUpSingle(exedata.allstatus, () =>
						{

							MUTrainingDialog.ShowTrainingStatusUpDialog(exedata, "ステータス上昇", MUChara.Infos.GetName(_charaId), "閉じる");

						});
				}
			}
		}
		else
		{
			//ここもストーリー解放あればここで実行
			if (exedata.allstatus.unlockstorys.Count > 0)
			{
				// Without a status gain only the bars animate, followed by the unlock dialog when
				// a story was unlocked.
				_charawindow.UpdateInfoBaranimationOnly(exedata.allstatus, () =>
				{
					MUTrainingDialog.ShowUnlockStoryDialog("新規ストーリー解放", exedata.allstatus.unlockstorys[0].storyname, "ストーリーへ", "閉じる",
								() => 
								{
									GoStory();
								},
									() => 
								{
									return;
								});
				});
			}
			else
			{
			    // なければ通常
				_charawindow.UpdateInfoBaranimationOnly(exedata.allstatus, null);

			}
		}
		// Money and the training list update right away, without waiting for the animations or
		// dialogs started above.
		MUGameManager.instance.ownUserData.enne = exedata.allstatus.money;
		_listview.UpdateList(exedata.groupTrainingList);
	}

	public void OnPressBackButton()
	{
		MUGameManager.instance.GoBackToPrevScene();
	}
}
