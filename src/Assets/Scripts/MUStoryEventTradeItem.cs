/*
 * Small view whose properties read and write an icon image and a value text directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventTradeItem : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _value;

    public Sprite icon
    {
        get { return _icon.sprite; }
        set{ _icon.sprite = value; }
    }

    public string value
    {
        get { return _value.text; }
        set{ _value.text = value; }
    }
} 
