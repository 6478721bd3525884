/*
 * Drives an initial loading overlay. The progress setter clamps to 0–1 and resizes a mask, a
 * per-frame loop appends animated dots to the status text, and FadeOut fades the canvas group
 * before destroying the object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UU;

public class MUInitLoading : MonoBehaviour {
	/// <summary>
	/// Mask height at full progress; for example, progress 0.5 gives a height of 113.
	/// </summary>
	const float ProgressMax = 226.0f;
	const float FadeTime = 0.2f;

	[SerializeField]
	UUUIAlphaAnimationCanvasGroup _contents;
	[SerializeField]
	RectTransform _progressMask;
	[SerializeField]
	Text _progressText;

	string _text;

	float _progress;

	public string text {
		get { return _text; }
		set { _text = value; _progressText.text = _text; }
	}

	public float progress {
		get { return _progress; }
		set {
			if (_progress != value) {
				_progress = Mathf.Clamp01 (value);
				UpdateProgress ();
			}
		}
	}

	void Start () {
		int count = 0;
		float time = 0.0f;
		string animText = string.Empty;
		this.Loop (() => {
			time += Time.deltaTime;
			if (time >= 0.5f) {
				time = 0.0f;
				animText += ".";
				// Dots cycle every half second: one, two, three, then they are cleared on the
				// fourth tick.
				count = (count+1) % 4;
				if(count == 0) {
					animText = string.Empty;
				}
				_progressText.text = _text + animText;
			}
			return true;
		});
	}

	void UpdateProgress () {
		_progressMask.SetActive (_progress > 0.0f);
		_progressMask.SetHeight (_progress * ProgressMax);
	}

	public void FadeOut (Action completion) {
		_contents.Fade (0.0f, FadeTime, (bool finished) => {
			if (completion != null) {
				completion ();
			}
			Destroy (gameObject);
		});
	}
}
