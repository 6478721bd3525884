/*
 * Drives a loading screen that covers the scene with a canvas-group overlay instead of a camera
 * mask. FadeIn spirals a star in from the canvas edge while it grows and fades in, then swaps the
 * star for the cover and calls OnStart. FadeOut fades the cover out over one second, and
 * FixedUpdate prints the progress as a percentage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MULoadingOverlay : MULoadingScene
{
                                                        // MARK: - Serialized Fields
    [SerializeField]
    private RectTransform _canvasRectTransform = null;
    [SerializeField]
    private CanvasGroup _star = null;
    [SerializeField]
    private CanvasGroup _cover = null;
    [SerializeField]
    private Text _progressText = null;

                                                        // MARK: - Variables
    private float _progress = 0f;
    /// <summary>
    /// Progress is stored as given with no clamping, so the text can read beyond 0–100%.
    /// </summary>
    public override float progress
    {
        get
        {
            return (_progress);
        }

        set
        {
            _progress = value;
        }
    }

                                                        // MARK: - Private method
    private void Start()
    {
    }

                                                        // MARK: - Public method
    public override void FadeIn()
    {
        RotationStar(_star, delegate ()
        {
            _star.gameObject.SetActive(false);
            _cover.gameObject.SetActive(true);
            OnStart();
        });
    }

    public override void FadeOut(Action start, Action completion)
    {
        // Cover alpha goes linearly from 1 to 0 over 1 s. start is called right after this fade is
        // scheduled, and completion only when the fade ends.
        var queue = UUAnimation.NewLinear(1f, 0f, delegate (float d)
        {
            _cover.alpha = 1f - d;
        }, delegate (bool finished)
        {
            completion();
        });

        UUExtEventDelegator.Loop(this, delegate ()
        {
            return (queue.Update(Time.deltaTime));
        });

        start();
    }

    private void FadeLoop()
    {
        FadeIn();
    }

    private void RotationStar(CanvasGroup star, Action completion)
    {
        // The star starts at half the canvas diagonal, makes three turns over 1.5 s with ease-in,
        // scales 0→20, and reaches full alpha by d = 0.2.
        float sizeRadius = _canvasRectTransform.rect.size.magnitude * 0.5f;
        float spinAngle = Random.value * Mathf.PI * 16f * 2f;

        var queue = UUAnimation.NewEaseIn(1.5f, 0f, delegate (float d)
        {
            float radius = (1f - d) * sizeRadius;
            float angle = spinAngle + 3f * Mathf.PI * 2 * d;
            star.transform.position = new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0f);
            star.transform.SetLocalScaleXY(d * 20f);
            star.transform.rotation = Quaternion.AngleAxis(d * 360f * 1.5f, Vector3.forward);
            star.alpha = d * 5f;
        }, delegate (bool finished)
        {
            completion();
        });

        UUExtEventDelegator.Loop(this, delegate ()
        {
            return (queue.Update(Time.deltaTime));
        });
    }

    private void FixedUpdate()
    {
        // Progress 0.5 shows as "Loading... 50.000%".
        _progressText.text = string.Format("Loading... {0:F3}%", _progress * 100f);
    }
}
