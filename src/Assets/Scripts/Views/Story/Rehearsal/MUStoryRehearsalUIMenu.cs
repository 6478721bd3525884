/*
 * Manages the rehearsal screen's overlay canvas. It hands resource requests and the dialog root to
 * its MUUIMenuRef, keeps the fade image drawn above its siblings, and shows a per-scene label
 * sprite that fades in at a position based on the sprite's width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uTools;
using static UUResources;
using UnityEngine.UI;

public class MUStoryRehearsalUIMenu : MUBaseCanvas
{
    public GameObject GetDialogRoot()
    {
        return this._uiMenu.gameObject;
    }

    public Image fadeImage
    {
        get
        {
            return this._fadeImage;
        }
    }

    private void Start()
    {
        base.StartCoroutine(this.coDelay());
    }

    /// <summary>
    /// Waits one frame, then moves the fade image to the last sibling, which Unity UI draws on top
    /// of the others.
    /// </summary>
    private IEnumerator coDelay()
    {
        yield return null;
        this.fadeImage.transform.SetAsLastSibling();
        yield break;
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        this._uiMenu.AddResourcesRequests(requests);
    }

    public void UpdateSceneLabel(string str)
    {
        MUStoryRehearsalUIMenu.LabelInfo labelInfo = this.GetLabelInfo(str);
        // An unknown label name leaves the current label unchanged.
        if (labelInfo == null)
        {
            return;
        }
        this._sceneLabel.sprite = labelInfo.labelImage;
        this._sceneLabel.SetNativeSize();
        float halfWidth = this._sceneLabel.rectTransform.sizeDelta.x / 2f;
        // The label sits 280 units plus half its native width right of _originPos.x. For example,
        // a sprite 200 wide gives x = -960 + 280 + 100 = -580.
        this._sceneLabel.transform.localPosition = new Vector3(this._originPos.x + (280f + halfWidth), this._originPos.y, this._originPos.z);
        // Alpha starts at 0 before the uTweenAlpha tween is started on the label.
        this._sceneLabel.color = new Color(1f, 1f, 1f, 0f);
        uTweenAlpha.Begin(this._sceneLabel.gameObject, 1f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Returns the first entry with a matching name, or null.
    /// </summary>
    private LabelInfo GetLabelInfo(string lName)
    {
        foreach (MUStoryRehearsalUIMenu.LabelInfo current in this._labelInfoList)
        {
            if (current.labelName == lName)
            {
                return current;
            }
        }
        return null;
    }

    [SerializeField]
    private MUUIMenuRef _uiMenu;

    [SerializeField]
    private Image _fadeImage;

    [SerializeField]
    private Image _sceneLabel;

    [SerializeField]
    private List<MUStoryRehearsalUIMenu.LabelInfo> _labelInfoList;

    private Vector3 _originPos = new Vector3(-960f, 470f, 0f);

    [Serializable]
    public class LabelInfo
    {
        public string labelName;

        public Sprite labelImage;
    }
}
