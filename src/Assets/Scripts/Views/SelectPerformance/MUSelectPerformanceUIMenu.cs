/*
 * Shared menu elements for a performance-selection screen: a fade overlay, a header menu, an
 * animated scene-title image and a container for the music-selection UI. Scene titles are found by
 * name in an inspector-filled list of name/sprite pairs. UpdateSceneLabel swaps in the matching
 * sprite, places it relative to a fixed origin and fades it in. The fade overlay is moved to the
 * end of its siblings one frame after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceUIMenu : MUBaseCanvas
{
    [SerializeField]
    private MUUIMenuRef _uiMenu = null;
    [SerializeField]
    private Image _fadeImage = null;
    [SerializeField]
    private Image _sceneLabel = null;
    [SerializeField]
    private List<LabelInfo> _labelInfoList = null;

    [SerializeField]
    private GameObject _selectMusicUIContainer = null;

    /// <summary>
    /// Reference point for placing the scene label; the label is offset to the right of this point.
    /// </summary>
    private Vector3 _originPos = new Vector3(-960.0f, 470.0f, 0.0f);

    public Image fadeImage
    {
        get
        {
            return this._fadeImage;
        }
    }

    public GameObject GetDialogRoot()
    {
        return this._uiMenu.gameObject;
    }

    private void Start()
    {
        this.StartCoroutine(this.coDelay());
    }

    /// <summary>
    /// Waits one frame, then makes the fade image the last sibling, so UGUI draws it above the
    /// other children of its parent.
    /// </summary>
    private IEnumerator coDelay()
    {
        yield return null;
        this.fadeImage.transform.SetAsLastSibling();
    }

    public void UpdateSceneLabel(string str)
    {
        LabelInfo data = GetLabelInfo(str);
        // An unknown name leaves the current label as it is.
        if (data == null)
        {
            return;
        }
        this._sceneLabel.sprite = data.labelImage;
        this._sceneLabel.SetNativeSize();

        // For a 400-wide sprite, halfWidth is 200, so localPosition.x becomes -960 + 280 + 200 =
        // -480 and y stays 470.
        var halfWidth = this._sceneLabel.rectTransform.sizeDelta.x / 2.0f;
        this._sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280.0f + halfWidth), _originPos.y, _originPos.z);
        // Alpha is zeroed first so the tween that follows starts from fully transparent.
        this._sceneLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        uTools.uTweenAlpha.Begin(this._sceneLabel.gameObject, 1.0f, 0.0f, 0.0f, 1.0f);
    }

    private LabelInfo GetLabelInfo(string lName)
    {
        foreach (LabelInfo info in this._labelInfoList)
        {
            if (info.labelName == lName)
            {
                return info;
            }
        }
        return null;
    }

    public void SetSelectMusicEnable(bool isActive)
    {
        this._selectMusicUIContainer.SetActive(isActive);
    }

    /// <summary>
    /// The three header info flags are always set together to the same value.
    /// </summary>
    public void ActiveHeader(bool isActive)
    {
        _uiMenu.uiMenu.isActiveEnneInfo = isActive;
        _uiMenu.uiMenu.isActiveTacaratInfo = isActive;
        _uiMenu.uiMenu.isActiveTicketInfo = isActive;
    }

    [System.Serializable]
    public class LabelInfo
    {
        public string labelName;
        public Sprite labelImage;

    }
}
