/*
 * Runs the title screen. On start it logs out, locks the UI and shows the version and any previous
 * user ID. SetupScene loads the bgm_00 clip before StartScene plays it, fades the white cover out
 * and, one second in, fades in the tap-to-start image and then unlocks the UI. Each button handler
 * first checks a stored CacheClear flag and, if it is set, resumes cache deletion instead of
 * acting. StartGame drives InitGame, which re-runs server init after policy agreement or user
 * creation, then runs the tutorial check.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUResources;
using System.Collections.Generic;

#region title

public partial class MUTitleScene : MUScene 
{
	#region var
	
	[SerializeField] private MUUIButton _tapToStartButton;
	[SerializeField] private Image _tapToStart;
	[SerializeField] private Image _white;
	[SerializeField] private GameObject _dialogRoot;
	[SerializeField] private Text _userIdText;
	[SerializeField] private MUUIButton _apiSelectButton;
	
	#endregion

	#region property
	
	public override bool needInit { get { return false;} }
	public override bool pushTransitionHistory { get { return false; }}
	/// <summary>
	/// No BGM name is given here because this scene loads, assigns and plays audioBGM itself in
	/// SetupScene and StartScene.
	/// </summary>
	public override string bgmName { get { return null; } }
	
	#endregion

	#region life cycle
	
	protected override GameObject GetDialogRoot()
	{
		return _dialogRoot;
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The white cover is turned on in Awake so it is already visible before StartScene fades
		// it out.
		_white.gameObject.SetActive(true);
	}
	
	private void Start()
	{
		MUGameManager.instance.Logout();
		// The UI stays locked until the tap-to-start fade-in finishes in ActiveTapToStartButton.
		MUGameManager.instance.LockUI();
		UpdateAppInfo();

		LocalNotificationManager.Init();
	}

	private void UpdateAppInfo()
	{
		_userIdText.text = string.Format("Ver.{0}", MUGameManager.appVersion);
		var userId = MUGameManager.prevUserId;
		// The ID line is added only when prevUserId is nonzero. The format pads it to nine digits,
		// so 1234 becomes "ID 000001234".
		if(userId != 0) {
			_userIdText.text += string.Format("\nID {0:000000000}", userId);
		}
	}

	#endregion

	#region scene cycle
	
	public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
	{
		// done wraps completion so that the group callback can ignore its result argument.
		System.Action done = 
		delegate ()
		{
			completion();
		};
		
		var requests = new List<IRequest>();
		
		MUAudio<MUAudioBGM>.AddResourceRequests
			( requests
			, "bgm_00"
			, delegate (Result<AudioClip> result)
				{
					MUGameManager.instance.audioBGM.clip = result.asset;
				}
			);

		// completion fires only after the whole request group has finished loading, and progress
		// is never reported.
		RequestGroup.LoadGroup(requests.ToArray(), delegate(Result<Object> result){done();});
	}
	
	public override void StartScene()
	{
		base.StartScene();

		MUGameManager.instance.audioBGM.Play(1.0f, true);
		
		// white to transparent
		this.Loop(UUAnimation.NewLinear(5.0f
			, delegate (float d) { _white.SetAlpha(1.0f - d); }
			, delegate (bool finished) { _white.gameObject.SetActive(false); }
			));
		
		// tap to start button
		this.DelayActionWithSeconds(ActiveTapToStartButton, 1f);
	}
	
	private void ActiveTapToStartButton()
	{
		this.Loop(UUAnimation.NewLinear(0.5f
			, delegate (float d) 
			{
				_tapToStart.SetAlpha(d);
			}
			, delegate (bool finished) 
			{ 
				MUGameManager.instance.UnlockUI();
			}
			));
	}
	
	#endregion

	#region method

	private bool CheckCacheClear()
	{
		// A nonzero CacheClear value marks an interrupted cache deletion. Returning true makes the
		// caller drop its action, while the dialog's OK button restarts the deletion.
		int flag = MUStorageParam<MUGameParam>.ReadInt("CacheClear", 0);
		if(flag != 0) {
			MUDialogs.Show("キャッシュ削除", "前回キャッシュ削除が中断されました。\nキャッシュ削除を続行します。", 
				delegate() {
					MUAssetBundleInfos.StartDeleteStorageProcedure(null);
				}, "OK"
			);
			return true;
		} else {
			return false;
		}
	}

	public void StartGame()
	{
		if(CheckCacheClear()) return;

		// newUser is ignored here, so the tutorial check runs after any init that completes.
		InitGame(delegate (bool newUser) {
			MUGameManager.Tutorial.CheckAndPlay(); 
		});
	}
	
	public void InitGame(System.Action<bool> completion)
	{
		// For policy-agree-needed, it shows the policy, sends the agreement and re-runs InitGame,
		// then completes with false. For user-not-exist, it shows the policy, asks for a name,
		// creates the user and re-runs, then completes with true. Code 0 completes with false.
		// Other codes, or a declined dialog, leave completion uncalled.
		MUGameManager.instance.Init(delegate(int responseCode, int policyVersion) {
			switch(responseCode) {
			case (int)UU.ServerApi.ErrorCode.USER_POLICY_AGREE_NEEDED:
				UserPolicy(policyVersion, delegate (bool success) {
					if(success) {
						MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.PolicyAgree(MUDeviceId.id, policyVersion, delegate(UUServerApi.IApi api, UUServerApi.Response responseData) {
							InitGame(delegate (bool newUser) {
								completion(false);
							});
						}));
					}
				});
				break;
			case (int)UU.ServerApi.ErrorCode.AUTH_USER_NOT_EXIST:
				UserPolicy(policyVersion, delegate (bool success) {
					if(success) {
						CreateUser(string.Empty, delegate (bool successCreateUser) {
							if(successCreateUser) {
								InitGame(delegate (bool newUser) {
									completion(true);
								});
							}
						});
					}
				});
				break;
			case 0:
				completion(false);
				break;
			}
		}, true);
	}

	private void UserPolicy(int policyVersion, System.Action<bool> completion)
	{
		MUDialogs.ShowUserPolicy(delegate () { 
			completion(true); 
		}, delegate () { 
			completion(false); 
		});
	}

	private void CreateUser(string defaultName, System.Action<bool> completion)
	{
		MUDialogs.ShowCreateUserName(defaultName, delegate(string name) {
			MUGameManager.instance.CreateUser(name, delegate(int code) {
				switch(code) {
				case 0:
					completion(true);
					break;

				case (int)UU.ServerApi.ErrorCode.AUTH_USER_NAME_INVALID:
					// An invalid name shows an error dialog and then reopens the name prompt
					// prefilled with the rejected name. Other codes leave completion uncalled.
					MUDialogs.Show("不適切なプレイヤー名です", delegate() { CreateUser(name, completion); } );
					break;
				}
			});
		});
	}

	public void OnPushDebugADVPartButton()
	{
		if(CheckCacheClear()) return;

		MUGameManager.instance.audioBGM.FadeOutAndStop(0.5f);

		// The BGM fade-out is only started; the scene load happens immediately after it.
		UnityEngine.SceneManagement.SceneManager.LoadScene("DebugADVPart");
	}

	public void OnTakeOver()
	{
		if(CheckCacheClear()) return;

		MUInheritingDataDialog.ShowInheritingDataDialogTakeDataInput("引き継ぎコード入力");
	}

	public void OnPushMenuButton()
	{
		if(CheckCacheClear()) return;

		// This uses the same Init as InitGame but with false as the last argument. The response
		// only decides whether the support dialog treats the user as existing, and user-not-exist
		// skips the policy dialog.
		MUGameManager.instance.Init(delegate(int responseCode, int policyVersion) {
			switch(responseCode) {
			case (int)UU.ServerApi.ErrorCode.USER_POLICY_AGREE_NEEDED:
				UserPolicy(policyVersion, delegate (bool success) {
					if(success) {
						ShowSupport(true);
					}
				});
				break;
			case (int)UU.ServerApi.ErrorCode.AUTH_USER_NOT_EXIST:
				ShowSupport(false);
				break;
			case 0:
				ShowSupport(true);
				break;
			}
		}, false);
	}

	private void ShowSupport(bool userExists)
	{
		MUDialogs.ShowSupport(userExists
			, delegate() 
			{
				// Once the support download finishes, the game changes to the scene
				// MUTitleID.value.
				MUBatchDownload.StartSupport(delegate() { MUGameManager.instance.ChangeScene(MUTitleID.value); });
			}
		);
	}

	#endregion

	#region api select
	
	public void OnApiSelection() {}
	
	#endregion
}

#endregion
