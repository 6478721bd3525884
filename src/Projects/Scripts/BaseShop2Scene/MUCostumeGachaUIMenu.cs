/*
 * Gives the gacha scene its menu reference, fade image and dialog root, and swaps the scene label.
 * A label name is looked up among the inspector-set entries. A match sets the sprite, places the
 * label from a fixed anchor and starts an alpha tween on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeGachaUIMenu : MUBaseCanvas
{
    [SerializeField]
    private MUUIMenuRef _uiMenuRef;

    [SerializeField]
    private Image _fadeImage;

    [SerializeField]
    private Image _sceneLabel;

    [SerializeField]
    private List<LabelInfo> _labelInfoList;

    [SerializeField]
    private GameObject _dialogRoot;

    /// <summary>
    /// Fixed anchor the label position is computed from; y and z are used as they are.
    /// </summary>
    private Vector3 _originPos = new Vector3(-960.0f, 470.0f, 0.0f);

    public Image fadeImage
    {
        get { return _fadeImage; }
    }

    public GameObject GetDialogRoot()
    {
        return _dialogRoot;
    }

    public MUUIMenuRef GetMenuRef()
    {
        return _uiMenuRef;
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        _uiMenuRef.AddResourcesRequests(requests);
    }

    public void UpdateSceneLabel(string str)
    {
        LabelInfo info = GetLabelInfo(str);
        // An unknown name leaves the current label untouched.
        if (info == null)
        {
            return;
        }
        _sceneLabel.sprite = info.labelImage;
        _sceneLabel.SetNativeSize();
        // The x position grows with half the native width. For example, width 200 gives x = -960 +
        // 280 + 100 = -580, with y at 470.
        float w = _sceneLabel.rectTransform.sizeDelta.x / 2.0f;
        _sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280.0f + w), _originPos.y, _originPos.z);
        // Alpha is set to zero before the tween starts, so the label begins invisible.
        _sceneLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        uTools.uTweenAlpha.Begin(_sceneLabel.gameObject, 1.0f, 0.0f, 0.0f, 1.0f);
    }

    private LabelInfo GetLabelInfo(string lName)
    {
        foreach (LabelInfo info in _labelInfoList)
        {
            // If names repeat, the first match in the list wins.
            if (info.labelName == lName)
            {
                return info;
            }
        }
        return null;
    }

    [Serializable]
    public class LabelInfo
    {
        public string labelName;
        public Sprite labelImage;
    }
}
