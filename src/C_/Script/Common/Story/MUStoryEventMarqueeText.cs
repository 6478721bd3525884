/*
 * Scrolls a Text right to left when it is too wide to fit. InitMarquee sizes the text and places
 * it at its start offset, and it decides whether scrolling is needed. StartMarquee runs a
 * repeating linear tween from that offset to zero. A generation counter shared by Start and Stop
 * lets later calls cancel callbacks left over from an earlier run.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class MUStoryEventMarqueeText : MonoBehaviour
{
    [SerializeField] private Text _targettext;

    bool _isscroll;
    private int posx;

    float _time;

    private UUUpdate _anim;
    private int _animgen;
    public void InitMarquee(string value)
    {
        // For fontSize 40 and 30 characters, posx = 40*30+150 = 1350, which is used as both the
        // width and the start x, and _time = 30*0.5 = 15 seconds per pass.
        posx = _targettext.fontSize * value.Length + 150;
        _time = value.Length * 0.5f;
        _targettext.rectTransform.sizeDelta = new Vector2(posx, 101);

        _targettext.rectTransform.anchoredPosition = new Vector2(posx, _targettext.rectTransform.localPosition.y);

        _targettext.text = value;

        // Scrolling is enabled only when fontSize times length exceeds 918. In the example above,
        // 1200 > 918, so the text scrolls.
        if (_targettext.fontSize * value.Length > 918)
        {
            _isscroll = true;
        }
        else
        {
            _isscroll = false;
        }
    }

    public void StartMarquee()
    {
        if (_isscroll)
        {
            _animgen++;
            Aniation();
        }
    }

    /// <summary>
    /// Bumping the generation makes any pending tween step or restart from the old run return
    /// early; the text is then put back at its start x.
    /// </summary>
    public void StopMarquee()
    {
        _animgen++;
        _targettext.rectTransform.anchoredPosition = new Vector2(posx, _targettext.rectTransform.localPosition.y);
    }

    public void Init(string value)
    {
    }

    /// <summary>
    /// The generation is captured for each run. Each tween step lerps x from posx to 0, and on
    /// finish a deferred action resets x and calls Aniation again. Without the generation checks, a
    /// stopped marquee would keep moving or restart.
    /// </summary>
    void Aniation()
    {
        int gen = _animgen;
        this.Loop(
            UUAnimation.NewLinear(_time, 3, (d) =>
            {
                if (gen != _animgen) return;
                int movepos = Mathf.FloorToInt(Mathf.Lerp(posx, 0, d));
                _targettext.rectTransform.anchoredPosition = new Vector2(movepos, _targettext.rectTransform.localPosition.y);
            }, finished =>
            {
                this.DelayActionWithFrameCount(() =>
                {
                    if (gen != _animgen) return;
                    _targettext.rectTransform.anchoredPosition = new Vector2(posx, _targettext.rectTransform.localPosition.y);
                    Aniation();
                }, 1);
            }), true);
    }

    void Start()
    {
    }

}
