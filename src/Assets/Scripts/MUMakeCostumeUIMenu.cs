/*
 * Drives the costume-making overlay canvas. It forwards resource requests to its menu reference,
 * swaps in and fades a scene label picked by name, moves the guide actor to a per-screen anchor,
 * and brings the fade image to the front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUMakeCostumeUIMenu : MUBaseCanvas {
	[SerializeField]
	private MUUIMenuRef _uiMenuRef;

	[SerializeField]
	private Image _fadeImage;

	[SerializeField]
	private Image _sceneLabel;

	[SerializeField]
	private List<LabelInfo> _labelInfoList;

	[SerializeField]
	private MUUIActor2D _actor2d;

	// 案内役 (actor2d) の立ち位置. MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS 順
	[SerializeField]
	private Transform[] _guidePosList;

	private Vector3 _originPos = new Vector3(-960, 470, 0);

	public Image fadeImage { get { return _fadeImage; } }
	public MUUIActor2D actor2d { get { return _actor2d; } }

	public void AddResourcesRequests(List<UUResources.IRequest> requests) {
		_uiMenuRef.AddResourcesRequests(requests);
	}

	public void UpdateSceneLabel(string str) {
		LabelInfo info = GetLabelInfo(str);
		if(info == null) {
			return;
		}
		_sceneLabel.sprite = info.labelImage;
		_sceneLabel.SetNativeSize();
		// The label's center goes 280 plus half its width to the right of _originPos.x, so a
		// 200-wide label lands at -960 + 380 = -580.
		float length = _sceneLabel.rectTransform.sizeDelta.x / 2.0f;
		_sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280 + length), _originPos.y, _originPos.z);
		// Starts fully transparent, then the alpha tween starts on it; a name not found in
		// _labelInfoList leaves the label unchanged.
		_sceneLabel.color = new Color(1, 1, 1, 0);
		uTools.uTweenAlpha.Begin(_sceneLabel.gameObject, 1f, 0.0f, 0f, 1.0f);
	}

	// 案内役を表示中の画面の立ち位置へ
	public void UpdateGuidePos(MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS canvas) {
		// Indexes by the enum's integer value, so _guidePosList needs an entry for each canvas
		// value, in order.
		_actor2d.transform.position = _guidePosList[(int)canvas].position;
	}

	// フェード画像をダイアログより手前に描画する
	public void SetImageDraw() {
		_fadeImage.transform.SetAsLastSibling();
	}

	private LabelInfo GetLabelInfo(string lName) {
		foreach(var info in _labelInfoList) {
			// When names repeat, the first match wins.
			if(info.labelName == lName) {
				return info;
			}
		}
		return null;
	}

	[Serializable]
	public class LabelInfo {
		public string labelName;
		public Sprite labelImage;
	}
}
