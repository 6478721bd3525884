/*
 * Canvas for the event screen's top UI: it exposes the dialog root, forwards resource requests to
 * the menu reference, and shows a scene title image chosen by name. UpdateSceneLabel looks the
 * name up in the label list set in the inspector, sizes and places the sprite beside a fixed
 * origin, then fades it in. A name with no entry leaves the current label untouched. HideScene
 * only turns the fade image on, and nothing here turns it off again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UUResources;
using uTools;

public class MUStoryEventTopUIMenu : MUBaseCanvas
{
    [SerializeField]
    private MUUIMenuRef _uiMenu;
    [SerializeField]
    private Image _fadeImage;
    [SerializeField]
    private Image _sceneLabel;
    [SerializeField]
    private List<LabelInfo> _labelInfoList;

    /// <summary>
    /// Reference point for label placement: y and z are used as they are, and x gets a fixed 280
    /// offset.
    /// </summary>
    private Vector3 _originPos = new Vector3(-960, 470, 0);

    /// <summary>
    /// 返り値にダイアログのルートを返す
    /// </summary>
    public GameObject GetDialogRoot()
    {
        return _uiMenu.gameObject;
    }

    public void HideScene()
    {
        _fadeImage.enabled = true;
    }


    ////////////////////////////////////////////////////////////
    ////シーン固有処理////
    ////////////////////////////////////////////////////////////

    public void AddResourcesRequests(List<IRequest> requests)
    {
        _uiMenu.AddResourcesRequests( requests );
    }

    public void UpdateSceneLabel(string str)
    {
        LabelInfo info = GetLabelInfo(str);
        if (info == null)
            return;

        _sceneLabel.sprite = info.labelImage;
        _sceneLabel.SetNativeSize();
        // Half the native width. For example, a 200-wide sprite gives 100, so x = -960 + 280 + 100
        // = -580.
        var i = _sceneLabel.rectTransform.sizeDelta.x/2;
        _sceneLabel.transform.localPosition = new Vector3( _originPos.x + 280 + i, _originPos.y, _originPos.z );

        _sceneLabel.color = new Color(1f, 1f, 1f, 0f);
        // Alpha is zeroed first so the new sprite stays hidden until the alpha tween runs.
        uTweenAlpha.Begin(_sceneLabel.gameObject, 1f, 0, 0, 1);
    }

    /// <summary>
    /// Linear search that returns the first entry whose name matches exactly, or null.
    /// </summary>
    private LabelInfo GetLabelInfo(string lName)
    {
        foreach (var info in _labelInfoList)
        {
            if (info.labelName == lName)
                return info;
        }
        return null;
    }

    [System.Serializable]
    public class LabelInfo
    {
        public string labelName;
        public Sprite labelImage;
    }
}
