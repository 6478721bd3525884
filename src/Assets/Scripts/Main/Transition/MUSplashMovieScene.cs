/*
 * Waits out the splash movie length in a coroutine started by StartScene, then calls the
 * completion from the setup data. SetupScene keeps the setup data, and Awake hooks the tap area to
 * set a flag. A tap ends the wait early only when the setup data allows skipping.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// SplashMovie シーン(オープニング動画).
/// 動画の再生は端末の機能なので, ここでは何も再生しない: 動画の長さ(_movieTime 秒)か,
/// スキップできるときは画面のタップまで待って completion を呼ぶ.
/// </summary>
public class MUSplashMovieScene : MUScene
{
	public class SetupData {
		readonly string _movieFile;
		readonly bool _skippable;
		readonly Action _completion;

		public SetupData(string movieFile, bool skippable, Action completion) {
			_movieFile = movieFile;
			_skippable = skippable;
			_completion = completion;
		}

		public string movieFile { get { return _movieFile; } }
		public bool skippable { get { return _skippable; } }
		public Action completion { get { return _completion; } }
	}

	[SerializeField]
	float _movieTime;
	[SerializeField]
	Button _tapArea;

	SetupData _setupData;
	bool _tapped;

	protected override void Awake() {
		base.Awake();
		_tapArea.onClick.AddListener(() => _tapped = true);
	}

	public override void SetupScene(object data, Action<float> progress, Action completion) {
		_setupData = data as SetupData;
		base.SetupScene(data, progress, completion);
	}

	public override void StartScene() {
		base.StartScene();
		StartCoroutine(coPlay());
	}

	IEnumerator coPlay() {
		// Cleared at the start so a tap before the scene started does not skip.
		_tapped = false;
		float elapsed = 0f;
		// Without setup data there is no skipping and no completion; with _movieTime 3 and no tap,
		// the loop ends in the first frame where elapsed reaches 3.
		while (elapsed < _movieTime && !(_tapped && _setupData != null && _setupData.skippable)) {
			elapsed += Time.deltaTime;
			yield return null;
		}

		if (_setupData != null && _setupData.completion != null) {
			_setupData.completion();
		}
	}
}
