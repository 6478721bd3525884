/*
 * Runs the waiting-room scene: setup fetches the actor list and then the current actor's voice and
 * music data from the server, one after another. It then loads the UI resources, audio clips and
 * room model as one group before signalling completion. After setup, button handlers drive a small
 * view state (Top, Voice, Music) that turns the 3D camera and shows or hides the list windows on
 * MUWaitingRoomUIMenu. The shared _isMove flag makes handlers ignore input while a camera move
 * runs. BGM volume is raised or lowered per view, and the BGM clip captured at load is brought
 * back when the component is disabled.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class MUWaitingRoomManager : MUScene
{
    [SerializeField] private MUWaitingRoomUIMenu _uiCanvas;
    [SerializeField] private MUWaitingRoom3D _3dCanvas;
    [SerializeField] private Transform _roomRoot;
    [SerializeField] private List<GameObject> _buttonList;

    /// <summary>
    /// Voice and music entries for the actor shown in the 3D room; it is replaced whenever another
    /// actor's data is fetched, and its entries receive their AudioClips from the load callbacks
    /// built in AddSoundResourcesRequests.
    /// </summary>
    private MUWaitingRoomJWData.SoundData _soundData;
    private UU.JWDataList<MUWaitingRoomJWData.ActorList> _actorInfoList;
    private ViewStatus _viewStatus;
    /// <summary>
    /// The BGM clip playing when setup finished loading; actor changes, OnEndMusic and OnDisable
    /// return to it.
    /// </summary>
    private AudioClip _defaultClip;
    private ViewStatus _prevStatus;
    /// <summary>
    /// Actor id whose entries were last built into the voice window; it starts at 0 and the window
    /// is rebuilt only when the shown actor differs.
    /// </summary>
    private int _prevActorVoiceId;
    private int _prevActorMusicId;
    /// <summary>
    /// True while a camera turn runs; SetViewStatus, OnPushClearButton and OnPushActorAction do
    /// nothing while it is set.
    /// </summary>
    private bool _isMove;

    public enum ViewStatus
    {
        Top,
        Voice,
        Music,
        Length,
    }

    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.dialogRoot;
    }

    /// <summary>
    /// Each step is nested in the previous one's callback, so the actor list, the costume step, the
    /// sound data and the resource group run strictly in that order.
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // The favourite actor is placed first so that GetActorId below returns the id whose sound
        // data is fetched.
        _3dCanvas.ChangeActor(MUGameManager.instance.ownUserData.favoriteActorId, null);
        _viewStatus = ViewStatus.Top;
        _prevStatus = _viewStatus;

        ActorInfoListApi(() =>
        {
            progress(0.1f);
            CostumeMasterDataApi(() =>
            {
                progress(0.2f);
                GetSoundDataApi(_3dCanvas.GetActorId(), () =>
                {
                    progress(0.3f);

                    List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
                    _uiCanvas.AddResourcesRequests(requests);
                    AddSoundResourcesRequests(requests);

                    // The room model is attached under _roomRoot only when it loaded; a null asset
                    // is skipped.
                    requests.Add(new UUResources.Request<GameObject>("model/mdl_waitingroom", (UUResources.Result<GameObject> result) => 
                    {
                        if (result.asset != null)
                        {
                            UUExt.AddChild(_roomRoot, result.asset);
                        }
                    }));

                    UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) =>
                    {
                        // Read after the group has loaded, so it captures whatever BGM is playing
                        // at that point.
                        _defaultClip = MUGameManager.instance.audioBGM.clip;
                        SetDefaultBGMVolume(0.2f);
                        completion();
                    }, (float pv) =>
                    {
                        // The group's own progress pv runs from 0 to 1 and is mapped to 0.2 + pv *
                        // 0.8, so pv = 0.5 reports 0.6 and pv = 1 reports 1.0.
                        progress(0.2f + pv * 0.8f);
                    }, null);
                });
            });
        });
    }

    private void GetSoundDataApi(int actorId, Action completion)
    {
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.WaitingRoom.ActorRoomList(actorId, (UUServerApi.IApi api, UUServerApi.Response responce) =>
        {
            // Only the "result" entry of the response is parsed into _soundData, replacing any
            // previous actor's data.
            _soundData = UU.JWData.Create<MUWaitingRoomJWData.SoundData>(UU.SafeValue.AsDictionary(responce.data), "result");
        })}, completion);
    }

    /// <summary>
    /// Used when switching actors: fetches the new actor's sound data, then loads its clips, and
    /// calls completion directly when there is nothing to load.
    /// </summary>
    private void GetSoundDataApiAndLoadResources(int actorId, Action completion)
    {
        GetSoundDataApi(actorId, () =>
        {
            List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
            AddSoundResourcesRequests(requests);

            if (requests.Count > 0)
            {
                UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) =>
                {
                    completion();
                }, null);
            }
            else
            {
                completion();
            }
        });
    }

    /// <summary>
    /// Adds one clip request per music entry and per voice entry, under the music/ and voice/
    /// paths. Each callback scans the whole list and assigns the clip to every entry whose
    /// resourceId equals the loaded asset's name, so two entries sharing a resourceId both get it;
    /// a null asset leaves clip unset.
    /// </summary>
    private void AddSoundResourcesRequests(List<UUResources.IRequest> requests)
    {
        foreach (MUWaitingRoomJWData.MusicData data in _soundData.musicList)
        {
            requests.Add(new UUResources.Request<AudioClip>("music/" + data.resourceId, (UUResources.Result<AudioClip> result) =>
            {
                foreach (MUWaitingRoomJWData.MusicData d in _soundData.musicList)
                {
                    if (result.asset != null && d.resourceId == result.asset.name)
                    {
                        d.clip = result.asset;
                    }
                }
            }));
        }

        foreach (MUWaitingRoomJWData.VoiceData data in _soundData.voiceList)
        {
            requests.Add(new UUResources.Request<AudioClip>("voice/" +data.resourceId, (UUResources.Result<AudioClip> result) =>
            {
                foreach (MUWaitingRoomJWData.VoiceData d in _soundData.voiceList)
                {
                    if (result.asset != null && d.resourceId == result.asset.name)
                    {
                        d.clip = result.asset;
                    }
                }
            }));
        }
    }

    private void ActorInfoListApi(Action completion)
    {
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.Actor.List(
        (UUServerApi.IApi api, UUServerApi.Response responce) =>
        {
            _actorInfoList = UU.JWData.Create<UU.JWDataList<MUWaitingRoomJWData.ActorList>>(
                UU.SafeValue.AsDictionary(responce.data), "list");
        })}, completion);
    }

    private void CostumeMasterDataApi(Action completion)
    {
        completion();
    }

    /// <summary>
    /// While _isMove is set the call is dropped entirely, including the status update at the end.
    /// Voice and Music both hide the top buttons, turn the camera right and lock input until the
    /// turn completes. The window is rebuilt from _soundData only when the actor changed since that
    /// list was last built. Example: open Voice for actor 3, close it, then open it again, and the
    /// second open only shows the existing window.
    /// </summary>
    private void SetViewStatus(ViewStatus status)
    {
        if (_isMove) return;
        switch (status)
        {
            case ViewStatus.Top:
                ButtonsActive(true);
                _isMove = false;
                break;
            case ViewStatus.Voice:
                _isMove = true;
                ButtonsActive(false);
                _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Right,
                () =>
                {
                    _isMove = false;
                });

                if (_prevActorVoiceId != _3dCanvas.GetActorId())
                {
                    _prevActorVoiceId = _3dCanvas.GetActorId();
                    _uiCanvas.CreateListView(ViewStatus.Voice, _soundData);
                }
                else
                {
                    _uiCanvas.ShowWindow(ViewStatus.Voice);
                }
                break;
            case ViewStatus.Music:
                _isMove = true;
                ButtonsActive(false);
                _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Right,
                () =>
                {
                    _isMove = false;
                });
                if (_prevActorMusicId != _3dCanvas.GetActorId())
                {
                    _prevActorMusicId = _3dCanvas.GetActorId();
                    _uiCanvas.CreateListView(ViewStatus.Music, _soundData);
                }
                else
                {
                    _uiCanvas.ShowWindow(ViewStatus.Music);
                }
                break;
        }

        _prevStatus = _viewStatus;
        _viewStatus = status;
    }

    private void ButtonsActive(bool isActive)
    {
        foreach (GameObject go in _buttonList)
        {
            go.SetActive(isActive);
        }
    }

    /// <summary>
    /// On Top it goes back to the previous scene, or to Home when GoBackToPrevScene returns false;
    /// in Voice or Music it closes the window as the clear button does.
    /// </summary>
    public void OnPushReturn()
    {
        switch (_viewStatus)
        {
            case ViewStatus.Top:
                if (!MUGameManager.instance.GoBackToPrevScene())
                {
                    MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade, true);
                }
                break;
            default:
                OnPushClearButton();
                break;
        }
    }

    /// <summary>
    /// Hides the open window, turns the camera back to centre and returns to Top when the turn
    /// ends. _isMove is cleared before SetViewStatus(Top) because SetViewStatus returns early while
    /// it is set. Leaving Voice also raises BGM to full volume when it is above 0.2.
    /// </summary>
    public void OnPushClearButton()
    {
        if (_isMove) return;
        if (_viewStatus == ViewStatus.Voice)
        {
            _isMove = true;
            _uiCanvas.HideWindow(ViewStatus.Voice);
            _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Center, () =>
            {
                _isMove = false;

                if (MUGameManager.instance.audioBGM.volume > 0.2f) FadeVolume(1f);
                SetViewStatus(ViewStatus.Top);
            });
        }
        else if (_viewStatus == ViewStatus.Music)
        {
            _isMove = true;
            _uiCanvas.HideWindow(ViewStatus.Music);
            _3dCanvas.LookCameraPosChange(MUWaitingRoom3D.LookPos.Center, () =>
            {
                _isMove = false;
                SetViewStatus(ViewStatus.Top);
            });
        }
    }

    /// <summary>
    /// Opens the cast dialog; choosing the actor already shown does nothing. Otherwise the buttons
    /// stay disabled while the new actor's sound data and clips load and the actor moves in, and
    /// they come back in MoveActor's callback.
    /// </summary>
    public void OnPushChangeCast()
    {
        _uiCanvas.OnPushChangeCast(_3dCanvas.GetActorId(), _actorInfoList,
            (int selectedId) =>
            {
                if (selectedId == _3dCanvas.GetActorId()) return;
                ButtonsActive(false);
                GetSoundDataApiAndLoadResources(selectedId, () =>
                {
                    // Exact comparison: BGM at full volume is faded out and _defaultClip restarted
                    // before the actor moves, while any other volume lets the actor move straight
                    // away.
                    if (MUGameManager.instance.audioBGM.volume == 1.0f)
                    {
                        MUGameManager.instance.audioBGM.FadeOutAndStop(0.2f, (bool isBool) =>
                        {
                            MUGameManager.instance.audioBGM.PlayFadeIn(_defaultClip, 0.2f, 0.2f, false);
                            _3dCanvas.MoveActor(_soundData, selectedId, () =>
                            {
                                ButtonsActive(true);
                            });
                        });
                    }
                    else
                    {
                        _3dCanvas.MoveActor(_soundData, selectedId, () =>
                        {
                            ButtonsActive(true);
                        });
                    }
                });
            });
    }

    public void SetDefaultBGMVolume(float val)
    {
        MUGameManager.instance.audioBGM.Fade(0.2f, 0.5f);
    }

    /// <summary>
    /// Fades out whatever BGM is playing, then restarts _defaultClip.
    /// </summary>
    public void OnEndMusic()
    {
        MUGameManager.instance.audioBGM.FadeOutAndStop(0.2f, (bool isBool) =>
        {
            MUGameManager.instance.audioBGM.PlayFadeIn(_defaultClip, 0.2f, 0.2f, false);
        });
    }

    /// <summary>
    /// BGM is lowered to 0.3 only when it is at exactly full volume; the voice view opens either
    /// way.
    /// </summary>
    public void OnPushPlayVoice()
    {
        if (MUGameManager.instance.audioBGM.volume == 1)
        {
            FadeVolume(0.3f);
        }
        SetViewStatus(ViewStatus.Voice);
    }

    /// <summary>
    /// Raises BGM to full volume when it is above 0.2, then opens the music view.
    /// </summary>
    public void OnPushPlayMusic()
    {
        if (MUGameManager.instance.audioBGM.volume >0.2f)
        {
            FadeVolume(1f);
        }
        SetViewStatus(ViewStatus.Music);
    }

    /// <summary>
    /// Random actor actions play only on the top view and only when no camera turn is running.
    /// </summary>
    public void OnPushActorAction()
    {
        if (_viewStatus == ViewStatus.Top && !_isMove)
        {
            _3dCanvas.RandomActorAction();
        }
    }

    void FadeVolume(float val)
    {
        MUGameManager.instance.audioBGM.Fade(val, 0.5f);
    }
    
    /// <summary>
    /// If the default clip is still the current BGM it fades back to full volume; otherwise the
    /// default clip is played anew at 1.0.
    /// </summary>
    void OnDisable()
    {
        if(MUGameManager.instance.audioBGM.clip == _defaultClip)
        {
            MUGameManager.instance.audioBGM.Fade(1f, 0.3f);
        }
        else
        {
            MUGameManager.instance.audioBGM.Play(_defaultClip, 1.0f);
        }
    }
}
