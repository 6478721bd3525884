/*
 * Choice button that marks itself as chosen. OnPush makes it non-interactable, which is how
 * MUADUIModalWindow detects the pick, and stores a PlayerPrefs entry keyed by the GameObject name.
 * When SetNameAndText later gives a button a name that has a stored entry, all its state colours
 * become green, marking an option picked before.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUADUIButton : MonoBehaviour
{

    Button _button;
    InteractableColorBlockState _cb;


    class InteractableColorBlockState
    {
        ColorBlock _colorBlock;

        public InteractableColorBlockState()
        {
            _colorBlock = new ColorBlock();
            _colorBlock.normalColor = Color.green;
            _colorBlock.disabledColor = Color.green;
            _colorBlock.highlightedColor = Color.green;
            _colorBlock.pressedColor = Color.green;

            _colorBlock.colorMultiplier = 1;
        }

        public ColorBlock colorBlock { get { return _colorBlock; } }
    }

    void SetButtonState(string str)
    {
        // Only the key's presence is checked, not the stored value.
        if (PlayerPrefs.HasKey(str))
        {
            _cb = new InteractableColorBlockState();
            _button = GetComponent<Button>();
            _button.colors = _cb.colorBlock;
        }
    }

    void ResetButtonState(string str)
    {
        if (PlayerPrefs.HasKey(str))
        {
            PlayerPrefs.DeleteKey(str);
        }
    }

    void SaveButtonValue()
    {
        _button = GetComponent<Button>();
        // Stores "False" here, since OnPush disables the button just before this call.
        PlayerPrefs.SetString(this.gameObject.name, _button.interactable.ToString());
    }

    public void SetNameAndText(string name, string text)
    {
        gameObject.name = name;
        SetButtonState(name);
        transform.FindChild("Text").GetComponent<Text>().text = text;
    }

    public void SetNameAndText(string str)
    {
        this.gameObject.name = str;
        SetButtonState(str);
        transform.FindChild("Text").GetComponent<Text>().text = str;
    }

    public void OnPush()
    {
        var button = GetComponent<Button>();
        button.interactable = false;
        SaveButtonValue();
    }
}
