/*
 * A plain loading screen. It fades its background canvas group in over 0.2 s and calls OnStart
 * once visible. Fading out calls the completion when the fade ends. The clamped progress sets the
 * mask height up to 226, and the dots cycle the same way as on the action loading screen.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UU;

public class MULoadingFade : MULoadingScene {
	private const float ProgressMax = 226f;
	private const float FadeTime = 0.2f;

	[SerializeField]
	private UUUIAlphaAnimationCanvasGroup _background = null;
	[SerializeField]
	private RectTransform _progressMask = null;
	[SerializeField]
	private Image[] _progressDots = null;

	float _progress = 0f;

	public override float progress {
		get {
			return _progress;
		}
		set {
			// Clamps to 0..1, so for example 1.3 becomes 1 and the mask never grows past 226.
			_progress = Mathf.Clamp01(value);
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	void Start() {
    // 読み込み中のアニメーション
    int count = 0;
    float time = 0f;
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

  void FixedUpdate() {
    _progressMask.SetActive(_progress > 0f);
    _progressMask.SetHeight(_progress * ProgressMax);
  }

	public override void FadeIn() {
		FadeIn(null);
  }

  void FadeIn(Action completion) {
    _background.Fade(1f, FadeTime, finished => {
      OnStart();
      if (completion != null) {
      	completion();
      }
    });
  }

  void FadeOut(Action completion) {
		_background.Fade(0f, FadeTime, finished => {
      if (completion != null) {
        completion();
      }
		});
  }

	#region IMPLEMENT_IWELTAVANPAGE
	/// <summary>
	/// start runs as soon as the fade begins, not when it ends, and it must be non-null here;
	/// completion waits for the background to reach alpha 0.
	/// </summary>
	public override void FadeOut(Action start, Action completion) {
		FadeOut(completion);
		start();
	}
	#endregion

  void FadeLoop() {
    FadeIn(() => {
      FadeOut(() => {
        FadeLoop();
      });
    });
  }
}
