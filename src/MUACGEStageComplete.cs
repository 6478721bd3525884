/*
 * Runs the stage-complete sequence from an Animator state machine. Awake links the state-machine
 * events named "Pause" and "Finish" to Pause and Completion. SetPlayData fills the result, rank,
 * treasure and ranking panels, and it sets the Ranking parameter from whether the response has
 * event ranking data. Each Pause call advances _step, starts that step's work (rank sounds and
 * result music, the rank-up animation, the event-point animation) and then shows the OK button.
 * Resume moves the state machine on by setting Step to _step + 1. The UI lock taken in Awake is
 * released in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Weltavan.ActionPart;

[RequireComponent(typeof(Animator))]
public class MUACGEStageComplete : MUACActorEvent
{
	[SerializeField]
	private MUActorController _actorController;
	[SerializeField]
	private Camera _mainCamera;
	[SerializeField]
	private Transform _uiTransform;
	[SerializeField]
	private UUBouncePopAnimation _uiButtonOkAnimation;
	[SerializeField]
	private Canvas _uiWhiteOut;
	[SerializeField]
	private MUACGEStageCompleteResultPanel _resultPanel;
	[SerializeField]
	private MUACGEStageCompleteRankFriendPanel _rankPanel;
	[SerializeField]
	private MUACGEStageCompleteTreasurePanel _treasurePanel;
	[SerializeField]
	private MUACGEStageCompleteRankingPanel _rankingPanel;
	[SerializeField]
	private MUAudioSE _audioSE;
	[SerializeField]
	private AudioClip _seRewardGet;
	/// <summary>
	/// Set by SetPlayData; Play and Pause read its finishResponse, so SetPlayData has to run before
	/// either of them.
	/// </summary>
	protected MUACPlayData _playData;
	protected MUACMainCamera _acMainCamera;
	/// <summary>
	/// Counts Pause calls: 0 before the first pause, and cases 1 to 3 each start one phase. Later
	/// values only pause.
	/// </summary>
	private int _step;
	/// <summary>
	/// Set when the finish response reports a new mission. It is cleared when the list is shown,
	/// through Resume at step 1 or through OnMissionList, so Resume shows the list at most once.
	/// </summary>
	private bool _needShowMissionList;

	public static readonly int HASH_Step = Animator.StringToHash("Step");
	public static readonly int HASH_Ranking = Animator.StringToHash("Ranking");

	public MUACGEStageComplete()
	{
	}

	public MUACMainCamera mainCamera
	{
		get
		{
			return this._acMainCamera;
		}
		// A non-null camera resets the MULookAt and MULerpPosition homes to the local camera's
		// current transform and applies them. It then copies the pose across at once instead of
		// waiting for the fixed-update loop.
		set
		{
			this._acMainCamera = value;
			if (this._acMainCamera != null)
			{
				MULookAt lookAt = this._mainCamera.GetComponent<MULookAt>();
				MULerpPosition position = this._mainCamera.GetComponent<MULerpPosition>();
				UUExt.SetTransform(lookAt.home, this._mainCamera.transform);
				UUExt.SetTransform(position.home, this._mainCamera.transform);
				lookAt.UpdateRotation();
				position.UpdatePosition();
				this.UpdateCamera();
			}
			return;
		}
	}

	public float completionX
	{
		get
		{
			return base.transform.position.x;
		}
		// Moves this object to x = value and gives _uiTransform the opposite local x. For example,
		// 5 puts the root at x 5 and the UI at local x -5, which offsets the root's move.
		set
		{
			UUExt.SetPositionX(base.transform, value);
			UUExt.SetLocalPositionX(this._uiTransform, -value);
			return;
		}
	}

	protected override bool autoDestroy
	{
		get
		{
			return false;
		}
	}

	private void Awake()
	{
		// The UI stays locked from creation; OnDestroy calls the matching UnlockUI.
		MUGameManager.instance.LockUI();
		UUExt.SetActive(this._actorController, true);
		this._uiWhiteOut.gameObject.SetActive(true);
		// Re-copies the local camera onto the assigned main camera on every fixed update until
		// Completion clears _acMainCamera.
		UUExtEventDelegator.FixedLoop(this, () =>
		{
			this.UpdateCamera();
			return true;
		}, true);
		// Entering a state whose behaviour is named "Pause" calls Pause, and "Finish" calls
		// Completion; other event names are ignored.
		MUSMBEvent[] behaviours = base.GetComponent<Animator>().GetBehaviours<MUSMBEvent>();
		foreach (MUSMBEvent e in behaviours)
		{
			switch (e.eventName)
			{
			case "Pause":
				e.onStateEnter += delegate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
				{
					this.Pause();
					return;
				};
				break;
			case "Finish":
				e.onStateEnter += delegate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
				{
					this.Completion();
					return;
				};
				break;
			}
		}
		return;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		MUGameManager.instance.UnlockUI();
		return;
	}

	public override void Play(Action completion)
	{
		base.Play(completion);
		MUACPlayData.FinishResponse finishResponse = this._playData.finishResponse;
		if (finishResponse.meFinish != null)
		{
			// Plays the finish jingle on the BGM source, but only when the response supplies one.
			MUGameManager.instance.audioBGM.PlayOneShot(finishResponse.meFinish, 1f);
		}
		return;
	}

	public void SetPlayData(MUACPlayData data)
	{
		this._playData = data;
		this._resultPanel.SetData(data);
		this._rankPanel.SetData(data);
		this._treasurePanel.SetData(data);
		// The ranking panel's SetData returns true only when eventRanking is non-null, so the
		// state machine can include or skip the ranking step.
		this.animator.SetBool(HASH_Ranking, this._rankingPanel.SetData(data));
		if (this._playData.finishResponse.hasNewGetMission)
		{
			this._needShowMissionList = true;
		}
		return;
	}

	protected override void UpdateActor()
	{
		base.UpdateActor();
		this._actorController.actor = this._actor;
		// Parents the actor under the controller so that it moves with this sequence's rig.
		this._actor.SetParent(this._actorController.transform);
		return;
	}

	private void DoPause()
	{
		// Lets the player press OK. The OK button pops in one fixed frame later.
		MUGameManager.instance.UnlockUI();
		UUExtEventDelegator.DelayFixedActionWithFrameCount(this, delegate
		{
			this._uiButtonOkAnimation.Show(null);
			return;
		}, 1);
		return;
	}

	private void DoResume()
	{
		// Asks the state machine for the next step; for example, after the second Pause, _step is
		// 2 and Step becomes 3.
		this.animator.SetInteger(HASH_Step, this._step + 1);
		MUGameManager.instance.LockUI();
		return;
	}

	public void Pause()
	{
		this._step += 1;

		switch (this._step)
		{
			case 1:
			{
				MUACPlayData.FinishResponse fr = this._playData.finishResponse;
				float delay = 0;
				List<UUUpdate> updates = new List<UUUpdate>();
				// Each wait is given the previous clip's length as its delay: the rank sound
				// starts at 0 and the voice waits the sound's length. The result BGM waits the
				// last clip's length plus 1 second.
				if (fr.seRank != null)
				{
					updates.Add(UUUpdateWait.New(delay, delegate (bool finished)
					{
						MUGameManager.instance.PlaySEOneShot(fr.seRank, 1f);
						return;
					}));
					delay = fr.seRank.length;
				}
				// The voice is skipped while the tutorial is active. It plays only if a voice clip
				// is found for the performer.
				if (fr.voiceRank != null && !MUGameManager.Tutorial.isActive)
				{
					MUVoiceJWData.VoiceSituationData vsData = fr.voiceRank.GetPlayVSData(this._playData.startData.performerId, MUVoiceJWData.SituationType.Random);
					if (vsData != null && vsData.clip != null)
					{
						updates.Add(UUUpdateWait.New(delay, delegate (bool finished)
						{
							MUGameManager.instance.PlayVoiceOneShot(vsData.clip, 1f);
							return;
						}));
						delay = vsData.clip.length;
					}
				}
				if (fr.bgmResult != null)
				{
					updates.Add(UUUpdateWait.New(delay + 1f, delegate (bool finished)
					{
						MUGameManager.instance.audioBGM.PlayFadeIn(fr.bgmResult, 0.5f, 3f, true, null);
						return;
					}));
				}
				UUExtEventDelegator.Loop(this, UUUpdates.New(updates, null), true);
				MUGameManager.Tutorial.InvokeExternalEvent("actionPart_StartCompletion");
				break;
			}
			case 2:
				MUGameManager.instance.LockUI();
				// A null nextAction means the animation has finished: the UI is force-unlocked,
				// and a rank-up dialog opens if the final rank is above the stored one. Otherwise
				// the next rank animation starts at once.
				this._rankPanel.StartRankUpAnimation(delegate (int rank, Action nextAction)
				{
					MUOwnUserData data = MUGameManager.instance.ownUserData;
					if (nextAction == null)
					{
						MUGameManager.instance.ForceUnlockUI();
						if (data.rank < rank)
						{
							MUDialogs.ShowRankUp(data.rank, rank, null, delegate ()
							{
								return;
							});
						}
					}
					else
					{
						nextAction();
					}
					return;
				});
				break;
			case 3:
				MUGameManager.instance.LockUI();
				// The callback fires once per reward threshold reached. With a reward, it shows
				// the reward dialog, and closing it runs badend. Without one, badend runs
				// directly: it relocks the UI and continues while nextAction exists, and otherwise
				// force-unlocks.
				this._rankingPanel.StartPointUpAnimation(delegate (int point, MUGeneralItemData reward, Action nextAction)
				{
					Action badend = delegate()
					{
						if (nextAction != null)
						{
							MUGameManager.instance.LockUI();
							nextAction();
						}
						else
						{
							MUGameManager.instance.ForceUnlockUI();
						}
						return;
					};
					if (reward != null)
					{
						MUGameManager.instance.ForceUnlockUI();
						this._audioSE.PlayOneShot(this._seRewardGet, 1f);
						MUDialogs.ShowReward("pt達成報酬獲得", string.Format("<color=#FCAF04>{0:#,0}</color>pt達成", point), reward, null, badend);
					}
					else
					{
						badend();
					}
					return;
				});
				break;
		}

		this.DoPause();
	}

	public void Resume()
	{
		// At step 1, the new-mission list is shown first (outside the tutorial), and DoResume runs
		// as the dialog's close callback. Every other step advances immediately.
		switch (this._step)
		{
			case 1:
				if (this._needShowMissionList && !MUGameManager.Tutorial.isActive)
				{
					this._needShowMissionList = false;
					MUDialogs.ShowSongMissions(this._playData.finishResponse.missions, null, this.DoResume);
				}
				else
				{
					this.DoResume();
				}
				break;
			default:
				this.DoResume();
				break;
		}
	}

	public override void Completion()
	{
		// Detaches the actor and drops the main camera, so the fixed loop's UpdateCamera stops
		// writing to it.
		base.Completion();
		this._actorController.actor = null;
		this._acMainCamera = null;
		return;
	}

	private void UpdateCamera()
	{
		// Copies both the transform and the field of view, so the main camera renders this
		// sequence's framing.
		if (this._acMainCamera != null && this._mainCamera != null)
		{
			UUExt.SetTransform(this._acMainCamera.transform, this._mainCamera.transform);
			this._acMainCamera.fieldOfView = this._mainCamera.fieldOfView;
		}
		return;
	}

	public void OnMissionList()
	{
		// Shows the mission list without advancing the step. It clears the flag so that Resume at
		// step 1 will not show the list again.
		this._needShowMissionList = false;
		MUDialogs.ShowSongMissions(this._playData.finishResponse.missions, null, null);
		return;
	}
}
