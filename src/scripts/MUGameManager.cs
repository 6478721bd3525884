/*
 * Persistent singleton that holds app-wide services for every scene: UI lock and network indicator
 * counters, camera sizing to a 1920x1080 reference, audio, login and asset bundle setup, scene
 * transitions with a back/forward history, and the tutorial controller. A scene change passes
 * through a chain: ChangeScene hands the request to Tutorial.PreChangeScene, then
 * ChangeSceneAfterTutorial, the login-bonus and intensive-mission checks, and finally
 * DoChangeScene, which runs a SceneTransition. The transition adds a loading scene, swaps the old
 * scene for the new one, may run login and asset bundle init, loads BGM and tutorial adventure
 * resources, sets the scene up and records it in the history. ChangeScene ignores new requests
 * while _sceneTransition is set. The nested Tutorial class exists only while a tutorial runs and
 * steers scene changes toward the server's current section.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.SceneManagement;

public class MUGameManager : MonoBehaviour
{
    /// <summary>
    /// Cap on history entries; PushHistory drops the oldest entry once the list would grow past it.
    /// </summary>
    const int SceneTransitionHistoryMax = 20;
    const string AssetBundleFileName = "infos";

    /// <summary>
    /// Response code that Login treats as a blocked user; once recorded, the policy or not-exist
    /// codes from the login call don't overwrite it.
    /// </summary>
    const int UserBlockadeResponseCode = 9103;
    const int AdventurePartLayer = MULayer.AdventurePart;
    /// <summary>
    /// Mask with only bit 28 set; LoadScene destroys cameras whose mask is exactly this and strips
    /// the bit from cameras that also render other layers.
    /// </summary>
    const int AdventurePartCullingMask = 1 << 28;

    /// <summary>
    /// Set by the first Awake; any later manager destroys its own GameObject.
    /// </summary>
    static MUGameManager s_instance;

    public event Action onChangedEventSystemEnabled;

    public static MUGameManager instance
    {
        get
        {
            if (s_instance == null)//インスタンスが決定していない
            {
                // When no instance exists yet, a prefab is loaded from Resources and instantiated,
                // and its component becomes the instance; if the prefab can't be loaded the getter
                // returns null.
                GameObject prefab = Resources.Load<GameObject>("Core/mu_gameManager");
                if (prefab != null)
                {
                    s_instance = UUExt.InstantiateAndGetComponent<MUGameManager>(prefab);
                }
            }

            return s_instance;
        }
    }

    public static string appVersion { get { return Application.version; } }

    #region カメラ・canvas処理
    //カメラ
    [SerializeField]
    Camera _uiCamera;

    [SerializeField]
    UnityEngine.EventSystems.EventSystem _eventSystem;

    public GameObject dialogRoot { get { return _dialogRoot; } }
    public GameObject systemDialogRoot { get { return _systemDialogRoot; } }

    public bool eventSystemEnabled { get { return _eventSystem.enabled; } }

    #region UI表示制御
    [SerializeField]
    GameObject _lockUICover; //UI無効化用イメージ

    /// <summary>
    /// Reference count of LockUI calls; the cover stays visible while it is above zero, so nested
    /// callers can lock and unlock independently.
    /// </summary>
    int _lockUICount;

    public void LockUI()
    {
        // The cover is shown only on the 0 to 1 step. Example: two LockUI calls and one UnlockUI
        // leave the count at 1 and the cover visible until the second UnlockUI.
        if (_lockUICount == 0)
        {
            _lockUICover.SetActive(true);
        }
        _lockUICount++;
    }

    public void UnlockUI()
    {
        // An unmatched UnlockUI is ignored with a warning rather than taking the count below zero.
        if (_lockUICount == 0)
        {
            UUDebug.LogWarning(UUDebug.ToLog("lockUICount is zero."));
            return;
        }

        _lockUICount--;
        if (_lockUICount == 0)
        {
            _lockUICover.SetActive(false);
        }
    }

    public void ForceUnlockUI()
    {
        // Drops all outstanding locks however many LockUI calls are unmatched; any later UnlockUI
        // only logs the zero-count warning.
        _lockUICount = 0;
        _lockUICover.SetActive(false);
    }

    [SerializeField]
    MUWWWIndicator _wwwIndicator;

    /// <summary>
    /// Counts overlapping network requests so one indicator covers them all; it starts on the 0 to
    /// 1 step and ends on the 1 to 0 step, like the UI lock count.
    /// </summary>
    int _wwwCount;

    public void BeginWWWProgress()
    {
        if (_wwwCount == 0)
        {
            _wwwIndicator.StartIndicator(0.5f);
        }
        _wwwCount++;
    }

    public void EndWWWProgress()
    {
        if (_wwwCount == 0)
        {
            UUDebug.LogWarning(UUDebug.ToLog("wwwCount is zero."));
            return;
        }

        _wwwCount--;
        if (_wwwCount == 0)
        {
            _wwwIndicator.EndIndicator();
        }
    }
    #endregion
    #endregion

    [SerializeField]
    GameObject _loadingLockUICover;

    [SerializeField]
    UUUIAlphaAnimationCanvasGroup _skipContent;

    [SerializeField]
    MUUIButton _skipButton;

    [SerializeField]
    GameObject _dialogRoot;

    [SerializeField]
    GameObject _systemDialogRoot;

    [SerializeField]
    Transform _navigationRoot;

    [SerializeField]
    Camera _navigationCamera;

    /// <summary>
    /// Reads the user id stored for this device; returns 0 when nothing is stored, when the stored
    /// text isn't an int, or when the stored device id differs from the current one.
    /// </summary>
    public static int prevUserId
    {
        get
        {
            string prevDeviceId;
            UU.FileUtility.ReadPersistentString("DeviceInfo", "prevDeviceId", out prevDeviceId, true);

            if (prevDeviceId == MUDeviceId.id)
            {
                string prevUserId;
                if (UU.FileUtility.ReadPersistentString("DeviceInfo", "prevUserId", out prevUserId, true))
                {
                    int result;
                    if (int.TryParse(prevUserId, out result))
                    {
                        return result;
                    }
                }
            }
            else
            {
                // A device mismatch also overwrites the stored pair with an empty device id and
                // user 0.
                WriteUserId(string.Empty, 0);
            }

            return 0;
        }
    }

    /// <summary>
    /// Persists device id and user id as a pair so prevUserId can check that the saved user belongs
    /// to this device; Login writes them after a successful login.
    /// </summary>
    static void WriteUserId(string deviceId, int userId)
    {
        UU.FileUtility.WritePersistentString("DeviceInfo", "prevDeviceId", deviceId, true, true);
        UU.FileUtility.WritePersistentString("DeviceInfo", "prevUserId", userId.ToString(), true, true);
    }

    /// <summary>
    /// Login and Logout replace this object, so a reference taken before either call points at data
    /// that is no longer current.
    /// </summary>
    MUOwnUserData _ownUserData = new MUOwnUserData();
    public MUOwnUserData ownUserData { get { return _ownUserData; } }

    #region 画面遷移関連
    /// <summary>
    /// One visited scene: its name, its MUScene type, the data it was opened with and the
    /// transition used to enter it.
    /// </summary>
    class SceneTransitionHistory
    {
        string _name;
        Type _type;
        object _data;
        MUSceneTransitionType _transitionType;

        public SceneTransitionHistory(string name_, Type type_, object data_, MUSceneTransitionType transitionType_)
        {
            _name = name_;
            _type = type_;
            _data = data_;
            _transitionType = transitionType_;
        }

        public string name { get { return _name; } }
        public Type type { get { return _type; } }
        public object data { get { return _data; } }
        public MUSceneTransitionType transitionType { get { return _transitionType; } }
    }

    /// <summary>
    /// Back/forward history. _historyPosition indexes the entry currently shown and is -1 while the
    /// list is empty; entries after it form the forward stack.
    /// </summary>
    List<SceneTransitionHistory> _sceneTransitionHistories = new List<SceneTransitionHistory>();
    int _historyPosition = -1;

    /// <summary>
    /// Include number of the asset bundle list loaded in this session; -1 means none, which keeps
    /// isInitialized false and makes UpdateAssetBundleInfo download the list.
    /// </summary>
    int _assetBundleVersion = -1;

    /// <summary>
    /// 過去の画面遷移のリストにあるシーン数
    /// </summary>
    public int sceneTransitionCount { get { return _sceneTransitionHistories.Count; } }

    /// <summary>
    /// 表示確定したシーン。遷移処理中では正しい値が返ってくるとは限らない
    /// </summary>
    public MUSceneID currentScene
    {
        get
        {
            MUSceneID result;
            // _currentScene holds a scene name; a name that isn't an MUSceneID member gives
            // Invalid.
            if (UUExt.TryParseForEnum<MUSceneID>(_currentScene, out result)) return result;
            return MUSceneID.Invalid;
        }
    }

    /// <summary>
    /// 過去に表示確定したシーン。
    /// 一回戻ったときはcurrentSceneと同じ値を返す。
    /// </summary>
    public MUSceneID prevScene
    {
        get
        {
            // Uses the second-to-last list entry, not _historyPosition; SafeGet yields null when
            // the list has fewer than two entries, giving Invalid.
            var prev = UUExt.SafeGet(_sceneTransitionHistories, _sceneTransitionHistories.Count - 2);
            return prev != null ? (MUSceneID)Enum.Parse(typeof(MUSceneID), prev.name) : MUSceneID.Invalid;
        }
    }

    /// <summary>
    /// 現在表示中で一つ前に遷移したシーンのタイプ
    /// 遷移に失敗したときは取得できない。
    /// シーン中Startがまだ呼ばれておらず未表示な状態は除く。
    /// </summary>
    public Type prevSceneType
    {
        get
        {
            // Uses the last list entry, which StartScene pushes just before the new scene fades
            // in.
            var prev = UUExt.SafeGet(_sceneTransitionHistories, _sceneTransitionHistories.Count - 1);
            return prev != null ? prev.type : null;
        }
    }

    /// <summary>
    /// シーン遷移先
    /// </summary>
    string _currentScene;
    /// <summary>
    /// Set while the storage-shortage dialog is open and cleared by that dialog's final callback.
    /// </summary>
    bool _errorDialogStorageShortage;
    #endregion

    #region AdventurePart周り
    [SerializeField]
    GameObject _advRoot;

    /// <summary>
    /// Current adventure player, at most one at a time; null when none exists, which
    /// isActiveADVPlayer reports.
    /// </summary>
    MUADManager _advPlayer;
    bool isActiveADVPlayer { get { return _advPlayer != null; } }
    #endregion

    #region インターフェース
    /// <summary>
    /// Reference virtual resolution on which all camera sizing and the mask bands are based.
    /// </summary>
    public readonly float ScreenWidth = 1920.0f;
    public readonly float ScreenHeight = 1080.0f;

    /// <summary>
    /// NaN marks "not computed yet" until UpdateOrthographicSize first runs.
    /// </summary>
    float _orthographicSize = float.NaN;
    float _fieldOfViewScale = float.NaN;
    #endregion

    #region サーバーから取得する設定
    class ConfigByServerData : UU.JWData
    {
        /// <summary>
        /// Filled from the stamina_recovery_sec key with default 0 and exposed under the name
        /// ticketRecoverySec.
        /// </summary>
        int _staminaRecoverySec;

        public int ticketRecoverySec { get { return _staminaRecoverySec; } }

        protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("stamina_recovery_sec", ref _staminaRecoverySec, 0);
        }
    }

    /// <summary>
    /// Null until the Config.Get call made inside Login returns; ticketRecoverySec reads 0 until
    /// then.
    /// </summary>
    ConfigByServerData _configByServerData;
    #endregion

    /// <summary>
    /// サーバーに設定されているチケット回復分単位の秒数
    /// マイナス値のときは未設定
    /// </summary>
    public int ticketRecoverySec { get { return _configByServerData != null ? _configByServerData.ticketRecoverySec : 0; } }

    /// <summary>
    /// デフォルト本体で仮想画面幅を1920x1080相当として算出したときのorthographicSize。
    /// NaNの場合未算出。
    /// </summary>
    public float orthographicSize { get { return _orthographicSize; } }

    #region 画面マスク
    [SerializeField]
    RectTransform _screenMask;
    #endregion

    #region resolution設定
    void UpdateOrthographicSize()
    {
        // Computed once per session; any later call returns here without touching cameras or
        // masks.
        if (!float.IsNaN(_orthographicSize)) return;

        // Height of the view once the real screen is scaled to a width of 1920. Example: a
        // 1920x1440 screen gives 1440, so _orthographicSize becomes 720; a 2960x1440 screen gives
        // about 934 and 467.
        float orthographicSize = (float)Screen.height * ScreenWidth / (float)Screen.width;
        _orthographicSize = orthographicSize * 0.5f;

        // Applies the size to every camera under the manager, inactive ones included.
        Camera[] cameras = base.gameObject.GetComponentsInChildren<Camera>(true);
        foreach (var itr in cameras) UpdateResolution(itr);

        // Height of each black band, half of the excess over 1080. For 1920x1440: (1440 - 1080) /
        // 2 = 180. Screens wider than 16:9 give a negative value and get no bands.
        float lateralMask = (orthographicSize - ScreenHeight) * 0.5f;
        if (lateralMask > 0f)
        {
            //上下に黒マスク
            GameObject topGO = new GameObject("_t");
            // Two black Image bands are parented to _screenMask, one above and one below the
            // 1920x1080 area.
            UnityEngine.UI.Image top = topGO.AddComponent<UnityEngine.UI.Image>();
            GameObject bottomGO = new GameObject("_b");
            UnityEngine.UI.Image bottom = bottomGO.AddComponent<UnityEngine.UI.Image>();

            top.color = Color.black;
            bottom.color = Color.black;

            top.transform.SetParent(_screenMask);
            bottom.transform.SetParent(_screenMask);

            // Centers each band in its margin: with 1440 and 180 the top band sits at (1440 - 180)
            // / 2 = 630 and the bottom at -630, each 1920 wide and 180 tall.
            top.transform.localPosition = new Vector2(0f, (orthographicSize - lateralMask) * 0.5f);
            bottom.transform.localPosition = new Vector2(0f, (-orthographicSize + lateralMask) * 0.5f);

            top.rectTransform.sizeDelta = new Vector2(ScreenWidth, lateralMask);
            bottom.rectTransform.sizeDelta = new Vector2(ScreenWidth, lateralMask);
        }
    }

    /// <summary>
    /// 引数のGameObject以下のカメラ表示幅を変更します
    /// </summary>
    public void UpdateResolution(GameObject go, bool includeInactive)
    {
        // Makes sure the shared size exists before applying it to the cameras under go.
        UpdateOrthographicSize();
        var cameras = go.GetComponentsInChildren<Camera>(includeInactive);
        foreach (var itr in cameras) UpdateResolution(itr);
    }

    public void UpdateResolution(Camera cam)
    {
        // Orthographic cameras receive the shared half-height directly; perspective cameras
        // receive a scaled field of view.
        if (cam.orthographic)
        {
            cam.orthographicSize = _orthographicSize;
        }
        else
        {
            cam.fieldOfView = GetFieldOfView(cam.fieldOfView);
        }
    }

    public float GetFieldOfView(float fov)
    {
        // Scales the angle linearly by the virtual height over 1080. Example: _orthographicSize
        // 720 gives 1440 / 1080 ≈ 1.333, so 60 degrees becomes 80; on a 16:9 screen the ratio is 1
        // and the angle stays the same.
        float rad = fov.ToRad();
        float expand = rad * (_orthographicSize * 2 / ScreenHeight);

        // A NaN result means _orthographicSize wasn't computed yet, and the input angle is
        // returned unchanged.
        if (!float.IsNaN(expand)) return expand.ToDeg();

        return fov;
    }
    #endregion

    #region サウンド
    [System.Serializable]
    struct Sounds
    {
        public AudioClip decision1;
        public AudioClip decision2;
        public AudioClip decision3;
        public AudioClip cancel;
        public AudioClip select;
    }
    [SerializeField]
    Sounds _sounds;

    MUAudioBGM _audioBGM;
    MUAudioSE _audioSE;
    MUAudioVoice _audioVoice;
    /// <summary>
    /// Created on first access, and replaced by EndBgm during transitions, so the component
    /// returned can differ between calls.
    /// </summary>
    public UUAudioHandler audioBGM
    {
        get
        {
            InitAudioBgm();
            return _audioBGM;
        }
    }

    void InitSound()
    {
        // Base volume per audio type for both audio families: BGM at 0.4, SE and voice at 1.0.
        MUAudio<MUAudioBGM>.BaseVolumeCoef = 0.4f;
        MUAudio<MUAudioSE>.BaseVolumeCoef = 1.0f;
        MUAudio<MUAudioVoice>.BaseVolumeCoef = 1.0f;
        MUCRIAudio<MUCRIAudioBGM>.BaseVolumeCoef = 0.4f;
        MUCRIAudio<MUCRIAudioSE>.BaseVolumeCoef = 1.0f;
        MUCRIAudio<MUCRIAudioVoice>.BaseVolumeCoef = 1.0f;

        // Sound components live on the manager itself, and a single AudioListener is added on a
        // child, so they persist across scene loads with it.
        _audioSE = gameObject.AddComponent<MUAudioSE>();
        _audioVoice = gameObject.AddComponent<MUAudioVoice>();

        InitAudioBgm();

        var audioListener = UUExt.AddChildWithName(transform, "audioListener");
        audioListener.AddComponent<AudioListener>();
    }

    void CleanupSound()
    {
        UUExt.SafeDestroy(ref _audioBGM);
        UUExt.SafeDestroy(ref _audioSE);
        UUExt.SafeDestroy(ref _audioVoice);
    }

    void InitAudioBgm()
    {
        if (_audioBGM == null)
        {
            _audioBGM = gameObject.AddComponent<MUAudioBGM>();
        }
    }

    void EndBgm(float duration, System.Action completion = null)
    {
        // Swaps in a fresh BGM component before fading the old one, so a new clip can start on
        // audioBGM while the previous one fades over duration seconds; the old component is
        // destroyed and completion runs once the fade ends.
        MUAudioBGM currentBgm = _audioBGM;

        _audioBGM = gameObject.AddComponent<MUAudioBGM>();
        currentBgm.FadeOutAndStop(duration, (bool finished) =>
        {
            Destroy(currentBgm);
            if (completion != null) completion();
        });
    }

    public void PlaySEOneShot(AudioClip clip, float volume = 1f)
    {
        _audioSE.PlayOneShot(clip, volume);
    }

    public void PlayVoiceOneShot(AudioClip clip, float volume = 1f)
    {
        // Stops the current voice first, so at most one voice clip plays at a time.
        _audioVoice.Stop();
        _audioVoice.PlayOneShot(clip, volume);
    }

    public void PlayVoiceStop()
    {
        _audioVoice.Stop();
    }

    public float PlayVoiceTimeSamples ()
    {
        return _audioVoice.time;
    }

    public bool PlayVoicePlaying()
    {
        return _audioVoice.isPlaying;
    }

    public void SEPlayDecision1() { PlaySEOneShot(_sounds.decision1, 1.0f); }
    public void SEPlayDecision2() { PlaySEOneShot(_sounds.decision2, 1.0f); }
    public void SEPlayDecision3() { PlaySEOneShot(_sounds.decision3, 1.0f); }
    public void SEPlayCancel() { PlaySEOneShot(_sounds.cancel, 1.0f); }
    public void SEPlaySelect() { PlaySEOneShot(_sounds.select, 1.0f); }

    #endregion

    #region 画面遷移

    /// <summary>
    /// True from DoChangeScene until the transition's completion callback clears _sceneTransition.
    /// </summary>
    public bool isTransitioningScene { get { return _sceneTransition != null; } }

    void UUResourcesOnError(UUResources.ResultCode code, string message, System.Action finishAction, System.Action retryAction)
    {
        // Registered on UUResources.onError in Awake. Timeout, CRC mismatch and generic errors
        // show a network error dialog carrying the retry action; storage shortage shows a single
        // confirmation whose button leads to the title. Other codes show nothing.
        switch (code)
        {
            case UUResources.ResultCode.TimeOut:
                MUDialogs.ShowNetworkError(0, "通信がタイムアウトになりました。", retryAction);
                break;
            case UUResources.ResultCode.CRCMismatch:
                MUDialogs.ShowNetworkError(0, "通信中にデータが破損しています。", retryAction);
                break;
            case UUResources.ResultCode.StorageShortage:
                if (!_errorDialogStorageShortage)   //ここで多重起動を防がないと何個でも出る
                {
                    _errorDialogStorageShortage = true;
                    MUDialogs.ShowDetailedConfirmation(
                        "ダウンロードエラー",
                        "ゲームプレイに必要な端末空容量が\n不足しています。",
                        string.Format("端末空容量：{0}\n\n十分な端末空容量を確保の上\nゲームを再開してください。", UU.ByteSize.GetDisplayString(UU.DeviceInfo.availableStorage)),
                        () =>
                        {
                            // ForcedChangeScene redirects a transition that is already running,
                            // where plain ChangeScene would drop the request.
                            instance.ForcedChangeScene(MUTitleID.value);
                        },
                        "タイトルヘ",
                        null,
                        null,
                        () =>
                        {
                            // Runs when the dialog closes, so a later shortage can open a new
                            // dialog.
                            _errorDialogStorageShortage = false;
                        });
                }
                break;
            case UUResources.ResultCode.Error:
                MUDialogs.ShowNetworkError(0, "通信エラーになりました。", retryAction);
                break;
        }
    }

    void Awake()
    {
        // The first manager becomes the persistent instance and does the one-time setup: library
        // init, a 60 fps target, landscape-only autorotation, and hooking resource errors and
        // asset bundle info lookup into this object. Any later manager, such as one placed in
        // another scene, destroys its own GameObject.
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);

            UUSetting.Initialize();
            UUResources.Initialize();
            MUServerApi.Initialize();

            Application.targetFrameRate = 60;

            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;

            UUAndroidGms.Security.ProviderInstaller.InstallIfNeeded();

            UUResources.onError += UUResourcesOnError;
            UUResources.getAssetBundleInfo = GetAssetBundleInfo;
        }
        else
        {
            Destroy(gameObject);
        }
    }

	void Start () 
    {
        // Handles the scene the app starts in, for which no SceneTransition ran: it enters history
        // only if its root MUScene asks for that, and its setup is started directly once sound is
        // ready.
        Scene scene = SceneManager.GetActiveScene();
        MUScene muScene = GetRootComponent<MUScene>(scene);
        if (muScene != null && muScene.pushTransitionHistory)
            PushHistory(scene.name, muScene != null ? muScene.GetType() : null, null, MUSceneTransitionType.None);
        _currentScene = scene.name;

        InitSound();

        MUGameSetting.UpdateScreenFixed();
        if (muScene != null) muScene.StartSetupScene();
    }

    void OnDestroy()
    {
        CleanupSound();
        // Unhooks the static error handler registered in Awake.
        UUResources.onError -= UUResourcesOnError;
    }

    /// <summary>
    /// Fully initialized means a nonzero user id, at least one costume loaded and the asset bundle
    /// list at the latest include number; LoadedScene runs InitWithAssetBundle for scenes that need
    /// init while this is false.
    /// </summary>
    bool isInitialized { get { return isLoggedIn && isInitUserData && _assetBundleVersion == MUAssetBundleInfos.latestIncludeNumber; } }
    bool isLoggedIn { get { return _ownUserData.userId != 0; } }
    bool isInitUserData { get { return _ownUserData.costumes.Count > 0; } }
    bool isNeedUpdateAssetBundle { get { return _assetBundleVersion != MUAssetBundleInfos.latestIncludeNumber; } }

	/// <summary>
    /// ID即ログインとユーザーデータの初期化(通信)を行います。
    /// また、最小限のマスターデータ配信も完了します。
	/// </summary>
	public void Init(Action<int, int> completion, bool initUserData = true)
    {
        // Thin wrapper over Login; completion receives the response code, 0 when the session is
        // usable, and the policy version.
        Login(
            (int code, int policyVersion) =>
            {
                if (completion != null) completion(code, policyVersion);
            },
            initUserData);
    }

    /// <summary>
    /// 初期化とアセットバンドルの取得・更新を行います。
    /// アセットバンドルの完了で初期化が完了します。
    /// アセットバンドルの取得状況の表示を有効にしたい場合はMUGameManager.instance.UpdateAssetBundleInfoを直接起動させてください。
    /// </summary>
    public void InitWithAssetBundle(Action<int, int> completion, Action<float> progress, bool initUserData = true)
    {
        // Runs Login, then UpdateAssetBundleInfo whatever the login code was; completion reports
        // only the login code and policy version, not whether the asset bundle update succeeded.
        Init((int responseCode, int policyVersion) =>
            {
                UpdateAssetBundleInfo((bool success) =>
                {
                    if (completion != null) completion(responseCode, policyVersion);
                },
                progress);
            },
            initUserData);
    }

    public UUAsyncHandle UpdateAssetBundleInfo(Action<bool> completion, Action<float> progress)
    {
        UUAsyncHandle result = null ;
        // Compares the loaded version with the include number held in storage. When they match,
        // progress 1 and success are reported at once and null is returned with no request made.
        MUAssetBundleInfos.RefreshLatestIncludeNumberFromStorage();
        if (_assetBundleVersion == MUAssetBundleInfos.latestIncludeNumber)
        {
            if (progress != null) progress(1f);
            if (completion != null) completion(true);
            return result;
        }

        Action<bool> innerCompletion = (bool success) =>
        {
            // Recorded only on success, so after a failure isNeedUpdateAssetBundle stays true and
            // the next call downloads again.
            _assetBundleVersion = MUAssetBundleInfos.latestIncludeNumber;
            if (completion != null) completion(success);
        };

        MUInitLoading initLoading = null;
        // Without a progress callback a loading overlay is added as a child, receives the progress
        // and fades out before completion runs.
        if (progress == null)
        {
            //コールバックを渡されない場合はMUGameManager側で進捗表示を行う
            initLoading = UUExt.AddChild<MUInitLoading>(this.transform, "Core/mu_initLoading");
            initLoading.text = "データ更新中です";
        }

        result = InitAssetBundleInfos(
            (float pv) =>
            {
                if (progress != null) progress(pv);
                else initLoading.progress = pv;
            },
            (bool success) =>
            {
                if (success)
                {
                    if (progress != null) innerCompletion(success);
                    else if (initLoading != null) initLoading.FadeOut(() => { innerCompletion(success); });
                    else innerCompletion(success);
                }
                else
                {
                    if (progress != null)
                    {
                        if (completion != null) completion(success);
                    }
                    else if (initLoading != null) initLoading.FadeOut(() => { completion(success); });
                    else if (completion != null) completion(success);
                }
            });

        return result;
    }

    public void CreateUser(string name, System.Action<int> completion)
    {
        // Registers a new user for this device id and platform; completion receives only the
        // response code, and ownUserData is not updated here.
        MUServerApi.instance.InvokeWWW(
            new Weltavan.ServerApi.SApis.User.Create(
                MUDeviceId.id,
                UU.DeviceInfo.platform,
                name,
                string.Empty,
                (UUServerApi.IApi api, UUServerApi.Response responseData) =>
                {
                    completion(responseData.code);
                })
            );
    }

    public void Logout()
    {
        // Clears local session state only; the next Login fetches user data again and the next
        // asset bundle check downloads the list.
        _ownUserData = new MUOwnUserData();
        _assetBundleVersion = -1;
    }

    void Login(System.Action<int, int> completion, bool initUserData = true)
    {
        // With a user id already present the server isn't contacted; user data is loaded only if
        // asked for and no costumes are present yet.
        if (_ownUserData.userId != 0)
        {
            if (initUserData && _ownUserData.costumes.Count == 0)
            {
                _ownUserData.UpdateBySApi(() =>
                {
                    completion(0, 0);
                }, false);
            }
            else
            {
                completion(0, 0);
            }
            return;
        }

        // Shared by the batch callbacks and reported by the final callback. Example: a blocked
        // user gets the block code from User.Exists, and a later policy error from the login call
        // leaves it in place.
        int code = 0;
        int policyVersion = 0;
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                new Weltavan.ServerApi.SApis.User.Exists(
                    MUDeviceId.id,
                    UU.DeviceInfo.platform,
                    (UUServerApi.IApi api, UUServerApi.Response response) =>
                    {
                        switch (response.code)
                        {
                            case 0:
                                break;

                            case UserBlockadeResponseCode:
                                //ユーザブロック中
                                code = response.code;
                                break;
                        }
                    }),

                new Weltavan.ServerApi.SApis.General.Login(
                    (UUServerApi.IApi api, UUServerApi.Response response) =>
                    {
                        if (response.code == 0)
                        {
                            // A successful login replaces the user data and stores the device and
                            // user ids for prevUserId.
                            _ownUserData = UU.JWData.Create<MUOwnUserData>(response.data);
                            if (_ownUserData.userId != 0)
                            {
                                WriteUserId(MUDeviceId.id, _ownUserData.userId);
                            }
                        }
                        else
                        {
                            switch (response.code)
                            {
                                case (int)UU.ServerApi.ErrorCode.USER_POLICY_AGREE_NEEDED:
                                case (int)UU.ServerApi.ErrorCode.AUTH_USER_NOT_EXIST:
                                    // Keeps a block code already set by User.Exists; otherwise
                                    // reports this error code.
                                    switch (code)
                                    {
                                        case UserBlockadeResponseCode:
                                            break;
                                        default:
                                            code = response.code;
                                            break;
                                    }

                                    // policyVersion comes from the error payload and is 0 when the
                                    // key is missing.
                                    policyVersion = UU.SafeValue.GetInt((System.Collections.IDictionary)response.data,
                                        "policyVersion",
                                        0);
                                    break;

                                case UserBlockadeResponseCode:
                                    //ユーザブロック中
                                    code = response.code;
                                    break;
                            }

                            // Any failed login leaves empty user data, so isLoggedIn is false
                            // afterwards.
                            _ownUserData = new MUOwnUserData();
                        }

                    }),

                new Weltavan.ServerApi.SApis.Config.Get(
                    (UUServerApi.IApi api, UUServerApi.Response response) =>
                    {
                        _configByServerData = UU.JWData.Create<ConfigByServerData>(response.data);
                    }),

                new Weltavan.ServerApi.SApis.Conversion.Check(
                    (UUServerApi.IApi api, UUServerApi.Response responce) =>
                    {
                        switch (responce.code)
                        {
                            case 0: break;
                            // Code 700 resets the stored InfoOnceADayReaded flag;
                            // ChangeSceneAfterTutorial does the same on later checks.
                            case 700: MUStorageParam<MUConfigParam>.Write("InfoOnceADayReaded", false); break;
                        }
                    }),

                new Weltavan.ServerApi.SApis.User.GeneralInfo(
                    (UUServerApi.IApi api, UUServerApi.Response response) =>
                    {
                        // Merges these fields into whatever _ownUserData holds when this callback
                        // runs.
                        _ownUserData.ReadJsonObject(response.data);
                    })
            },
            () =>
            {
                // Full user data is fetched only when requested, the code is 0 and no costumes are
                // loaded yet.
                if (initUserData && code == 0 && _ownUserData.costumes.Count == 0)
                {
                    _ownUserData.UpdateBySApi(() =>
                    {
                        if (completion != null) completion(code, policyVersion);
                    }, false);
                }
                else
                {
                    if (completion != null) completion(code, policyVersion);
                }
            });
    }

    void GetAssetBundleInfo(string path, Action<UU.AssetBundle.IAssetBundleInfo> completion)
    {
        // Provider set on UUResources.getAssetBundleInfo in Awake; looks up the stored info for a
        // bundle path and passes it on.
        MUAssetBundleInfos.Info.LoadStorage(
            path,
            (MUAssetBundleInfos.Info info) =>
            {
                completion(info);
                return;
            });
    }

    UUAsyncHandle InitAssetBundleInfos(Action<float> progress, Action<bool> completion)
    {
        // Requests the list for the current include number and the lowercase platform name, parses
        // it in one coroutine, then saves it in a second coroutine that reports progress and
        // completion through the handle. The handle is returned before any of this finishes; a
        // parse failure reports false directly.
        UUAsyncHandle handle = UUAsyncHandle.New();
        MUAssetBundleInfos abis = new MUAssetBundleInfos();
        MUServerApi.instance.InvokeWWW(
            new Weltavan.ServerApi.SApis.AssetBundle.List(
                MUAssetBundleInfos.latestIncludeNumber,
                UU.DeviceInfo.platform.ToString().ToLower(),
                (UUServerApi.IApi api, UUServerApi.Response response) =>
                {
                    StartCoroutine(abis.ReadJsonObjectAsync(
                        response.data,
                        null,
                        (bool success) =>
                        {
                            if (success)
                            {
                                StartCoroutine(abis.SaveStorageCoroutine(
                                handle,
                                (float pv) =>
                                {
                                    progress(pv);
                                },
                                completion));
                            }
                            else
                            {
                                completion(false);
                            }
                        }));
                })
            );

        return handle;
    }
    #endregion

    /// <summary>
    /// シーンの遷移先を記録します
    /// </summary>
    void PushHistory(string name_, Type type_, object data_, MUSceneTransitionType transitionType_)
    {
        //戻った後の位置が今の位置でなければ戻るためのデータを削除
        if (_historyPosition < _sceneTransitionHistories.Count - 1)
            _sceneTransitionHistories.RemoveRange(_historyPosition + 1, (_sceneTransitionHistories.Count - 1) - _historyPosition);

        // Entries after the current position were dropped above. Example: [A, B, C] at position 1
        // after one back step; pushing D gives [A, B, D] at position 2.
        _sceneTransitionHistories.Add(new SceneTransitionHistory(name_, type_, data_, transitionType_));

        //記録可能数を超えていたら古いものから削除
        if (_sceneTransitionHistories.Count > SceneTransitionHistoryMax)
            _sceneTransitionHistories.RemoveAt(0);

        // With 21 entries the oldest is removed, leaving 20 and position 19, so the position still
        // points at the entry just added.
        _historyPosition = _sceneTransitionHistories.Count - 1;
    }

    /// <summary>
    /// 戻る先のシーンの記録を取得し戻った事を記録します
    /// </summary>
    SceneTransitionHistory PrevHistory()
    {
        if (CanGoBackToPrevScene())
        {
            _historyPosition--;
            return _sceneTransitionHistories[_historyPosition];
        }
        return null;
    }

    /// <summary>
    /// 進む先のシーンの記録を取得し進んだ事を記録します
    /// </summary>
    SceneTransitionHistory NextHistory()
    {
        if (CanGoForwardToNextScene())
        {
            _historyPosition++;
            return _sceneTransitionHistories[_historyPosition];
        }
        return null;
    }

    public bool CanGoBackToPrevScene()
    {
        // Index 0 is the oldest entry, so going back requires a position of at least 1.
        return _historyPosition > 0 && _sceneTransitionHistories.Count > 0;
    }

    public bool CanGoForwardToNextScene()
    {
        return _historyPosition < _sceneTransitionHistories.Count - 1 && _sceneTransitionHistories.Count > 0;
    }

    public bool GoForwardToNextScene()
    {
        if (!CanGoForwardToNextScene()) return false;

        _historyPosition++;

        MUGameManager.SceneTransitionHistory history = _sceneTransitionHistories[_historyPosition];
        // The position moves before the change starts, and pushHistory false stops the replayed
        // scene from being recorded again.
        ChangeScene(history.name, history.data, history.transitionType, false);
        return true;
    }
    public bool GoForwardToNextScene(MUSceneTransitionType transitionType)
    {
        if (!CanGoForwardToNextScene()) return false;

        _historyPosition++;

        MUGameManager.SceneTransitionHistory history = _sceneTransitionHistories[_historyPosition];
        ChangeScene(history.name, history.data, transitionType, false);
        return true;
    }
    public bool GoBackToPrevScene()
    {
        if (!CanGoBackToPrevScene()) return false;

        // Without an explicit type, the entry being left supplies the transition, so going back
        // reuses the effect that scene was entered with.
        MUGameManager.SceneTransitionHistory prevHistory = _sceneTransitionHistories[_historyPosition];

        _historyPosition--;

        MUGameManager.SceneTransitionHistory history = _sceneTransitionHistories[_historyPosition];
        ChangeScene(history.name, history.data, prevHistory.transitionType, false);
        return true;
    }

    public bool GoBackToPrevScene(MUSceneTransitionType transitionType)
    {
        if (!CanGoBackToPrevScene()) return false;

        _historyPosition--;

        MUGameManager.SceneTransitionHistory history = _sceneTransitionHistories[_historyPosition];
        ChangeScene(history.name, history.data, transitionType, false);
        return true;
    }
    public bool GoBackToPrevScene(object data)
    {
        if (!CanGoBackToPrevScene()) return false;

        MUGameManager.SceneTransitionHistory prevHistory = _sceneTransitionHistories[_historyPosition];

        _historyPosition--;

        MUGameManager.SceneTransitionHistory history = _sceneTransitionHistories[_historyPosition];
        // Goes to the previous scene's name but passes the given data instead of the stored data.
        ChangeScene(history.name, data, prevHistory.transitionType, false);
        return true;
    }

    public bool GoBackToPrevScene(object data, MUSceneTransitionType transitionType)
    {
        if (!CanGoBackToPrevScene()) return false;

        _historyPosition--;

        MUGameManager.SceneTransitionHistory history = _sceneTransitionHistories[_historyPosition];
        ChangeScene(history.name, data, transitionType, false);
        return true;
    }

    public void AddSkipListener(UnityEngine.Events.UnityAction onSkip)
    {
        // Fades the skip overlay in over 0.3 seconds when the button has no persistent listeners;
        // RemoveSkipListener fades it out under the same test.
        if (_skipButton.onClick.GetPersistentEventCount() == 0) _skipContent.Fade(1f, 0.3f, null);
        _skipButton.onClick.AddListener(onSkip);
    }
    public void RemoveSkipListener(UnityEngine.Events.UnityAction onSkip)
    {
        _skipButton.onClick.RemoveListener(onSkip);
        if (_skipButton.onClick.GetPersistentEventCount() == 0) _skipContent.Fade(0f, 0.3f, null);
    }


    #region ADV周り

    public bool ADVInitAndLoad(MUADManager.SetupData adData, System.Action<UUResources.ResultCode> loadCompletion = null)
    {
        // Creates the adventure player and loads its resources under the network indicator.
        // Returns false without loading when a player already exists or can't be created; a
        // successful load starts the part at once, and loadCompletion receives the result code
        // either way.
        List<UUResources.IRequest> requestList = new List<UUResources.IRequest>();

        if (ADVInitAndAddResourcesRequests(adData, requestList))
        {
            BeginWWWProgress();
            UUResources.RequestGroup.LoadGroup(
                requestList.ToArray(),
                (UUResources.Result<UnityEngine.Object> result) =>
                {
                    EndWWWProgress();
                    if (result.code == UUResources.ResultCode.Success) _advPlayer.AdventurePartStart(false);
                    if (loadCompletion != null) loadCompletion(result.code);
                });
            return true;
        }

        return false;
    }

    public void ADVStartPlayer(bool fadeImg)
    {
        if (_advPlayer != null) _advPlayer.AdventurePartStart(fadeImg);
    }

    public bool ADVInitAndAddResourcesRequests(MUADManager.SetupData adData, List<UUResources.IRequest> requests)
    {
        // Only one player may exist; a second request returns false. The player is created under
        // _advRoot, the root is activated and the player moved to the adventure layer before it
        // appends its requests to the caller's list.
        if (_advPlayer != null) return false;
        _advPlayer = MUADManager.AddManager(_advRoot.transform);   //SetupSceneのタイミングがシーン上の他のオブジェクトのStartより早いため
        if (_advPlayer == null) return false;

        _advRoot.SetActive(true);
        _advPlayer.SetLayerToAll(AdventurePartLayer);
        return _advPlayer.InitAndAddResourcesRequests(adData,
            () =>
            {
                // First callback: frees the player slot and hides the root so a new player can be
                // created.
                _advPlayer = null;
                _advRoot.SetActive(false);
            },
            requests,
           (UUResources.ResultCode code) =>
           {
               // A failed resource load destroys the player and frees the slot.
               if (code != UUResources.ResultCode.Success)
               {
                   _advPlayer.DestroyManager();
                   _advPlayer = null;
                   _advRoot.SetActive(false);
               }
           });
    }
    #endregion

    #region 画面切り替え

    /// <summary>
    /// Immutable description of one scene change; the Copy overloads build the variants used by
    /// redirects in the chain, and the one taking a new scene sets data to null.
    /// </summary>
    public class ChangeSceneInfo
    {
        public readonly string scene;
        public readonly object data;
        public readonly MUSceneTransitionType transitionType;
        public readonly bool pushHistory;
        public readonly MUADScene.SetupData adData;

        public ChangeSceneInfo(
            string scene,
            object data = null,
            MUSceneTransitionType transitionType = MUSceneTransitionType.Fade,
            bool pushHistory = true,
            MUADScene.SetupData adData = null)
        {
            this.scene = scene;
            this.data = data;
            this.transitionType = transitionType;
            this.pushHistory = pushHistory;
            this.adData = adData;
        }

        public ChangeSceneInfo Copy() { return new ChangeSceneInfo(scene, data, transitionType, pushHistory, adData); }
        public ChangeSceneInfo Copy(object newData) { return new ChangeSceneInfo(scene, newData, transitionType, pushHistory, adData); }
        public ChangeSceneInfo Copy(MUADScene.SetupData newADData) { return new ChangeSceneInfo(scene, data, transitionType, pushHistory, newADData); }
        public ChangeSceneInfo Copy(string newScene, MUADScene.SetupData newADData) { return new ChangeSceneInfo(newScene, null, transitionType, pushHistory, newADData); }
    }

    /// <summary>
    /// Runs one scene change: add the loading scene, fade it in, unload the old scene and caches,
    /// load the new scene, then BGM, tutorial adventure data and setup, and fade out. The fields
    /// carry state between these per-frame steps.
    /// </summary>
    class SceneTransition
    {
        /// <summary>
        /// Shares of the loading bar: scene load 5%, asset bundle init 60%, BGM 5%, tutorial
        /// adventure 20%; SetupScene fills whatever remains up to 1.
        /// </summary>
        const float PROGRESSRATE_LoadScene = 0.05f;
        const float PROGRESSRATE_LoadBGM = 0.05f;
        const float PROGRESSRATE_SetupTutorial = 0.2f;
        const float PROGRESSRATE_InitAssetBundle = 0.6f;

        MUGameManager _owner;
        Action _completion;

        Scene _currentScene;
        Scene _loadingScene;
        Scene _newScene;
        ChangeSceneInfo _info;

        UUUpdate _update;

        string _loadingSceneName;
        MULoadingScene _muLoadingScene;
        AsyncOperation _asyncOperation;
        MUScene _newMUScene;

        /// <summary>
        /// Asset bundle cache of the BGM clip playing before the change, set aside so the cache
        /// clear doesn't drop it; LoadBGM puts it back when the new scene keeps the same BGM, or
        /// unloads it after the old BGM fades.
        /// </summary>
        KeyValuePair<string, UUResources.AssetCache> _prevBgmCache;

        public SceneTransition(MUGameManager owner)
        {
            _owner = owner;
        }

        static string GetLoadingSceneName(MUSceneTransitionType transitionType)
        {
            // Maps a transition type to its loading scene; any other type returns null, which
            // makes StartTransition load the target directly.
            switch (transitionType)
            {
                case MUSceneTransitionType.Star: return "LoadingStar";
                case MUSceneTransitionType.Fade: return "LoadingFade";
                case MUSceneTransitionType.WhiteFade: return "LoadingWhiteFade";
                case MUSceneTransitionType.QuickStar: return "LoadingQuickStar";
                case MUSceneTransitionType.ActionPart: return "LoadingActionPart";
            }
            return null;
        }

        public bool StartTransition(ChangeSceneInfo info, System.Action completion)
        {
            _loadingSceneName = GetLoadingSceneName(info.transitionType);
            if (_loadingSceneName == null)
            {
                // With no loading scene the target replaces everything at once: no history push,
                // no setup chain, and completion runs immediately.
                SceneManager.LoadScene(info.scene);
                if (completion != null) completion();
                return false;
            }

            _completion = completion;
            _info = info;

            MUDialog.HideDialogs();

            _currentScene = SceneManager.GetActiveScene();
            SceneManager.LoadScene(_loadingSceneName, LoadSceneMode.Additive);

            // Per-frame callback: returns true while the loading scene isn't loaded yet, and false
            // once its fade-in has been started or it has no MULoadingScene.
            _update = UUUpdateAction.New(
                (float dt) =>
                {
                    //ローディングシーンの初期化
                    _loadingScene = SceneManager.GetSceneByName(_loadingSceneName);
                    if (!_loadingScene.isLoaded) return true;

                    _muLoadingScene = GetRootComponent<MULoadingScene>(_loadingScene);

                    if (_muLoadingScene == null)
                    {
                        SceneManager.UnloadScene(_loadingScene);
                        return false;
                    }

                    _muLoadingScene.InitAndFadeIn(
                        () =>
                        {
                            // Runs from InitAndFadeIn's callback: the old scene is unloaded and
                            // caches cleared, keeping the current BGM's bundle aside, and keeping
                            // adventure caches while a player is active.
                            SceneManager.UnloadScene(_currentScene);
                            _prevBgmCache = UUResources.ExtractionAssetBundleCache(_owner.audioBGM.clip);
                            UUResources.RemoveAssetBundleCaches(null);
                            if (!_owner.isActiveADVPlayer)
                                MUADManager.RemoveAssetBundleCaches();
                            Resources.UnloadUnusedAssets();

                            // A default Scene marks that no old scene remains.
                            _currentScene = new Scene();

                            LoadScene();
                        },
                        _info.data);

                    _update = null;
                    return false;
                });

            UUExtEventDelegator.Loop(_owner, _update);
            return true;
        }

        void LoadScene()
        {
            //シーンの初期化
            _asyncOperation = SceneManager.LoadSceneAsync(_info.scene, LoadSceneMode.Additive);
            // Activation is held so the load stops at 0.9, the point where Unity waits for
            // activation; it is then released below.
            _asyncOperation.allowSceneActivation = false;

            _update = UUUpdateAction.New(
                (float dt) =>
                {
                    // Scene load maps onto the first 5% of the bar: progress 0.9 reads as 0.045.
                    _muLoadingScene.progress = _asyncOperation.progress * PROGRESSRATE_LoadScene;
                    if (_asyncOperation.progress == 0.9f)
                        _asyncOperation.allowSceneActivation = true;

                    if (!_asyncOperation.isDone) return true;

                    _newScene = SceneManager.GetSceneByName(_info.scene);
                    _newMUScene = GetRootComponent<MUScene>(_newScene);
                    _update = null;

                    // Example: a camera whose mask is exactly 1 << 28 is destroyed; one with that
                    // bit plus others keeps the others.
                    Camera[] cameras = _newMUScene.GetComponentsInChildren<Camera>();
                    foreach (var itr in cameras)
                    {
                        if (itr.cullingMask == AdventurePartCullingMask)
                        {
                            UnityEngine.Object.Destroy(itr.gameObject); //アドベンチャーパート登場而丗界用のカメラ
                        }
                        else if ((itr.cullingMask & AdventurePartCullingMask) != 0)
                        {
                            itr.cullingMask &= ~AdventurePartCullingMask; //アドベンチャーパート登場而丗界は映さない
                        }
                    }

                    LoadedScene();
                    return false;
                });
            UUExtEventDelegator.Loop(_owner, _update);
        }

        void LoadedScene()
        {
            // Scenes flagged needInit run login and asset bundle init when the manager isn't fully
            // initialized; that init fills 5% to 65% of the bar and BGM loading then starts at
            // 0.65. Otherwise BGM starts at 0.05.
            if (_newMUScene.needInit && !_owner.isInitialized)
            {
                _owner.InitWithAssetBundle(
                    (int responseCode, int policyVersion) =>
                    {
                        LoadBGM(
                            0.05f + PROGRESSRATE_InitAssetBundle,
                            (float startProgress) =>
                            {
                                SetupTutorial(
                                startProgress,
                                (float startProgress2) =>
                                {
                                    SetupScene(startProgress2);
                                });
                            });
                    },
                    (float pv) =>
                    {
                        // Example: pv 0.5 shows 0.05 + 0.5 * 0.6 = 0.35.
                        _muLoadingScene.progress = PROGRESSRATE_LoadScene + pv * PROGRESSRATE_InitAssetBundle;
                    },
                    true);
            }
            else
            {
                LoadBGM(
                    PROGRESSRATE_LoadScene,
                    (float startProgress) =>
                    {
                        SetupTutorial(
                             startProgress,
                             (float startProgress2) =>
                             {
                                 SetupScene(startProgress2);
                             });
                    });
            }
        }

        void LoadBGM(float startProgress, System.Action<float> completion)
        {
            // Name of the clip now playing, null if none, compared with the new scene's BGM name.
            string currentBgmName = _owner.audioBGM.clip != null ? _owner.audioBGM.clip.name : null;

            if (string.IsNullOrEmpty(_newMUScene.bgmName))
            {
                // No BGM for the new scene: the current one fades out over 2 seconds and the saved
                // cache is unloaded afterwards; the bar does not advance.
                _owner.EndBgm(2f, () =>
                {
                    if (_prevBgmCache.Value != null)
                    {
                        _prevBgmCache.Value.Unload();
                        _prevBgmCache = new KeyValuePair<string, UUResources.AssetCache>();
                    }
                });
                completion(startProgress);
            }
            else if (_newMUScene.bgmName == currentBgmName)
            {
                // Same BGM: the saved cache goes back so the playing clip keeps its bundle, and
                // playback continues without a restart.
                UUResources.InjectionAssetBundleCache(_prevBgmCache);
                _prevBgmCache = new KeyValuePair<string, UUResources.AssetCache>();

                completion(startProgress);
            }
            else
            {
                List<UUResources.IRequest> requestList = new List<UUResources.IRequest>();
                MUAudio<MUAudioBGM>.AddResourceRequests(requestList, _newMUScene.bgmName,
                    (UUResources.Result<AudioClip> result) =>
                    {
                        // EndBgm swaps in a new BGM component, so the loaded clip is set on the
                        // new one while the old one fades.
                        _owner.EndBgm(2f, () =>
                        {
                            if (_prevBgmCache.Value != null)
                            {
                                _prevBgmCache.Value.Unload();
                                _prevBgmCache = new KeyValuePair<string, UUResources.AssetCache>();
                            }
                        });
                        _owner.audioBGM.clip = result.asset;
                    }
                );
                UUResources.RequestGroup.LoadGroup(requestList.ToArray(),
                    (UUResources.Result<UnityEngine.Object> result) =>
                    {
                        // The new clip starts at volume 0 and fades to 1 over 2 seconds, and the
                        // bar advances by 5%. Example: starting at 0.05, the next stage starts at
                        // 0.10.
                        _owner.audioBGM.loop = true;
                        _owner.audioBGM.volume = 0f;
                        _owner.audioBGM.Fade(1f, 2f);
                        completion(startProgress + PROGRESSRATE_LoadBGM);
                    },
                    (float pv) =>
                    {
                        _muLoadingScene.progress = startProgress + pv * PROGRESSRATE_LoadBGM;
                    }
                );
            }
        }

        void SetupTutorial(float startProgress, System.Action<float> completion)
        {
            // Without tutorial adventure data this stage adds nothing to the bar.
            if (_info.adData == null)
            {
                completion(startProgress);
            }
            else
            {
                UUExtEventDelegator.Loop(
                    _owner,
                    () =>
                    {
                        // Waits frame by frame until no adventure player is active, since only one
                        // can exist, then creates one and loads its resources; the bar advances by
                        // 0.2.
                        if (_owner.isActiveADVPlayer) return true;

                        List<UUResources.IRequest> requestList = new List<UUResources.IRequest>();
                        _owner.ADVInitAndAddResourcesRequests(_info.adData, requestList);
                        UUResources.RequestGroup.LoadGroup(
                            requestList.ToArray(),
                            (UUResources.Result<UnityEngine.Object> result) =>
                            {
                                completion(startProgress + PROGRESSRATE_SetupTutorial);
                            },
                            (float pv) =>
                            {
                                _muLoadingScene.progress = startProgress + pv * PROGRESSRATE_SetupTutorial;
                            }
                        );

                        return false;
                    });
            }
        }

        void SetupScene(float startProgress)
        {
            // SetupScene fills the rest of the bar. Example: starting at 0.9 after the tutorial
            // stage, pv 0.5 shows 0.95.
            float progressRange = 1.0f - startProgress;

            _newMUScene.SetupScene(_info.data,
                (float pv) =>
                {
                    _muLoadingScene.progress = startProgress + pv * progressRange;
                },
                () =>
                {
                    StartScene();
                });
        }

        void StartScene()
        {
            // The scene is recorded only when both the request and the scene allow it; history
            // navigation passes pushHistory false.
            if (_info.pushHistory && _newMUScene.pushTransitionHistory)
                _owner.PushHistory(_info.scene, _newMUScene.GetType(), _info.data, _info.transitionType);

            _muLoadingScene.progress = 1.0f;
            _muLoadingScene.FadeOut(_newMUScene.FadeInScene, () =>
            {
                if(_loadingScene.IsValid())
                {
                    SceneManager.UnloadScene(_loadingScene);
                }

                // Fires the tutorial hook before the scene's own StartScene, then starts any
                // tutorial adventure player attached to this change.
                MUGameManager.Tutorial.InvokeExternalEvent("gameManager_StartScene");
                _newMUScene.StartScene();
                if (_info.adData != null) _owner.ADVStartPlayer(false);
                // _completion is DoChangeScene's callback, which clears the transition lock.
                if (_completion != null) _completion();
            });
        }

        public void ChangeTransition(string nextSceneName, object data)
        {
            // Sends a running transition to another scene. Ignored until the loading scene is
            // ready; after that the new scene is unloaded, the loading scene's progress cancelled
            // and LoadScene restarted, keeping the original transition type, history flag and
            // adventure data.
            if (_muLoadingScene == null) return;

            SceneManager.UnloadScene(_newScene);
            _newMUScene = null;
            _muLoadingScene.CancelTransition();

            _info = new ChangeSceneInfo(nextSceneName, data, _info.transitionType, _info.pushHistory, _info.adData);
            LoadScene();
        }
    }
    SceneTransition _sceneTransition;

    static T GetRootComponent<T>(Scene scene) where T : Component
    {
        // Searches root objects only; the first root carrying T wins, and null is returned when
        // none does.
        var rootGos = scene.GetRootGameObjects();
        if (rootGos != null && rootGos.Length > 0)
        {
            T result = null;
            foreach (var itr in rootGos)
            {
                result = itr.GetComponent<T>();
                if (result != null) return result;
            }
        }
        return null;
    }

    void DoChangeScene(ChangeSceneInfo info)
    {
        // The loading lock cover stays up for the whole transition; completion records the new
        // scene name that currentScene reads and clears the transition.
        _loadingLockUICover.gameObject.SetActive(true);

        _sceneTransition = new SceneTransition(this);
        _sceneTransition.StartTransition(info,
            () =>
            {
                _currentScene = info.scene;
                _sceneTransition = null;
                _loadingLockUICover.gameObject.SetActive(false);
            });
    }

    void CheckLoginBonusForChangeScene(ChangeSceneInfo info)
    {
        // Home requests outside the tutorial first ask for a login bonus. With a bonus the
        // LoginBonus scene is shown; when it finishes, the aggregate result is fetched and the
        // chain continues to Home with that result as data (code 0) or the original data (801).
        // Code 800 continues immediately; other targets go straight to the intensive mission
        // check.
        if (!Tutorial.isActive && info.scene == MUSceneID.Home.ToString())
        {
            //ログインボーナスの報酬情報取得
            MUServerApi.instance.InvokeWWW(
                new Weltavan.ServerApi.SApis.LoginBonus.Get(
                    (UUServerApi.IApi api, UUServerApi.Response responce) =>
                    {
                        switch (responce.code)
                        {
                            //200:取得できた
                            //802:前回と同じ内容が取得できた(ボーナスを受け取っていない場合も含まれる)
                            case 0:
                                {
                                    var rspData = UU.JWData.Create<MULoginBonusJWData.LoginBonusResponceData>(responce.data);
                                    var data = new MULoginBonusScene.SetupData(
                                        rspData,
                                        () =>
                                        {
                                            MUServerApi.instance.InvokeWWW(
                                                new Weltavan.ServerApi.SApis.LoginBonus.AggregateResult(
                                                    (UUServerApi.IApi api2, UUServerApi.Response responce2) =>
                                                    {
                                                        switch (responce2.code)
                                                        {
                                                            case 0:
                                                                var rspData2 = UU.JWData.Create<MULoginBonusJWData.AggregateResultResponce>(responce2.data);
                                                                CheckIntensiveMissionForChangeScene(info.Copy(rspData2));
                                                                break;
                                                            //801:集計対象がない
                                                            case 801:
                                                                CheckIntensiveMissionForChangeScene(info);
                                                                break;
                                                        }
                                                    }));
                                        });
                                    // This nested ChangeScene targets LoginBonus rather than Home,
                                    // so it passes these checks and reaches DoChangeScene
                                    // directly, while the Home request waits in the scene's
                                    // callback.
                                    ChangeScene(MUSceneID.LoginBonus, data, MUSceneTransitionType.QuickStar);
                                }
                                break;
                            //800:ログインボーナスがない
                            case 800:
                                CheckIntensiveMissionForChangeScene(info);
                                break;
                        }
                    }));
        }
        else
        {
            CheckIntensiveMissionForChangeScene(info);
        }
    }

    void CheckIntensiveMissionForChangeScene(ChangeSceneInfo info)
    {
        // Same pattern for Home: code 0 shows the IntensiveMission scene and performs the Home
        // change from its callback; every other code performs it at once.
        if (!Tutorial.isActive && info.scene == MUSceneID.Home.ToString())
        {
            MUServerApi.instance.InvokeWWW(
                new Weltavan.ServerApi.SApis.Mission.Intensive(
                    (UUServerApi.IApi api, UUServerApi.Response responce) =>
                    {
                        switch (responce.code)
                        {
                            case 0:
                                {
                                    var rspData = UU.JWData.Create<MUIntensiveMissionData>(responce.data);
                                    var data = new MUIntensiveMissionScene.SetupData(
                                        rspData,
                                        () => 
                                        {
                                            DoChangeScene(info);
                                        });
                                    ChangeScene(MUSceneID.IntensiveMission, data, MUSceneTransitionType.QuickStar);
                                }
                                break;

                            //800:個数制限に達している(正常系)
                            //1011:個数制限に達しているが、集中強化個数が0の場合(本来はここに来ない)
                            case 800:
                            case 1011:
                            default:
                                DoChangeScene(info);
                                break;
                        }
                    }));
        }
        else
        {
            DoChangeScene(info);
        }
    }

    bool OnResponseUpdateAssetBundles(UUServerApi.Response response)
    {
        // Returns true when the server reports a higher include number than stored and the current
        // scene isn't the title; the caller then stops its change and the dialog moves to the
        // title. Example: stored 12 and response 13 on Home return true; a missing key reads -1
        // and returns false.
        int abincReponse = UU.SafeValue.GetInt(response.rootData, "assetBundleIncludeNumber", -1);
        if (MUAssetBundleInfos.latestIncludeNumber < abincReponse && currentScene != MUTitleID.value)
        {
            //新しいアセットバンドルがある場合はタイトルに飛ばす。
            //タイトルは再読み込みが行われる事へ期待する

            MUDialogs.ShowSystem("データ更新", "新しいデータがあります。\nタイトル画面へ移動します。", () =>
            {
                ForcedChangeScene(MUTitleID.value, null, MUSceneTransitionType.QuickStar);
            });

            return true;
        }

        return false;
    }

    void ChangeSceneAfterTutorial(ChangeSceneInfo info)
    {
        //先にログインしているかを確認してチュートリアル終了チェックをするためにログイン完了まで待つのを良しとする
        if (!isLoggedIn || info.scene == MUTitleID.value.ToString())
        {
            CheckLoginBonusForChangeScene(info);
        }
        else
        {
            MUServerApi.instance.InvokeWWW(
                new Weltavan.ServerApi.SApis.Conversion.Check(
                    (UUServerApi.IApi api, UUServerApi.Response response) =>
                    {
                        switch (response.code)
                        {
                            case 0:
                                {
                                    if (!OnResponseUpdateAssetBundles(response))
                                    {
                                        CheckLoginBonusForChangeScene(info);
                                    }
                                }
                                break;

                            case 700:
                                if (!Tutorial.isActive)
                                {
                                    MUStorageParam<MUConfigParam>.Write("InfoOnceADayReaded", false);
                                    if (currentScene == MUTitleID.value)
                                    {
                                        CheckLoginBonusForChangeScene(info);
                                    }
                                    else
                                    {
                                        MUDialogs.ShowSystem("日付が変わりました", null, "OK", null, null, () =>
                                        {
                                            ChangeScene(MUTitleID.value, null, MUSceneTransitionType.WhiteFade);
                                        });
                                    }
                                }
                                else
                                {
                                    CheckLoginBonusForChangeScene(info);
                                }
                                break;
                        }
                    }));
        }
    }

    public void ChangeScene(ChangeSceneInfo info)
    {
        // Requests made while a transition runs are dropped; ForcedChangeScene redirects instead.
        if (_sceneTransition != null) return;
        // Entry point of the chain: tutorial redirect, conversion check, login bonus, intensive
        // mission, then DoChangeScene.
        Tutorial.PreChangeScene(info, ChangeSceneAfterTutorial);
    }

    //このAPIから直で呼ばれるものはサーバーからの通知によるもので、
    //通常のシーン移動箇所は上記ChangeSceneを直接呼ぶ運用になっています。
    public void ForcedChangeScene(MUSceneID scene, object data = null, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true)
    {
        // During a transition only scene and data are redirected; the transitionType and
        // pushHistory given here give way to those of the running request.
        if (isTransitioningScene)
            CancelChangeScene(scene, data);
        else
            ChangeScene(scene, data, transitionType, pushHistory);
    }

    public void ChangeScene(MUSceneID scene, object data = null, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true, MUADScene.SetupData adData = null)
    {
        ChangeScene(new ChangeSceneInfo(scene.ToString(), data, transitionType, pushHistory, adData));
    }

    /// <summary>
    /// 文字列指定のシーン遷移
    /// </summary>
    public void ChangeScene(string scene, object data = null, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade, bool pushHistory = true, MUADScene.SetupData adData = null)
    {
        ChangeScene(new ChangeSceneInfo(scene, data, transitionType, pushHistory, adData));
    }

    //あえてprivateにすることで外からここを呼ぶことを避ける
    private void CancelChangeScene(string nextSceneName, object data = null)
    {
        if (_sceneTransition == null) return;
        _sceneTransition.ChangeTransition(nextSceneName, data);
    }

    public void CancelChangeScene(MUSceneID scene, object data = null)
    {
        CancelChangeScene(scene.ToString(), data);
    }
    #endregion
    #region チュートリアル

    /// <summary>
    /// Tutorial controller. The static s_tutorial exists only from the first playable section until
    /// the tutorial ends; every static entry point does nothing or passes through while it is null.
    /// </summary>
    public class Tutorial
    {
        /// <summary>
        /// How section progress advances: Normal adds nothing, ChangeScene advances it at the next
        /// scene change, SectionCompletion advances it as soon as the section's content reports
        /// completion.
        /// </summary>
        public enum UpdateProgressMode
        {
            Normal,
            ChangeScene,
            SectionCompletion,
        }

        public delegate IEnumerator ExternalCommand(string prms);
        public delegate void ExternalEvent();

        public class SectionData : UU.JWData
        {
            public class SectionInfo
            {
                public readonly string targetValue;

                public readonly string scene;
                public readonly string scenarioName;
                public readonly string title;

                public SectionInfo(string value)
                {
                    // Splits a colon-separated value into scene, scenario name and title. Example:
                    // "Home:tut01:First steps" fills all three; "Home" alone leaves scenario and
                    // title null. Null or empty input gives all nulls, which isValid reports as
                    // false.
                    targetValue = value;

                    if (string.IsNullOrEmpty(value))
                    {
                        scene = null;
                        scenarioName = null;
                        title = null;
                    }
                    else
                    {
                        string[] splits = value.Split(':');
                        scene = splits.SafeGet(0);
                        scenarioName = splits.SafeGet(1);
                        title = splits.SafeGet(2);
                    }
                }

                public bool isValid { get { return !string.IsNullOrEmpty(scene); } }

                public MUADScene.SetupData GetADData(System.Action start_ = null, System.Action completion_ = null, System.Action sceneCompletion_ = null, bool options = false)
                {
                    // Null when the section has no scenario. A missing title falls back to the
                    // fixed tutorial title; options enables the menu and skip inputs.
                    if (string.IsNullOrEmpty(scenarioName)) return null;

                    return MUADScene.SetupData.New(string.IsNullOrEmpty(title) ? "チュートリアル" : title,
                        scenarioName, null, 0, options ? (MUADInputController.Options.Go2MenuButton | MUADInputController.Options.Skip) : MUADInputController.Options.None,
                        start_, completion_, sceneCompletion_);
                }
            }

            bool _cleared;
            SectionInfo _nowScene;
            SectionInfo _nextScene;
            List<string> _needUpdateList;
            UU.JWDataList<MUGeneralItemData> _clearReward;

            public SectionData()
            {
            }

            public bool cleared { get { return _cleared; } }
            public SectionInfo nowScene { get { return _nowScene; } }
            public SectionInfo nextScene { get { return _nextScene; } }
            public List<string> needUpdateList { get { return _needUpdateList; } }
            public UU.JWDataList<MUGeneralItemData> clearReward { get { return _clearReward; } }
            public bool hasClearReward { get { return _clearReward != null && _clearReward.Count > 0; } }

            protected override void PropertyProcess(PropertyProcessor proc, UU.JWData parent)
            {
                proc.Property("cleared", ref _cleared, false);
                proc.Property("needUpdateList", ref _needUpdateList);
                proc.DataProperty("clearReward", ref _clearReward, this);

                // nowScene and nextScene are only read, never written; a missing key gives an
                // empty string and so an invalid section.
                if (proc.isReader)
                {
                    string reader = null;
                    proc.Property("nowScene", ref reader, string.Empty);
                    _nowScene = new SectionInfo(reader);

                    proc.Property("nextScene", ref reader, string.Empty);
                    _nextScene = new SectionInfo(reader);
                }
            }
        }

        /// <summary>
        /// Non-null exactly while a tutorial runs; isActive and every static entry point check it.
        /// </summary>
        static Tutorial s_tutorial;

        /// <summary>
        /// Named hooks registered while a tutorial is active; Cleanup discards them all.
        /// </summary>
        Dictionary<string, ExternalCommand> _externalCommand = new Dictionary<string, ExternalCommand>();
        Dictionary<string, ExternalEvent> _externalEvent = new Dictionary<string, ExternalEvent>();

        SectionData _currentSectionData;
        MUIUIButtonNavigator _buttonNavigator;
        UpdateProgressMode _updateProgressMode;

        Tutorial()
        {
            // Private constructor used only by PlayTarget; registers two built-in commands under
            // fixed names.
            _externalCommand.SafeAdd("tutorial_SetUpdateProgressMode", SetUpdateProgressMode);
            _externalCommand.SafeAdd("tutorial_TutorialCancelConfirmationDialog", TutorialCancelConfirmationDialog);
        }

        public static bool isActive { get { return s_tutorial != null; } }
        /// <summary>
        /// Raw section string of the current section, null when no tutorial runs.
        /// </summary>
        public static string sectionTarget { get { return s_tutorial != null ? s_tutorial._currentSectionData.nowScene.targetValue : null; } }

        static Transform navigationRoot { get { return MUGameManager.instance._navigationRoot; } }

        static SectionData ResponseToSectionData(UUServerApi.Response responseData)
        {
            // Section data is read from the result key of the response data.
            return UU.JWData.Create<SectionData>(responseData.data as System.Collections.IDictionary, "result");
        }

        static void Check(System.Action<SectionData> completion)
        {
            MUServerApi.instance.InvokeWWW(
                new Weltavan.ServerApi.SApis.Tutorial.Check(
                    (UUServerApi.IApi api, UUServerApi.Response responseData) =>
                    {
                        completion(ResponseToSectionData(responseData));
                    }));
        }

        public static void CheckAndPlay()
        {
            // Entry point: asks the server for the current section and plays it, or ends the
            // tutorial when it isn't valid.
            Check((SectionData data) =>
            {
                PlayTarget(data);
            });
        }

        static void UpdateProgress(System.Action<SectionData> completion)
        {
            MUServerApi.instance.InvokeWWW(
                new Weltavan.ServerApi.SApis.Tutorial.UpdateProgress(
                    (UUServerApi.IApi api, UUServerApi.Response responseData) =>
                    {
                        completion(ResponseToSectionData(responseData));
                    }));
        }

        void CheckAndUpdateProgress(System.Action<SectionData> completion)
        {
            Check((SectionData data) =>
            {
                // If the server's section already differs from the one being played, that section
                // is used as it is; otherwise progress is advanced now, so a call after the server
                // has moved on doesn't advance it a second time.
                if (_currentSectionData.nowScene.targetValue != data.nowScene.targetValue)
                {
                    completion(data);
                }
                else
                {
                    UpdateProgress(completion);
                }
            });
        }

        static void GoHome()
        {
            MUGameManager.instance.ChangeScene(MUSceneID.Home, transitionType: MUSceneTransitionType.QuickStar);
        }


        // チュートリアルを再生する
        static void PlayTarget(SectionData data)
        {
            // An invalid current section ends the tutorial instead of playing anything.
            if (End(data))
            {
                return;
            }

            if (s_tutorial == null)
            {
                s_tutorial = new Tutorial();
            }

            s_tutorial.DoPlayTarget(data);
        }

        // チュートリアルを終了する
        static bool End(SectionData data)
        {
            // An invalid section means the tutorial is over: a running tutorial shows its clear
            // rewards, cleans up and then loads Home; without one Home loads directly. Returns
            // true in both cases.
            if (!data.nowScene.isValid)
            {
                if (s_tutorial != null)
                {
                    s_tutorial.CheckReward(data, () =>
                        {
                            s_tutorial.Cleanup();
                            s_tutorial = null;
                            GoHome();
                        });
                }
                else
                {
                    GoHome();
                }
                return true;
            }

            return false;
        }

        public static void PreChangeScene(MUGameManager.ChangeSceneInfo info, Action<MUGameManager.ChangeSceneInfo> continueChangeScene)
        {
            // Without an active tutorial the change continues unchanged.
            if (s_tutorial == null)
            {
                continueChangeScene(info);
            }
            else
            {
                s_tutorial.DoPreChangeScene(info, continueChangeScene);
            }
        }

        void Cleanup()
        {
            // Ends any navigation, drops every registered command and event and resets the mode.
            DoEndNavigation();
            _externalCommand = new Dictionary<string, ExternalCommand>();
            _externalEvent = new Dictionary<string, ExternalEvent>();
            _updateProgressMode = UpdateProgressMode.Normal;
        }

        IEnumerator SetUpdateProgressMode(string prms)
        {
            // Text that doesn't name a mode falls back to Normal.
            _updateProgressMode = UUExt.ParseForEnum<UpdateProgressMode>(prms, UpdateProgressMode.Normal);
            yield break;
        }

        IEnumerator TutorialCancelConfirmationDialog(string prms)
        {
            // Runs only while an adventure player exists. Confirming tells the server the tutorial
            // is cleared; on code 0 the player fades out and End receives the returned section
            // data. Declining ends the wait loop below.
            if (MUGameManager.s_instance._advPlayer == null) yield break;

            MUADManager adv = MUGameManager.s_instance._advPlayer;
            bool dialogFinished = false;
            adv.ShowDialog("チュートリアル", "チュートリアルをスキップする？", () =>
            {
                MUServerApi.instance.InvokeWWW(
                new Weltavan.ServerApi.SApis.Tutorial.SetClear(
                    (UUServerApi.IApi api, UUServerApi.Response responseData) =>
                    {
                        if (responseData.code == 0)
                        {
                            _updateProgressMode = UpdateProgressMode.Normal;
                            adv.End(MUADManager.EndEffect.Fadeout, () =>
                            {
                                End(ResponseToSectionData(responseData));
                            });
                        }
                    }));
            }, "する", () =>
            {
                dialogFinished = true;
            }, "しない", null);

            while (!dialogFinished)
            {
                yield return null;
            }
        }

        void PlayScenario(SectionData.SectionInfo sectionInfo)
        {
            // Picks where the scenario plays: in the current scene, or when the section names no
            // known scene, once no other player is active; in the AdventurePart scene with menu
            // and skip enabled; or in the named scene with the scenario attached to the change.
            // None of these changes enter the history.
            _updateProgressMode = UpdateProgressMode.Normal;
            MUSceneID scene = UUExt.ParseForEnum<MUSceneID>(sectionInfo.scene, MUSceneID.Invalid);
            if (scene == MUSceneID.Invalid || scene == MUGameManager.instance.currentScene)
            {
                UUExtEventDelegator.Loop(
                    MUGameManager.s_instance,
                    () =>
                    {
                        if (MUGameManager.s_instance.isActiveADVPlayer) return true;

                        MUGameManager.s_instance.ADVInitAndLoad(sectionInfo.GetADData(OnStart, OnCompletion));
                        return false;
                    });
            }
            else if (scene == MUSceneID.AdventurePart)
            {
                MUGameManager.s_instance.ChangeScene(
                    MUSceneID.AdventurePart,
                    sectionInfo.GetADData(OnStart, OnCompletion, null, true),
                    MUSceneTransitionType.QuickStar,
                    false);
            }
            else
            {
                MUGameManager.s_instance.ChangeScene(sectionInfo.scene, null, MUSceneTransitionType.Fade, false, sectionInfo.GetADData(OnStart, OnCompletion));
            }
        }

        void DoPlayTarget(SectionData data)
        {
            // Two section names are handled specially and use SectionCompletion so their end
            // advances progress at once; every other section first refreshes the user data the
            // server lists and then plays its scenario.
            _currentSectionData = data;

            switch (data.nowScene.scene)
            {
                case "FirstBatchDownload":
                    _updateProgressMode = UpdateProgressMode.SectionCompletion;
                    MUBatchDownload.StartFirstTime(OnCompletion);
                    break;

                case "OpeningMovie":
                    _updateProgressMode = UpdateProgressMode.SectionCompletion;
                    MUGameManager.instance.ChangeScene(
                         MUSceneID.SplashMovie,
                         new MUSplashMovieScene.SetupData("movie_opening_2mbps.mp4", true, OnCompletion),
                         MUSceneTransitionType.Fade,
                         false);
                    break;

                default:
                    MUGameManager.instance.ownUserData.UpdateBySApi(data.needUpdateList,
                        () =>
                        {
                            s_tutorial.PlayScenario(data.nowScene);
                        });
                    break;
            }
        }

        void DoPreChangeScene(MUGameManager.ChangeSceneInfo info, Action<MUGameManager.ChangeSceneInfo> continueChangeScene)
        {
            // After a scenario has started (ChangeScene mode), the next scene change advances
            // progress, refreshes the listed user data and attaches the new section's scenario. If
            // the section's scene equals the request's, the request keeps its data; otherwise it
            // is redirected there with data set to null. Other modes continue untouched.
            switch (_updateProgressMode)
            {
                case UpdateProgressMode.ChangeScene:
                    {
                        CheckAndUpdateProgress((SectionData data) =>
                        {
                            MUGameManager.instance.ownUserData.UpdateBySApi(data.needUpdateList,
                            () =>
                            {
                                MUADScene.SetupData adData = data.nowScene.GetADData(OnStart, OnCompletion);
                                _currentSectionData = data;
                                _updateProgressMode = UpdateProgressMode.Normal;

                                if (data.nowScene.scene == info.scene)
                                {
                                    continueChangeScene(info.Copy(adData));
                                }
                                else
                                {
                                    continueChangeScene(info.Copy(data.nowScene.scene, adData));
                                }
                            });
                        });
                    }
                    break;

                default:
                    continueChangeScene(info);
                    break;
            }
        }

        void OnStart()
        {
            // Called when a scenario starts; progress then advances at the next scene change.
            _updateProgressMode = UpdateProgressMode.ChangeScene;
        }

        void OnCompletion()
        {
            // ChangeScene mode leaves advancing to DoPreChangeScene; SectionCompletion advances
            // now and plays the next section.
            switch (_updateProgressMode)
            {
                case UpdateProgressMode.ChangeScene:
                    break;

                case UpdateProgressMode.SectionCompletion:
                    CheckAndUpdateProgress((SectionData data) =>
                    {
                        PlayTarget(data);
                    });
                    break;
            }
        }

        void CheckReward(SectionData data, Action completion)
        {
            // Loads all clear-reward resources under the network indicator, shows one reward
            // dialog per item and calls completion after the last one closes, updating the Home
            // badge first when Home is the main scene. Without rewards completion runs at once.
            if (data != null && data.hasClearReward)
            {
                List<UUResources.IRequest> requestList = new List<UUResources.IRequest>();
                foreach (var itr in data.clearReward)
                {
                    itr.AddResourcesRequests(requestList);
                }

                MUGameManager.instance.BeginWWWProgress();
                UUResources.RequestGroup.LoadGroup(
                    requestList.ToArray(),
                    (UUResources.Result<UnityEngine.Object> result) =>
                    {
                        MUGameManager.instance.EndWWWProgress();
                        int rewardCount = data.clearReward.Count;
                        foreach (var itr in data.clearReward)
                        {
                            MUDialogs.ShowReward(
                            "チュートリアル",
                            "チュートリアルクリア報酬",
                            itr,
                            () =>
                            {
                                // Example: two rewards start the counter at 2; closing the first
                                // leaves 1, closing the second reaches 0 and finishes.
                                --rewardCount;
                                if (rewardCount <= 0)
                                {
                                    MUHomeScene homeScene = MUScene.main as MUHomeScene;
                                    if (homeScene != null)
                                    {
                                        homeScene.UpdateBadge(completion);
                                    }
                                    else
                                    {
                                        completion();
                                    }
                                }
                            });
                        }
                    });
            }
            else
            {
                completion();
            }
        }

        public static UpdateProgressMode GetSceneChangeMode()
        {
            // Normal when no tutorial runs.
            return s_tutorial == null ? UpdateProgressMode.Normal : s_tutorial._updateProgressMode;
        }

        public static void ResetSceneChangeMode()
        {
            if (s_tutorial != null)
            {
                s_tutorial._updateProgressMode = UpdateProgressMode.Normal;
            }
        }

        public static void RegistryExternalCommand(string name, ExternalCommand func)
        {
            if (s_tutorial != null)
            {
                s_tutorial._externalCommand.SafeAdd(name, func);
            }
        }

        public static bool UnregistryExternalCommand(string name)
        {
            if (s_tutorial == null) return false;
            return s_tutorial._externalCommand.Remove(name);
        }

        public static IEnumerator ExecuteExternalCommand(string name, string prms)
        {
            // Runs the named command as a nested coroutine; an unknown name or inactive tutorial
            // finishes immediately.
            if (s_tutorial == null) yield break;

            ExternalCommand func;
            if (s_tutorial._externalCommand.TryGetValue(name, out func))
            {
                yield return func(prms);
            }
            yield break;
        }

        public static void RegistryExternalEvent(string name, ExternalEvent func)
        {
            if (s_tutorial != null)
            {
                s_tutorial._externalEvent.SafeAdd(name, func);
            }
        }

        public static bool UnregistryExternalEvent(string name)
        {
            if (s_tutorial == null) return false;
            return s_tutorial._externalEvent.Remove(name);
        }

        public static void InvokeExternalEvent(string name)
        {
            // Calls the named event if one is registered; SceneTransition.StartScene fires
            // gameManager_StartScene through here.
            if (s_tutorial == null) return;

            ExternalEvent func;
            if (s_tutorial._externalEvent.TryGetValue(name, out func))
            {
                func();
            }
            return;
        }

        bool CreateNavigator(bool topMost)
        {
            // Creates the navigator once, in the variant chosen by topMost, and shows the
            // navigation root; returns false if the prefab couldn't be added.
            if (_buttonNavigator == null)
            {
                if (topMost)
                {
                    _buttonNavigator = UUExt.AddChild<MUUIButtonNavigatorWithCover>(navigationRoot, "Core/mu_buttonNavigatorWithLifter");
                }
                else
                {
                    _buttonNavigator = UUExt.AddChild<MUUIButtonNavigatorWithCover>(navigationRoot, "Core/mu_buttonNavigatorWithCover");
                }
                if (_buttonNavigator == null) return false;
            }
            navigationRoot.gameObject.SetActive(true);
            return true;
        }

        MUUINavigateMarker DoStartNavigation(RectTransform target, MUUINavigateMarkers.NaviType naviType = MUUINavigateMarkers.NaviType.ArrowDown, bool topMost = true, bool dim = true, bool outsideButton = false, System.Action<bool> completion = null)
        {
            // One navigation at a time: returns null when a navigator already exists or there is
            // no target.
            if (target == null || _buttonNavigator != null) return null;

            if (!CreateNavigator(topMost)) return null;

            return _buttonNavigator.StartNavigation(MUGameManager.s_instance._navigationCamera, target, naviType, dim, outsideButton, completion);
        }

        MUUINavigateMarker DoAddNavigateMark(bool topMost, MUUINavigateMarkers.NaviType naviType, Camera targetCamera, Transform targetTransform, System.Action<bool> completion = null)
        {
            // Adds a marker only to a navigation already in progress.
            if (_buttonNavigator == null) return null;

            return _buttonNavigator.AddNavi(naviType, targetCamera, targetTransform, completion);
        }

        bool DoEndNavigation(System.Action<bool> completion = null)
        {
            if (_buttonNavigator == null)
            {
                // With nothing to end, finished is reported at once.
                if (completion != null) completion(true);
                return true;
            }

            var da = _buttonNavigator;
            return da.EndNavigation(
                (bool finished) =>
                {
                    // The navigator is released and the root hidden only when ending finished;
                    // otherwise the navigator is kept.
                    if (finished)
                    {
                        _buttonNavigator = null;
                        navigationRoot.gameObject.SetActive(false);
                    }
                    if (completion != null) completion(finished);
                });
        }

        public static MUUINavigateMarker StartNavigation(RectTransform target, MUUINavigateMarkers.NaviType naviType = MUUINavigateMarkers.NaviType.ArrowDown, bool topMost = true, bool dim = true, bool outsideButton = false, System.Action<bool> completion = null)
        {
            return s_tutorial == null ? null : s_tutorial.DoStartNavigation(target, naviType, topMost, dim, outsideButton, completion);
        }

        public static MUUINavigateMarker AddNavigateMark(bool topMost, MUUINavigateMarkers.NaviType naviType, Camera targetCamera, Transform targetTransform, System.Action<bool> completion = null)
        {
            return s_tutorial == null ? null : s_tutorial.DoAddNavigateMark(topMost, naviType, targetCamera, targetTransform, completion);
        }

        public static bool EndNavigation(System.Action<bool> completion = null)
        {
            return s_tutorial == null ? false : s_tutorial.DoEndNavigation(completion);
        }

        public static void NavigateButton(string name, System.Action<bool> completion, MUUINavigateMarkers.NaviType naviType = MUUINavigateMarkers.NaviType.ArrowDown)
        {
            var button = MUUIButton.GetButton(name);

            if (button == null)
            {
                completion(true);   //見つからなかったら続ける
                return;
            }

            UnityEngine.Events.UnityAction onClick = null;
            // The listener removes itself on the first click, then ends navigation and passes the
            // result on to completion.
            onClick = () =>
            {
                button.onClick.RemoveListener(onClick);
                EndNavigation(completion);
            };

            button.onClick.AddListener(onClick);
            StartNavigation(button.rectTransform, naviType);
        }
    }
    #endregion
}
