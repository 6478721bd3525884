/*
 * Canvas for the regular story menu. It forwards resource requests to its menu, moves the fade
 * image to the front one frame after start, and shows a scene label picked by name that fades in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UUResources;
using uTools;

public class MUStoryRegularUIMenu : MUBaseCanvas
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
    private Vector3 _originPos = new Vector3(-960, 470, 0);
    [SerializeField]
    private List<LabelInfo> _labelInfoList;

    public Image fadeImage
    {
        get
        {
            return _fadeImage;
        }
    }

    public GameObject GetDialogRoot()
    {
        return _uiMenu.gameObject;
    }

    void Start()
    {
        StartCoroutine(coDelay());
    }

    IEnumerator coDelay()
    {
        // Moving the fade image after one frame rather than in Start places it after siblings
        // created during that first frame, so it draws over them.
        yield return null;
        fadeImage.transform.SetAsLastSibling();
    }

    public void AddResourcesRequests(List<IRequest> requests)
    {
        _uiMenu.AddResourcesRequests(requests);
    }

    public void UpdateSceneLabel(string str)
    {
        var labelInfo = GetLabelInfo(str);
        // An unknown name leaves the current label as it is.
        if (labelInfo == null)
        {
            return;
        }
        _sceneLabel.sprite = labelInfo.labelImage;
        _sceneLabel.SetNativeSize();
        // The label's centre sits 280 plus half its native width to the right of the origin: a
        // 200-wide sprite gives x = -960 + 280 + 100 = -580.
        var harfVal = _sceneLabel.rectTransform.sizeDelta.x / 2;
        _sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280f + harfVal), _originPos.y, _originPos.z);
        _sceneLabel.color = new Color(1, 1, 1, 0);
        uTweenAlpha.Begin(_sceneLabel.gameObject, 1f, 0f, 0f, 1f);
    }

    private LabelInfo GetLabelInfo(string lName)
    {
        foreach(var o in _labelInfoList)
        {
            if(o.labelName == lName)
            {
                return o;
            }
        }
        return null;
    }
}
