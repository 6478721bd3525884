/*
 * Runs a story screen with two switchable canvases, a top menu and a cast selection, and builds
 * the start data for the action scene. SetupScene starts two server calls: the costume series
 * master list and the repertoire list. The repertoire response loads the canvases' resources,
 * shows the top menu and then reports completion. Buttons request a canvas change through the
 * static ChangeCanvasAction, which sets static fields that Update polls each frame. Update starts
 * a coroutine that fades out, swaps canvases, runs the supplied action, waits for pending setup
 * calls and fades back in. StartActionPart checks tickets, computes the performer's status and
 * changes scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Weltavan.ServerApi.SApis.Play;
using static Weltavan.ServerApi.SApis.MUServerApisEditCostume;

/// <summary>
/// A MUScene whose public OnPush methods are the input entry points. The static change fields let
/// ChangeCanvasAction be called without a reference to the instance.
/// </summary>
public class MUStoryRegularManager : MUScene
{
    /// <summary>
    /// Supplies the dialog root, the fade image, the scene label and extra resource requests for
    /// setup.
    /// </summary>
    [SerializeField]
    private MUStoryRegularUIMenu _uiCanvas;                 // マテリアルを差し替える専用の場所
    [SerializeField]
    private MUStoryRegularTopMenu _topMenuCanvas;          // キャンバス：トップメニュー
    [SerializeField]
    private MUStoryRegularSelectCast _selectCastCanvas;     // キャンバス：キャスト選択
    [SerializeField]
    private MUStoryRegularActor _actorCanvas;               // キャンバス：演者
    [SerializeField]
    private MUStoryRegularBackGround _bgCanvas;             // キャンバス：背景
    /// <summary>
    /// ShowCanvas activates only the entries whose canvasName matches the target and deactivates
    /// the rest. Canvases not in this list are never touched by the switch.
    /// </summary>
    [SerializeField]
    private List<MUBaseCanvas> _changeCanvasList;           // 切り替えるアニメーションを持つキャンバス一覧
    /// <summary>
    /// Handed to _topMenuCanvas.Init on both of its setup calls.
    /// </summary>
    [SerializeField]
    private List<MUStory.StageIconData> _stageIconList;     // ステージアイコンのサイズデータ一覧

    /// <summary>
    /// Length is only a count marker; GetCanvas returns null for it, and coChangeCanvas ignores it.
    /// </summary>
    public enum MUSTORY_COMMON_CHANGE_CANVAS : int
    {
        TOP_MENU = 0,           // メニュー
        SELECT_CAST = 1,        // 選択キャスト
        Length,
    }

    /// <summary>
    /// Static and public, so every instance shares it. SetupScene sets it to TOP_MENU, it is
    /// updated after each swap, and OnPushReturn branches on it.
    /// </summary>
    public static MUSTORY_COMMON_CHANGE_CANVAS _currentCanvas;      // 現在表示しているキャンバス
    /// <summary>
    /// Written by ChangeCanvasAction and read later by the coroutine, so it holds the most recent
    /// request.
    /// </summary>
    static MUSTORY_COMMON_CHANGE_CANVAS _setCanvas;                 // 変更するキャンバス              
    static MUSTORY_COMMON_CHANGE_CANVAS _prevCanvas;                // 前回表示していたキャンバス
    /// <summary>
    /// Polled by Update. The coroutine clears it in its first synchronous step, so one request
    /// starts exactly one coroutine.
    /// </summary>
    static bool _isChangeAction;                                    // キャンバスを変更するかどうか
    /// <summary>
    /// Set by the two setup API calls and cleared in their completion delegates. The canvas swap
    /// holds the screen faded until it is false.
    /// </summary>
    static bool _isApiConnecting;                                   // APIを通信しているかどうか
    /// <summary>
    /// The callback run mid-swap while the screen is covered; it is replaced on every
    /// ChangeCanvasAction.
    /// </summary>
    static Action _action;                                          // キャンバス切り替え時に実行する処理
    /// <summary>
    /// Seconds for each half of the fade, so a swap takes at least 0.4 s plus any wait on
    /// _isApiConnecting.
    /// </summary>
    float _defaultDelayTime = 0.2f;                                 // 変更にかかる時間
    /// <summary>
    /// Filled from the series master response. It is passed to every status window and searched in
    /// StartActionPart for a matching costume series.
    /// </summary>
    MUCostumeSettingJWData.CostumeSettingSeriesList _seriesList;
    /// <summary>
    /// Created in SetupScene and reused by OnPushSelectCastActor.
    /// </summary>
    MUActorSelector _actorSelector;
   
    
    // --------------------
    // シーンの変更に必須な処理
    // --------------------
    protected override UnityEngine.GameObject GetDialogRoot()
    {
        // The dialog root belongs to the UI canvas rather than to the scene object.
        return _uiCanvas.GetDialogRoot();
    }

	/// <summary>
    /// シーン切り替え時に使用する処理
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // The scene data is taken as the repertoire id in string form. It is applied to the top
        // menu only after the menu's show animation.
        int repertoireId = (data as string).SafeParseInt();

        // 演者選択用のインスタンスをセットアップ
        _actorSelector = MUActorSelector.CreateAndLoadResources(this.transform);

        // Fired with an empty completion and not awaited, so setup can finish before _seriesList
        // is filled.
        CallCostumeMasterSeriesListDataApi(() => { });
        // Progress reaches 10% when the repertoire response arrives. Resource loading then fills
        // the rest: a load value of 0.5 gives 0.1 + 0.5 × 0.9 = 0.55.
        CallRepertoireApi(() =>
        {
            // UIの更新は10％
            progress(0.1f);

           // Requests from the top menu, the background and the UI canvas are gathered and loaded
           // as one group.
           List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

            // 演者のUIに必要なリソースの取得
            _topMenuCanvas.AddResource(requests);

            // 背景に必要なアセットを取得
            _bgCanvas.AddResource(requests);

            // アセットの追加
            _uiCanvas.AddResourcesRequests(requests);

            // The menu is first initialised with 0 and initialised again with repertoireId once
            // the show animation ends. The performer is set from the logData that the repertoire
            // response stored, and completion is called last.
            UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) =>
            {
                //ラベルの初期化
                _topMenuCanvas.Init(_stageIconList, 0);

                // トップメニューのキャンバスを表示する
                _topMenuCanvas.FinishMoveAction(true, () =>
                {
                    // ラベルの初期化
                    _topMenuCanvas.Init(_stageIconList, repertoireId);

                    // 表示ラベルの更新
                    _uiCanvas.UpdateSceneLabel("Top");

                    // 演者を変更する
                    _actorCanvas.SetPerformer(_topMenuCanvas.logData);
                    
                    // 終了処理
                    completion();
                });
            }, (float pv) =>
            {
                // ここで進捗を100％に更新する
                progress(0.1f + pv * 0.9f);
            });
        });

        // キャンバスの更新フラグをオフにする
        _isChangeAction = false;
        // Set synchronously, before either response arrives, so the top menu is the active canvas
        // while loading.
        _currentCanvas = MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU;
        ShowCanvas(_topMenuCanvas);
    }

    /// キャストシリーズ一覧マスタデータ取得API呼び出し
    void CallCostumeMasterSeriesListDataApi(Action completion)
    {
        // Cleared again in the completion delegate below.
        _isApiConnecting = true;
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                new MasterSeriesList(
                    new MUCostumeSettingJWData.CostumeSettingSeriesListSendData(), new UUServerApi.OnResponse(delegate(UUServerApi.IApi api, UUServerApi.Response responce) {
                        // The series list is read from the "result" key of the response
                        // dictionary.
                        _seriesList = UU.JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(UU.SafeValue.AsDictionary(responce.data, null), "result");
                    })
                )
            },
            delegate {
                // The flag is shared with CallRepertoireApi, so whichever call completes first
                // clears it.
                _isApiConnecting = false;
                completion();
            }
        );
    }

    /// <summary>
    /// レパートリー情報APIの呼び出し
    /// </summary>
    void CallRepertoireApi(Action completion)
    {
        // Raises the same shared flag that the swap coroutine waits on.
        _isApiConnecting = true;
        // APIを叩く
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                new Weltavan.ServerApi.SApis.Play.List(
                    new UUServerApi.OnResponse(delegate(UUServerApi.IApi api, UUServerApi.Response responce) {
                        // The whole response maps to one object. Its repertoireList and logData
                        // overwrite the top menu's fields, which the setup callback then uses for
                        // SetPerformer.
                        MUSelectPerformanceJWData.RepertoireListData result = UU.JWData.Create<MUSelectPerformanceJWData.RepertoireListData>(responce.data);
                        // 受け取れたらセットする
                        // レパートリーリストのセットアップ
                        _topMenuCanvas.repertoireList = result.repertoireList;

                        // 選択されたレパートリーのセットアップ
                        _topMenuCanvas.logData = result.logData;
                    })
                )
            },
            delegate {
                _isApiConnecting = false;
                completion();
            }
        );
    }

    /// <summary>
    /// StartCoroutine runs coChangeCanvas up to its first yield at once, and that run clears
    /// _isChangeAction. Because of this, the next frame does not start a second coroutine for the
    /// same request.
    /// </summary>
    void Update()
    {
        // フラグがオフだったら返す
        if (!_isChangeAction) { return; }

        // コルーチン化
        StartCoroutine(coChangeCanvas(_action));
    }

    // キャンバス切り替え
    public static void ChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS c, Action a = null)
    {
        // 変更するキャンバスをセットアップ
        _setCanvas = c;
        // Two calls within the same frame overwrite each other, so only the last target and action
        // are used.
        _isChangeAction = true;
        // Actionをセットアップ
        _action = null;
        // A null action is allowed; coChangeCanvasAction skips it.
        _action = a;
    }

    // 対応するキャンバスを取得
    MUBaseCanvas GetCanvas(MUSTORY_COMMON_CHANGE_CANVAS c)
    {
        // Maps each enum value to its canvas field. Any other value gives null.
        switch (c)
        {
            case MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU:
                return _topMenuCanvas;
            case MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST:
                return _selectCastCanvas;
            default:
                return null;
        }
    }

    // キャンバスシーンの切り替え
    private void ChangeCanvas()
    {
        // 切り替え先のキャンバス取得
        MUBaseCanvas canvas = GetCanvas(_setCanvas);

        // キャンバスがNullだったら返す
        if (canvas == null) { return; }

        // Called only after the null check above, because ShowCanvas reads target.canvasName.
        ShowCanvas(canvas);
    }

    /// <summary>
    /// Matches canvases by canvasName rather than by reference, and target must not be null.
    /// </summary>
    private void ShowCanvas(MUBaseCanvas target)
    {
        // refに対応しているキャンバス以外非表示にする
        foreach (var canvas in _changeCanvasList)
        {
            // 一致していたらtrueにする
            bool isTarget = canvas.canvasName == target.canvasName;

            // 非表示にする
            canvas.gameObject.SetActive(isTarget);
        }
    }


    /// <summary>
    /// キャンバスを裏で切り替えた後に表にする
    /// 主に切り替えに使用
    /// </summary>
    /// <returns></returns>
    IEnumerator coChangeCanvas(Action action = null)
    {
        // アップデートを即時に切る
        _isChangeAction = false;

        // Only the two real canvases trigger a swap; any other value ends the coroutine without
        // doing anything.
        switch(_setCanvas)
        {
            case MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU:
            case MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST:
                // Swaps from the canvas currently shown to the one requested.
                yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas, action));
                break;
        }
        yield break;
    }


    /// <summary>
    /// キャンバスを変更する処理
    /// </summary>
    IEnumerator coChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS from_, MUSTORY_COMMON_CHANGE_CANVAS to_, Action action = null)
    {
        // 変更元、変更先のキャンバスを取得していれる
        MUBaseCanvas current = GetCanvas(from_);
        // from_ and to_ can be the same, for example TOP_MENU requested while on TOP_MENU. Current
        // and next are then one object: its alpha is set to 0 and then 1, so it stays visible.
        MUBaseCanvas next = GetCanvas(to_);

        // ポーズ状態にする
        current.SetButtonEnable(false);
        // Buttons on both canvases stay disabled for the whole fade, so no new request can start
        // mid-swap.
        next.SetButtonEnable(false);

        // フェードのマテリアルを有効にする
        _uiCanvas.fadeImage.enabled = true;

        // アニメーションを始める
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 0.0f, 1.0f);

        // 待つ
        yield return new WaitForSeconds(_defaultDelayTime);

        // 現在のキャンバスを非表示
        current.group.alpha = 0.0f;
        // 次のキャンバスを表示
        next.group.alpha = 1.0f;

        // canvasの切り替えスクリプトを実行する
        ChangeCanvas();

        // 引数がNullじゃなかったら実行
        if (action != null)
        {
            // Runs after the swap while the fade image still covers the screen, so label,
            // background and camera changes happen out of sight. API calls started here do not set
            // _isApiConnecting.
            action();
        }

        // 値を前回のcanvasに入れる
        _prevCanvas = _currentCanvas;

        // 現在のキャンバスを更新
        _currentCanvas = _setCanvas;
        
        // ここで待つ
        while(_isApiConnecting)
        {
            // Checks once per frame, keeping the screen covered until the setup calls have
            // completed.
            yield return null;
        }
        
        // 終了
        uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0.0f, 1.0f, 0.0f);

        // アニメーションを始める
        yield return new WaitForSeconds(_defaultDelayTime);

        // マテリアルの非表示
        _uiCanvas.fadeImage.enabled = false;
        // キャンバスを表示させる
        current.SetButtonEnable(true);
        // Buttons are re-enabled only after the fade-in wait has elapsed.
        next.SetButtonEnable(true);
        yield break;
    }
    // --------------------
	// ▲シーンの変更に必須な処理
    // --------------------


    // --------------------
    // TopMenuにて使用するEvent
    // --------------------
    public void OnPushReturn()
    {
        // 現在のキャンバスで処理を分ける
        switch(_currentCanvas)
        {
                // トップメニューでタッチされたら、ホームに戻る。
            case MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU:
                // On the top menu, Return leaves this scene.
                MUGameManager.instance.GoBackToPrevScene();
                break;

                // 演者選択のキャンバスならトップメニューに戻る。
            case MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST:
                // On cast selection, Return swaps back to the top menu. Mid-swap it turns off the
                // actor camera and resets the label and background to their top versions.
                ChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS.TOP_MENU, () =>
                {
                    // 演者のカメラを機能させない
                    _actorCanvas.SetCameraActive(false);

                    // ラベルの更新
                    _uiCanvas.UpdateSceneLabel("Top");

                    // 背景の更新
                    _bgCanvas.UpdateBG(MUStoryRegularBackGround.TextureType.TOP);
                });
                // Any other canvas value makes Return do nothing.
                break;
        }
    }
    // --------------------
    // ▲TopMenuにて使用するEvent
    // --------------------


    // --------------------
    // ▼SelectCastにて実装してあるが、TopMenuで反応させるEvent
    // --------------------
    // 演者選択を押したら
    public void OnPushSelectSingerActor()
    {
        // Opens the singer dialog with the repertoire's singers and the current choice. A pick
        // updates the stored singer, the appearance, the detail window and the name, then fetches
        // that singer's list. Cancelling does nothing.
        MUSelectPerformanceDialogs.ShowSelectSinger(_topMenuCanvas.GetMusicUnit().repertoire.GetSingerList(), _topMenuCanvas.GetMusicUnit().currentSelectSinger, (int id) =>
        {
            // 選択していたシンガーをログに登録
            _topMenuCanvas.GetMusicUnit().currentSelectSinger = id;

            // 演者の更新
            _actorCanvas.SetSingerAppearance(id);

            // UIの更新
            _topMenuCanvas.UpdateDetailWindowInfo();

            // シンガー名の更新
            _topMenuCanvas.SetSingerName(id);

            // This request does not set _isApiConnecting, so the swap coroutine does not wait for
            // it.
            MUServerApi.instance.InvokeWWW(
                new UUServerApi.IApi[]
                {
                    new SingerList(
                        id, new UUServerApi.OnResponse(delegate(UUServerApi.IApi api, UUServerApi.Response responce) {
                        // The singer entries are read from the "list" key of the response
                        // dictionary.
                        UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> result = UU.JWData.Create<UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList>>(UU.SafeValue.AsDictionary(responce.data, null), "list");
                        // Stored for the cast canvas, where OnPushSelectCastSinger offers it as
                        // choices.
                        _selectCastCanvas.singerList = result;
                    })
                )
                },
                delegate {
                    // Runs in the completion delegate, after the response handler has stored the
                    // new singer list.
                    _selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
                }
            );

        }, () =>
        {
        });
    }


    /// <summary>
    /// Requests mission data for the repertoire's mission id at the current stage difficulty. It
    /// then loads the icons and shows the missions dialog.
    /// </summary>
    public void OnPushMusicMission()
    {
        // ミッションログを取得するAPIを叩く前準備：ミッションリストに入る変数
        MURepertoireMissionData missionData = null;

        // APIを叩く前に、レパートリーから指定ミッションIDを取得する (AP出せばアクトも出力されるよ)
        int missionId = _topMenuCanvas.GetMusicUnit().repertoire.repertoireMissionId;

        // ミッションを選択した時の初期値を取得：現在の状態を指定する
        MUStageDifficulty.Type difficulty = _topMenuCanvas.GetMusicUnit().currentStage.difficulty;

        // 出力するAPI
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[]
            {
                new Mission(
                    missionId, difficulty, new UUServerApi.OnResponse(delegate(UUServerApi.IApi api, UUServerApi.Response responce) {
                    // Stored in a captured local, so the completion delegate below can read what
                    // the response handler wrote.
                    missionData = UU.JWData.Create<MURepertoireMissionData>(responce.data);
                })
            )
            },
            delegate {
                // ミッション名下に出てくるアイコンを取得してから出す

                // リクエスト入れておく変数
                List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

                // ミッションリストの一番最初に入っているデータのアップドロップの素材名を取得してRequestしていれる
                requests.Add(new UUResources.Request<Sprite>(System.IO.Path.Combine("icon", missionData.missionDataList.comboList[0].reward.resourceId), delegate(UUResources.Result<Sprite> result) { }));

                // リストのアプドロ素材名を取得してrequestに入れる
                missionData.missionDataList.AddResourcesRequests(requests);

                // ロード準備
                UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate(UUResources.Result<UnityEngine.Object> result) {
                    // The dialog is shown only when the whole resource group loaded with code OK;
                    // otherwise an asset name is logged.
                    if (result.code == UUResources.Result.Code.OK)
                    {
                        MUDialogs.ShowSongMissions(missionData.missionDataList, null, null);
                    }
                    else
                    {
                        UnityEngine.Debug.Log(result.asset.name);
                    }

                }, null);
            }
        );
    }

    // 次のキャンバスを見せる（衣装選択やDCとかね）
    public void OnPushSelectMusic()
    {
        // Moves to cast selection. Mid-swap it sets the label, both appearances, the actor camera
        // and the background, then refreshes the singer list and the status window for the
        // selected singer.
        ChangeCanvasAction(MUSTORY_COMMON_CHANGE_CANVAS.SELECT_CAST,
            () =>
            {
                // テキストの更新
                _uiCanvas.UpdateSceneLabel("SelectCast");

                // 演者の変更
                _actorCanvas.SetSingerAppearance(_topMenuCanvas.GetMusicUnit().currentSelectSinger);

                // 演者の変更
                _actorCanvas.SetPerformerAppearance();

                // 演者のカメラを機能させる
                _actorCanvas.SetCameraActive(true);

                // 背景の変更
                _bgCanvas.UpdateBG(MUStoryRegularBackGround.TextureType.CAST);

                // Uses currentSelectSinger as read when the action runs, that is, after the fade
                // has covered the screen.
                MUServerApi.instance.InvokeWWW(
                    new UUServerApi.IApi[]
                    {
                        new SingerList(
                            _topMenuCanvas.GetMusicUnit().currentSelectSinger, new UUServerApi.OnResponse(delegate(UUServerApi.IApi api, UUServerApi.Response responce) {
                            // The singer entries are read from the "list" key, as in
                            // OnPushSelectSingerActor.
                            UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> result = UU.JWData.Create<UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList>>(UU.SafeValue.AsDictionary(responce.data, null), "list");
                            _selectCastCanvas.singerList = result;
                        })
                    )
                    },
                    delegate {
                        // The status window is refreshed only after the singer list has been
                        // stored.
                        _selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
                    }
                );
            }
        );
    }
    // --------------------
    // ▲SelectCastにて使用しているが、TopMenuで反応させるEvent
    // --------------------


    // --------------------
    // SelectCastにて使用するEvent
    // --------------------
    // 演者選択を押したら
    public void OnPushSelectCastSinger()
    {
        // ダイアログを出す
        MUSelectPerformanceSelectFriendDialogContent.Show(_selectCastCanvas.singerList, (MUSelectPerformanceJWData.PlaySingerList singerData) =>
        {
            // 替わった衣装を適応
            _actorCanvas.SetSingerAppearance(singerData);

            // 選択中のシンガーデータをセット
            _selectCastCanvas.currentSingerData = singerData;

            // ステータスの変更（スキル情報）
            _selectCastCanvas.UpdateStatusWindow(
                _actorCanvas.GetPerformerId(),
                _seriesList,
                _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
        });
    }

    /// <summary>
    /// Runs only once the actor selector has loaded, then limits the actors that can be chosen
    /// before opening the selection modal.
    /// </summary>
    public void OnPushSelectCastActor()
    {
        // 表示されるまで待つ
        _actorSelector.WaitLoading(() => { 
            // An eventRenditionId of 0 offers only the current singer's character. Any other value
            // offers the repertoire's performer list.
            if (_topMenuCanvas.GetMusicUnit().repertoire.eventRenditionId == 0)
            {
                // The true flag goes only with this single-singer list.
                _actorSelector.SetActiveActors(new List<int>() { _actorCanvas.GetSingerId() }, true);
            }
            else
            {
                // The repertoire's performer list is passed with false.
                _actorSelector.SetActiveActors(_topMenuCanvas.GetMusicUnit().repertoire.GetPerformerList(), false);
            }

            // 演者選択UIに選べるキャラをアクティブにする
            _actorSelector.selectedActor = (MUChara.ID)_actorCanvas.GetPerformerId();

            // 選択モーダル
            MUDCActorSelector.Show(_actorSelector, () => {
                // キャラを選択して決定
                _actorCanvas.SetPerformerCharaId(_actorSelector.selectedActor);
                // After a confirmed choice, the status window is recomputed for the new performer
                // id.
                _selectCastCanvas.UpdateStatusWindow(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);

            }, null, "パフォーマー選択", "決定", "閉じる");
        });
    }


    // 演者名の下にあるボタンを押したら
    public void OnPushShowStatusDetailButton()
    {
        // Uses the same three inputs as the status window on the cast canvas.
        MUSelectPerformanceDialogs.ShowStatusDetail(_actorCanvas.GetPerformerId(), _seriesList, _topMenuCanvas.GetMusicUnit().repertoire.starAttr);
    }


    /// <summary>
    /// 演技を始めるための情報を集計して表示
    /// </summary>
    public void OnPushSelectCastButton()
    {
        // StartActionPart runs only if the player confirms in the start dialog.
        MUSelectPerformanceDialogs.ShowStart(_topMenuCanvas.GetMusicUnit(), StartActionPart);
    }

    /// <summary>
    /// 演技を始める処理
    /// ACシーンに遷移
    /// </summary>
    private void StartActionPart()
    {
        // Tickets are compared against the current stage's cost before anything is built.
        MUOwnUserData own = MUGameManager.instance.ownUserData;
        MUSelectPerformanceMusicUnit select = _topMenuCanvas.GetMusicUnit();

        // チケットが足りていなかったら
        if (own.ticket < select.currentStage.cost)
        {
            // With 2 tickets and a cost of 3, this dialog offers the ticket shop and the method
            // stops.
            MUDialogs.Show("チケット不足", "チケットが不足しています", () => { MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket, null, "閉じる"); }, "チケット購入へ", null, "閉じる", null);
            return;
        }

        // The performer's own actor data supplies the costumes and the base for the computed
        // status.
        MUActorData actor = own.GetActorData(_actorCanvas.GetPerformerId());
        List<MUCostumeData> costumes = new List<MUCostumeData>();
        foreach (int id in actor.costumes)
        {
            // Costume id 0 marks an empty slot and is skipped.
            if (id != 0) costumes.Add(own.costumes.AtId(id));
        }
        MUCostumeSettingJWData.CostumeSettingSeriesListInfo infoPair = null;
        // Series info is attached only when exactly two costumes share a series. If several list
        // entries match, the last one wins.
        if ((costumes.Count == 2) && (costumes[0].seriesid == costumes[1].seriesid))
        {
            // シリーズIDが一緒だったら
            foreach (MUCostumeSettingJWData.CostumeSettingSeriesListInfo info in _seriesList.result)
            {
                if (info.costumeseriesid == costumes[0].seriesid)
                {
                    infoPair = info;
                }
            }
        }
        // The raw costume id list, including zeros, is passed along with the series info and the
        // star attribute.
        MUOutputStatus.Status compute = new MUOutputStatus.Status(actor, actor.costumes, infoPair, select.repertoire.starAttr, null);

        MUACStartData build = new MUACStartData();

        // The singer chosen on the cast canvas supplies the type, rank, owner and skill.
        MUSelectPerformanceJWData.PlaySingerList selectPlaySinger = _selectCastCanvas.currentSingerData;
        build.singerType = selectPlaySinger.singerType;
        build.singerId = select.currentSelectSinger;
        build.stageName = GetStageName(build.singerId);
        build.singerOwnerRank = selectPlaySinger.singerOwnerRank;
        build.singerOwnerName = selectPlaySinger.singerOwnerName;
        build.singerOwnerId = selectPlaySinger.singerOwnerId;

        // ステージ上の衣装を辞書登録
        if (selectPlaySinger.costumes.Count == 1)
        {
            // A singer with one costume fills only the tops slot.
            build.singerTops = _actorCanvas.GetSingerApparances()[0].id;
        }
        else
        {
            build.singerTops = _actorCanvas.GetSingerApparances()[0].id;
            // Otherwise the first two appearances fill tops and bottoms.
            build.singerBottoms = _actorCanvas.GetSingerApparances()[1].id;
        }

        build.singerSkills = new List<MUSkillData>() { selectPlaySinger.skill };
        build.actStatus = new MUActStatus()
        {
            rhythm = compute.rhythm,
            technique = compute.technique,
            physical = compute.physical,
            charisma = compute.charisma,
        };
        // The repertoire and stage fields are copied from the top menu's current selection.
        build.repertoireId = select.repertoire.repertoireId;
        build.difficulty = select.currentStage.difficulty;
        build.stageDisplayName = select.repertoire.music.title;
        // フォローしているかどうか
        build.isSingerFollowed = false;
        // The same id is used in OnPushSelectCastActor to decide which actors can be chosen.
        build.eventRenditionId = select.repertoire.eventRenditionId;
        build.performerId = (MUChara.ID)_actorCanvas.GetPerformerId();
        build.announceVoiceId = select.repertoire.announceVoiceId;

        // The built data is passed to the action scene as its scene data.
        MUGameManager.instance.ChangeScene(
            MUSceneID.ActionPart,
            build,
            MUSceneTransitionType.ActionPart
        );
    }

    /// <summary>
    /// ステージ指定名をリストから探す
    /// </summary>
    /// <param name="singerId"></param>
    /// <returns></returns>
    private string GetStageName(int singerId)
    {
        // Returns the resourceId of the first stage resource for this singer, or an empty string
        // if there is none.
        foreach (MUSelectPerformanceJWData.StageResourceData data in _topMenuCanvas.GetMusicUnit().currentStage.stageResourceList)
        {
            if (singerId == data.singerId)
            {
                return data.resourceId;
            }
        }
        return string.Empty;
    }
    // --------------------
    // ▲SelectCastにて使用するEvent
    // --------------------
}
