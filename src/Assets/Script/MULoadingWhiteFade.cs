/*
 * Drives a simple loading screen in which a canvas-group background fades to opaque over FadeTime
 * before OnStart, and back to transparent before the caller's completion. Start cycles the
 * progress dots every half second, and FixedUpdate sizes the progress bar from the clamped
 * progress. FadeLoop alternates the two fades indefinitely through their callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MULoadingWhiteFade : MULoadingScene
{
                                                                // MARK: - Constants
    private const float ProgressMax = 226f;
    /// <summary>
    /// Seconds used for both the fade to alpha 1 and the fade to alpha 0.
    /// </summary>
    private const float FadeTime = 0.3f;

                                                                // MARK: - Serialized Fields
    [SerializeField]
    private UUUIAlphaAnimationCanvasGroup _background = null;
    [SerializeField]
    private RectTransform _progressMask = null;
    [SerializeField]
    private Image[] _progressDots = null;

                                                            // MARK: - Variables
    private float _progress = 0f;
    public override float progress
    {
        get
        {
            return (_progress);
        }

        set
        {
            _progress = Mathf.Clamp01(value);
        }
    }

                                                        // MARK: - Initialize
    protected override void Awake()
    {
        base.Awake();

    }

                                                        // MARK: - Private method
    private void Start()
    {
        int count = 0;
        float time = 0f;
        // Each 0.5 s tick lights the next dot. Once count passes the last index, the modulo wraps
        // it to 0 and every dot is hidden, so 4 dots give a 5-tick, 2.5 s cycle.
        UUExtEventDelegator.Loop(this, delegate ()
        {
            time += Time.deltaTime;
            if (time >= 0.5f)
            {
                time = 0f;
                if (count < _progressDots.Length)
                {
                    _progressDots[count].gameObject.SetActive(true);
                }
                count = (count + 1) % (_progressDots.Length + 1);
                if (count == 0)
                {
                    foreach (var dot in _progressDots)
                    {
                        dot.gameObject.SetActive(false);
                    }
                }
            }

            return (true);
        });
    }

    private void FixedUpdate()
    {
        UUExt.SetActive(_progressMask, (_progress > 0f));
        UUExt.SetHeight(_progressMask, _progress * ProgressMax);
    }
	
                                                        // MARK: - Public method
    public override void FadeIn()
    {
        FadeIn(null);
    }

    /// <summary>
    /// OnStart runs only after the background reaches full opacity, followed by the optional
    /// completion.
    /// </summary>
    private void FadeIn(Action completion)
    {
        _background.Fade(1f, FadeTime, delegate (bool finished)
        {
            OnStart();

            if (completion != null)
            {
                completion();
            }
        });
    }

    private void FadeOut(Action completion)
    {
        _background.Fade(0f, FadeTime, delegate (bool finished)
        {
            if (completion != null)
            {
                completion();
            }
        });
    }

    /// <summary>
    /// start is called immediately after the fade-out begins, and completion may be null here.
    /// </summary>
    public override void FadeOut(Action start, Action completion)
    {
        FadeOut(completion);

        start();
    }

    private void FadeLoop()
    {
        FadeIn(delegate ()
        {
            FadeOut(delegate ()
            {
                FadeLoop();
            });
        });
    }
}
