/*
 * Runs one play of the action stage. SetupScene prepares the performer and clears old state, then
 * loads the stage asset; its sequence data drives one batch load of effects, base prefabs, actor,
 * event prefabs and UI, after which InitScene wires actor, camera, stage and play data. Outside
 * stand-alone mode, a server start call must succeed before completion fires. Run starts a fixed
 * loop that advances the private clock, section controller, play time, actor and stage. Pause,
 * resume and tutorial commands share the _time.enabled switch. On completion, StageFinish posts
 * results and EndRun leaves the scene; Cleanup undoes all setup so Restart can rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using UnityEngine;

/// <summary>
/// Exposed as a singleton through instance, which casts the shared main scene; the static time
/// helpers read this scene's own clock rather than Unity's.
/// </summary>
public class MUACScene : MUScene {
	////////////////////////////
	// constant
	private const string ADVCMDName_Pause				= "actionPart_Pause";
	private const string ADVCMDName_SetPauseEvent		= "actionPart_SetPauseEvent";
	private const string ADVCMDName_SetMarkTopMost		= "actionPart_SetMarkTopMost";
	private const string ADVCMDName_NaviHold			= "actionPart_NaviHold";
	/// <summary>
	/// Event the scene invokes on the tutorial when the actor's rhythm position reaches
	/// _advPauseEventPosition.
	/// </summary>
	private const string ADVEVEName_PauseEvent			= "actionPart_PauseEvent";
	private const string ADVCMDName_SetActivePauseButton	= "actionPart_SetActivePauseButton";
	////////////////////////////

	////////////////////////////
	// serialize field
	[SerializeField]		private MUACMainCamera		_mainCamera;
	[SerializeField]		private Camera				_uiCamera;
	[SerializeField]		private Camera				_uiFXCamera;
	[SerializeField]		private RectTransform		_uiPanel;
	[SerializeField]		private RectTransform		_ciPanel;
	[SerializeField]		private RectTransform		_gePanel;
	[SerializeField]		private RectTransform		_dialogPanel;
	[SerializeField]		private MUACSettings		_settings;
	[SerializeField]		private MUUILongPressButton	_autoCollectButton;
	////////////////////////////

	////////////////////////////
	// private field
	private MUUIActionPart			_ui;
	/// <summary>
	/// Filled by a load callback during LoadScene and reparented into the UI footer by InitScene.
	/// </summary>
	private MUACUIActionController	_uiActionController;
	private MUACStartData			_startData;

	/// <summary>
	/// Created in the actor load callback together with the "_actor" object under the stage root;
	/// most gameplay calls go through it.
	/// </summary>
	private MUACActorController		_acon;
	/// <summary>
	/// Motions and appearance are filled by load callbacks and applied to the actor only in
	/// InitScene, after the whole group has loaded.
	/// </summary>
	private MUActor.OverrideMotions	_actorMotions;
	private MUActor.ResourceSet		_actorAppearance;

	private	MUACStageAsset			_stageData;
	/// <summary>
	/// Built in InitScene with background and ground lines; InitStageData adds the main line
	/// afterwards.
	/// </summary>
	private	Weltavan.ActionPart.StageController 		_stage;
	private GameObject				_stageRoot;

	private GameObject				_uiFX;
	/// <summary>
	/// Scene-private clock; its enabled flag is the single switch that pause, resume and tutorial
	/// commands flip, and the main loop checks it every tick.
	/// </summary>
	private UUPrivateTime			_time = new UUPrivateTime();
	/// <summary>
	/// Inactive container parented to the scene.
	/// </summary>
	private Transform				_cacheRoot;

	private MUOwnUserData			_userData;
	private MUActorData				_performerData;
	private Weltavan.ActionPart.MUACPlayData			_playData;
	private Texture					_skillIcon;

	private MUAudioSE				_audioSE;

	private Weltavan.ActionPart.Stage.SectionController		_sectionController;
	private Weltavan.ActionPart.Stage.ElementInstantiator		_elementInstantiator;
	/// <summary>
	/// A struct, so load callbacks assign its fields in place on this field, and settings can
	/// replace all three at once.
	/// </summary>
	private StageBaseElementPrefabs	_stageBaseElementPrefabs;
	private UULoopHandle			_mainLoop;

	/// <summary>
	/// Set by Cleanup according to the camera mode, then handed to the stage lines in InitScene and
	/// InitStageData.
	/// </summary>
	private Weltavan.ActionPart.Stage.SOViewRange				bgViewRange;
	private Weltavan.ActionPart.Stage.SOViewRange				groundViewRange;
	private Weltavan.ActionPart.Stage.SOViewRange				mainViewRange;
	#region Judgment
	/// <summary>
	/// Base thresholds from SetJudgmentLevel; UpdateHitLevelJudgment lowers them by up to 0.2
	/// according to _judgmentEasing, which starts at 0 and changes when play data reports new
	/// easing.
	/// </summary>
	float							_hitLevelBaseGoodLower;
	float							_hitLevelBaseExcellentLower;
	float							_hitLevelBasePerfectLower;
	float							_judgmentEasing;
	#endregion

	bool							_isTutorialMode;
	private Events					_events;
	/// <summary>
	/// NaN means no tutorial pause is pending; a number is a stage x position at which
	/// UpdateADVMode freezes play once and resets it to NaN.
	/// </summary>
	private float					_advPauseEventPosition = float.NaN;
	////////////////////////////

	////////////////////////////
	// static
	static public MUACScene instance {
		// The as-cast yields null while the main scene is of another type, so the static helpers
		// below are usable only while this scene is the main instance.
		get { return MUScene.s_mainInstance as MUACScene; }
	}
	static public UUPrivateTime timeObject {
		get { return instance._time; }
	}
	static public float time {
		get { return instance._time.time; }
	}
	static public float deltaTime {
		get { return instance._time.deltaTime; }
	}
	private GameObject gameEventRoot {
		get { return _gePanel.gameObject; }
	}
	protected override GameObject GetDialogRoot() {
		return _dialogPanel.gameObject;
	}
	////////////////////////////

	////////////////////////////
	public override string bgmName {
		// No scene BGM is named; music during play comes from the sequence data's Music object,
		// whose volume Run sets.
		get { return null; }
	}

	public MUACMainCamera mainCamera {
		get { return _mainCamera; }
	}

	public Camera uiCamera {
		get { return _uiCamera; }
	}

	public Camera uiFXCamera {
		get { return _uiFXCamera; }
	}

	public MUUIActionPart ui {
		get { return _ui; }
	}

	public MUACUIActionController uiActionController {
		get { return _uiActionController; }
	}

	public MUACActorController actor {
		get { return _acon; }
	}

	public Weltavan.ActionPart.StageController stage {
		get { return _stage; }
	}

	public Vector2 stageScale {
		// Only valid after LoadScene has built the section controller.
		get { return _sectionController.sequenceData.Scale; }
	}

	public Weltavan.ActionPart.Stage.SectionController sectionController {
		get { return _sectionController; }
	}

	public GameObject stageRoot {
		get { return _stageRoot; }
	}

	public Transform catchRoot {
		get { return _cacheRoot; }
	}

	public GameObject uiFX {
		get { return _uiFX; }
	}

	public Weltavan.ActionPart.MUACPlayData playData {
		get { return _playData; }
	}

	public bool isAvatarCloseUpMode {
		get { return _mainCamera.closeUpCamera.gameObject.activeSelf; }
		// Turning close-up on activates the close-up camera and moves every object under the actor
		// controller to layer 11; turning it off uses layer 2. The getter reads only the camera's
		// active state.
		set {
			int layer = value ? 11 : 2;
			_mainCamera.closeUpCamera.gameObject.SetActive(value);
			_acon.ActionForAll((GameObject g) => { g.layer = layer; } );
		}
	}
	////////////////////////////

	////////////////////////////
	protected override void Awake() {
		// The auto-collect button starts hidden, and Cleanup is attached to destruction so
		// everything setup built is torn down with the scene.
		base.Awake();
		_autoCollectButton.gameObject.SetActive(false);
		onDestroy += Cleanup;
	}

	////////////////////////////
	public override void SetupScene(object data, Action<float> progress, Action completion) {
		// The start data is kept so Restart can pass it straight back in.
		_startData = data as MUACStartData;

		_audioSE = gameObject.AddComponent<MUAudioSE>();

		_userData = MUGameManager.instance.ownUserData;

		// Level 1 sets good, excellent and perfect lower bounds to 0.3, 0.6 and 0.8 before any
		// easing.
		SetJudgmentLevel(1);

		// GlobalSetting
		if (_startData.performerId == 0) {
			_startData.performerId = _settings.actorData.actorId;
		}
		_performerData = _userData.GetActorData(_startData.performerId);
		// When stored actor data has no actor or an empty first costume slot, the settings actor
		// and costumes are copied over, up to the shorter list: with 3 slots and 2 settings
		// costumes, only slots 0 and 1 change.
		if (_performerData.actorId == 0 || _performerData.costumes[0] == 0) {
			_performerData.actorId = _settings.actorData.actorId;
			for (int i = 0; i < _performerData.costumes.Count && i < _settings.actorData.costumes.Count; ++i) {
				_performerData.costumes[i] = _settings.actorData.costumes[i];  
			}
			_userData.SetCostumes(_settings.costumes);
		}
		// The act set is reset before AddLoadRequestsActor reads it for standard motions.
		_userData.actSet.SetDefault();

		// Runs after the user data is prepared and before anything is created, so leftovers from a
		// previous run are destroyed before new objects appear.
		Cleanup();

		// Must run before Run, which picks the tutorial or standard loop from the flag set here.
		SetupADVMode();

		_cacheRoot = new GameObject("muac_cacheRoot").transform;
		_cacheRoot.gameObject.SetActive(false);
		_cacheRoot.SetParent( transform, false );

		string stageName = (_startData != null) ? _startData.stageName : null;
		// Loading is scaled into 0 to 0.9 of overall progress, so a loader value of 0.5 is
		// reported as 0.45; 0.95 follows InitStageData, and 1.0 comes just before completion.
		CreateScene(stageName, (pv) => {
			if (progress != null) { progress(pv * 0.9f); }
		}, () => {
			InitStageData();
			if (progress != null) { progress(0.95f); }

			// Stand-alone mode completes at once; otherwise completion waits for the server start
			// response, and if ReadStartResponse fails only an error is logged and completion is
			// never called.
			if (isStandAloneMode) {
				if (progress != null) { progress(1.0f); }
				if (completion != null) { completion(); }
			} else {
				MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Play.Start(_startData, (api, responseData) => {
					if (_playData.ReadStartResponse(responseData)) {
						_userData.ReadJsonObject(responseData.data);
						if (progress != null) { progress(1.0f); }
						if (completion != null) { completion(); }
					} else {
						UUDebug.LogErrorFormat("[MUACScene] SetupScene : Error ");
					}
				}));
			}
		});
	}

	public override void FadeInScene() {
		StartStage();
	}

	/// <summary>
	/// The actor is detached from its controller while the start event drives it; the callback
	/// gives it back, reparents it and starts Run, so play cannot begin before the event ends.
	/// </summary>
	private void StartStage() {
		MUACGEStageStart ge = gameEventRoot.transform.AddChild(_events.stageStart.gameObject).GetComponent<MUACGEStageStart>();
		MUActor actor = _acon.actor;
		_acon.actor = null;
		ge.actor = actor;
		ge.mainCamera = _mainCamera;

		//BGMセット
		if (isStandAloneMode) {
			// Stand-alone mode fades the global BGM to 0 over 0.5 seconds so it does not play over
			// the stage music.
			MUGameManager.instance.audioBGM.Fade(0.0f, 0.5f, null);
		}

		ge.Play(() => {
			// The UI was loaded at alpha 0 and becomes visible only now.
			ui.Fade(1, 0.5f);
			//NPCの状態に戻す
			_acon.actor = actor;
			actor.SetParent(_acon.transform, false);
			Run();
		});
	}
	////////////////////////////

	////////////////////////////
	public override void Cleanup() {
		base.Cleanup();
		if (_ui != null) { _ui.ResetInfo(); }	// before CleanupResources
		// Resets the main camera and the three view ranges for the configured mode. These ranges
		// must exist before InitScene and InitStageData hand them to the stage lines; SetupScene
		// calls Cleanup before CreateScene for this reason.
		switch (_settings.cameraMode) {
		case CameraMode.Back:
			_mainCamera.Init( new UU.PR( new Vector3(-3.2f,3.4f,-30),new Vector3(3,20f, 0)));
			bgViewRange = new Weltavan.ActionPart.Stage.SOViewRange(-10.24f, 102.4f);
			groundViewRange = new Weltavan.ActionPart.Stage.SOViewRange(-10.24f, 81.92f);
			mainViewRange = new Weltavan.ActionPart.Stage.SOViewRange(-20.48f, 61.44f);
			break;

		case CameraMode.Front:
			_mainCamera.Init( new UU.PR( new Vector3(18,3.4f,-30),new Vector3(2.2f,-20f, 0)));
			bgViewRange = new Weltavan.ActionPart.Stage.SOViewRange(-51.2f, 51.2f);
			groundViewRange = new Weltavan.ActionPart.Stage.SOViewRange(-61.44f, 61.44f);
			mainViewRange = new Weltavan.ActionPart.Stage.SOViewRange(-30.72f, 30.72f);
			break;
		}

		// Effect caches and audio components go first, then event prefab references, the actor
		// controller and cache root, the stage and UI FX objects, and finally the stage
		// controller, play data and section controller.
		CleanupResources();
		CleanupEvents();
		UUMonoBehaviour.CleanupComponent(ref _acon, true);
		UUMonoBehaviour.CleanupComponent(ref _cacheRoot, true);

		UUMonoBehaviour.CleanupGameObject(ref _stageRoot);
		UUMonoBehaviour.CleanupGameObject(ref _uiFX);

		UUMonoBehaviour.CleanupObject(ref _stage);
		UUMonoBehaviour.CleanupObject(ref _playData);
		UUMonoBehaviour.CleanupObject(ref _sectionController);
		_stageData = null;

		// Unregisters the tutorial commands only if they were registered, and clears the flag.
		CleanupADVMode();
	}

	/// <summary>
	/// Rebuilds from the stored start data with no progress reporting; completion goes straight to
	/// FadeInScene, which starts the stage again.
	/// </summary>
	private void Restart() {
		Cleanup();
		SetupScene(_startData, null, () => {FadeInScene();});
	}
	////////////////////////////

	////////////////////////////
	private void CreateScene(string stageName, Action<float> progress, Action completion) {
		// These roots must exist before LoadScene, because the actor and effect callbacks create
		// children under _stageRoot and hit effects parent into _uiFX.
		_stageRoot = transform.AddChildWithName("Stage");
		_uiFX = transform.AddChildWithName("UIFX");

		// Runs InitScene once every resource is in place, then the caller's completion.
		Action loadCompletion = () => {
			//ここでCreateSceneしたGameObjectを取り出している
			InitScene();
			if (completion != null) { completion(); }
		};

		// With no stage name, a stage list is shown after 0.1 seconds. A choice waits 0.5 seconds,
		// then stores the name in the start data so a Restart reuses it without asking again.
		if (string.IsNullOrEmpty(stageName)) {
			UUExtEventDelegator.DelayActionWithSeconds(this, () => {
				// Stage一覧
				MUDialogs.ShowList( null, MUACStage.GetStageList().ToArray(), 0, (idx, info) => {
					UUExtEventDelegator.DelayActionWithSeconds( this, ()=> {
						_startData.stageName = info.text;
						LoadScene(info.text, progress, loadCompletion);
					}, 0.5f );
				}, "Run!!", null, null, null);
			}, 0.1f);
		} else {
			LoadScene(stageName, progress, loadCompletion);
		}
	}

	/// <summary>
	/// With custom elements, the whole struct comes from settings and no request is added.
	/// Otherwise three requests are built from the theme, e.g. theme "t" gives
	/// "stageobject/so_t_skybox", "_background" and "_ground".
	/// </summary>
	private void AddLoadRequestsStageBaseElements(string theme, List<UUResources.IRequest> requests) {
		if (_settings.useCustomStageElements) {
			_stageBaseElementPrefabs = _settings.customStageElements;

		} else {
			requests.Add( new UUResources.Request<Material>( "stageobject/so_" + theme + "_skybox", (result) => {
				_stageBaseElementPrefabs.skybox = result.asset;
				result.asset.shader = Shader.Find(result.asset.shader.name);
			}));

			requests.Add( new UUResources.Request<GameObject>( "stageobject/so_" + theme + "_background", (result) => {
				_stageBaseElementPrefabs.background = result.asset;
			}));

			requests.Add( new UUResources.Request<GameObject>( "stageobject/so_" + theme + "_ground", (result) => {
				_stageBaseElementPrefabs.ground = result.asset;
			}));
		}
	}

	/// <summary>
	/// The actor prefab is instantiated under a new "_actor" object in the stage root, and the
	/// controller is added to that same object.
	/// </summary>
	private void AddLoadRequestsActor(List<UUResources.IRequest> requests) {
		requests.Add( new UUResources.Request<GameObject>("Actor/MUActor", (result) => {
			if (result.asset != null) {
				GameObject g = _stageRoot.transform.AddChildWithName("_actor");
				MUActor actor = g.transform.AddChild<MUActor>(result.asset);
				_acon = g.AddComponent<MUACActorController>();
				_acon.actor = actor;
			}
		}));
		requests.Add( MUActor.GetLoadRequests(_userData.GetActorAppearances(_startData.performerId), (ars) => {
			 _actorAppearance = ars;
		}));

		// Custom motions from settings skip the motion request entirely.
		if (_settings.useCustomMotions) {
			_actorMotions = _settings.customMotions;
		} else {
			UUResources.RequestGroup rg = MUActor.GetLoadRequestsForStandardMotions((int)_startData.performerId, _userData.actSet, (motions) => {
				_actorMotions = new MUActor.OverrideMotions(motions);
				});
			requests.Add( rg );
		}

		// Skill
		MUSkill.EfficacyType ef = MUSkill.EfficacyType.Invalid;
		foreach (MUCostumeData costume in _userData.GetActorCostumes(_startData.performerId)) {
			foreach (MUSkillData skill in costume.skills) {
				if (skill != null && ! skill.isPassiveSkill) {
					ef = skill.lastEfficacyType;
					if (ef != MUSkill.EfficacyType.Invalid) {
						requests.Add( new UUResources.Request<GameObject>("ActionPart/Fx/MUACFXSkill_" + ef.ToString(), (result) => {
							if (result.asset != null) { _acon.skillFx = result.asset.InstantiateAndGetComponent<MUACSOSkillFx>(); }
						}));
						requests.Add( new UUResources.Request<Texture>( Path.Combine("icon", "skill_" + ef.ToString().ToLower()), (result) => {_skillIcon = result.asset;}));
					} else {
						UUDebug.LogError(UUDebug.ToLog("Invalid efficacy type."));
					}
					break;
				}
			}
			if (ef != MUSkill.EfficacyType.Invalid) {
				break;
			}
		}
	}

	/// <summary>
	/// The main UI is instantiated under the UI panel at alpha 0 with its info reset, and its pause
	/// signal is routed to Pause.
	/// </summary>
	private void AddLoadRequestsUI(List<UUResources.IRequest> requests) {
		requests.Add(new UUResources.Request<GameObject>("ui/ui_ac_main", (result) => {
			if (result.asset != null) {
				_ui = _uiPanel.transform.AddChild<MUUIActionPart>(result.asset);

				if (_ui != null) {
					_ui.alpha = 0.0f;
					_ui.ResetInfo();

					_ui.onPause += Pause;
				}
			}
		}));

		// The action controller brings its own requests; InitScene later moves it into the UI
		// footer.
		MUACUIActionController.AddResourcesRequests(requests, (controller) => {
			_uiActionController = controller;
		});
	}

	/// <summary>
	/// Two-stage load: the stage asset at "stage/&lt;name&gt;" comes first, because its sequence
	/// data supplies the theme and the media requests. Everything else then loads as one group. If
	/// the stage asset is null, neither progress nor completion is ever reported.
	/// </summary>
	private void LoadScene(string name, Action<float> progress, Action completion) {
		// Stage
		UUResources.Request<MUACStageAsset> stageRequest = new UUResources.Request<MUACStageAsset>(Path.Combine("stage", name), (result) => {
			_stageData = result.asset;

			if (_stageData != null) {
				Weltavan.ActionPart.Stage.SequenceData sequenceData = _stageData.SequenceData;

				List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
				UUResources.RequestGroup mediaArchiveRequest = sequenceData.GetLoadRequests();
				requests.Add(mediaArchiveRequest);
				AddLoadRequestsResources(requests);
				AddLoadRequestsStageBaseElements(sequenceData.Theme, requests);
				AddLoadRequestsActor(requests);
				AddLoadRequestsEvents(requests);
				AddLoadRequestsUI(requests);

				UUResources.RequestGroup.LoadGroup(requests.ToArray(),
					(result2) => {
						// Only a successful group moves the music under the scene and builds the
						// section controller, but completion runs for any result code.
						if (result2.code == UUResources.ResultCode.Success) {
							sequenceData.Music.transform.SetParent(transform);
							_sectionController = new Weltavan.ActionPart.Stage.SectionController(sequenceData, isStandAloneMode);
						}
						if (completion != null) { completion(); }
					},
					(pv) => {
						if (progress != null) { progress(pv); }
					});
			}
		});
		stageRequest.Load();
	}

	/// <summary>
	/// Places the element instantiator ahead by the rhythm offset scaled to stage units, e.g.
	/// offset 0.2 at scale x 5 gives 1.0. It is added as the third line after the two repeat lines
	/// from InitScene.
	/// </summary>
	private void InitStageData()
	{
		_elementInstantiator = new Weltavan.ActionPart.Stage.ElementInstantiator( _sectionController, _stageRoot.transform, MUACConfig.RhythmOffset.value * _sectionController.sequenceData.Scale.x );
		_stage.AddLine(mainViewRange, _elementInstantiator );
	}

	/// <summary>
	/// Runs after the group load, so every callback has already filled its field. The action
	/// controller moves into the footer and the audio components are created before the stage is
	/// built.
	/// </summary>
	private void InitScene() {
		_uiActionController.transform.SetParent(_ui.footer.transform, false);
		InitResources();

		_mainCamera.skybox.material = _stageBaseElementPrefabs.skybox;

		_stage = Weltavan.ActionPart.StageController.Create();
		_stage.AddLine(bgViewRange, new Weltavan.ActionPart.Stage.RepeatInstantiator(_stageRoot.transform, _stageBaseElementPrefabs.background));
		_stage.AddLine(groundViewRange, new Weltavan.ActionPart.Stage.RepeatInstantiator(_stageRoot.transform, _stageBaseElementPrefabs.ground));

		_acon.SetOverrideMotions(_actorMotions);
		// Without start data, the loaded appearance is applied. With it, the appearance is rebuilt
		// from the user's current costumes for the performer.
		if (_startData == null) {
			_acon.SetAppearance(_actorAppearance);
		} else {
			_acon.actor.appearances = _userData.GetActorData(_startData.performerId).GetActorAppearances(_userData.costumes);
		}

		// The actor reads the same private clock that pausing disables.
		_acon.actor.timeObject = _time;

		// カメラ位置調整
		switch (_settings.cameraMode) {
		case CameraMode.Back:
			_acon.upRotateOffset = 0;
			break;

		case CameraMode.Front:
			_acon.upRotateOffset = 30;
			break;
		}
		// The camera follows the actor's local position and looks at a point 0.7 of the actor
		// height above it, e.g. 1.4 units up for a height of 2.
		_acon.onChangedPosition += (tr) => {
			_mainCamera.Track(tr.localPosition, tr.localPosition + new Vector3(0,_acon.height * 0.7f,0));
		};

		// Both events end in SetCameraMode, each filling in the other value from the controller's
		// current state.
		_acon.onChangedActorMode += OnChangedActorMode;
		_acon.onChangedHoldMode += OnChangedHoldMode;

		// Play data is created after the actor and UI are ready, because the handlers below write
		// straight into the UI.
		_playData = new Weltavan.ActionPart.MUACPlayData(_userData, _startData, _stageData);

		// Only the first active skill is shown in the skill panel, and only when one exists.
		MUSkillData skill = _playData.activeSkills.SafeGet(0);
		if (skill != null) {
			_ui.uiSkillInfo.skillName = skill.name;
			_ui.uiSkillInfo.skillDesc = skill.summary;
			_ui.uiSkillInfo.skillIcon = _skillIcon;
		}

		_playData.onChangeComboCount += (count) => {_ui.uiComboCount.SetCount(count);};

		// A change in easing immediately recomputes the global hit thresholds.
		_playData.onChangedJudgmentEasing += (value) => {
			_judgmentEasing = value;
			UpdateHitLevelJudgment();
		};

		_playData.onChangeScore += (value, rank, rankValue) => {
			_ui.SetScore(value);
			_ui.SetScoreGauge(rank, rankValue);
		};

		_playData.onChangeMagicalBox += (level, value) => {
			_ui.SetMagicalBoxCount(level, value);
		};

		_playData.onChangeCoin += (value) => {
			_ui.SetCoinCount( value );
		};

		_playData.onChangedActiveSkill += OnChangedActiveSkill;

		SetEnableActionController(true);

		if (_settings.autoCollect) {
			_acon.StartAutoCollect();
		}
		// A zero-time update places the actor at its start before the first loop tick.
		_acon.UpdatePosition(0);
	}

	private void OnChangedHoldMode( bool hold ) {
		SetCameraMode( _acon.actorMode, hold );
	}

	private void OnChangedActorMode(MUACActorController.ActorMode mode) {
		SetCameraMode( mode, _acon.actorHold );
	}

	/// <summary>
	/// Does nothing unless auto zoom is enabled. The numbers go to PlayAnimation as they stand: Run
	/// and None choose by hold state, and every mode not listed uses the default set.
	/// </summary>
	private void SetCameraMode(MUACActorController.ActorMode mode, bool hold) {
		// Cameraカチカチ対対策
		if (!_settings.autoZoom) {
			return;
		}

		switch (mode) {
		case MUACActorController.ActorMode.None:
		case MUACActorController.ActorMode.Run:
			if (hold) {
				_mainCamera.PlayAnimation(1.0f,0.2f,10, null);
			} else {
				_mainCamera.PlayAnimation(2.0f,0.0f,0, null);
			}
			break;

		case MUACActorController.ActorMode.Swing:
			_mainCamera.PlayAnimation(0.5f,0.6f,10, null);
			break;

		case MUACActorController.ActorMode.Trampoline:
			_mainCamera.PlayAnimation(0.3f,0.2f,10, null);
			break;

		case MUACActorController.ActorMode.FireRing:
			_mainCamera.PlayAnimation(0.3f,0.3f,20, null);
			break;

		case MUACActorController.ActorMode.Rope:
		case MUACActorController.ActorMode.Ball:
			_mainCamera.PlayAnimation(1,0.4f,10, null);
            break;

		default:
			_mainCamera.PlayAnimation(0.5f,0.4f,10, null);
			break;
		}
	}
	#region ActonController
	/// <summary>
	/// Removing first keeps at most one subscription per event even if this is called with true
	/// twice; removing a handler that was never added has no effect. Passing false leaves none.
	/// </summary>
	private void SetEnableActionController(bool enable) {
		// 一旦Remove
		_uiActionController.onAction -= OnAction;
		_uiActionController.onActionRelease -= OnActionRelease;
		_uiActionController.onRhythm -= OnRhythm;

		if (enable) {
			_uiActionController.onAction += OnAction;
			_uiActionController.onActionRelease += OnActionRelease;
			_uiActionController.onRhythm +=  OnRhythm;
		}
	}

	private void OnAction(MUActSlot slot, MUActAttr attr) {
		_acon.FireAct(slot, attr);
	}
	private void OnActionRelease(MUActSlot slot, MUActAttr attr) {
		_acon.ReleaseAct(slot, attr);
	}

	private void OnRhythm(MUActSlot slot, MUActAttr attr) {
		_acon.FireRhythm(slot, attr);
	}
	#endregion

	/// <summary>
	/// Highlights the controller button matching the passed mark. Element types other than Rhythm,
	/// Action and ActionRelease are ignored.
	/// </summary>
	public void PassedMark(MUACSOMark mark) {
		switch (mark.elementType) {
		case Weltavan.ActionPart.Stage.ElementType.Rhythm:
			_uiActionController.HighlightRhythm();
			break;

		case Weltavan.ActionPart.Stage.ElementType.Action:
		case Weltavan.ActionPart.Stage.ElementType.ActionRelease:
			_uiActionController.HighlightAction(mark.actAttr);
			break;
		}
	}

	public void ToggleAutoCollect() {
		if (_acon.isAutoCollecting) {
			_acon.ClearAutoCollect();
		} else {
			_acon.StartAutoCollect();
		}
	}

	/// <summary>
	/// Only hit levels above NOT_HIT count as a capture in play data.
	/// </summary>
	public void CaptureObject(Weltavan.ActionPart.Stage.ElementType type, MUNotesHitLevel hitLevel) {
		if (hitLevel > MUNotesHitLevel.NOT_HIT) {
			_playData.CaptureObject(type);
		}
	}

	////////////////////////////
	private void Run() {
		_acon.StartSyncMusic(_sectionController);

		_sectionController.sequenceData.Music.SetVolume(MUAudio<MUAudioBGM>.ConfigVolume);
		_sectionController.onCompletion += StageCompletion;
		_sectionController.Play();

		_time.enabled = true;
		if (_isTutorialMode) {
			_mainLoop = UUExtEventDelegator.FixedLoop(this, UpdateADVMode, true);
		} else {
			_mainLoop = UUExtEventDelegator.FixedLoop(this, UpdateStandard, true);
		}
	}

	/// <summary>
	/// The clock is updated every tick even while paused. Section, play time, actor and stage
	/// advance only while it is enabled. Returning true keeps the loop alive, and UpdateADVMode
	/// relies on this value.
	/// </summary>
	private bool UpdateStandard() {
		_time.Update(Time.deltaTime);
		if (_time.enabled) {
			_sectionController.Update();
			_playData.AddTime(_time.deltaTime);
			_acon.UpdatePosition(_time.deltaTime);
			_stage.Track(_acon.position);
		}
		return true;
	}
	#region RunEnd
	/// <summary>
	/// StageFinish, run one frame later, unsubscribes this handler.
	/// </summary>
	private void StageCompletion() {
		// while文の後すぐにSectionControllerを消したくない
		UUExtEventDelegator.DelayActionWithFrameCount( this, StageFinish, 1 );
	}
	#endregion

	#region Judgment
	/// <summary>
	/// Any level other than 1 or 2 falls through to the level 0 values.
	/// </summary>
	private void SetJudgmentLevel(int level) {
		switch (level) {
		default:
		case 0:
			_hitLevelBaseGoodLower		= 0.3f;
			_hitLevelBaseExcellentLower	= 0.5f;
			_hitLevelBasePerfectLower	= 0.7f;
			break;

		case 1:
			_hitLevelBaseGoodLower		= 0.3f;
			_hitLevelBaseExcellentLower	= 0.6f;
			_hitLevelBasePerfectLower	= 0.8f;
			break;

		case 2:
			_hitLevelBaseGoodLower		= 0.3f;
			_hitLevelBaseExcellentLower	= 0.7f;
			_hitLevelBasePerfectLower	= 0.9f;
			break;
		}
		UpdateHitLevelJudgment();
	}
	/// <summary>
	/// Each threshold is lerped from its base toward base minus 0.2. Mathf.Lerp clamps easing to
	/// 0..1, so level 1 at easing 0.5 gives good 0.2, excellent 0.5, perfect 0.7. The results are
	/// static fields shared by all hit judgments.
	/// </summary>
	private void UpdateHitLevelJudgment() {
		MUNotesHitLevel.GoodLower = Mathf.Lerp(_hitLevelBaseGoodLower, _hitLevelBaseGoodLower - 0.2f, _judgmentEasing);
		MUNotesHitLevel.ExcellentLower = Mathf.Lerp(_hitLevelBaseExcellentLower, _hitLevelBaseExcellentLower - 0.2f, _judgmentEasing);
		MUNotesHitLevel.PerfectLower = Mathf.Lerp(_hitLevelBasePerfectLower, _hitLevelBasePerfectLower - 0.2f, _judgmentEasing);
	}
	#endregion

	/// <summary>
	/// Unity sends this when the app loses focus, so backgrounding opens the pause menu.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) { Pause(); }
	}
	////////////////////////////
	public void Pause() {
		// A disabled clock means play is already stopped, so repeated pauses open no second
		// dialog.
		if (!_time.enabled) { return; }

		_time.enabled = false;
		_sectionController.Pause();
		_uiActionController.buttonEnabled = false;

		// The hold loop sound is paused along with the section so it does not keep sounding under
		// the menu.
		_criLoopHoldAudio.Pause();

		ShowPauseDialog();
	}

	private void ShowPauseDialog() {
		Action onSelectedHome;
		if (MUGameManager.Tutorial.isActive) {
			onSelectedHome = null;	// ADVモードの時はHome戻れない
		} else {
			onSelectedHome = () => {
				// Going home restores the global BGM to full volume over 0.5 seconds before
				// leaving.
				MUGameManager.instance.audioBGM.Fade(1.0f, 0.5f, null);
				MUGameManager.instance.GoBackToPrevScene(MUSceneTransitionType.QuickStar);
			};
		}

		// Resuming first plays the resume event; the section, hold audio, clock and action buttons
		// come back only in its callback, so play stays frozen during the event.
		MUACDialogs.ShowPauseMenu( "ステージ名", _playData.stageDisplayName,
			(() => {
					MUACGEStageResume ge = gameEventRoot.transform.AddChild(_events.stageResume.gameObject).GetComponent<MUACGEStageResume>();

					ge.Play(() => {
						_sectionController.Resume();
						_criLoopHoldAudio.Resume();
						_time.enabled = true;
						_uiActionController.buttonEnabled = true;
					});
				}),
			onSelectedHome,
			null
		);
	}
	////////////////////////////

	////////////////////////////
	private void OnChangedActiveSkill(MUSkillRuntime skill, bool active) {
		if (active) {
			if (! skill.isFlash) {
				_ui.uiSkillInfo.Play();
			} else {
				_ui.uiSkillInfo.PlayOneShot(3);
				SkillInfo(skill.efficacyValueText, _acon.skillFx.mainColor);
			}
			_acon.PlayActiveSkill(skill);
			UUExtEventDelegator.DelayFixedActionWithSeconds( this, () => {
				_criOneShotAudio.Play( _seSkill );
			},0.5f);
		} else {
			if (! skill.isFlash) {
				_ui.uiSkillInfo.Stop();
			}
			_acon.StopActiveSkill();
		}
	}

	/// <summary>
	/// Marks every layer in the named group as disabled or enabled at runtime, and tells the
	/// element instantiator the same.
	/// </summary>
	public void SetEnabledStageLayer(int layerIndex, bool enable) {
		List<Weltavan.ActionPart.Stage.LayerData> layers = _sectionController.sequenceData.namedLayers[layerIndex];
		foreach (Weltavan.ActionPart.Stage.LayerData layer in layers) {
			layer.runtimeDisabled = !enable;
		}

		_elementInstantiator.SetEnabledLayer(layerIndex, enable);
	}
	////////////////////////////

	////////////////////////////
	private void SetupADVMode() {
		// The tutorial flag is read once here; Run and CleanupADVMode both rely on this stored
		// value.
		_isTutorialMode = MUGameManager.Tutorial.isActive;
		if (_isTutorialMode) {
			MUGameManager.Tutorial.RegistryExternalCommand(ADVCMDName_Pause, ADVCMD_Pause);
			MUGameManager.Tutorial.RegistryExternalCommand(ADVCMDName_SetPauseEvent, ADVCMD_SetPauseEvent);
			MUGameManager.Tutorial.RegistryExternalCommand(ADVCMDName_SetMarkTopMost, ADVCMD_SetMarkTopMost);
			MUGameManager.Tutorial.RegistryExternalCommand(ADVCMDName_NaviHold, ADVCMD_NaviHold);
			MUGameManager.Tutorial.RegistryExternalCommand(ADVCMDName_SetActivePauseButton, ADVCMD_SetActivePauseButton);
		}
	}
	private void CleanupADVMode() {
		if (_isTutorialMode) {
			MUGameManager.Tutorial.UnregistryExternalCommand(ADVCMDName_Pause);
			MUGameManager.Tutorial.UnregistryExternalCommand(ADVCMDName_SetPauseEvent);
			MUGameManager.Tutorial.UnregistryExternalCommand(ADVCMDName_SetMarkTopMost);
			MUGameManager.Tutorial.UnregistryExternalCommand(ADVCMDName_NaviHold);
			MUGameManager.Tutorial.UnregistryExternalCommand(ADVCMDName_SetActivePauseButton);
			_isTutorialMode = false;
		}
	}

	/// <summary>
	/// After a standard tick, freezes play once the actor's rhythm position reaches the pending
	/// pause position, fires the pause event once, then clears the position so it cannot fire
	/// again.
	/// </summary>
	private bool UpdateADVMode() {
		if (UpdateStandard()) {
			if (!float.IsNaN(_advPauseEventPosition) && _acon.rhythmPosition >= _advPauseEventPosition) {
				SetPlayingPause(true);
				MUGameManager.Tutorial.InvokeExternalEvent(ADVEVEName_PauseEvent);
				_advPauseEventPosition = float.NaN;
			}
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Unlike Pause, this only freezes or resumes the clock, section and hold audio; it leaves
	/// buttons and the pause dialog alone.
	/// </summary>
	private void SetPlayingPause(bool value) {
		if (value) {
			_time.enabled = false;
			_sectionController.Pause();
			_criLoopHoldAudio.Pause();
		} else {
			_time.enabled = true;
			_sectionController.Resume();
			_criLoopHoldAudio.Resume();
		}
	}

	private IEnumerator ADVCMD_Pause(string prms) {
		SetPlayingPause(prms.SafeParseBool());
		yield break;
	}

	/// <summary>
	/// Resumes play if it is frozen, then sets the pause point in stage units: a parameter of 10
	/// with offset 0.2 at scale x 5 gives (10 + 0.2) × 5 = 51.
	/// </summary>
	private IEnumerator ADVCMD_SetPauseEvent(string prms) {
		if (!_time.enabled) {
			SetPlayingPause(false);
		}
		_advPauseEventPosition = (prms.SafeParseFloat() + MUACConfig.RhythmOffset.value) * _sectionController.sequenceData.Scale.x;
		yield break;
	}

	private IEnumerator ADVCMD_SetActivePauseButton(string prms) {
		_ui.isActivePauseButton = prms.SafeParseBool();
		yield break;
	}

	/// <summary>
	/// A higher camera depth renders later, so 95 draws the FX camera over cameras with lower
	/// depth, while 30 returns it to its normal place.
	/// </summary>
	private IEnumerator ADVCMD_SetMarkTopMost(string prms) {
		if (prms.SafeParseBool()) {
			_mainCamera.fxCamera.depth = 95;
		} else {
			_mainCamera.fxCamera.depth = 30;
		}
		yield break;
	}

	/**
	 * param			: "引数:ボタンキー"
	 */
	private IEnumerator ADVCMD_NaviHold(string prms) {
		MUIButton button = MUUIButton.GetButton(prms);
		if (button == null) { yield break; }

		// 最も近い中央ホールド
		MUACSOMarkHold[] holds = _stageRoot.GetComponentsInChildren<MUACSOMarkHold>();
		float rp = _acon.rhythmPosition;
		float min = float.MaxValue;
		MUACSOMarkHold minHold = null;
		foreach (MUACSOMarkHold hold in holds) {
			Vector4 hp = _stageRoot.transform.worldToLocalMatrix * hold.markHold.transform.position;
			float abs = Mathf.Abs( rp - hp.x );
			if (abs < min) {
				min = abs;
				minHold = hold;
			}
		}
		if (minHold == null) { yield break; }

		MUUINavigateMarker buttonNavi = MUGameManager.Tutorial.StartNavigation(button.rectTransform, MUUINavigateMarkers.NaviType.Touch, true);
		MUUINavigateMarker downNavi = MUGameManager.Tutorial.AddNavigateMark(true, MUUINavigateMarkers.NaviType.LongDown, _mainCamera.fxCamera, minHold.markHold.transform);
		MUUINavigateMarker upNavi = MUGameManager.Tutorial.AddNavigateMark(true, MUUINavigateMarkers.NaviType.LongUp, _mainCamera.fxCamera, minHold.markRelease.transform);

		bool finish = false;
		UnityEngine.Events.UnityAction downAction = null;
		// Runs once on the first press. It fades out the button and hold-start markers, resumes
		// play with the action buttons off, and sets a pause at the release mark. When
		// UpdateADVMode reaches that point it freezes play and fires the event, which re-enables
		// the buttons and waits for the button release. The release ends navigation, resumes play
		// and lets the loop below finish.
		downAction = () => {
			button.onDown -= downAction;
			buttonNavi.Fade(0, 0.5f, (finished) => {
				Destroy(buttonNavi.gameObject);
			});
			downNavi.Fade(0, 0.5f, (finished) => {
				Destroy(downNavi.gameObject);
			});
			SetPlayingPause(false);
			_uiActionController.buttonEnabled = false;

			MUGameManager.Tutorial.ExternalEvent express = null;
			express = () => {
				MUGameManager.Tutorial.UnregistryExternalEvent(ADVEVEName_PauseEvent);
				_uiActionController.buttonEnabled = true;

				UnityEngine.Events.UnityAction upAction = null;
				upAction = () => {
					button.onUp -= upAction;
					MUGameManager.Tutorial.EndNavigation();
					SetPlayingPause(false);
					finish = true;
				};
				button.onUp += upAction;
			};

			MUGameManager.Tutorial.RegistryExternalEvent(ADVEVEName_PauseEvent, express);
			_advPauseEventPosition = (_stageRoot.transform.worldToLocalMatrix * (Vector4)minHold.markRelease.transform.position).x;
		};
		button.onDown += downAction;

		for (;!finish;) {
			yield return null;
		}

	}
	////////////////////////////

	////////////////////////////
	private UUResources.IRequest EventPrefabRequest<T>(string name, Action<T> success) where T : MUACGameEvent {
		return new UUResources.Request<GameObject>("ui/" + name, (result)=>{
			if (result.asset != null) {
				success(result.asset.GetComponent<T>());
			}
		});
	}
	////////////////////////////

	////////////////////////////
	private void CleanupEvents() {
		_events.stageStart		= null;
		_events.stageResume		= null;
		_events.stageFinish		= null;
		_events.stageComplete	= null;
	}

	/// <summary>
	/// The settings choose between the opening and demo start events; resume, finish and completion
	/// events are always requested.
	/// </summary>
	private void AddLoadRequestsEvents(List<UUResources.IRequest> requests) {
		if (_settings.hasOpening) {
			requests.Add( EventPrefabRequest<MUACGEStageStart>( "ui_ac_ge_start_opening", (v) => {_events.stageStart = v; } ) );
		} else {
			requests.Add( EventPrefabRequest<MUACGEStageStart>( "ui_ac_ge_start_demo", (v) => {_events.stageStart = v; } ) );
		}
		requests.Add( EventPrefabRequest<MUACGEStageResume>( "ui_ac_ge_resume", (v) => {_events.stageResume = v; } ) );
		requests.Add( EventPrefabRequest<MUACGEStageFinish>( "ui_ac_ge_finish", (v) => {_events.stageFinish = v; } ) );
		requests.Add( EventPrefabRequest<MUACGEStageComplete>( "ui_ac_ge_completion", (v) => {_events.stageComplete = v; } ) );
	}
	////////////////////////////

	////////////////////////////
	private void StageFinish() {
		_sectionController.onCompletion -= StageCompletion;

		ui.Fade(0, 0.5f);

		_playData.Aggregate();

		MUACGEStageFinish ge = gameEventRoot.transform.AddChild(_events.stageFinish.gameObject).GetComponent<MUACGEStageFinish>();
		MUActor actor = _acon.actor;
		actor.effect.moveEffect = false;
		if (_settings.autoCollect) { _acon.EndAutoCollect(); }

		ge.mainCamera = _mainCamera;
		ge.cameraTargetOriginal = _acon.transform;

		bool isResourcesLoaded = false;
		string[] audioSituations = new string[]{"c","b","a","s"};
		MUServerApi.instance.InvokeWWW (
				// ac_finish
				new Weltavan.ServerApi.SApis.Play.Finish(
						_playData.GetFinishJson(),
						(api, responseData) => {
							_playData.ReadFinishResponse( responseData );
						}
					),
				// get_voice_situation_list
				new Weltavan.ServerApi.SApis.Voice.SituationList(
					string.Format("ac_result_{0}_{1}", ((int ) _startData.performerId), audioSituations.SafeGet(_playData.rank)),
					(api, responce) => {
						MUVoiceJWData.VoiceSituationDataList tmp = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);
						if (tmp != null) {
							_playData.finishResponse.voiceRank = MUVoiceJWData.VoicePlayData.GetPlayData(tmp);
						}
					}
				)
			,() => {
				LoadResultResources(()=>{isResourcesLoaded = true;});
			});

		// In stand-alone mode the finish event leads straight to EndRun. Otherwise a per-frame
		// loop waits for the result resources and stops itself by returning false once they are
		// loaded.
		ge.Play(()=>{
			if (isStandAloneMode) {
				Destroy(ge.gameObject);
				EndRun();
			} else {
				UUExtEventDelegator.Loop(this, () => {
					if (isResourcesLoaded) {
						Destroy(ge.gameObject);
						EndRun();
						return false;
					} else {
						return true;
					}
				}, true);
			}
		});

		// Actions are unhooked immediately, while the finish event is still playing.
		SetEnableActionController(false);
	}

	/// <summary>
	/// True when the id's decimal text has three or more characters: 99 gives false and 100 gives
	/// true, and -10 also gives true because the sign counts.
	/// </summary>
	public bool SingerNPC(int singerId)
	{
		if(singerId.ToString().Length >= 3)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gathers everything the result screen needs into the finish response: emblem sprites, rank
	/// sound, voice, result BGM and, for a friend singer, appearance and motions. The format pads
	/// ids to two digits, so 5 gives "emblem_05" while 123 stays "emblem_123". Completion runs once
	/// the group finishes, whatever its result code.
	/// </summary>
	private void LoadResultResources(Action completion) {
		Weltavan.ActionPart.MUACPlayData.FinishResponse fr = _playData.finishResponse;
		List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

		fr.AddResourcesRequests(requests);
		requests.Add(new UUResources.Request<Texture2D>( Path.Combine("icon", string.Format("emblem_{0:00}", (int)_startData.performerId)), (result) => {fr.performerEmblem = result.asset.ToSprite();}));
		// A singer emblem is loaded only for a nonzero singer that is neither an NPC by SingerNPC
		// nor a friend.
		if (_startData.singerId != 0 && !SingerNPC(_startData.singerId) && !_startData.isFriendSinger) {
			requests.Add(new UUResources.Request<Texture2D>( Path.Combine("icon", string.Format("emblem_{0:00}", _startData.singerId)), (result) => {fr.singerEmblem = result.asset.ToSprite();}));
		}

		string[] audioSituations = new string[]{
			"se_036",		// 国民的アクトレス
			"se_034_fade",	// ワンフェス会場
			"se_035_fade",	// TOKYO DOME
			"se_033_fade",	// パパママバイト
		};

		// The rank indexes the sound list the same way it indexes the voice letters in
		// StageFinish.
		string ss = audioSituations.SafeGet(_playData.rank);

		// Audio
		MUAudio<MUAudioBGM>.AddResourceRequests(requests, "me_14", (result) => {fr.meFinish = result.asset;});
		if (!string.IsNullOrEmpty( ss ) ) {
			MUAudio<MUAudioSE>.AddResourceRequests(requests, ss, (result) => {fr.seRank = result.asset;});
		}
		_playData.finishResponse.voiceRank.AddResourcesRequests(requests);
		MUAudio<MUAudioBGM>.AddResourceRequests(requests, "bgm_02", (result) => {fr.bgmResult = result.asset;});

		if (_startData.isFriendSinger) {
			MUActorAppearances aps = new MUActorAppearances();
			// The friend singer's appearance is built from its tops and bottoms ids and uses the
			// default act set.
			aps.ids[0] = (MUActorAppearance)_startData.singerTops;
			aps.ids[1] = (MUActorAppearance)_startData.singerBottoms;
			requests.Add( MUActor.GetLoadRequests( aps, MUActSetData.GetDefault(), (code, ars, motions) => {
				fr.singerARS = ars;
				fr.singerMotions = motions;
			}));
		}

		if (requests.Count > 0) {
			UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => completion());
		} else {
			completion();
		}
	}

	/// <summary>
	/// Stops the main loop and music sync, then hands the actor to the completion event, starting
	/// from the actor's current x. The callback writes results into user data, gives the actor back
	/// to its controller, tells the tutorial the completion ended, and goes back, or to Home if
	/// going back fails.
	/// </summary>
	private void EndRun() {
		UULoopHandle.Remove(ref _mainLoop);

		_acon.EndSyncMusic();

		MUACGEStageComplete ge = gameEventRoot.transform.AddChild(_events.stageComplete.gameObject).GetComponent<MUACGEStageComplete>();
		ge.completionX = _acon.actor.rootTransform.position.x;
		ge.SetPlayData(_playData);

		MUActor actor = _acon.actor;
		actor.effect.moveEffect = false;
		_acon.actor = null;
		ge.mainCamera = _mainCamera;
		ge.actor = actor;

		ge.Play(()=>{
			_playData.finishResponse.SetUserData();

			//NPCの状態に戻す
			_acon.actor = actor;
			actor.SetParent(_acon.transform);
			MUGameManager.Tutorial.InvokeExternalEvent("actionPart_EndCompletion");

			if (!MUGameManager.instance.GoBackToPrevScene(MUSceneTransitionType.QuickStar)) {
				MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade, true);
			}
		});
	}

	////////////////////////////
	// Resources
	[Serializable]
	private class SceneResources {
		[SerializeField]	public string[]	seActionHits;
		[SerializeField]	public string[]	seJumpHits;
		[SerializeField]	public string[]	seRhythmHits;
		[SerializeField]	public string[]	seActionReleaseHits;
		[SerializeField]	public string[]	seHoldings;
		[SerializeField]	public string	seCoinHit;
		[SerializeField]	public string	seTrampoline;
		[SerializeField]	public string[]	seHappyBox;
	};
	[SerializeField]		private SceneResources[]	_resourcesList;
	/// <summary>
	/// Clip data handed to SetAcb on the one-shot and loop-hold audio components.
	/// </summary>
	[SerializeField]		private TextAsset			_criOneShotClips;
	[SerializeField]		private TextAsset			_criLoopHoldClips;
	[SerializeField]		private string				_seSkill;

	private SceneResources resources {
		get { return _resourcesList[0]; }
	}

	/// <summary>
	/// Pools of effect instances; each is built with a factory that instantiates the loaded prefab
	/// under the stage root, and each effect returns its item through Release in its finish
	/// callback.
	/// </summary>
	private MUACStageObjectCache<MUACSOStarHitSet>		_markHitInstances;
	private MUACStageObjectCache<MUACSOStarHitTextSet>		_markHitTextInstances;
	private MUACStageObjectCache<MUACSOGetStar>			_markGetInstances;
	private MUACStageObjectCache<MUACSOGetPresent>		_presentGetInstances;
	private MUACStageObjectCache<MUACSOSkillInfo>		_skillInfoInstances;
	private MUACStageObjectCache<MUACSOCoinHit>			_coinHitInstances;

	private MUCRIAudioSE		_criOneShotAudio;
	private MUCRIAudioSE		_criLoopHoldAudio;
	////////////////////////////

	////////////////////////////
	private void InitResources() {
		_criOneShotAudio = gameObject.AddComponent<MUCRIAudioSE>();
		_criOneShotAudio.SetAcb(_criOneShotClips);

		_criLoopHoldAudio = gameObject.AddComponent<MUCRIAudioSE>();
		_criLoopHoldAudio.SetAcb(_criLoopHoldClips);
	}

	private void CleanupResources() {
		UUMonoBehaviour.CleanupObject( ref _markHitInstances );
		UUMonoBehaviour.CleanupObject( ref _markHitTextInstances );
		UUMonoBehaviour.CleanupObject( ref _markGetInstances );
		UUMonoBehaviour.CleanupObject( ref _coinHitInstances );

		UUMonoBehaviour.CleanupComponent( ref _criOneShotAudio, false );
		UUMonoBehaviour.CleanupComponent( ref _criLoopHoldAudio, false );
	}

	/// <summary>
	/// Each request, when loaded, replaces its cache with one that instantiates that prefab under
	/// the stage root.
	/// </summary>
	private void AddLoadRequestsResources(List<UUResources.IRequest> requests) {
		requests.Add( new UUResources.Request<GameObject>("stageobject/so_0_star_hit", (result) => {
			_markHitInstances = new MUACStageObjectCache<MUACSOStarHitSet>( () => {
				return _stageRoot.AddChild<MUACSOStarHitSet>( result.asset );
			});
		}));

		requests.Add( new UUResources.Request<GameObject>("stageobject/so_0_star_hit_text", (result) => {
			_markHitTextInstances = new MUACStageObjectCache<MUACSOStarHitTextSet>( () => {
				return _stageRoot.AddChild<MUACSOStarHitTextSet>( result.asset );
			});
		}));

		requests.Add( new UUResources.Request<GameObject>("stageobject/so_0_get_star", (result) => {
			_markGetInstances = new MUACStageObjectCache<MUACSOGetStar>( () => {
				return _stageRoot.AddChild<MUACSOGetStar>( result.asset );
			});
		}));

		requests.Add( new UUResources.Request<GameObject>("stageobject/so_0_get_present", (result) => {
			_presentGetInstances = new MUACStageObjectCache<MUACSOGetPresent>( () => {
				return _stageRoot.AddChild<MUACSOGetPresent>( result.asset );
			});
		}));

		requests.Add( new UUResources.Request<GameObject>("stageobject/so_0_coin_hit", (result) => {
			_coinHitInstances = new MUACStageObjectCache<MUACSOCoinHit>( () => {
				return _stageRoot.AddChild<MUACSOCoinHit>( result.asset );
			});
		}));

		requests.Add( new UUResources.Request<GameObject>("stageobject/so_0_skill_info", (result) => {
			_skillInfoInstances = new MUACStageObjectCache<MUACSOSkillInfo>( () => {
				return _stageRoot.AddChild<MUACSOSkillInfo>( result.asset );
			}, null, 2);
		}));
	}

	/// <summary>
	/// The level is clamped into the list, e.g. with three sounds level 7 plays index 2 and -1
	/// plays index 0; the final argument asks for looping playback.
	/// </summary>
	public void PlaySEHolding(int level) {
		if (resources.seHoldings != null && resources.seHoldings.Length > 0) {
			_criLoopHoldAudio.Play( resources.seHoldings[Mathf.Clamp(level, 0, resources.seHoldings.Length - 1)], true );
		}
	}

	public void StopSEHolding() {
		_criLoopHoldAudio.Stop();
	}

	public void PlaySETrampoline() {
		_criOneShotAudio.Play(resources.seTrampoline);
	}

	/// <summary>
	/// Pops a pooled hit effect, places it at the mark with the mark's scale, and releases it when
	/// it finishes. The hit sound is chosen by element type with a clamped level; other types play
	/// no sound.
	/// </summary>
	public void MarkHitEffect(Weltavan.ActionPart.Stage.ElementType elementType, Transform transform, int level, float scale, Sprite sprite) {
		MUCList<MUACSOStarHitSet>.Item soHitItem = _markHitInstances.SafePop();
		MUACSOStarHitSet soHit = soHitItem.value;
		soHit.transform.SetParent(_stageRoot.transform, false);
		soHit.transform.position = transform.position;
		soHit.transform.localScale = transform.localScale;
		soHit.Init( level, scale, sprite, () => {_markHitInstances.Release(soHitItem);} );

		string[] audioLevels = null;
		switch (elementType) {
		case Weltavan.ActionPart.Stage.ElementType.Rhythm:
			audioLevels = resources.seRhythmHits;
			break;
		case Weltavan.ActionPart.Stage.ElementType.Action:
			audioLevels = resources.seActionHits;
			break;
		case Weltavan.ActionPart.Stage.ElementType.Jump:
			audioLevels = resources.seJumpHits;
			break;
		case Weltavan.ActionPart.Stage.ElementType.ActionRelease:
			audioLevels = resources.seActionReleaseHits;
			break;
		}

		if (audioLevels != null && audioLevels.Length > 0) {
			_criOneShotAudio.Play( audioLevels[Mathf.Clamp(level, 0, audioLevels.Length - 1)]);
		}
	}

	/// <summary>
	/// Needs at least four action hit sounds, since index 3 is fixed.
	/// </summary>
	public void PlayHitSE() {
		_criOneShotAudio.Play( resources.seActionHits[3] );
	}

	public void MarkHitTextEffect(Transform transform, int level) {
		MUCList<MUACSOStarHitTextSet>.Item soHitTextItem = _markHitTextInstances.SafePop();
		MUACSOStarHitTextSet soHitText = soHitTextItem.value;
		soHitText.transform.SetParent(_stageRoot.transform, false);
		// The text appears half the actor's height above the mark, at z 0.
		soHitText.transform.position = new Vector3(transform.position.x,transform.position.y + instance.actor.height * 0.5f,0);
		soHitText.Init( level, () => {_markHitTextInstances.Release(soHitTextItem);} );
	}

	/// <summary>
	/// The star flies on the UI FX layer from the mark's screen position to the gauge; both points
	/// are converted with ToCamera into the UI FX camera's space.
	/// </summary>
	public void MarkGetEffect(Weltavan.ActionPart.Stage.ElementType elementType, Transform transform, MUActAttr skillAttribute) {
		MUCList<MUACSOGetStar>.Item soGetItem = _markGetInstances.SafePop();
		MUACSOGetStar soGet = soGetItem.value.GetComponent<MUACSOGetStar>();
		soGet.transform.SetParent( _uiFX.transform, false );
		soGet.FireGetStar( elementType, skillAttribute, _mainCamera.camera.ToCamera( transform.position, _uiFXCamera ), _uiCamera.ToCamera( _ui.gaugeSuction.position, _uiFXCamera ), () => {_markGetInstances.Release(soGetItem);} );
	}

	/// <summary>
	/// The present flies to the box target for its rare level, and the box sound uses the rare
	/// level clamped into the list.
	/// </summary>
	public void MarkGetPresent(Weltavan.ActionPart.Stage.MagicalBoxRareLevel rareLevel, Vector3 flyOutPoint) {
		MUCList<MUACSOGetPresent>.Item soGetItem = _presentGetInstances.SafePop();
		MUACSOGetPresent soGet = soGetItem.value.GetComponent<MUACSOGetPresent>();
		soGet.transform.SetParent( _uiFX.transform, false );
		soGet.FireGetPresent( rareLevel, _mainCamera.camera.ToCamera( flyOutPoint, _uiFXCamera ), _uiCamera.ToCamera( _ui.GetMagicalBoxSuction(rareLevel).position, _uiFXCamera ), () => {_presentGetInstances.Release(soGetItem);} );

		string[] audioLevels = resources.seHappyBox;
		if (audioLevels != null && audioLevels.Length > 0) {
			_criOneShotAudio.Play( audioLevels[Mathf.Clamp((int)rareLevel, 0, audioLevels.Length - 1)] );
		}
	}

	/// <summary>
	/// The text is placed under the UI at the actor's eye position, converted into UI camera space.
	/// </summary>
	public void SkillInfo(string text, Color color) {
		MUCList<MUACSOSkillInfo>.Item item = _skillInfoInstances.SafePop();
		MUACSOSkillInfo obj = item.value.GetComponent<MUACSOSkillInfo>();
		obj.transform.SetParent( _ui.transform, false );
		obj.Play( text, color, _mainCamera.camera.ToCamera( _acon.eyeWorldPosition, _uiCamera ), () => {_skillInfoInstances.Release(item);} );
	}

	public void CoinHitEffect(Transform transform) {
		MUCList<MUACSOCoinHit>.Item item = _coinHitInstances.SafePop();
		MUACSOCoinHit obj = item.value;
		obj.transform.SetParent(_stageRoot.transform, false);
		obj.transform.position = transform.position;
		obj.transform.localScale = transform.localScale;
		// The coin effect returns to its pool when it finishes, and the coin sound plays at once.
		obj.Init(() => {_coinHitInstances.Release(item);});

		_criOneShotAudio.Play( resources.seCoinHit );
	}

	public void SecretUncover(Vector3 position) {
	}

	public void SecretUncoverElement(Vector3 position, float scale = 1f) {
	}

	////////////////////////////

	////////////////////////////
	public enum CameraMode {
		Back,
		Front,
	}

	/// <summary>
	/// Holds the loaded event prefabs. Each play instantiates a copy under the game event panel, so
	/// the prefabs themselves stay untouched.
	/// </summary>
	private struct Events {
		public MUACGEStageStart		stageStart;
		public MUACGEStageResume	stageResume;
		public MUACGEStageFinish	stageFinish;
		public MUACGEStageComplete	stageComplete;
	}

	[Serializable]
	public struct StageBaseElementPrefabs{
		public Material skybox;
		public GameObject background;
		public GameObject ground;
	}
}
