/*
 * A ranking range row whose label can be read or set and whose image can be tinted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MURankingRange : MonoBehaviour
{
    [SerializeField] private Text _rankingRangeText;
    [SerializeField] private Image _colorImage;

    public string rankingRangeText
    {
        get { return _rankingRangeText.text; }
        set { _rankingRangeText.text = value; }
    }

    public void SetColor(string hex)
    {
        Color col = new Color();
        // The tint takes an HTML colour string such as "#FF0000". If the string does not parse,
        // the current colour is kept.
        if (ColorUtility.TryParseHtmlString(hex, out col)==true)
        {
            _colorImage.color = col;
        }
    }
}
