/*
 * Base scene that records itself as the static main instance on Awake and runs a fixed startup
 * chain. StartSetupScene loads the BGM clip, then calls SetupScene with the stand-alone data and
 * routes its progress to the progress view. On completion it hides that view, fades in and fires
 * StartScene. Subclasses override the virtual hooks; the base SetupScene finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;
using System;

public class MUScene : UUMonoBehaviour
{
	protected static MUScene s_mainInstance;
	public static MUScene main { get { return s_mainInstance; } }

	// 開始通知
	event Action _onStartScene;

	public Action onDestroy;
	
	protected virtual GameObject GetDialogRoot() { return null; }

	public bool isStandAloneMode {
		get { return false; }
	}
	protected virtual object GetStandAloneData() { return null; }
	
	/// <summary>
	/// sceneが初期化を必要とするか
	/// </summary>
	public virtual bool needInit {
		get { return true; }
	}
	/// <summary>
	/// 遷移履歴登録の可否
	/// </summary>
	public virtual bool pushTransitionHistory {
		get { return true; }
	}
	/// <summary>
	/// BGM名
	/// </summary>
	public virtual string bgmName { get { return "bgm_01"; } }

	protected virtual void Awake () {
		// Each newly awoken scene replaces the previous one as main.
		s_mainInstance = this;
		MUGameManager.instance.UpdateResolution (gameObject, true);
	}

	protected virtual void OnDestroy () {
		if(onDestroy != null) {
			onDestroy();
		}
	}

	void LoadBGM(Action completion) {
		if (string.IsNullOrEmpty (bgmName)) {
			// With no BGM name, the chain continues without loading or playing audio.
			completion();
			return;
		}

		var audioBGM = MUGameManager.instance.audioBGM;
		var requests = new List<UUResources.IRequest>();
		MUAudio<MUAudioBGM>.AddResourceRequests(requests, bgmName, (UUResources.Result<AudioClip> result) => {
			audioBGM.clip = result.asset;
		});
		// Playback and the completion callback wait until the whole request group finishes.
		UUResources.RequestGroup.LoadGroup(
			requests.ToArray(),
			(result) => {
				audioBGM.PlayLoop();
				completion();
			},
			(progress) => {});
	}

	public void StartSetupScene () {
		// BGMロード
		LoadBGM (() => {
			// ページロード
			SetupScene(GetStandAloneData(), (float value) => {
				MUProgressView.progress = value;
			}, () => {
				MUProgressView.Hide();
				FadeInScene();
				StartScene();
			});
		});
	}

	/// <summary>
	/// シーンを構成
	/// </summary>
	/// <param name="progress">ローディング進捗:0:開始、1:完了</param>
	/// <param name="completion">完了(progress(1)と同じ）</param>
	public virtual void SetupScene(object data, Action<float> progress, Action completion) {
		// Reports full progress and then completes synchronously, so the chain in StartSetupScene
		// runs straight through.
		if (progress != null) { progress (1.0f); }
		if (completion != null) { completion (); }
	}
	public virtual void FadeInScene() {
	}

	/// <summary>
	/// シーンが表示された通知
	/// </summary>
	public virtual void StartScene() {
		// 開始通知
		if (_onStartScene != null) {
			_onStartScene();
			// Cleared after firing, so subscribers are notified once.
			_onStartScene = null;
		}
	}
}
