/*
 * Drives a loading screen that opens with a quick alpha fade and closes with a star-shaped camera
 * mask. FadeIn paints the mask camera white and fades the background and loading info in while an
 * outline star grows and spins, then calls OnStart. FadeOut spirals a black star in and zooms it
 * over the screen before turning the camera background black. Start cycles the progress dots and
 * FixedUpdate sizes the progress bar; StarLoop and AlphaLoop repeat these passes endlessly through
 * their callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using Random = UnityEngine.Random;

public class MULoadingQuickStar : MULoadingScene
{
                                                            // MARK: - Constants
    private const float ProgressMax = 226f;

                                                            // MARK: - Serialized Fields
    [SerializeField]
    private Image _prevSceneImage = null;
    [SerializeField]
    private RectTransform _canvasRectTransform = null;
    [SerializeField]
    private Camera _maskCamera = null;
    [SerializeField]
    private Image _starMask = null;
    [SerializeField]
    private Image _starOutline = null;
    [SerializeField]
    private Mask _mask = null;
    [SerializeField]
    private Image _maskImage = null;
    [SerializeField]
    private Canvas _loadingCanvas = null;
    [SerializeField]
    private RectTransform _contents = null;
    [SerializeField]
    private CanvasGroup _background = null;
    [SerializeField]
    private CanvasGroup _loadingInfo = null;
    [SerializeField]
    private RectTransform _progressMask = null;
    [SerializeField]
    private Image[] _progressDots = null;

                                                            // MARK: - Variables
    private float _progress = 0f;
    /// <summary>
    /// Progress is clamped to 0..1, so the bar height never exceeds ProgressMax.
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
        // With n dots, each 0.5 s tick lights one more dot until all are lit. The next tick hides
        // them all and restarts, giving a cycle of n+1 ticks.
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
        // The bar is hidden while progress is 0 and shown for any positive value.
        UUExt.SetActive(_progressMask, (_progress > 0f));
        UUExt.SetHeight(_progressMask, _progress * ProgressMax);
    }
	
                                                            // MARK: - Public method
    public override void FadeIn()
    {
        FadeIn(null);
    }

    /// <summary>
    /// The camera is rendered once right away so the mask already shows white before the fade
    /// starts. completion, which may be null, runs after OnStart.
    /// </summary>
    private void FadeIn(Action completion)
    {
        // 白で真っ白な画面にする
        _starMask.color = Color.white;
        _maskCamera.backgroundColor = Color.white;
        _maskCamera.Render();

        // Zeroing both alphas first makes AlphaFadeIn, which starts from the current values, run
        // the full fade from 0 to 1.
        _background.alpha = 0f;
        _loadingInfo.alpha = 0f;

        AlphaFadeIn(delegate ()
        {
            _starOutline.gameObject.SetActive(true);

            OnStart();

            if (completion != null)
            {
                completion();
            }
        });
    }

    /// <summary>
    /// Linearly blends the background and loading info from their captured alphas to 1 over 0.4 s;
    /// starting from 0, both read 0.5 at d = 0.5. Meanwhile the outline object, with its Image
    /// component disabled, is scaled 2→30 and turned once.
    /// </summary>
    private void AlphaFadeIn(Action completion)
    {
        _starOutline.enabled = false;
        _starOutline.gameObject.SetActive(true);
        _starOutline.transform.localPosition = Vector3.zero;
        _starOutline.transform.SetLocalScaleXYZ(2f);

        var aBG = _background.alpha;
        var aLI = _loadingInfo.alpha;

        var queue = UUAnimation.NewLinear(0.4f, 0f, delegate (float d)
        {
            var a = 1f - d;
            _background.alpha = (aBG * a) + d;
            _loadingInfo.alpha = (aLI * a) + d;
            _starOutline.transform.SetLocalScaleXYZ(2f + d * 28f);
            _starOutline.transform.rotation = Quaternion.AngleAxis(d * 360f, Vector3.forward);
        }, delegate (bool finished)
        {
            if (completion != null)
            {
                completion();
            }
        });

        UUExtEventDelegator.Loop(this, delegate ()
        {
            return (queue.Update(Time.deltaTime));
        });
    }

    /// <summary>
    /// start runs as soon as the black star pass is launched. completion waits for the spiral, the
    /// zoom and a 0.75 s pause, and it is invoked without a null check.
    /// </summary>
    public override void FadeOut(Action start, Action completion)
    {
        FadeOut(completion);

        start();
    }

    private void FadeOut(Action completion)
    {
        _starMask.color = Color.black;
        RotationStar(_starMask, delegate ()
        {
            _maskCamera.backgroundColor = Color.black;
            completion();
        });
    }

    private void StarLoop()
    {
        _starMask.color = Color.white;
        RotationStar(_starMask, delegate ()
        {
            _maskCamera.backgroundColor = Color.white;
            _starMask.color = Color.black;
            RotationStar(_starMask, delegate ()
            {
                _maskCamera.backgroundColor = Color.black;
                StarLoop();
            });
        });
    }

    /// <summary>
    /// Chains a fade-in into a star fade-out, then restarts itself from the fade-out callback.
    /// </summary>
    private void AlphaLoop()
    {
        FadeIn(delegate ()
        {
            FadeOut(delegate ()
            {
                AlphaLoop();
            });
        });
    }

    /// <summary>
    /// Runs a 1 s ease-out spiral from 1.1 times the canvas diagonal through two turns, scaling
    /// 0.5→2, then a 0.5 s ease-in zoom to scale 26. The outline mirrors the star, and the mask
    /// camera is rendered after every step.
    /// </summary>
    private void RotationStar(Image star, Action completion)
    {
        var canvasSize = _canvasRectTransform.rect.size;
        var sizeRadius = canvasSize.magnitude * 1.1f;
        var spinAngle = Random.value * Mathf.PI * 16f * 2f;

        // The outline object is activated and its Image enabled here, since AlphaFadeIn leaves the
        // Image disabled.
        _starOutline.gameObject.SetActive(true);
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
