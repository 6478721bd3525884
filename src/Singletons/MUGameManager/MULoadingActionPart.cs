/*
 * Runs a loading screen paced by an Animator whose animation events, forwarded by
 * MULoadingActionPartContents, call Pause, PlayOpeningSound, SetTrigger, HideProgress and
 * Completion. Pause freezes the animator and marks the current step. Once the voice clips have
 * loaded, a per-frame update resumes the animator when progress reaches that step's threshold and
 * advances _step. Leaving the last step fires the stored fade-out start, and Completion or Skip
 * fires the stored completion one frame later. Callback and audio fade-out fields are cleared when
 * invoked, so each runs at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UU;

public class MULoadingActionPart : MULoadingScene {
	/// <summary>
	/// Height of the progress mask at progress 1; for example, progress 0.5 gives a height of 113.
	/// </summary>
	private const float ProgressMax = 226f;

  [SerializeField]
  private GameObject _loadingContents = null;
  [SerializeField]
	private Animator _animator = null;
	[SerializeField]
	private AudioClip _seBeforeEvent = null;
	[SerializeField]
	private AudioClip _bgmOpening = null;
	[SerializeField]
	private UUUIAlphaAnimationCanvasGroup _cancelContent = null;
	[SerializeField]
	private UUUIAlphaAnimationCanvasGroup _progressContent = null;
	[SerializeField]
	private RectTransform _progressMask = null;
	[SerializeField]
	private Image[] _progressDots = null;

	struct StepInfo {
		public readonly float progress;
		public bool pause;

		public StepInfo(float progress_) {
			progress = progress_;
			pause = false;
		}
	}

	/// <summary>
	/// Progress thresholds for each pause step. The final 2 is met when FadeOut forces _progress to
	/// 2, which releases the last pause.
	/// </summary>
	StepInfo[] _stepInfos = new StepInfo[] {
    new StepInfo(0.33f),
    new StepInfo(0.66f),
    new StepInfo(1f),
    new StepInfo(2f)
  };
	/// <summary>
	/// Filled by InitAndFadeIn: the first voice, the announcement and the closing voice, played in
	/// that order by PlayOpeningSound.
	/// </summary>
	AudioClip[] _voices = new AudioClip[3];
	float _progress = 0f;
	int _step = 0;
	System.Action _fadeOutBeforeEventAudio = null;
	System.Action _fadeOutVoice = null;
	System.Action _fadeOutBgm = null;
	System.Action _onStartFadeOut = null;
	System.Action _onCompletion = null;
	UUUpdate _update = null;

	public override float progress {
		get {
			return _progress;
		}
		set {
			_progress = value;
		}
	}

	void FixedUpdate() {
    _progressMask.SetActive(_progress > 0f);
    _progressMask.SetHeight(_progress * ProgressMax);
  }

	void Start() {
		// シーン遷移開始時からイベント前の音楽を鳴らしつづける
		MUGameManager.instance.audioBGM.Fade(0f, 0.5f, null);
		// The fade-out action comes back through ref and is kept so PlayOpeningSound or Skip can
		// stop this audio once.
		gameObject.PlayAudioOneCycle<MUAudioBGM>(_seBeforeEvent, 1f, 5f, ref _fadeOutBeforeEventAudio);
		int count = 0;
		float time = 0f;
		// Every 0.5 s the next dot is revealed. With N dots, count cycles through 0..N, and on
		// wrapping to 0 all dots hide. For example, 3 dots show 1, 2, 3 and then clear.
		this.Loop(() => {
			time += Time.deltaTime;
			if (time >= 0.5f) {
				time = 0f;
				if (count < _progressDots.Length) {
					_progressDots[count].gameObject.SetActive(true);
				}

				count = (count + 1) % (_progressDots.Length + 1);
				if (count == 0) {
					foreach (var d in _progressDots) {
						d.gameObject.SetActive(false);
					}
				}
			}
			return true;
		});
	}

	public override void InitAndFadeIn(Action onStart, object nextSceneData) {
		base.InitAndFadeIn(onStart, nextSceneData);

    // アナウンスボイス
    var data = nextSceneData as MUACStartData;
		string announceVoiceId;
		if (data != null) {
			// Falls back to the default announcement when the start data is missing or its id is
			// empty.
			announceVoiceId = string.IsNullOrEmpty(data.announceVoiceId) ? "ayari_416" : data.announceVoiceId;
		}
    else {
			announceVoiceId = "ayari_416";
    }

    // 読み込みリスト
    var requests = new List<UUResources.IRequest>();
		MUAudioVoice.AddResourceRequests(requests, "ayari_318", result => {
			_voices[0] = result.asset;
		});
		MUAudioVoice.AddResourceRequests(requests, announceVoiceId, result => {
			_voices[1] = result.asset;
		});
		MUAudioVoice.AddResourceRequests(requests, "ayari_323", result => {
			_voices[2] = result.asset;
		});
		// The update loop starts only after all three voices load; the "__loading__" tag lets
		// OnDestroy drop these bundle caches.
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => {
			StartUpdate();
		}, null, "__loading__");
	}

	void OnDestroy() {
		MUGameManager.instance.RemoveSkipListener(Skip);
		UUResources.RemoveAssetBundleCaches("__loading__");
	}

	void StartUpdate() {
		_update = UUUpdateAction.New(dt => {
			// Advances only when the animator is paused at this step and progress has reached the
			// step's threshold.
			if (_step < _stepInfos.Length && _stepInfos[_step].pause && _progress >= _stepInfos[_step].progress) {
				_animator.speed = 1f;
				_step++;
				// Skipping becomes available from step 3 onward, except during the tutorial.
				if (_step == 3 && !MUGameManager.Tutorial.isActive) {
					MUGameManager.instance.AddSkipListener(Skip);
				}
				if (_step == _stepInfos.Length) {
					InvokeAction(ref _onStartFadeOut);
				}
			}
			return true;
		}, finished => {
			_update = null;
		});
		this.Loop(_update);
	}

	public override void FadeIn() {
		_animator.enabled = true;
	}

	public override void FadeOut(Action start, Action completion) {
		// After CancelTransition has shown the cancel content, fading that out finishes the
		// transition directly. Otherwise the callbacks are stored and released by the step loop
		// and by Completion or Skip.
		if (_cancelContent.gameObject.activeSelf) {
			if (start != null) {
				start();
			}
			_cancelContent.Fade(0, 0.5f, finished => {
				if (completion != null) {
					completion();
				}
			});
		}
		else {
			_progress = 2f;
			_onStartFadeOut = start;
			_onCompletion = completion;
		}
	}

	void InvokeAction(ref Action action) {
		if (action != null) {
			action();
			action = null;
		}
	}

	public void SetTrigger(string value) {
		_animator.SetTrigger(value);
		switch (value) {
		case "StartOpen":
			// 呼ばれるタイミングでは音量を小さくできない
			break;
		}
	}

	public void HideProgress() {
		_progressContent.Fade(0, 0.5f);
	}

	/// <summary>
	/// Expects _step to index _stepInfos; the animator stays stopped until the update loop sees
	/// progress reach this step's threshold.
	/// </summary>
	public void Pause() {
		// 一瞬表示されてしまうことを防ぐため 1 フレーム描画を遅らせる
		if (_step == 0) {
			this.DelayActionWithFrameCount(OnStart, 1);
		}
		_animator.speed = 0f;
		_stepInfos[_step].pause = true;
	}

	public void PlayOpeningSound() {
		MUGameManager.instance.PlayAudioOneCycle<MUAudioBGM>(_bgmOpening, 0f, 1f, ref _fadeOutBgm, false);
		InvokeAction(ref _fadeOutBeforeEventAudio);

		// The first voice plays 2 s in, and each later voice plays 1 s after the previous clip's
		// length. Skipping is withdrawn 1 s after the last clip.
		this.Loop(UUUpdateQueues.New(new List<UUUpdate> { 
			UUUpdateWait.New(2f, finished => {
				MUGameManager.instance.PlayVoiceOneShot(_voices[0]);
			}),
			UUUpdateWait.New(_voices[0].length + 1f, finished => {
				MUGameManager.instance.PlayVoiceOneShot(_voices[1]);
			}),
			UUUpdateWait.New(_voices[1].length + 1f, finished => {
				MUGameManager.instance.PlayVoiceOneShot(_voices[2]);
			}),
			UUUpdateWait.New(_voices[2].length + 1f, finished => {
				MUGameManager.instance.RemoveSkipListener(Skip);
			}) 
		}, null), true);
	}

	/// <summary>
	/// Stops every pending audio fade-out, starts the opening BGM, fires the fade-out start, and
	/// fires completion a frame later, each at most once.
	/// </summary>
	public void Skip() {
		MUGameManager.instance.RemoveSkipListener(Skip);
		InvokeAction(ref _fadeOutBeforeEventAudio);
		InvokeAction(ref _fadeOutBgm);
		InvokeAction(ref _fadeOutVoice);
		MUGameManager.instance.FadeInAudio<MUAudioBGM>(_bgmOpening, 1f, false, 19f);
		InvokeAction(ref _onStartFadeOut);

		this.DelayActionWithFrameCount(() => {
			InvokeAction(ref _onCompletion);
		}, 1);
	}

	public void Completion() {
		if (_onCompletion != null) {
			this.DelayActionWithFrameCount(() => {
				InvokeAction(ref _onCompletion);
			}, 1);
		}
	}

	#region IMPLEMENT_IWELTAVANPAGE
	/// <summary>
	/// Stopping the update means no further steps advance. The cancel content fades in, and only
	/// after that finishes are the loading contents and animator disabled.
	/// </summary>
	public override void CancelTransition() {
		UUUpdate.Stop(ref _update);
		UUExt.SetActive(_cancelContent, true);
		_cancelContent.Fade(1f, 0.3f, finished => {
			if (finished) {
				_loadingContents.gameObject.SetActive(false); // スキップボタンの ButtonPress が爆速ループするのを防ぐ
				_animator.enabled = false;
			}
		});
	}
	#endregion
}
