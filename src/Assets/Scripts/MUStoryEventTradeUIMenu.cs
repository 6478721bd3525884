/*
 * Exposes the dialog root and resource queue of a shared menu, and shows a scene title image
 * chosen by name from an inspector list, placed to the right of a fixed origin and faded in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using uTools;

public class MUStoryEventTradeUIMenu : MUBaseCanvas {
    [SerializeField]
    MUUIMenuRef _uiMenu = null;

	[SerializeField]
	Image _sceneLabel = null;

	[System.Serializable]
	public class LabelInfo {
		public string labelName;
		public Sprite labelImage;
	}

	[SerializeField]
	List<LabelInfo> _labelInfoList =null;

	Vector3 _originPos = new Vector3(-960.0f,470.0f,0);

	public GameObject GetDialogRoot() {
        return _uiMenu.gameObject;
    }

	public void UpdateSceneLabel(string str) {
		var info = GetLabelInfo (str);
		// An unknown name leaves the current label image and position unchanged.
		if (info == null) {
			return;
		}
		_sceneLabel.sprite = info.labelImage;
		_sceneLabel.SetNativeSize ();
		// Half the native width feeds the x offset: a 200-wide label gives w = 100 and x = -960 +
		// 280 + 100 = -580.
		float w = _sceneLabel.rectTransform.sizeDelta.x / 2.0f;
		_sceneLabel.transform.localPosition = new Vector3(_originPos.x+(280.0f+w),_originPos.y,_originPos.z);
		// The label is made fully transparent before the uTools alpha tween is started on its
		// object.
		_sceneLabel.color = new Color (1.0f,1.0f,1.0f,0.0f);

		uTools.uTweenAlpha.Begin(_sceneLabel.gameObject,1.0f,0.0f,0.0f,1.0f);
	}

	MUStoryEventTradeUIMenu.LabelInfo GetLabelInfo(string lName) {
		foreach (var l in _labelInfoList) {
			if (l.labelName == lName) {
				return l;
			}
		}
		return null;
	}

    public void AddRequests(List<UUResources.IRequest> requests) {
        _uiMenu.AddResourcesRequests(requests);
    }

}
