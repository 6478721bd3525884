/*
 * Sets a UI Text's content and resizes its RectTransform to a width of character count times font
 * size, treating each character as one font size wide. It also exposes the sprite of a companion
 * icon Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventImageFitText : MonoBehaviour {
    [SerializeField] Text _text;

    [SerializeField] Image _fiticon;
    public Sprite fiticonsource
    {
        get
        {
            return _fiticon.sprite;
        }
        set
        {
            _fiticon.sprite = value;
        }
    }

    RectTransform textrect
    {
        get
        {
            return _text.gameObject.GetComponent<RectTransform>();
        }
    }

    int fontsize
    {
        get
        {
            if (_text != null)
            {
                return _text.fontSize;
            }
            return 0;
        }
    }

    int calcWidth(int length)
    {
        return length * fontsize;
    }
	public	void	SetText(int value_, string before_ = "", string after_ = "")
    {
        string str = before_ + value_.ToString("N0") + after_;
        _text.text = str;
        // The width counts the digits of the unformatted number plus the prefix, leaving out digit
        // separators and the suffix: at fontSize 20, SetText(12345, "x") shows "x12,345" but sets
        // a width of (5 + 1) * 20 = 120.
        textrect.SetWidth(calcWidth(value_.ToString().Length + before_.Length));
    }

    public void SetText(string value_, string before_ = "",string after_ = "",int padding = 0)
    {
        string str = before_ + value_ + after_;
        _text.text = str;
        // Padding removes characters from the counted length: an 8-character string with padding 2
        // at fontSize 10 gives a width of (8 - 2) * 10 = 60.
        textrect.SetWidth(calcWidth(str.Length - padding));
    }

}
