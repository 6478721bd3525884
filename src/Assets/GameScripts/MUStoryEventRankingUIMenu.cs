/*
 * Holds the scene's shared menu, the full-screen fade image used for canvas switches, and an
 * animated scene title chosen by name from _labelInfoList.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;

using uTools;

public class MUStoryEventRankingUIMenu : MUBaseCanvas
{
    [Serializable]
    public class LabelInfo
    {
        public string labelName;
        public Sprite labelImage;
    }

	[SerializeField]
	private MUUIMenuRef _uiMenu;

	[SerializeField]
	private Image _fadeImage;

	[SerializeField]
	private Image _sceneLabel;

    [SerializeField]
    private List<LabelInfo> _labelInfoList;

    public Image fadeImage { get { return _fadeImage; } }

    public GameObject GetDialogRoot()
	{
		return _uiMenu.gameObject;
	}

    private Vector3 _originPos = new Vector3(-960, 470, 0);

	/// <summary>
	/// Moves the fade image to the last sibling after one frame so it is drawn above its siblings.
	/// </summary>
	private void Start () 
	{
        StartCoroutine(coDelay());
	}

    IEnumerator coDelay()
    {
        yield return null;
        fadeImage.transform.SetAsLastSibling();
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        _uiMenu.AddResourcesRequests(requests);
    }

    /// <summary>
    /// Places the label at half its native width right of a fixed offset. For example, a 200 px
    /// wide label gives f = 100 and x = -960 + 280 + 100 = -580. It then fades in from alpha 0 over
    /// one second. An unknown name leaves the label unchanged.
    /// </summary>
    public void UpdateSceneLabel(string str)
    {
        var info = GetLabelInfo(str);
        if(info == null)
        {
            return;
        }
        _sceneLabel.sprite = info.labelImage;
        _sceneLabel.SetNativeSize();
        var f = _sceneLabel.rectTransform.sizeDelta.x / 2;
        _sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280 + f), _originPos.y, _originPos.z);
        _sceneLabel.color = new Color(1f, 1f, 1f, 0f);
        uTools.uTweenAlpha.Begin(_sceneLabel.gameObject, 1f, 0f, 0f, 1f);
    }

    LabelInfo GetLabelInfo(string lName)
    {
        foreach(var info in _labelInfoList)
        {
            if(info.labelName == lName)
            {
                return info;
            }
        }
        return null;
    }
}
