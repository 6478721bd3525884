/*
 * Plays a full-screen title/text production over a fade image as a coroutine. coFadeAnimation is
 * the entry point: it stores pi.time in waitTime, activates the fade image and calls Refresh to
 * hide everything. It then runs the no-text, default-fade or line-fade sequence chosen by the text
 * and type. The line variants size the masks, grow each mask's fillAmount and finally fade the
 * whole CanvasGroup out. Awake must have run first, because it resolves the two child Text
 * components the other methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUADProductionItem : MonoBehaviour 
{
    #region serializeField

    [SerializeField]
    private Image _titleMask;
    [SerializeField]
    private Image _textMask;
    [SerializeField]
    private Image _label;
    [SerializeField]
    private Image _logo;
    [SerializeField]
    private Text _dotLine;
    #endregion

    /// <summary>
    /// Resolved in Awake from children named "titleText" and "text" under the two masks, so those
    /// child names must stay as they are.
    /// </summary>
    private Text _titleText;
    private Text _text;
    

    private List<Image> _imageList;
    private List<Text> _textList;

    /// <summary>
    /// Duration unit for every tween and wait, overwritten from pi.time at the start of each
    /// coFadeAnimation. With time 1.0, the line sequence waits 1, 1, 2, 1 and 1 seconds around its
    /// steps.
    /// </summary>
    private float waitTime = 1.0f;
    private Color _alphaZero = new Color(1f, 1f, 1f, 0);

    private void Awake()
    {
        _titleText = _titleMask.transform.FindChild("titleText").GetComponent<Text>();
        _text = _textMask.transform.FindChild("text").GetComponent<Text>();

        _imageList = new List<Image> { _titleMask, _textMask };
        _textList = new List<Text> { _titleText, _text };
    }

    /// <summary>
    /// Mask size is the text's preferred size plus fixed padding. A title that prefers 300×40 gives
    /// a 700×90 title mask.
    /// </summary>
    private void SetSize(string title, string text)
    {
        //タイトル
        _titleText.text = title;

        //テキスト
        _text.text = text;

        //サイズ取得
        _titleMask.rectTransform.SetHeight(_titleText.preferredHeight + 50f);
        _titleMask.rectTransform.SetWidth(_titleText.preferredWidth  + 400f);

        _textMask.rectTransform.SetHeight(_text.preferredHeight + 50f);
        _textMask.rectTransform.SetWidth(_text.preferredWidth + 400f);
    }

    /// <summary>
    /// Returns the item to its hidden start state. The CanvasGroup alpha is reset to 1 because the
    /// line sequence leaves it at 0, so without this reset the next production would stay
    /// invisible.
    /// </summary>
    private void Refresh()
    {
        foreach (var image in _imageList)
        {
            image.fillAmount = 0f;
        }

        foreach (var tex in _textList)
        {
            tex.color = _alphaZero;
        }

        if (_label != null)
        {
            _label.color = _alphaZero;
        }

        if (_logo != null)
        {
            _logo.color = _alphaZero;
        }

        if (_dotLine != null)
        {
            _dotLine.color = _alphaZero;
        }

        this.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public IEnumerator coFadeAnimation(Image fadeImage, MUADManager.IProductionInfo pi)
    {
        waitTime = pi.time;

        //文字がなかったら
        if (string.IsNullOrEmpty(pi.text) && string.IsNullOrEmpty(pi.title))
        {
            fadeImage.SetActive(true);

            Refresh();
            yield return StartCoroutine(coNoneConfigAnimation(fadeImage));

            fadeImage.SetActive(false);
            yield break;
        }

        fadeImage.SetActive(true);

        Refresh();

        // Fade and AllFade run the same coroutine, as do LineFade and AllLineFade; only the line
        // coroutine branches on type. None with text matches no case, so the image is activated
        // and deactivated with nothing played.
        switch (pi.type)
        {
            case MUADManager.ProductionType.Fade:
                {
                    yield return StartCoroutine(coDefaultFadeAnimation(fadeImage, pi));
                    break;
                }
            case MUADManager.ProductionType.AllFade:
                {
                    yield return StartCoroutine(coDefaultFadeAnimation(fadeImage, pi));
                    break;
                }
            case MUADManager.ProductionType.LineFade:
                {
                    yield return StartCoroutine(coLineFadeAnimation(fadeImage, pi));
                    break;
                }
            case MUADManager.ProductionType.AllLineFade:
                {
                    yield return StartCoroutine(coLineFadeAnimation(fadeImage, pi));
                    break;
                }
        }

        fadeImage.SetActive(false);
    }

    /// <summary>
    /// 指定なし
    /// </summary>
    private IEnumerator coNoneConfigAnimation(Image fadeImage)
    {
        uTools.uTweenAlpha.Begin(fadeImage.gameObject, waitTime * 2f, 0.1f, fadeImage.color.a, 0.01f);

        yield return new WaitForSeconds(waitTime * 3f);
    }

    /// <summary>
    /// デフォルトのフェードアニメーション
    /// </summary>
    private IEnumerator coDefaultFadeAnimation(Image fadeImage, MUADManager.IProductionInfo pi)
    {
        SetSize(pi.title, pi.text);

        //前のproductionが終わったら
        if (fadeImage.color.a == 1f)
        {
            // Tweens the fade image toward 0.01, then waits three times waitTime, 3 s for time
            // 1.0, before the new production starts.
            uTools.uTweenAlpha.Begin(fadeImage.gameObject, waitTime * 2f, 0.1f, fadeImage.color.a, 0.01f);

            yield return new WaitForSeconds(waitTime * 3f);
        }

        //初めてのプロダクション
        uTools.uTweenAlpha.Begin(fadeImage.gameObject, waitTime, 0, fadeImage.color.a, 0.3f);


        //存在するなら表示させる
        if (_label != null)
        {
            uTools.uTweenAlpha.Begin(_label.gameObject, waitTime, 0f, _label.color.a, 1f);
        }

        if (_logo != null)
        {
            uTools.uTweenAlpha.Begin(_logo.gameObject, waitTime, 0f, _logo.color.a, 1f);
        }

        if (_dotLine != null)
        {
            uTools.uTweenAlpha.Begin(_dotLine.gameObject, waitTime, 0f, _dotLine.color.a, 1f);
        }

        yield return new WaitForSeconds(waitTime);


        foreach (var tex in _textList)
        {
            tex.color = Color.white;
        }
    }

    //lineアニメーション毎のシーケンスを保持
    private class ShowStringInfo
    {
        /// <summary>
        /// length is the character count of the mask's text, and count is the per-frame fill step.
        /// count grows by Time.deltaTime/(length*5) each frame, so the fill accelerates and longer
        /// texts fill more slowly.
        /// </summary>
        public float length;
        public float count;
        public bool isFinish;

        public ShowStringInfo(float length_, float count_)
        {
            length = length_;
            count = count_;
            isFinish = false;
        }

        public IEnumerator coWork(KeyValuePair<Image, ShowStringInfo> kv)
        {
            while (kv.Key.fillAmount < 1f)
            {
                // With length 10 and 0.02 s frames, count rises 0.0004 per frame and fillAmount
                // totals 0.0004·n(n+1)/2. It reaches 1 after about 71 frames, roughly 1.4 s.
                kv.Value.count += Time.deltaTime / (kv.Value.length * 5.0f);

                kv.Key.fillAmount += kv.Value.count;

                yield return null;
            }
            // Sets the fill to exactly 1 after the last step overshoots, then raises isFinish,
            // which the AllLineFade loop polls.
            kv.Key.fillAmount = 1.0f;
            isFinish = true;
        }
    }

    /// <summary>
    /// ラインアニメーション
    /// </summary>
    private IEnumerator coLineFadeAnimation(Image fadeImage, MUADManager.IProductionInfo pi)
    {
        SetSize(pi.title, pi.text);

        if (fadeImage.color.a == 1f)
        {
            uTools.uTweenAlpha.Begin(fadeImage.gameObject, waitTime * 2f, 0.1f, fadeImage.color.a, 0.01f);

            yield return new WaitForSeconds(waitTime * 3f);
        }

        uTools.uTweenAlpha.Begin(fadeImage.gameObject, waitTime, 0f, fadeImage.color.a, 0.3f);

        yield return new WaitForSeconds(waitTime);


        //存在するなら表示させる
        if (_label != null)
        {
            uTools.uTweenAlpha.Begin(_label.gameObject, waitTime, 0f, _label.color.a, 1f);
        }

        if (_logo != null)
        {
            uTools.uTweenAlpha.Begin(_logo.gameObject, waitTime, 0f, _logo.color.a, 1f);
        }

        if (_dotLine != null)
        {
            uTools.uTweenAlpha.Begin(_dotLine.gameObject, waitTime, 0f, _dotLine.color.a, 1f);
        }

        yield return new WaitForSeconds(waitTime);


        foreach (var tex in _textList)
        {
            tex.color = Color.white;
        }

        // Pairs each mask with its own ShowStringInfo built from the text lengths set by SetSize.
        // Both start with count 0 and, after Refresh, fillAmount 0.
        Dictionary<Image, ShowStringInfo> imageAndStrLength = new Dictionary<Image, ShowStringInfo>();
        imageAndStrLength.Add(_titleMask, new ShowStringInfo(_titleText.text.Length, 0));
        imageAndStrLength.Add(_textMask, new ShowStringInfo(_text.text.Length, 0));


        switch (pi.type)
        {
            case MUADManager.ProductionType.LineFade:
                {
                    // LineFade fills the masks one after another inside this coroutine, in
                    // dictionary enumeration order, using the same step rule as coWork.
                    foreach (var kv in imageAndStrLength)
                    {
                        while (kv.Key.fillAmount < 1f)
                        {
                            kv.Value.count += Time.deltaTime / (kv.Value.length * 5.0f);

                            kv.Key.fillAmount += kv.Value.count;

                            yield return null;
                        }
                    }
                    break;
                }
            case MUADManager.ProductionType.AllLineFade:
                {
                    foreach (var kv in imageAndStrLength)
                    {
                        // AllLineFade starts one coWork per mask so both fill at once, then checks
                        // every frame until each isFinish is true.
                        StartCoroutine(kv.Value.coWork(kv));
                    }

                    bool isFinished = false;

                    while (!isFinished)
                    {
                        isFinished = true;
                        foreach (var kv in imageAndStrLength)
                        {
                            if (!kv.Value.isFinish)
                            {
                                isFinished = false;
                                break;
                            }
                        }
                        yield return null;
                    }

                    break;
                }
        }
     

        yield return new WaitForSeconds(waitTime * 2f);


        CanvasGroup cGroup = this.GetComponent<CanvasGroup>();
        float timeCount = 0f;
        // The fade-out also accelerates. With 0.02 s frames, timeCount grows 0.002 per frame and
        // alpha drops by 0.002·n(n+1)/2 in total, reaching 0 after about 32 frames. Alpha is then
        // set to exactly 0.
        while (cGroup.alpha > 0f)
        {
            timeCount += Time.deltaTime / 10f;
            cGroup.alpha -= timeCount;

            yield return null;
        }
        cGroup.alpha = 0f;


        yield return new WaitForSeconds(waitTime);

        uTools.uTweenAlpha.Begin(fadeImage.gameObject, waitTime, 0f, fadeImage.color.a, 0f);

        yield return new WaitForSeconds(waitTime);
    }

}
