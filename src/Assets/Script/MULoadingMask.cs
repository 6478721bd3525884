/*
 * Drives a loading screen that covers and uncovers the scene with a star-shaped mask drawn by its
 * own camera. FadeIn and FadeOut both run RotationStar, which spirals a star in, zooms it over the
 * screen, then sets the mask camera's background to the star's colour before calling back: a white
 * star leads to OnStart, a black one to the caller's completion. Start cycles the progress dots,
 * and FixedUpdate sizes the progress bar from the clamped progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using Random = UnityEngine.Random;

public class MULoadingMask : MULoadingScene                 // 带遮罩的LoadingScene
{
                                                            // MARK: - Constants
    private const float ProgressMax = 226f;

                                                            // MARK: - Serialized Fields
    [SerializeField]
    private RectTransform _canvasRectTransform = null;
    [SerializeField]
    private Camera _maskCamera = null;
    [SerializeField]
    private Image _star = null;
    [SerializeField]
    private Image _starOutline = null;
    [SerializeField]
    private RectTransform _progressMask = null;
    [SerializeField]
    private Image[] _progressDots = null;

                                                            // MARK: - Variables
    private float _progress = 0f;
    /// <summary>
    /// The setter clamps to 0..1, so 1.4 is stored as 1 and -0.2 as 0, which keeps the bar within
    /// 0..ProgressMax.
    /// </summary>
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

                                                            // MARK: - Private method
    private void Start()
    {
        int count = 0;
        float time = 0f;
        // Each 0.5 s tick lights the next dot, and one extra tick past the last dot hides them
        // all: with 3 dots the cycle is 4 ticks (2 s), and all three stay lit for one tick.
        // Resetting time to 0 drops any overshoot past 0.5 s.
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
        // The mask is hidden while progress is exactly 0 and shown for any positive value.
        UUExt.SetActive(_progressMask, (_progress > 0f));
        UUExt.SetHeight(_progressMask, _progress * ProgressMax);
    }

                                                            // MARK: - Public method
    public override void FadeIn()
    {
        _star.color = Color.white;
        RotationStar(_star, delegate ()
        {
            _maskCamera.backgroundColor = Color.white;
            OnStart();
        });
    }

    /// <summary>
    /// start runs right after the star animation is launched, not when it ends. completion runs
    /// only after the spiral, the zoom and the 0.75 s delay, and it is called without a null check,
    /// so it must not be null.
    /// </summary>
    public override void FadeOut(Action start, Action completion)
    {
        _star.color = Color.black;
        RotationStar(_star, delegate ()
        {
            _maskCamera.backgroundColor = Color.black;
            completion();
        });

        start();
    }

    private void FadeLoop()
    {
        _star.color = Color.white;
        RotationStar(_star, delegate ()
        {
            _maskCamera.backgroundColor = Color.white;
            _star.color = Color.black;
            RotationStar(_star, delegate ()
            {
                _maskCamera.backgroundColor = Color.black;
                FadeLoop();
            });
        });
    }

    /// <summary>
    /// Phase one (1 s, ease-out) spirals the star from 1.1 times the canvas diagonal to the centre
    /// through two turns from a random angle, scaling it 0.5→2. Phase two (0.5 s, ease-in) zooms it
    /// 2→26. The mask camera is rendered by hand after each step.
    /// </summary>
    private void RotationStar(Image star, Action completion)
    {
        var canvasSize = _canvasRectTransform.rect.size;
        var sizeRadius = canvasSize.magnitude * 1.1f;
        var spinAngle = Random.value * Mathf.PI * 16f * 2f;

        _starOutline.enabled = true;
        star.enabled = true;
        star.SetAlpha(1f);
        var queue = UUUpdateQueues.New(new List<UUUpdate>
        {
            UUAnimation.NewEaseOut(1f, 0f, delegate (float d)
            {
                var radius = (1f - d) * sizeRadius;
                var angle = spinAngle + 2f * Mathf.PI * 2 * d;
                star.transform.position = new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0f);
                star.transform.SetLocalScaleXY(0.5f + d * 1.5f);
                star.transform.rotation = Quaternion.AngleAxis(d * 360f * 2f, Vector3.forward);
                _starOutline.transform.SetLocalTransform(star.transform);
                _maskCamera.Render();
            }),
            UUAnimation.NewEaseIn(0.5f, 0f, delegate (float d)
            {
                star.transform.SetLocalScaleXY(2f + d * 24f);
                star.transform.rotation = Quaternion.AngleAxis(d * 180f, Vector3.forward);
                _starOutline.transform.SetLocalTransform(star.transform);
                _maskCamera.Render();
            }),
        }, delegate (bool finished)
        {
            star.enabled = false;
            _starOutline.enabled = false;
            UUExtEventDelegator.DelayActionWithSeconds(this, delegate ()
            {
                if (completion != null)
                {
                    completion();
                }
            }, 0.75f);
        });

        UUExtEventDelegator.Loop(this, delegate ()
        {
            return (queue.Update(Time.deltaTime));
        });
    }
}
