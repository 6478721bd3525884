/*
 * Drives the friend scene, in which a top menu, a follow list, a follower list and a player detail
 * canvas swap behind a fade, each backed by server calls. SetupScene loads the friend summary and
 * shows the top menu. It then fetches voice data and preloads resources before calling completion.
 * Button handlers request a canvas switch through the static ChangeCanvasAction. Update notices
 * the request and runs a coroutine that fades out, runs the handler's action (usually an API
 * call), waits until the static _isApiConnecting flag clears, activates the target canvas and
 * fades back in. Each Call*Api method raises that flag when it sends a request and clears it in
 * its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UU;
using Weltavan.ServerApi;
using static Weltavan.ServerApi.SApis;


public class MUFriendManager: MUScene {

	[SerializeField]
	private MUFriendBackGround _bgCanvas;
	[SerializeField]
	private MUFriendUIMenu 			_uiCanvas;
	[SerializeField]
	private MUFriendTopMenu 		_topMenuCanvas;
	[SerializeField]
	private MUFriendFollow			_followCanvas;
	[SerializeField]
	private MUFriendFollower		_followerCanvas;
    [SerializeField]
    private MUFriendPlayerDetail 	_playerDetailCanvas;
    /// <summary>
    /// ShowCanvas activates only the entries whose canvasName matches the target and deactivates
    /// the rest, so a swappable canvas must be listed here to be hidden.
    /// </summary>
    [SerializeField]
    private List<MUBaseCanvas> _changeCanvasList;

	/// <summary>
	/// Length is a count entry with no canvas: GetCanvas returns null for it, so ChangeCanvas
	/// ignores it.
	/// </summary>
	public enum MUFRIEND_CHANGE_CANVAS
	{
		TOP_MENU,
		FOLLOW,
		FOLLOWER,
		PLAYER_DETAIl,
		Length,
	}

	/// <summary>
	/// These are static, so they outlive a scene instance; SetupScene resets _currentCanvas and the
	/// change flag. _setCanvas is the requested target and _prevCanvas the canvas shown before the
	/// last switch, used to leave player detail.
	/// </summary>
	public static MUFRIEND_CHANGE_CANVAS	_currentCanvas;
	private static MUFRIEND_CHANGE_CANVAS 	_setCanvas;
	private static MUFRIEND_CHANGE_CANVAS 	_prevCanvas;
	/// <summary>
	/// _isChangeAction is the request flag polled by Update; _isApiConnecting is raised while a
	/// server call is in flight, and the transition waits on it before activating the new canvas.
	/// </summary>
	private static bool _isChangeAction;
	private static bool	_isApiConnecting;

	/// <summary>
	/// Filled by CallFriendTopApi; CallFollowingApi, the follow view and the hello-all dialog read
	/// followMax from it, so they expect a successful top call first.
	/// </summary>
	private MUFriendJWData.FriendTopData _friendTopData;

	protected override GameObject GetDialogRoot ()
	{
		return _uiCanvas.GetDialogRoot ();
	}

	public override void SetupScene (object data, Action<float> progress, Action completion)
	{
		_isApiConnecting = false;
		CallFriendTopApi (() => {
			progress (0.1f);
			// The follower count falls back to 0 when the top call returned no data.
			_followerCanvas.SetUp ((_friendTopData != null) ? _friendTopData.followerCount : 0, OnPushPlayerDetailButton, _uiCanvas.UpdateSceneLabel);

			_isChangeAction = false;
			_currentCanvas = MUFRIEND_CHANGE_CANVAS.TOP_MENU;
			ShowCanvas (_topMenuCanvas);
			_uiCanvas.UpdateSceneLabel ("Top");

			// Raised by hand because this voice request goes through InvokeWWW directly rather
			// than a Call*Api method.
			_isApiConnecting = true;
			MUServerApi.instance.InvokeWWW (new Weltavan.ServerApi.SApis.Voice.SituationList ("friend", (api, responce) => {
				{
					progress(0.2f);
					{
						_isApiConnecting = false;
						// Only code 0 counts as success; otherwise no voice data is set and
						// loading goes on without voice resources.
						var dataList = (responce.code == 0) ? MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData (responce.data) : null;
						if (dataList != null) {
							this._voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData (dataList);
							if (this._voicePlayData != null) {
								this._actor2d.voicePlayData = this._voicePlayData.GetSTDataList (MUChara.ID.Sora);
							}
						}

						var requests = new List<UUResources.IRequest> ();
						_background.AddResourcesRequests (requests);
						_uiCanvas.AddResourcesRequests (requests);
						_actor2d.AddResourcesRequests (requests);
						if (_voicePlayData != null) _voicePlayData.AddResourcesRequests (requests);
						var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed (MUTutorialSlide.SlideType.Friend, requests);

						UUResources.RequestGroup.LoadGroup (requests.ToArray (), result => {
							MUTutorialSlide.Show(tutorialSlide, null, true);
							completion ();
						}, pv => {
							// Progress reads 0.1 after the top call and 0.2 after the voice list,
							// then the load fills the remaining 0.8, e.g. a load value of 0.5
							// reports 0.2 + 0.4 = 0.6.
							progress (0.2f + pv * 0.8f);
						});
					}
				}
			}));
		});
	}		

	public override void StartScene ()
	{
		base.StartScene ();
		// Voice data reaches the actor in SetupScene only if the voice list loaded.
		_actor2d.PlayVoice (MUVoiceJWData.SituationType.Normal);
	}

	[SerializeField]
	private MUVoiceJWData.VoicePlayData _voicePlayData;

	private Dictionary<MUVoiceJWData.VoiceSituationData, AudioClip> _voiceDic;
	/// <summary>
	/// On success it stores the summary and writes count/max strings to the top menu, e.g. 3 of 20
	/// becomes "3/20". The flag is cleared and completion runs whatever the response code, so
	/// _friendTopData may stay null or stale.
	/// </summary>
	public void CallFriendTopApi(Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW (new Weltavan.ServerApi.SApis.Friend.FriendInfo (
			(api, responce) => {
				if (responce.code == 0) {
					_friendTopData = JWData.Create<MUFriendJWData.FriendTopData>(responce.data, null);
					_topMenuCanvas.followText = _friendTopData.followCount.ToString() + "/" + _friendTopData.followMax.ToString();
					_topMenuCanvas.followerText = _friendTopData.followerCount.ToString() + "/" + _friendTopData.followerMax.ToString();
				}
				_isApiConnecting = false;
				completion();
			}
		));
	}

	/// <summary>
	/// Requests follows from index 1 to followMax in one call and replaces the follow canvas list
	/// on success; the flag and completion are handled in the batch completion callback.
	/// </summary>
	public void CallFollowingApi(Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[]{new Weltavan.ServerApi.SApis.Friend.FriendFollowing(1, _friendTopData.followMax, (api, responce) => 
		{
			if (responce.code == 0) {
				_followCanvas.followList = JWData.Create<MUFriendJWData.FollowDataList> (responce.data, null);
			}
		})}, ()=>{
			_isApiConnecting = false;
			completion();
		});

	}

	/// <summary>
	/// A failed response leaves the previous follower list in place.
	/// </summary>
	public void CallFollowerApi(int startIndex, int endIndex, Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[]{new Weltavan.ServerApi.SApis.Friend.FriendFollowers(startIndex, endIndex, (api, responce) => 
			{
				if (responce.code == 0) {
					_followerCanvas.followerList = JWData.Create<MUFriendJWData.FollowerDataList> (responce.data, null);

				}
			})}, ()=>{
				_isApiConnecting = false;
				completion();
			});
	}

	/// <summary>
	/// The response is ignored, so completion runs whether or not the unfollow succeeded.
	/// </summary>
	public void CallUnFollowApi(int userId, Action completion)
	{
		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[]{new Weltavan.ServerApi.SApis.Friend.FriendUnFollow(userId, (api, responce) => 
			{

			})}, ()=>{
			_isApiConnecting = false;
			completion();
		});
	}

	/// <summary>
	/// Delegates to MUFriendMg.Follow: its first callback clears the flag and forwards the code to
	/// finishApi if one is given, and completion is passed on unchanged.
	/// </summary>
	public void CallFollowApi(int userId, Action<int> finishApi, Action<int> completion)
	{	
		_isApiConnecting = true;
		MUFriendMg.Follow (userId, code =>{
			_isApiConnecting = false;
			if(	finishApi != null) finishApi(code);
		}, completion);
	}

	/// <summary>
	/// Searching for one's own ID shows a dialog and calls completion without sending a request or
	/// raising the flag.
	/// </summary>
	public void CallSearchFriendApi(int userId, Action completion)
	{
        if (userId == MUGameManager.instance.ownUserData.userId)
        {
            MUDialogs.Show("自分のIDです", ()=>{}, "OK");

            completion();

            return;
        }

		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[]{new Weltavan.ServerApi.SApis.Profile.ProfileGet(userId, (api, responce) => 
			{
				if (responce.code == 0) {
                    // The profile is read from the "profile" key of the response dictionary, and
                    // the switch to player detail is requested only from the detail canvas
                    // callback.
                    var info = JWData.Create<MUFriendJWData.FollowerData> (UU.SafeValue.AsDictionary (responce.data), "profile");

					_playerDetailCanvas.SetFriendInfo(info, ()=>
                        ChangeCanvasAction(MUFRIEND_CHANGE_CANVAS.PLAYER_DETAIl, ()=>
                            {
                                _uiCanvas.UpdateSceneLabel("FollowerDetail");

                                _playerDetailCanvas.SetDrawMode(true);
                                _followCanvas.SetDrawMode(false);
                                _followerCanvas.SetDrawMode(false);
                            }));
				} 
				else {
                    // Any non-zero code shows the not-found dialog with a single button.
                    MUFriendNotFindDialog.GetContentDialog().ShowWithButton(()=>
                        {
                        }, "閉じる");
				}
			})}, ()=>{
			_isApiConnecting = false;
			completion();
		});
	}

	/// <summary>
	/// When the follow list is empty it returns without calling completion, so work chained on
	/// completion, as in OnPushAllGiveItemButton, does not run.
	/// </summary>
	public void CallHelloAllApi(Action completion)
	{
        // 何かおかしいので、ゼロなら何もしない。催促してるわけじゃない。
        if (_followCanvas.followList.followDataList.Count == 0)
        {
            return;
        }

		_isApiConnecting = true;
		MUServerApi.instance.InvokeWWW (new UUServerApi.IApi[]{new Weltavan.ServerApi.SApis.Friend.FriendHelloAll(
			(api, responce) => 
			{
				var helloData = JWData.Create<MUFriendJWData.HelloData>(responce.data, null);
				if(responce.code == 0)
				{
					// A helloCount of 0 shows a message dialog; otherwise the reward dialog is
					// shown and the local money balance is set to the server's moneyAfter.
					if(helloData.helloCount == 0)
					{
						MUDialogs.Show("応援できるプレイヤーがいません", ()=>{}, "閉じる");
					}
					else
					{
						MUFriendDialogs.ShowFollowAll(helloData.moneyAdd, _friendTopData.followMax, helloData.helloCount);
						MUGameManager.instance.ownUserData.enne = helloData.moneyAfter;
					}
				} 
				else if (responce.code == 11005) 
				{
					MUDialogs.Show("応援完了", "応援しました。\n<color=red>本日の応援報酬獲得上限に達しています。</color>", ()=>{}, "閉じる");
				}
			})}, ()=>{
			_isApiConnecting = false;
			completion();
		});
	}

	/// <summary>
	/// coChangeCanvas clears the flag before its first yield, so each request starts exactly one
	/// transition.
	/// </summary>
	private void Update()
	{
		if (!_isChangeAction)
			return;

		StartCoroutine (coChangeCanvas (_action));
	}
	
	private static System.Action _action;

	/// <summary>
	/// Records the request only, and the switch starts on the next Update. A second call before
	/// then overwrites both target and action, so only the last request runs.
	/// </summary>
	public static void ChangeCanvasAction(MUFRIEND_CHANGE_CANVAS c ,Action a = null)
	{
		_setCanvas = c;
		_isChangeAction = true;
		_action = null;
		_action = a;
	}

	private MUBaseCanvas GetCanvas(MUFRIEND_CHANGE_CANVAS c)
	{
		switch(c)
		{
		case MUFRIEND_CHANGE_CANVAS.TOP_MENU:
			return _topMenuCanvas;
		case MUFRIEND_CHANGE_CANVAS.FOLLOW:
			return _followCanvas;
		case MUFRIEND_CHANGE_CANVAS.FOLLOWER:
			return _followerCanvas;
		case MUFRIEND_CHANGE_CANVAS.PLAYER_DETAIl:
			return _playerDetailCanvas;
		}
		return null;
	}

	/// <summary>
	/// The shown canvas becomes _prevCanvas and the request becomes _currentCanvas; a target
	/// without a canvas changes nothing.
	/// </summary>
	private void ChangeCanvas()
	{
		var currentCanvas = GetCanvas (_setCanvas);
		if (currentCanvas == null)
			return;
		ShowCanvas (currentCanvas);
		_prevCanvas = _currentCanvas;
		_currentCanvas = _setCanvas;
	}

	private void ShowCanvas(MUBaseCanvas target)
	{
		foreach (var canvas in _changeCanvasList) 
		{
			bool active = (canvas.canvasName == target.canvasName)?true:false;
			canvas.gameObject.SetActive (active);
		}
	}

    [SerializeField]
    private MUUILoadBackground    _background;
    [SerializeField]
    private MUUIActor2D          _actor2d;


	/// <summary>
	/// Seconds per fade half, so a transition takes at least 0.4 s plus any API wait.
	/// </summary>
	private float _defaultDelayTime = 0.2f;

	/// <summary>
	/// The source is the canvas shown now; a target outside the four listed cases ends without a
	/// transition.
	/// </summary>
	private IEnumerator coChangeCanvas(Action action = null)
	{
		_isChangeAction = false;
		switch(_setCanvas)
		{
		case MUFRIEND_CHANGE_CANVAS.TOP_MENU:
		case MUFRIEND_CHANGE_CANVAS.FOLLOW:
		case MUFRIEND_CHANGE_CANVAS.FOLLOWER:
		case MUFRIEND_CHANGE_CANVAS.PLAYER_DETAIl:
			yield return StartCoroutine (coChangeCanvasAction (_currentCanvas, _setCanvas, action));
			break;
		}
	}

	/// <summary>
	/// Uses the same fade as coChangeCanvasAction, but it activates the new canvas before running
	/// the action and does not wait for API calls.
	/// </summary>
	private IEnumerator coChangeGuestCanvasAction(
		MUFRIEND_CHANGE_CANVAS from_, MUFRIEND_CHANGE_CANVAS to_, Action action = null)
	{
		var current = GetCanvas (from_);
		var next = GetCanvas (to_);
		current.SetButtonEnable (false);
		next.SetButtonEnable (false);

		_uiCanvas.fadeImage.enabled = true;

		uTools.uTweenAlpha.Begin (_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0, 0, 1);
		yield return new WaitForSeconds (_defaultDelayTime);
		current.group.alpha = 0;
		next.group.alpha = 1;
		ChangeCanvas ();
		if (action != null) action ();
		uTools.uTweenAlpha.Begin (_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0, 1, 0);
		yield return new WaitForSeconds (_defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;
		current.SetButtonEnable (true);
		next.SetButtonEnable (true);
	}

	private IEnumerator coChangeCanvasAction(
		MUFRIEND_CHANGE_CANVAS from_, MUFRIEND_CHANGE_CANVAS to_, Action action = null)
	{
		var current = GetCanvas (from_);
		var next = GetCanvas (to_);
		// Both canvases' buttons stay disabled until the fade back in ends.
		current.SetButtonEnable (false);
		next.SetButtonEnable (false);

		_uiCanvas.fadeImage.enabled = true;

		uTools.uTweenAlpha.Begin (_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0, 0, 1);
		yield return new WaitForSeconds (_defaultDelayTime);
		current.group.alpha = 0;
		next.group.alpha = 1;
		
        // The action runs while the screen is covered and usually starts a request; the loop below
        // holds the fade until that request clears _isApiConnecting.
        if (action != null) action ();

		while (_isApiConnecting) 
		{
			yield return null;
		}
		// This runs after the action, so an action that reads _prevCanvas still sees the value
		// from before this switch.
		ChangeCanvas ();
		// Player detail refreshes its actor motion only once it is active.
		if (_playerDetailCanvas.isActiveAndEnabled)
			_playerDetailCanvas.UpdateActorMotion ();

		uTools.uTweenAlpha.Begin (_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0, 1, 0);
		yield return new WaitForSeconds (_defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;
		current.SetButtonEnable (true);
		next.SetButtonEnable (true);
	}



	/// <summary>
	/// On the top menu it leaves the scene; on either list it returns to top and refetches the
	/// follow list during the fade; on player detail it returns to _prevCanvas.
	/// </summary>
	public void OnPushReturnButton()
	{
		switch(_currentCanvas)
		{
		case MUFRIEND_CHANGE_CANVAS.TOP_MENU:
			MUGameManager.instance.GoBackToPrevScene();
			break;
		case MUFRIEND_CHANGE_CANVAS.FOLLOW:
			ChangeCanvasAction(MUFRIEND_CHANGE_CANVAS.TOP_MENU, ()=>{
				CallFollowingApi(()=>{
					_followCanvas.SetDrawMode(false);
					_uiCanvas.UpdateSceneLabel("Top");
				});
			});
			break;
		case MUFRIEND_CHANGE_CANVAS.FOLLOWER:
			ChangeCanvasAction(MUFRIEND_CHANGE_CANVAS.TOP_MENU, ()=>{
				CallFollowingApi(()=>{			
					_followerCanvas.SetDrawMode(false);
					_uiCanvas.UpdateSceneLabel("Top");
				});
			});
			break;
		case MUFRIEND_CHANGE_CANVAS.PLAYER_DETAIl:
                // _prevCanvas is read inside the action, before ChangeCanvas overwrites it, so it
                // still names where detail was opened from; the last branch covers detail opened
                // from top by search.
                ChangeCanvasAction(_prevCanvas, () =>
				{
                    if (_prevCanvas == MUFRIEND_CHANGE_CANVAS.FOLLOW)
                    {
                        _followCanvas.SetDrawMode(true);
                        _followerCanvas.SetDrawMode(false);
                        _uiCanvas.UpdateSceneLabel("Follow");
                    }
                    else if (_prevCanvas == MUFRIEND_CHANGE_CANVAS.FOLLOWER)
                    {
                        _followCanvas.SetDrawMode(false);
                        _followerCanvas.SetDrawMode(true);
                        _uiCanvas.UpdateSceneLabel("Follower");
                    }
                    else
                    {
                        _playerDetailCanvas.SetDrawMode(false);
                        _uiCanvas.UpdateSceneLabel("Top");
                    }
                });
			break;
		}
	}

	public void OnPushSearchID()
	{
        MUFriendSearchIdDialog.GetContentDialog().ShowWithButton((int inputUserId)=>
        {
			// The entered ID is searched with an empty completion.
			CallSearchFriendApi(inputUserId, ()=>{
			});
        }, "検索", ()=> {}, "閉じる");
	}

	public void OnPushFollowButton()
	{
		ChangeCanvasAction (MUFRIEND_CHANGE_CANVAS.FOLLOW, ()=>{
			CallFollowingApi(()=>{
				_followCanvas.SetDrawMode(true);
                _followerCanvas.SetDrawMode(false);
				_followCanvas.CreateView(_friendTopData.followMax);
				_uiCanvas.UpdateSceneLabel("Follow");
			});
		});
	}

	public void OnPushFollowerButton()
	{
		ChangeCanvasAction (MUFRIEND_CHANGE_CANVAS.FOLLOWER, ()=>{
			// Resets to the first page: index 0 gives start 1 and end 8.
			_followerCanvas.SetIndex(0);
			var startIndex = _followerCanvas.GetIndex() * 8 + 1;
			CallFollowerApi(startIndex, _followerCanvas.GetIndex() + 8, ()=>{ 
				_followerCanvas.SetDrawMode(true);
				_followerCanvas.ResetAction();
                _followCanvas.SetDrawMode(false);
				_uiCanvas.UpdateSceneLabel("Follower");
			});
		});
	}

	public void OnPushPlayerDetailButton(MUFriendFollowListItemView info)
	{
		// The canvas switch is requested only when the detail canvas invokes the callback after
		// taking the info.
		var friendInfo = info.GetInfo () as MUFriendFollowListItemView.FriendInfo;
		_playerDetailCanvas.SetFriendInfo(friendInfo, ()=>
			ChangeCanvasAction(MUFRIEND_CHANGE_CANVAS.PLAYER_DETAIl, ()=>{
				_followCanvas.SetDrawMode(false);
				_followerCanvas.SetDrawMode(false);
				_playerDetailCanvas.SetDrawMode(true);
				_uiCanvas.UpdateSceneLabel("FollowDetail");
			}));
	}
		
	/// <summary>
	/// Handler passed to the follower canvas in SetupScene; it takes follower data directly and
	/// sets its own scene label.
	/// </summary>
	public void OnPushPlayerDetailButton(MUFriendJWData.FollowerData data)
	{
		_playerDetailCanvas.SetFriendInfo(data, ()=>
			ChangeCanvasAction(MUFRIEND_CHANGE_CANVAS.PLAYER_DETAIl, ()=>
				{
					_followCanvas.SetDrawMode(false);
					_followerCanvas.SetDrawMode(false);
					_playerDetailCanvas.SetDrawMode(true);
					_uiCanvas.UpdateSceneLabel("FollowerDetail");
				}));
	}

	public void OnPushGiveItemButton(MUUIListViewController lvc)
	{
		Debug.Log (lvc.itemInfosCount);
		var info = lvc.selectedInfo as MUFriendFollowListItemView.FriendInfo;
	}

	public void OnPushAllGiveItemButton(MUUIListViewController lvc)
	{
        // After the hello-all call, the follow list is refetched and its view rebuilt.
        CallHelloAllApi(()=>{
            CallFollowingApi(()=>{			
                _followCanvas.CreateView(_friendTopData.followMax);
            });
        });
	}

	private bool ActiveCheck (MUFriendFollowListItemView.FriendInfo info)
	{
		return false;
	}

	private List<MUFriendFollowListItemView.FriendInfo> GetItemInfo(MUUIListViewController lvc)
	{
		var infos = new List<MUFriendFollowListItemView.FriendInfo> ();
		foreach (var info in lvc.itemInfos) 
		{
			// An item that is not a FriendInfo is added as null.
			var i =	info as MUFriendFollowListItemView.FriendInfo;
			infos.Add (i);
		}
		return infos;
	}

	public void OnPushNextFollowerButton()
	{
		Debug.Log(_followerCanvas.followerList.followerDataList.Count);
		// Nothing happens while the current follower list is empty.
		if (_followerCanvas.followerList.followerDataList.Count == 0)
			return;
		// Pages are 8 long: from index 0 the request covers 9 to 17.
		var startIndex = (_followerCanvas.GetIndex() + 1) * 8 + 1;
		Debug.Log ("_followerCanvas.GetIndex ()");
		Debug.Log (_followerCanvas.GetIndex ());
		Debug.Log ("startIndex");
		Debug.Log (startIndex);
		CallFollowerApi(startIndex, startIndex + 8, ()=>{ 
			_followerCanvas.ShowNextFollowerActor();
		});
	}

	public void OnPushPrevFollowerButton()
	{
		if (_followerCanvas.followerList.followerDataList.Count == 0)
			return;
		var startIndex = (_followerCanvas.GetIndex() - 1) * 8 + 1;
		// Clamped so the start never drops below 1; from index 0 the raw start is -7 and becomes
		// 1.
		if (startIndex <= 0)
			startIndex = 1;
		Debug.Log ("_followerCanvas.GetIndex ()");
		Debug.Log (_followerCanvas.GetIndex ());
		Debug.Log ("startIndex");
		Debug.Log (startIndex);
		CallFollowerApi(startIndex, startIndex + 8, ()=>{ 
			_followerCanvas.ShowPrevFollowerActor();
		});
	}

	/// <summary>
	/// A followed player is unfollowed; a follower is unfollowed if already followed, otherwise
	/// followed. Each success path returns to top and refreshes the summary counts with
	/// CallFriendTopApi.
	/// </summary>
	public void OnPushFollowFollowerButton()
	{
        switch (_playerDetailCanvas.type) {
            case MUFriendPlayerDetail.SelectType.FOLLOW:
                CallUnFollowApi (_playerDetailCanvas.info.friendData.userId, () => {
                    MUDialogs.Show ("フォローを外しました", () => {
                        ChangeCanvasAction (MUFRIEND_CHANGE_CANVAS.TOP_MENU, () => {
                            _uiCanvas.UpdateSceneLabel ("Top");
                            _playerDetailCanvas.SetDrawMode (false);
                            _followCanvas.SetDrawMode (false);
                            CallFriendTopApi (() => {
                            });
                        });
                    }, "閉じる");
                });
                break;

            case MUFriendPlayerDetail.SelectType.FOLLOWER: {
                    if (_playerDetailCanvas.followerInfo.following) 
                    {
                        CallUnFollowApi (_playerDetailCanvas.followerInfo.userId, () => {
                            MUDialogs.Show ("フォローを外しました", () => {
                                ChangeCanvasAction (MUFRIEND_CHANGE_CANVAS.TOP_MENU, () => {
                                    _uiCanvas.UpdateSceneLabel ("Top");
                                    _playerDetailCanvas.SetDrawMode (false);
                                    _followerCanvas.SetDrawMode (false);
                                    CallFriendTopApi (() => {
                                    });
                                });
                            }, "閉じる");
                        });
                    }
                    else 
                    {
                        CallFollowApi (_playerDetailCanvas.followerInfo.userId, null, code => {
                            // Returns to top only when the follow code is 0; finishApi is null, so
                            // otherwise the code only clears the flag.
                            if (code == 0) {
                                ChangeCanvasAction (MUFRIEND_CHANGE_CANVAS.TOP_MENU, () => {
                                    _uiCanvas.UpdateSceneLabel ("Top");
                                    _playerDetailCanvas.SetDrawMode (false);
                                    _followerCanvas.SetDrawMode (false);
                                    CallFriendTopApi (() => {
                                    });
                                });
                            }
                        });
                    }
                    break;
                }
            }
	}

	private void OverFollowDialog()
	{
		MUDialogs.Show ("フォロー上限", "自分のフォロー数が最大のため、\nできませんでした", () =>{
        }, "閉じる");
	}

}
