/*
 * Animates two short-lived labels. One is a place banner that fades out, slides in, holds and
 * slides away. The other is a sound-name tag that fades in, waits, then drifts right while fading.
 * Start hides the place label and text and finds the sound-name Text. Each show call stops its own
 * previous coroutine before starting a fresh one, so repeated calls restart the animation rather
 * than overlap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MUADOtherInfo : MonoBehaviour
{
    [SerializeField]
    private Image _soundNamelabel;
    [SerializeField]
    private Image _placeLabel;
    [SerializeField]
    private Text _placeText;

    private Text _soundNameText;

    private readonly Color _alphaZero = new Color(1f, 1f, 1f, 0f);

    private IEnumerator _coShowSoundName;

    private void Start()
    {
        _placeLabel.color = _alphaZero;
        _placeText.color = new Color(_placeText.color.r, _placeText.color.g, _placeText.color.b, 0f);

        _soundNameText = _soundNamelabel.FindChild("Text").GetComponent<Text>();
    }

    private IEnumerator coPlace;

    /// <summary>
    /// 場所情報UIを表示
    /// </summary>
    public IEnumerator coShowPlaceUI(string place, MUADUITalkOptions option)
    {
        if (coPlace != null)
        {
            StopCoroutine(coPlace);
        }

        coPlace = null;
        coPlace = coPlayShowPlaceUI(place, option);

        yield return StartCoroutine(coPlace);
    }

    /// <summary>
    /// 場所情報UIを表示
    /// </summary>
    public IEnumerator coPlayShowPlaceUI(string place, MUADUITalkOptions option)
    {
        // Fast mode skips the banner entirely and leaves its position and alpha unchanged.
        if (option.IsFast())
        {
            yield break;
        }
        Vector3 startPos = new Vector3(-1410f, 460f, 0f);
        Vector3 endPos = new Vector3(-705f, 460f, 0f);
        float duration = 0.5f;
        float delay = 0f;

        uTools.uTweenColor.Begin(_placeLabel.gameObject, duration / 2, 0f, _placeLabel.color, _alphaZero);
        uTools.uTweenAlpha.Begin(_placeText.gameObject, duration / 2, 0f, _placeText.color.a, 0f);

        // The first 0.25 s fades out any banner still showing before it is moved and relabelled.
        yield return new WaitForSeconds(duration / 2);

        _placeLabel.transform.localPosition = startPos;
        _placeText.text = place;



        uTools.uTweenPosition.Begin(_placeLabel.gameObject, startPos, endPos, duration, 0f).easeType  
            = uTools.EaseType.easeInBounce;

        uTools.uTweenColor.Begin(_placeLabel.gameObject, duration / 2, 0f, _placeLabel.color, Color.white);
        uTools.uTweenAlpha.Begin(_placeText.gameObject, duration / 2, delay, _placeText.color.a, 1f);

        // Holds for the 0.5 s slide plus 2 s of display, then slides back over 0.25 s.
        yield return new WaitForSeconds(duration + 2f);

        uTools.uTweenPosition.Begin(_placeLabel.gameObject, endPos, startPos, duration / 2, 0f);


        uTools.uTweenColor.Begin(_placeLabel.gameObject, duration / 2, 0f, _placeLabel.color, _alphaZero);
        // The coroutine ends without waiting here, so a caller yielding on coShowPlaceUI resumes
        // while the slide-out is still running.
        uTools.uTweenAlpha.Begin(_placeText.gameObject, duration / 2, delay, _placeText.color.a, 0f);
    }

    public void ShowSoundName(string soundName)
    {
        _soundNameText.text = soundName;

        //イテレータ切る
        if (_coShowSoundName != null)
        {
            StopCoroutine(_coShowSoundName);
        }

        _coShowSoundName = coShowSoundName();

        StartCoroutine(_coShowSoundName);
    }

    /// <summary>
    /// 音楽表示
    /// </summary>
    public IEnumerator coShowSoundName()
    {
        _soundNamelabel.gameObject.SetActive(true);
        Vector3 startPos = new Vector3(800f, 350f, 0f);

        CanvasGroup cGroup = _soundNamelabel.GetComponent<CanvasGroup>();
        _soundNamelabel.transform.localPosition = startPos;
        cGroup.alpha = 0f;

        float count = 0;
        // Alpha equals elapsed seconds, so the fade-in lasts about one second at any frame rate.
        while (cGroup.alpha < 1f)
        {
            count += Time.deltaTime;

            cGroup.alpha = count;
            yield return null;
        }

        cGroup.alpha = 1f;

        yield return new WaitForSeconds(1.0f);

        Vector3 addVec = new Vector3(100f, 0f, 0f);

        count = 0f;
        while (count < 1f)
        {
            // Doubling deltaTime gives a half-second fade-out. For example, at count 0.5 the alpha
            // is 0.5 and the tag sits 50 units right of start.
            count += Time.deltaTime * 2f;
            cGroup.alpha = 1f -  count;
            Vector3 nextPos = startPos + addVec * count;
            _soundNamelabel.transform.localPosition = nextPos;
            yield return null;
        }

        // Resetting alpha, position and active state fixes any overshoot past 1 and leaves a
        // hidden tag for the next run.
        cGroup.alpha = 0f;

        _soundNamelabel.transform.localPosition = startPos;
        _soundNamelabel.gameObject.SetActive(false);
    }

}
