/*
 * Sets up an event coaching scene with two tabbed windows, a countdown timer, a 2D actor and a top
 * menu for choosing music. SetupScene fills the static parts and starts two separate loads: the
 * actor model, and the menu resources whose callback reports that the scene is ready. Tab presses
 * switch which window is visible and tell the timer which tab is showing. Music selection runs in
 * a fixed order: server list request, then resource load, then menu setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using static UUResources;

[DisallowMultipleComponent]
public class MUStoryEventCoachManager : MUScene
{
    protected override GameObject GetDialogRoot()
    {
        return _dialogroot;
    }

    [SerializeField] private GameObject _dialogroot;

    [SerializeField] private bool _isguerrilla;
    [SerializeField] private MUStoryEventCoachGuerrillaView _guerrillaview;
    [SerializeField] private MUStoryEventCoachSpecialWindow _specialview;
    [SerializeField] private UnityEngine.UI.Text _fukidasitext;
    [SerializeField, Multiline(2)] private string _dummyfukidasitext;
    [SerializeField] private MUEventCoachCountTimeRoot timerobj;
    [SerializeField] private MUUIMenuRef _uiMenuRef;
    [SerializeField] private MUUIToggleGroup _tabbutton;
    // Actor
    [SerializeField] private string _debugid;
    [SerializeField] private GameObject _actorobject;
    [SerializeField] private Transform _actorparentT;

    // 楽曲選択
    [SerializeField] private List<MUStory.StageIconData> _stageIconList;
    [SerializeField] private MUStoryRegularTopMenu _topMenuCanvas;

    /// <summary>
    /// The actor load runs in its own request group, outside the group that calls completion, so
    /// the scene can report ready before the actor appears.
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        LoadActor2DModel();
        _fukidasitext.text = _dummyfukidasitext;
        _tabbutton.SetUpTab();
        _guerrillaview.Init(_isguerrilla);
        // The timer ends eight seconds after this call, measured in local time.
        var enddata = DateTime.Now.AddSeconds(8);
        timerobj.InitTime(enddata, _isguerrilla);
        var requests = new List<UUResources.IRequest>();
        _uiMenuRef.AddResourcesRequests(requests);
        // Completion runs whatever the load result is, and progress values are passed straight
        // through to the caller.
        UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
        {
            completion();
        }, pv => progress(pv));
    }

    public void OnPressTabButton(MUUITabButtonBase b)
    {
        // The button must be a MUStoryEventCoachTabButton, because t is used without a null check.
        var t = b as MUStoryEventCoachTabButton;
        switch (t.eventtype)
        {
            case MUStoryEventCoachTabButton.EventType.Guerrilla:
                _guerrillaview.SetActiveWindow(true);
                _specialview.SetActiveWindow(false);

                // True selects the guerrilla tab and false the special tab, the same meaning as
                // the flag given to InitTime.
                timerobj.ChangeTab(true);
                break;

            case MUStoryEventCoachTabButton.EventType.Special:

                _guerrillaview.SetActiveWindow(false);
                _specialview.SetActiveWindow(true);

                timerobj.ChangeTab(false);
                break;

            default:
                break;
        }
    }

    void LoadActor2DModel()
    {
        // If the load fails, the callback does nothing and the current actor stays in place.
        RequestGroup.LoadGroup(new IRequest[]
        {
            new Request<GameObject> (
                _debugid,
                result =>
                {
                    //ロードした情報の代入
                    if (result.code == ResultCode.Success)
                    {
                        StartCoroutine(SetActor2DAsset(result.asset));
                    }
                }
            )
        },
    "actor2d");
    }

    IEnumerator SetActor2DAsset(GameObject asset)
    {
        // Waits one frame before replacing the actor, then destroys the old instance so only one
        // stays under the parent.
        yield return null;
        //ロードしてきたデータを代入したり前のものは削除
        Destroy(_actorobject);

        _actorobject = Instantiate(asset);
        _actorobject.transform.SetParent(_actorparentT);
        // Zeroing the local position after parenting puts the actor at its parent's origin.
        _actorobject.transform.localPosition = Vector3.zero;
        yield return null;
    }

    private void SetupMusicSelect()
    {
        // The top menu's resources are requested only after the server list has been stored,
        // because AddResource and Init run inside this callback.
        CallRepertoireApi(() =>
        {
            // ロードが必要なものを列挙
            var requests = new List<IRequest>();
            _topMenuCanvas.AddResource(requests);

            RequestGroup.LoadGroup(
                requests.ToArray(),
                (result) =>
                {
                    // 楽曲選択 上部の画面を準備
                    _topMenuCanvas.Init(_stageIconList);
                    _topMenuCanvas.FinishMoveAction(true, () =>
                    {
                        // 初期化してから閉じる
                        _topMenuCanvas.Init(_stageIconList);
                        _topMenuCanvas.gameObject.SetActive(false);
                    });
                }
            );
        });
    }

    private void CallRepertoireApi(Action completion)
    {
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
                new Weltavan.ServerApi.SApis.Play.List((
                    ((api, responce) =>
                    {
                        // The response is parsed into the repertoire list and log data, which are
                        // stored on the top menu for later use.
                        var latest = UU.JWData.Create<MUSelectPerformanceJWData.RepertoireListData>(responce.data);
                        _topMenuCanvas.repertoireList = latest.repertoireList;
                        _topMenuCanvas.logData = latest.logData;
                    }
                )))
        }, () =>
        {
            completion();
        });

    }

    public void OnPressBackButton()
    {
        MUGameManager.instance.GoBackToPrevScene();
    }
}
