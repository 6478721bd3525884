/*
 * A tab's active state is held only in _activeImage.enabled. isActiveTab reads it, OffTabButton
 * clears it, ChangeToggle flips it, and InitilezeButton shows the main image and clears the active
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUUITabButtonBase : UUMonoBehaviour {

    public bool isOn;

	[SerializeField] Image _mainImage;
	[SerializeField] Image _activeImage;

    [SerializeField] MUUIButton _button;
    public MUUIButton button
    {
        get { return _button; }
        set { _button = value; }
    }

    public bool isActiveTab
    {
        get { return _activeImage.enabled; }
    }

    public void OffTabButton()
    {
        _activeImage.enabled = false;
    }

    public void ChangeToggle()
    {
        _activeImage.enabled = !_activeImage.enabled;
    }

    public void InitilezeButton()
    {
        _mainImage.enabled = true;
        _activeImage.enabled = false;
    }
}
