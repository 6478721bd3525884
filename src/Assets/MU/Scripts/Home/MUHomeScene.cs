/*
 * Runs the home screen. SetupScene fetches home voice situations and home data in one server
 * batch, then LoadLayout loads a random actor layout, the studio model, menu assets, tutorial
 * slides and optional friend bonus icons. After one frame, LoadResources loads actor appearances,
 * voices and banners before completion is reported. Choosing an actor, by a tap in 3D or by a menu
 * button, snapshots camera, actor and tab state into InfoBeforeSelection. It then fades the home
 * UI out and moves the camera to the actor. UnselectActor restores that snapshot. _selectedActor
 * and _viewMode together decide which UI UpdateViewMode shows, and most transitions lock the UI
 * until their animation callback unlocks it.
 */
using System;
using System.Collections.Generic;
using UU;
using static UU.JWData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MUHomeScene : MUScene {

	const float		FADE_TIME = 0.3f;

	/// <summary>
	/// Snapshot taken by SelectActor before it changes anything, so UnselectActor can return the
	/// camera, actor facing, motion and menu tab to their prior values. The constructor reads
	/// owner._selectedActor, so that field must already hold the new actor.
	/// </summary>
	struct InfoBeforeSelection
	{
		public readonly Vector3 cameraPosition;
		public readonly Vector3 cameraDirection;
		public readonly Vector3 actorDirection;
		public readonly MUActor.MotionID motion;
		public readonly int tabIndex;

		public
		InfoBeforeSelection(MUHomeScene owner)
		{
			this.cameraPosition = owner._3DController.cameraPosition;
			this.cameraDirection = owner._3DController.cameraDirection;
			this.actorDirection = owner._selectedActor.actor.localDirection;
			this.motion = owner._selectedActor.motion;
			this.tabIndex = owner._uiMenuRef.uiMenu.tabIndex;
		}
	}

	////////////////////////////////////////////////////////////////

	[SerializeField] Canvas							_uiDialog;
	[SerializeField] MUHome3DController2			_3DController;
	[SerializeField] MUHomeActorLayout				_currentLayout;
	[SerializeField] Transform						_roomRoot;
	[SerializeField] MUHomeBalloonButton[]			_balloonButtons;
	[SerializeField] MUUIMenuRef					_uiMenuRef;
	[SerializeField] UUUIAlphaAnimationCanvasGroup	_uiHeader;
	[SerializeField] MUHomeUIUserStatus				_userStatus;
	[SerializeField] MUUIBadge						_missionNumberBadge;
	[SerializeField] MUUIBadge						_presentNumberBadge;
	[SerializeField] MUUIBanner						_banner;
	[SerializeField] GameObject						_uiMissionSpecialHighlight;
	[SerializeField] UUAlphaAnimation				_uiIntensiveMissionInfo;
	[SerializeField] Text							_uiIntensiveMissionDateText;
	[SerializeField] UUAlphaAnimation				_uiHowto;
	[SerializeField] UUAlphaAnimation				_uiGallery;
	[SerializeField] UUAlphaAnimation				_uiViewBtn;
	[SerializeField] UUAlphaAnimation				_uiViewMenu;
	[SerializeField] UUUIAlphaAnimationCanvasGroup	_uiRight;

	/// <summary>
	/// Prefab names under "Home/ActorLayout/"; LoadLayout picks one at random, so the array must
	/// not be empty.
	/// </summary>
	[SerializeField] string[]						_layouts;


	MUHomeData					_homeData;
	/// <summary>
	/// The single running update animation; PlayMainAnim stops the previous one before starting
	/// another.
	/// </summary>
	UUUpdate					_mainAnim			= null;
	MUHomeActor					_selectedActor		= null;
	MUOwnUserData				_playerData			= null;
	MUVoiceJWData.VoicePlayData	_voicePlayData		= null;
	/// <summary>
	/// True while view mode hides the home UI; it also stops SelectActor from showing balloon
	/// buttons.
	/// </summary>
	bool						_viewMode			= false;
	InfoBeforeSelection			_infoBeforeSelection;


	protected override
	GameObject		GetDialogRoot()
	{
		return _uiDialog.gameObject;
	}

	protected override void
	Awake()
	{
		base.Awake();

		// The clicked menu button's transform name is used as the character key for
		// SelectActor(string).
		_uiMenuRef.onClickButton += (MUIButton button) => SelectActor(button.transform.name);
	}

	public override void
	SetupScene(
		System.Object		data,
		Action<float>		progress,
		Action				completion
	)
	{
		_playerData = MUGameManager.instance.ownUserData;

		// Both requests go out together; the completion callback then starts LoadLayout, which
		// relies on _homeData and _voicePlayData having been set by the response handlers.
		MUServerApi.instance
			.InvokeWWWMultiple(
				new UU.ServerApi.IApi[]
				{
					new Weltavan.ServerApi.SApis.Voice.SituationList(
						"home",
						( UU.ServerApi.IApi api, UU.ServerApi.Response responce ) => {
							// _voicePlayData stays null when the list cannot be built; voice
							// loading and playback then skip.
							var list = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);
							if (list != null)
								_voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData(list);
						}
					),
					new Weltavan.ServerApi.SApis.User.HomeData(
						( UU.ServerApi.IApi api, UU.ServerApi.Response response ) => {
							_homeData = UU.JWData.Create<MUHomeData>(response.data);
							UpdateBadge(_homeData);
							_userStatus.UpdateStatus();
							_uiMissionSpecialHighlight.SetActive(_homeData.missionLimited);

							// 高難度
							if ( _homeData.hasNextMissionDate == true ) {
								_uiIntensiveMissionInfo.SetActive(true);
								// Month and day without leading zeros, time in 24-hour form.
								_uiIntensiveMissionDateText.text = _homeData.nextMissionDate.ToString("M月d日 HH:mm");
							} else {
								_uiIntensiveMissionInfo.SetActive(false);
							}
						}
					)
				},
				() => {
					LoadLayout(progress, completion, data);
				}
			);
	}

	void
	UpdateBadge(
		MUHomeData data
	)
	{
		// A null result is ignored, so the badges keep their last numbers.
		if (data == null)
			return;

		_missionNumberBadge.number = data.mission;
		_presentNumberBadge.number = data.present;
	}

	public void
	UpdateBadge(
		Action completion = null
	)
	{
		// Fetches home data again just to refresh the badge counts; completion runs only inside
		// the response handler.
		MUServerApi.instance
			.InvokeWWW(
				new Weltavan.ServerApi.SApis.User.HomeData(
					( UU.ServerApi.IApi api, UU.ServerApi.Response response ) => {
						UpdateBadge(UU.JWData.Create<MUHomeData>(response.data));
						if (completion != null)
							completion();
					}
					)
				);
	}

	void
	LoadLayout(
		Action<float>		progress,
		Action				completion,
		System.Object		data = null
	)
	{
		// Random.Range with ints excludes the upper bound, so every index from 0 to Length-1 can
		// be picked.
		var layoutName = _layouts[UnityEngine.Random.Range(0, _layouts.Length)];
		var requests = new List<UUResources.IRequest>();

		// The returned slide is later passed to MUTutorialSlide.Show after loading finishes.
		var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Home, requests);

		_uiMenuRef.AddResourcesRequests(requests);
		requests.Add(
			new UUResources.Request<GameObject>(
				"Home/ActorLayout/" + layoutName,
				( UUResources.Result<GameObject> result ) => {
					// On a failed load _currentLayout keeps its serialized value, which the
					// completion callback below still uses.
					if (result.asset != null)
						_currentLayout = transform.AddChild<MUHomeActorLayout>(result.asset);
				}
			)
		);

		requests.Add(
			new UUResources.Request<GameObject>(
				"model/mdl_home_studio",
				( UUResources.Result<GameObject> result ) => {
					if (result.asset != null) {
						GameObject obj = _roomRoot.AddChild(result.asset);

						MUMirrorReflection[] mur = obj.GetComponentsInChildren<MUMirrorReflection>();
						foreach( MUMirrorReflection m in mur ) {
							// Each mirror in the studio model is given the scene's 3D camera.
							m.mainCamera = _3DController.camera3D;
						}
					}
				}
			)
		);

		// Friend bonus data is only present when the scene was entered with a login bonus
		// aggregate result.
		MULoginBonusJWData.AggregateResultResponce friendBonusResponseData = data as MULoginBonusJWData.AggregateResultResponce;
		MULoginBonusJWData.HomeSetupData friendBonusData = null;
		if ( friendBonusResponseData != null ) {
			// Created empty now; AddFriendBonusResourcesRequests fills it once its icon group has
			// loaded.
			friendBonusData = new MULoginBonusJWData.HomeSetupData();

			AddFriendBonusResourcesRequests(	requests,
											friendBonusResponseData,
											friendBonusData  );
		}

		Action afterTutorialAction = () => {
			bool   infoOnceADay     = MUStorageParam<MUConfigParam>.ReadIntBool( "InfoOnceADay",       false );
			bool   infoOnceADayRead = MUStorageParam<MUConfigParam>.ReadIntBool( "InfoOnceADayReaded", false );

			// Info is shown when it has not been marked read, or when the once-a-day option is off
			// and the server reports new info. Example: read true, option false, newInfoFlg true
			// gives true, so info shows.
			if ( ( infoOnceADayRead == false ) || ( infoOnceADay == false && _homeData.newInfoFlg == true ) ) {
				ShowInfo(
					true,
					() => {
						// The read flag is written only after the info dialog completes; the
						// friend bonus dialog then follows it.
						MUStorageParam<MUConfigParam>.Write( "InfoOnceADayReaded", true );

						// 仲良し
						if ( friendBonusData != null ) {
							MUDialogs.ShowFriendBonus( friendBonusData );
						}
					}
				);
			} else {
				// 仲良し
				if ( friendBonusData != null ) {
					// No info to show, so the friend bonus dialog, if any, appears at once.
					MUDialogs.ShowFriendBonus( friendBonusData );
				}
			}
		};

		UUResources.RequestGroup.LoadGroup(
			requests.ToArray(),
			( UUResources.Result<UnityEngine.Object> result ) => {

				// Runs after the first load group; cameraTransforms[0] is the default home view
				// that UnselectActor also returns to.
				_3DController.onSelectedActor		+= OnSelectedActor;
				_3DController.rotationMode			= MUHome3DController2.RotationMode.LookAround;
				_3DController.canActorSelection		= true;
				_3DController.cameraTransform		= _currentLayout.cameraTransforms[0];
				_3DController.viewBase				= _3DController.cameraTransform;

				// 実体化ワークアラウンド
				this.DelayActionWithFrameCount(
					() => {
						// The second load fills the 0.1 to 1.0 part of the progress bar. Example:
						// pv 0.5 reports 0.1 + 0.45 = 0.55.
						LoadResources(
							( float pv ) => progress(0.1f + pv * 0.9f),
							() => {
								// Places the UI by what is visible. With no banner pages the
								// banner is hidden and mission info moves to y 500. With pages and
								// mission info shown, info sits at 290 and the right UI drops to
								// -40.
								if (_banner.pageCount == 0)
								{
									_banner.SetActive(false);
									if (_uiIntensiveMissionInfo.gameObject.activeSelf)
									{
										_uiIntensiveMissionInfo.transform.SetLocalPositionY(500.0f);
									}
								}
								else if (_uiIntensiveMissionInfo.gameObject.activeSelf)
								{
									_uiIntensiveMissionInfo.transform.SetLocalPositionY(290.0f);
									_uiRight.transform.SetLocalPositionY(-40.0f);
								}
								completion();

								if (MUGameManager.Tutorial.isActive == false) {
									// Show returning false means no slide was shown, so the
									// follow-up action runs directly.
									if (MUTutorialSlide.Show(tutorialSlide, afterTutorialAction, true) == false) {
										afterTutorialAction();
									}
								}
							}
						);
					},
					1
				);
			},
			( float pv ) => progress(pv * 0.1f)
		);
	}

	void
	AddVoiceResourcesRequests(
		List<UUResources.IRequest>	requests,
		MUChara.ID					id
	)
	{
		if (_voicePlayData != null)
		{
			var stListData = _voicePlayData.GetSTDataList(id);
			// Only characters that have situation data get voice requests.
			if (stListData != null)
				stListData.AddResourcesRequests(requests);
		}
	}

	void
	AddActorResourcesRequests(
		List<UUResources.IRequest>	requests,
		MUActorAppearances			aap,
		MUHomeActor					actor
	)
	{
		// The appearance callback runs whatever the result code is.
		requests.Add(MUActor.GetLoadRequests(aap, actor.actSet, ( UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions ) => actor.SetAppearance(ars, motions)));
	}

	public void
	LoadResources(
		Action<float> progress,
		Action completion
	)
	{
		// Character IDs 1 to 8, minus the favorite. favoriteActorId must be in that range or
		// RemoveAt throws. Example: favorite 3 removes index 2, leaving seven IDs.
		var charas = new List<MUChara.ID>();
		for (int i = 1; i <= 8; ++i)
			charas.Add((MUChara.ID)i);
		charas.RemoveAt((int)_playerData.favoriteActorId - 1);

		var shuffleCharas = new List<MUChara.ID>();
		// Shuffles by repeatedly moving a random remaining ID to the new list until the source is
		// empty.
		while (charas.Count > 0) {
			var i = UnityEngine.Random.Range(0, charas.Count);
			shuffleCharas.Add(charas[i]);
			charas.RemoveAt(i);
		}

		var requests = new List<UUResources.IRequest>();
		// The favorite always gets the layout's favoriteActor slot; the others fill otherActors in
		// shuffled order.
		AddActorResourcesRequests(requests, _playerData.favoriteActorAppearances, _currentLayout.favoriteActor);
		AddVoiceResourcesRequests(requests, _playerData.favoriteActorId);

		int p = 0;
		foreach (var chara in shuffleCharas) {
			// Extra characters are dropped when the layout has fewer slots than the seven others.
			if (p >= _currentLayout.otherActors.Length)
				break;

			AddActorResourcesRequests(requests, _playerData.GetActorAppearances(chara), _currentLayout.otherActors[p]);
			AddVoiceResourcesRequests(requests, chara);

			++p;
		}

		// バナー
		List<MUUIPager.PageInfo> bnrs = new List<MUUIPager.PageInfo>();
		if (_homeData.carousel.Count > 0) {
			foreach (MUHomeData.Carousel carousel in _homeData.carousel) {
				// Only image URLs that begin with "http" become banner pages; others are skipped.
				if (carousel.imageUrl.IndexOf("http") == 0) {
					MUHomeData.Carousel tmp = carousel;
					bnrs.Add(
						new MUUIPager.PageInfo(
							 tmp.imageUrl, tmp.category
						)
					);
				}
			}

			// The banner gets requests only when at least one page qualified, so pageCount can
			// stay 0.
			if (bnrs.Count > 0) {
				_banner.AddResourcesRequests(bnrs, requests);
			}
		}

		UUResources.RequestGroup.LoadGroup(
			requests.ToArray(),
			( UUResources.Result<UnityEngine.Object> result ) => {
				completion();
			},
			( float pv ) => progress(pv),
			"home"
		);
	}

	void
	PlayMainAnim(
		UUUpdate	uu
	)
	{
		// Stops any current animation so only one drives camera and actor steps at a time.
		UUUpdate.Stop(ref _mainAnim);
		_mainAnim = uu;
		this.Loop(
			() => {
				// Loop repeats while Update returns true; once it returns false, _mainAnim is
				// cleared.
				var result = uu.Update(Time.deltaTime);
				if (!result)
					_mainAnim = null;
				return result;
			}
		);
	}

	void
	SetActiveGoBackButton(
		bool		value,
		Action<bool>	completion = null
	)
	{
		// The UI stays locked until the go-back button animation reports back.
		MUGameManager.instance.LockUI();

		_uiMenuRef.uiMenu.SetActiveGoBackButton(
			value,
			true,
			( bool finished ) => {
				if (finished)
				{
					// The go-back action is hooked up only after the button has finished
					// appearing.
					if (value)
						SetOnClickForGoBack(UnselectActor);
				}
				MUGameManager.instance.UnlockUI();
				if (completion != null)
					completion(finished);
			}
		);
		// When hiding, the handler is removed at once, before the animation ends, so the button
		// cannot trigger UnselectActor while fading.
		if (!value)
			SetOnClickForGoBack(null);
	}

	void
	SetOnClickForGoBack(
		Action			action
	)
	{
		// Clearing first keeps at most one go-back handler.
		_uiMenuRef.uiMenu.onGoBack.RemoveAllListeners();
		if (action != null)
		{
			_uiMenuRef.uiMenu.onGoBack.AddListener(() => action());
		}
	}

	void
	SetOnClickFor3DController(
		Action			action
	)
	{
		_3DController.onClick.RemoveAllListeners();
		if (action != null)
		{
			// Replaces any previous tap handler; each tap plays the cancel sound before the
			// action.
			_3DController.onClick.AddListener(() => { MUGameManager.instance.SEPlayCancel(); action(); });
		}
	}


	void
	UnselectActor()
	{
		// Nothing to undo when no actor is selected.
		if (_selectedActor == null)
			return;
		MUGameManager.instance.LockUI();

		// Kept locally because _selectedActor is cleared at the end of this method, before the
		// queued camera step runs.
		var acon = _selectedActor;

		// Position 0 returns the layout to its unselected arrangement.
		_currentLayout.selectedPositionNo = 0;
		_3DController.rotationMode = MUHome3DController2.RotationMode.LookAround;
		_3DController.canActorSelection = true;

		acon.RotateLocal(_infoBeforeSelection.actorDirection, 0.5f);

		foreach (var b in _balloonButtons)
			b.Hide();

		// After FADE_TIME the camera returns to the snapshot position. The lock from the start of
		// this method is released in the MoveCamera callback.
		PlayMainAnim(
			UUUpdateQueues.New(
				new List<UUUpdate>
				{
					UUUpdateWaitAction.New(
						FADE_TIME,
						() => {
							_3DController.MoveCamera(
								_infoBeforeSelection.cameraPosition,
								0.0f,
								_infoBeforeSelection.cameraDirection,
								( bool finished ) => {
									_3DController.viewBase = _currentLayout.cameraTransforms[0];
									MUGameManager.instance.UnlockUI();
								}
							);
							acon.motion = _infoBeforeSelection.motion;
							acon.hasAnimatorUpdate = true;
						}
					)
				}
			)
		);

		_uiMenuRef.uiMenu.SetActiveFooterCast(
			_uiMenuRef.prefabMenuFooterCast,
			true
		);
		_uiMenuRef.uiMenu.SetActiveFooter(
			true,
			true
		);
		// Restores the menu tab that was active before selection.
		_uiMenuRef.uiMenu.tabIndex = _infoBeforeSelection.tabIndex;
		SetOnClickFor3DController(null);

		SetActiveGoBackButton(
			false,
			( bool finished ) => {
				// Home UI fades back only if the go-back button finished hiding; mission info
				// returns only when a next mission date exists.
				if (finished) {
					_uiHeader.Fade(1.0f, FADE_TIME);
					_uiRight.Fade(1.0f, FADE_TIME);
					_uiHowto.Fade(1.0f, FADE_TIME);
					_uiGallery.Fade(1.0f, FADE_TIME);
					_banner.Show(FADE_TIME);

					// 高難度
					if ( _homeData.hasNextMissionDate == true ) {
						_uiIntensiveMissionInfo.Fade(1.0f, FADE_TIME);
					}
				}
			}
		);

		_selectedActor = null;
	}

	void
	SelectActor(
		MUHomeActor		acon
	)
	{
		// Selecting the current actor again does nothing, so the snapshot is not overwritten.
		if (_selectedActor == acon)
			return;

		// Set before the snapshot because InfoBeforeSelection reads the selected actor's direction
		// and motion.
		_selectedActor = acon;
		_infoBeforeSelection = new InfoBeforeSelection(this);

		MUGameManager.instance.LockUI();

		_3DController.rotationMode = MUHome3DController2.RotationMode.None;
		_3DController.canActorSelection = false;
		_uiMenuRef.uiMenu.SetActiveFooter(
			false,
			true,
			( finished ) => {
				_uiMenuRef.uiMenu.SetActiveFooterCast(null, true);
			}
		);

		// The go-back button appears only after the header has fully faded out.
		_uiHeader.Fade(0.0f, FADE_TIME, ( bool finished ) => {
			if (finished)
				SetActiveGoBackButton(true);
		});
		_uiRight.Fade(0.0f, FADE_TIME);
		_uiHowto.Fade(0.0f, FADE_TIME);
		_uiGallery.Fade(0.0f, FADE_TIME);
		_banner.Hide(FADE_TIME);
		_uiIntensiveMissionInfo.Fade(0.0f, FADE_TIME);

		acon.PickAnimation();
		Action onSelected = null;
		// One-shot handler: it unsubscribes itself on first call, so later layout selections do
		// not replay this sequence.
		onSelected = () => {
			_currentLayout.onSelected -= onSelected;

			var target = acon.lookAtPosition;
			MUGameManager.instance.SEPlaySelect();
			onSelected = null;

			acon.hasAnimatorUpdate = false;
			acon.motion = MUActor.MotionID.Idle;
			acon.eye = MUActor.EyeType.Normal;
			acon.mouth = MUActor.MouthType.Normal;
			acon.emotion = MUActor.EmotionID.None;

			// Queued steps: after 0.1 s the camera moves to the actor, who turns toward the old
			// camera position. After 0.5 s the actor waves, balloons show unless in view mode and
			// a random voice plays. After 0.6 s the actor returns to idle.
			PlayMainAnim(
				UUUpdateQueues.New(
					new List<UUUpdate> {
						UUUpdateWaitAction.New(0.1f, () => {
								_3DController.MoveCamera(
									target,
									4.0f,
									( bool finished ) => {
										_3DController.target = target;
										_3DController.viewBase = _3DController.cameraTransform;
										_3DController.rotationMode = MUHome3DController2.RotationMode.LookAt;
										SetOnClickFor3DController(UnselectActor);
										// Releases the lock taken above; a tap on the 3D view now
										// unselects.
										MUGameManager.instance.UnlockUI();
									}
								);
								acon.Rotate(_infoBeforeSelection.cameraPosition - target, 0.5f);
							}
						),
						UUUpdateWaitAction.New(0.5f, () => {
								acon.motion = MUActor.MotionID.WaveHands;
								acon.eye = MUActor.EyeType.Smile;
								if (_viewMode == false)
								{
									foreach (var b in _balloonButtons)
										b.Show();
								}
								if (_voicePlayData != null)
									_voicePlayData.Play(acon.charaId, MUVoiceJWData.SituationType.Random);
							}
						),
						UUUpdateWaitAction.New(0.6f, () => {
								acon.motion = MUActor.MotionID.Idle;
								acon.eye = MUActor.EyeType.Normal;
							}
						)
					}
				)
			);
		};
		// Subscribed before the position is changed so the layout's selection event is not missed.
		_currentLayout.onSelected += onSelected;
		_currentLayout.selectedPositionNo = acon.positionNo;
	}

	void
	SelectActor(
		string		key
	)
	{
		// The key is lowercased before lookup; a null entry or a character missing from the layout
		// selects nothing.
		var chara = MUChara.Infos[key.ToLower()];
		if (chara != null) {
			var acon = _currentLayout.FindActor(chara.intValue);
			if (acon != null)
				SelectActor(acon);
		}
	}

	public void
	OnSelectedActor(
		MUHomeActor		acon
	)
	{
		SelectActor(acon);
	}

	public void
	OnCharacterStory()
	{
		// Uses _selectedActor, so this and the other selected-actor actions below apply only while
		// an actor is selected.
		var data = MUCharacterStoryManager.SetupData.New(_selectedActor.appearance.chara);
		MUGameManager.instance.ChangeScene(MUSceneID.CharacterStory, data);
	}

	public void
	OnMission()
	{
		MUGame.ChangeScene(MUSceneID.Mission, MUSceneTransitionType.Fade);
	}

	public void
	OnPresent()
	{
		MUPresentDialog.ShowPresentListDialog();
	}

	public void
	OnProfile()
	{
		MUGame.ChangeScene(
			MUSceneID.CharacterStatus,
			new MUCastScene.SetupData(MUCastScene.SceneMode.Profile, _selectedActor.appearance.chara)
		);
	}

	public void
	OnTraining()
	{
		MUGame.ChangeScene(MUSceneID.Training, _selectedActor.appearance.chara);
	}

	// 着替え
	public void
	OnChangeCostume()
	{
		MUGame.ChangeScene(MUSceneID.EditCostume, _selectedActor.appearance.chara);
	}

	// 強化
	public void
	OnStrengthenCostume()
	{
		MUGame.ChangeScene(MUSceneID.CostumeReinforce, _selectedActor.appearance.chara);
	}

	// 作る
	public void
	OnCreateCostume()
	{
		// Opens the costume making scene on its create screen for the selected actor.
		MUMakeCostumeManager.SetupData data = new MUMakeCostumeManager.SetupData();

		data.actorId   = _selectedActor.appearance.chara;
		data.showCanvas = MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME;

		MUGame.ChangeScene(MUSceneID.MakeCostume, data);
	}

	public void
	OnInfo()
	{
		ShowInfo(
			false,
			null
		);
	}

	private void
	ShowInfo(
		bool	showCheckBox,
		Action	completion
	)
	{
		MUServerApi.instance
			.InvokeWWW(
				new Weltavan.ServerApi.SApis.Page(
					"info",
					( UU.ServerApi.IApi api, UU.ServerApi.Response result ) => {
						// On a nonzero code nothing is shown and completion is never called, so
						// the read flag and friend bonus steps waiting on it do not run.
						if (result.code == 0) {
							var content = MUDCInfo.GetContent();
							// The page URL comes from the response's "url" entry; the checkbox
							// starts from the stored once-a-day setting.
							content.SetContent(UU.SafeValue.GetString(result.data as System.Collections.IDictionary, "url", string.Empty), showCheckBox, MUStorageParam<MUConfigParam>.ReadIntBool("InfoOnceADay", false));

							MUContentDialog
								.GetContentDialog(
									false,
									true,
									null
								)
								.ShowWithButton( "お知らせ", content,
												 () => {
													// Stores the checkbox state, which LoadLayout reads
													// next time to decide whether info shows.
													MUStorageParam<MUConfigParam>.Write
																( "InfoOnceADay", content.isCheckedOnceADay );
												 },
												 "閉じる",
												 null, null,
												 completion );
						}
					}
				)
			);
	}

	//-------------------------------------------------------------------------
	public void
	OnHowto()
	{
		MUServerApi.instance
			.InvokeWWW(
				new Weltavan.ServerApi.SApis.Tips.List(
					( UU.ServerApi.IApi api, UU.ServerApi.Response result ) => {
						if (result.code == 0) {
							// The tips list is read from the response's "list" entry.
							var tpData = UU.JWData.Create<UU.JWDataList<MUDCHowtoItemView.HowtoInfo>>(result.data as System.Collections.IDictionary, "list");

							MUDCHowto.Show( tpData );
						}
					}
				)
			);
	}

	//-------------------------------------------------------------------------
	public void
	OnViewModeButton()
	{
		_viewMode = true;
		UpdateViewMode();
	}

	public void
	OnEndViewModeButton()
	{
		_viewMode = false;
		UpdateViewMode();
	}

	public void
	OnHideViewMenu()
	{
		SetHiddenViewMenu(true);
	}

	//-------------------------------------------------------------------------
	public void
	OnGallery()
	{
		MUGame.ChangeScene(MUSceneID.Gallery);
	}

	//-------------------------------------------------------------------------
	private void
	SetHiddenViewMenu(
		bool	hidden
	)
	{
		MUGameManager.instance.LockUI();

		// Once the fade ends, a tap on the 3D view is rebound. While the menu is hidden a tap
		// shows it again; otherwise a tap unselects the actor if one is selected, or does nothing.
		_uiViewMenu.Fade(
			hidden ? 0.0f : 1.0f,
			FADE_TIME,
			( bool finished ) => {
				if (hidden)
					SetOnClickFor3DController(() => SetHiddenViewMenu(false));
				else if (_selectedActor != null)
					SetOnClickFor3DController(UnselectActor);
				else
					SetOnClickFor3DController(null);
				MUGameManager.instance.UnlockUI();
			}
		);
	}

	//-------------------------------------------------------------------------
	private void
	UpdateViewMode()
	{
		MUGameManager.instance.LockUI();

		// Four cases: view mode on or off, with or without a selected actor. Without one, the
		// whole home UI fades. With one, only the footer, balloons and go-back button change.
		if (_selectedActor == null)
		{
			if (_viewMode)
			{
				_uiHeader.Fade(0.0f, FADE_TIME);
				_uiRight.Fade(0.0f, FADE_TIME);
				_uiHowto.Fade(0.0f, FADE_TIME);
				_uiGallery.Fade(0.0f, FADE_TIME);
				_uiViewBtn.Fade(0.0f, FADE_TIME);
				_banner.Hide(FADE_TIME);
				_uiIntensiveMissionInfo.Fade(0.0f, FADE_TIME);

				_uiMenuRef.uiMenu.SetHiddenFooter(true, true);
				_uiViewMenu.Fade(1.0f, FADE_TIME, ( bool finished ) => {
					MUGameManager.instance.UnlockUI();
				});
			}
			else
			{
				_uiHeader.Fade(1.0f, FADE_TIME);
				_uiRight.Fade(1.0f, FADE_TIME);
				_uiHowto.Fade(1.0f, FADE_TIME);
				_uiGallery.Fade(1.0f, FADE_TIME);
				_uiViewBtn.Fade(1.0f, FADE_TIME);
				_banner.Show(FADE_TIME);

				// 高難度
				if ( _homeData.hasNextMissionDate == true ) {
					_uiIntensiveMissionInfo.Fade(1.0f, FADE_TIME);
				}

				_uiMenuRef.uiMenu.SetHiddenFooter(false, true);
				_uiViewMenu.Fade(0.0f, FADE_TIME, ( bool finished ) => {
					MUGameManager.instance.UnlockUI();
				});
			}
		}
		else
		{
			if (_viewMode)
			{
				_uiMenuRef.uiMenu.SetHiddenFooter(true, true);

				foreach (var b in _balloonButtons)
					b.Hide();

				_uiViewBtn.Fade(0.0f, FADE_TIME);
				// With an actor selected, the view menu appears only after the go-back button has
				// hidden; UI unlocks at the end of that chain.
				SetActiveGoBackButton(false, ( bool finished ) => {
					_uiViewMenu.Fade(1.0f, FADE_TIME, ( bool finished2 ) => {
						MUGameManager.instance.UnlockUI();
					});
				});
			}
			else
			{
				_uiMenuRef.uiMenu.SetHiddenFooter(false, true);

				foreach (var b in _balloonButtons)
					b.Show();

				_uiViewBtn.Fade(1.0f, FADE_TIME);
				// Leaving view mode brings the go-back button back only after the view menu has
				// faded out.
				_uiViewMenu.Fade(0.0f, FADE_TIME, ( bool finished ) => {
					SetActiveGoBackButton(true, ( bool finished2 ) => {
						MUGameManager.instance.UnlockUI();
					});
				});
			}
		}
	}

	// 仲良しリソース作成
	private void
	AddFriendBonusResourcesRequests(
		List<UUResources.IRequest>						requests,
		MULoginBonusJWData.AggregateResultResponce	data,
		MULoginBonusJWData.HomeSetupData			setup
	)
	{
		List<UUResources.IRequest> values = new List<UUResources.IRequest>();
		
		List<MUUIListItemView.Info> list = new List<MUUIListItemView.Info>();
		
		// One icon request per bonus entry. Example: actorid 5 combines "icon" with "emblem_05".
		foreach( MULoginBonusJWData.PlayBonusList d in data.playbonuslist ) {
			MUFriendBonusListItem.FriendBonusListItemInfo i = new MUFriendBonusListItem.FriendBonusListItemInfo();
			
			i.actorid     = d.actorid;
			i.favcount    = d.popularity;
			i.favplus     = d.getPopularity;

			values.Add(
				new UUResources.Request<Texture2D>(
					System.IO.Path.Combine( "icon", "emblem_0" + d.actorid ),
					( UUResources.Result<Texture2D> result ) => {
						// The icon is set only on success; a failed load leaves that entry without
						// one.
						if ( result.code == UUResources.ResultCode.Success ) {
							i.actoricon = result.asset.ToSprite();
						}
					}
				)
			);
			
			list.Add(i);
		}

		// Wrapped in one group whose completion fills setup, so friendBonusData has its data and
		// list only after every icon request has finished.
		requests.Add(
			new UUResources.RequestGroup(
				values.ToArray(),
				( UUResources.Result<UnityEngine.Object> result ) => {
					setup.arr      = data;
					setup.iteminfo = list;
				}
			)
		);
	}
};
