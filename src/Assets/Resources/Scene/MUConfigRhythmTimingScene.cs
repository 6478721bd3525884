/*
 * Runs a rhythm timing calibration scene. It loads two actors and a background, then plays a test
 * track after the player confirms a standby dialog, and records how far each tap lands from the
 * nearest beat. SetupScene must load the assets first. StartScene shows the dialog, and
 * StartSampling starts the audio and a loop that waits for playback to begin; that loop then hands
 * over to a second loop that waits for five taps. FinishSampling averages the tap offsets into a
 * clamped value the player can apply or retry. The `_sampling` flag and the backed-up BGM base
 * volume coefficient are the state shared across these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weltavan;
using static UUResources;

public class MUConfigRhythmTimingScene : MUScene
{
	/// <summary>
	/// Pairs a character ID with an appearance set whose slot 0 holds the given appearance.
	/// </summary>
	private class ActorInfo
	{
		public readonly MUChara.ID id;
		public readonly MUActorAppearances appearances;
		public ActorInfo(MUChara.ID id_, MUActorAppearance appearance_)
		{
			this.id = id_;
			this.appearances = new MUActorAppearances();
			this.appearances[0] = appearance_;
		}
	}

	private static readonly Color defaultColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	private static readonly Color highlightColor = new Color(0.6f, 0.6f, 0.6f, 0.6f);

	[SerializeField]
	private MUUILoadBackground _background;
	[SerializeField]
	private MUActorController _actorL;
	[SerializeField]
	private MUActorController _actorR;
	[SerializeField]
	private Image _rainbow;
	[SerializeField]
	private Image _bottomLight;
	[SerializeField]
	private MUUIButton _pauseButton;
	[SerializeField]
	private MUUIButton _rhythmButton;
	[SerializeField]
	private GameObject _uiDialog;

	[SerializeField]
	private TextAsset _acb;
	[SerializeField]
	private MUCRIAudioBGM _audio;

	private float _configContentPosition;
	private MUActor.MotionID _prevMotion;
	private List<float> _tapList;
	private float _startTime;
	private float _rhythmTime;
	private float _audioTime;
	private UULoopHandle _updateHandle;

	protected override GameObject GetDialogRoot()
	{
		return this._uiDialog;
	}

	/// <summary>
	/// Removes and returns the first entry, so successive calls give distinct actors; with the list
	/// below the first call gives Momo and the second gives Ayari. An empty list gives null.
	/// </summary>
	private ActorInfo GetLottery(List<ActorInfo> list)
	{
		if (list.Count == 0)
		{
			return null;
		}

		var index = 0;

		var result = list[index];

		list.RemoveAt(index);

		return result;
	}

	public override void SetupScene(object data, Action<float> progress, Action completion)
	{
		// チュートリアルが走ってる間は画面遷移を禁止します
		this._pauseButton.SetActive(!MUGameManager.Tutorial.isActive);

		this._audio.SetAcb(this._acb);

		// Non-null data is unboxed as a float, so any other boxed type throws
		// InvalidCastException; the value is handed back to GoBackToPrevScene.
		this._configContentPosition = (data != null) ? (float)data : 0.0f;

		var list = new List<ActorInfo>()
		{
			new ActorInfo(MUChara.ID.Momo, 1001001101),
			new ActorInfo(MUChara.ID.Ayari, 2001002101),
			new ActorInfo(MUChara.ID.Nanase, 3001003101),
			new ActorInfo(MUChara.ID.Masiro, 4001004101),
			new ActorInfo(MUChara.ID.Yura, 5001005101),
			new ActorInfo(MUChara.ID.Waon, 6001006101),
			new ActorInfo(MUChara.ID.Hatuhi, 7001007101),
			new ActorInfo(MUChara.ID.Nao, 8001008101),
		};
		var info0 = this.GetLottery(list);
		var info1 = this.GetLottery(list);

		var resourceList = new List<IRequest>();

		// The first drawn actor goes to the right-hand controller and the second to the left.
		resourceList.Add(MUActor.GetLoadRequests(info0.appearances, MUActSetData.def,
			(code, ars, motions) =>
			{
				this._actorR.SetAppearance(ars, motions);
			}));
		resourceList.Add(MUActor.GetLoadRequests(info1.appearances, MUActSetData.def,
			(code, ars, motions) =>
			{
				this._actorL.SetAppearance(ars, motions);
			}));

		this._background.AddResourcesRequests(resourceList);

		// Completion fires only after the whole group has loaded, including the background
		// requests added above.
		RequestGroup.LoadGroup(resourceList.ToArray(), (Result<UnityEngine.Object> result) =>
			{
				if (completion != null) { completion(); }
			},
			(float pv) =>
			{
				if (progress != null) { progress(pv); }
			},
		null, 16);
	}
	public override void StartScene()
	{
		// Silences the global BGM so only the calibration track is heard; GoBack fades it back in.
		MUGameManager.instance.audioBGM.Fade(0.0f, 0.5f);

		var content = MUDCConfigRhythmTimingStandby.GetContent();

		MUContentDialog.GetContentDialog(false, true)
			.ShowWithButton("タイミング調整", content, () =>
			{
				// Sampling begins one second after the start button; the cancel button returns
				// without sampling.
				UUExtEventDelegator.DelayActionWithSeconds(this, () =>
					{
						this.StartSampling();
					}, 1.0f);
			},
			"はじめる", () =>
			{
				this.GoBack();
			},
			"やめる", null);
	}

	private float _baseVolumeCoefBackup;
	private bool _sampling;
	private void StartSampling()
	{
		this._sampling = true;
		// Backs up the static coefficient before forcing it to 1.0; FinishSampling and OnPause
		// restore it.
		this._baseVolumeCoefBackup = MUCRIAudioBGM.BaseVolumeCoef;
		MUCRIAudioBGM.BaseVolumeCoef = 1.0f;

		this._audio.Play();
		// The beat interval is half the length of track 0; for example, a 2.0 s track gives 1.0 s
		// beats.
		this._rhythmTime = this._audio.GetLength(0) * 0.5f;

		// A retry creates a new list, discarding earlier taps.
		this._tapList = new List<float>();

		this._updateHandle = UUExtEventDelegator.Loop(this, () => { return this.UpdateStandby(); });
		this._rhythmButton.enabled = true;
	}
	private bool UpdateStandby()
	{
		if (!this._sampling)
		{
			return false;
		}
		// Once playback time moves past zero, `_startTime` is anchored so that beat zero matches
		// the track start, and polling switches to UpdateRhythm.
		if (this._audio.time > 0.0f)
		{
			this._startTime = Time.time - this._audio.time;
			this._updateHandle = UUExtEventDelegator.Loop(this, () => { return this.UpdateRhythm(); });
			return false;
		}
		return true;
	}
	private bool UpdateRhythm()
	{
		if (!this._sampling)
		{
			return false;
		}
		// Finishing waits 0.5 s, and the button stays enabled in that window, so extra taps still
		// join the average.
		if (this._tapList.Count >= 5)
		{
			UUExtEventDelegator.DelayActionWithSeconds(this, () =>
				{
					this.FinishSampling();
				}, 0.5f);
			return false;
		}
		return true;
	}
	/// <summary>
	/// Gives the signed distance to the nearest beat, in the range (-r/2, r/2]. With r = 1.0 and
	/// 3.8 s elapsed, 0.8 exceeds 0.5, so the result is -0.2 (early). At 4.3 s the result is 0.3
	/// (late).
	/// </summary>
	private float GetOffset()
	{
		var timeSec = Time.time - this._startTime;

		var offsetSec = timeSec - (this._rhythmTime * (int)(timeSec / this._rhythmTime));

		if (offsetSec > (this._rhythmTime * 0.5f))
		{
			offsetSec -= this._rhythmTime;
		}
		return offsetSec;
	}
	private void AddSmpling()
	{
		var sampling = this.GetOffset();

		this._tapList.Add(sampling);
	}
	private void FinishSampling()
	{
		// Skips a second teardown if sampling has already stopped.
		if (!this._sampling)
		{
			return;
		}
		this._sampling = false;
		this._rhythmButton.enabled = false;

		this._audio.Stop();
		MUCRIAudioBGM.BaseVolumeCoef = this._baseVolumeCoefBackup;

		float sum = 0.0f;

		foreach (var offset in this._tapList)
		{
			sum += offset;
		}

		// The count is at least five here, because only UpdateRhythm schedules this method.
		sum /= this._tapList.Count;

		// Converts the average to hundredths of a second: -0.123 becomes -12, and 0.7 is clamped
		// to 50. Applying stores -0.12 s.
		int settingValue = Mathf.Clamp(Mathf.RoundToInt(sum * 100), -50, 50);

		MUDialogs.Show("タイミング調整", string.Format("判定タイミングを調整しました。\nこの設定を反映しますか？\n<size=68><color=#FCAF04>{0}</color></size>", settingValue), () =>
		{
			MUACConfig.RhythmOffset.value = settingValue / 100.0f;
			this.GoBack();
		}
		, "反映する", () =>
		{
			this.StartSampling();
			},
		"やり直す", null);
	}

	public void OnRhythmDown()
	{
		MUActor.MotionID[] motionIDs = new MUActor.MotionID[]
		{
			MUActor.MotionID.ActLeft,
			MUActor.MotionID.ActUp,
			MUActor.MotionID.ActRight
		};
		// A repeat of the previous motion gets one re-roll, so repeats are rarer but still
		// possible.
		var id = motionIDs[UnityEngine.Random.Range(0, motionIDs.Length)];
		if (this._prevMotion == id)
		{
			id = motionIDs[UnityEngine.Random.Range(0, motionIDs.Length)];
		}
		this._actorR.PlayOneShot(id, 1.0f, 0.0f, -0.1f, 0.0f);
		this._actorL.PlayOneShot(id, 1.0f, 0.0f, -0.1f, 0.0f);
		this._prevMotion = id;

		// The press highlight stays on until OnRhythmUp restores the default tint.
		this._rainbow.material.SetColor("_TintColor", highlightColor);
		this._bottomLight.material.SetColor("_TintColor", highlightColor);

		this.AddSmpling();
	}
	public void OnRhythmUp()
	{
		this._rainbow.material.SetColor("_TintColor", defaultColor);
		this._bottomLight.material.SetColor("_TintColor", defaultColor);
	}

	public void OnPause()
	{
		MUDialogs.Show("確認", "調整中の内容を破棄して\n設定画面へ戻りますか？", () =>
			{
				// Repeats FinishSampling's teardown without the result dialog, so the collected
				// taps are discarded.
				if (this._sampling)
				{
					this._sampling = false;
					this._rhythmButton.enabled = false;
					this._audio.Stop();
					MUCRIAudioBGM.BaseVolumeCoef = this._baseVolumeCoefBackup;
				}
				this.GoBack();
			}, "はい", null, "いいえ", null);
	}

	private void GoBack()
	{
		// Falls back to Home when there is no previous scene, then restores the BGM volume faded
		// out in StartScene.
		MUGameManager.Tutorial.InvokeExternalEvent("configRhythmTimingScene_Completion");
		if (!MUGameManager.instance.GoBackToPrevScene(this._configContentPosition))
		{
			MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true, null);
		}
		MUGameManager.instance.audioBGM.Fade(1.0f, 0.5f);
	}
}
