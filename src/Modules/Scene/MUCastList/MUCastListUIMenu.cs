/*
 * Header canvas for the scene. It keeps its fade image above its siblings and moves content
 * dialogs under a chosen parent. The return button either leaves the scene or goes back to the top
 * menu, and a scene label image is swapped in by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUCastListUIMenu : MUBaseCanvas
{

	[Serializable] public class LabelInfo {
		public string labelName;
		public Sprite labelImage;
	}

	[SerializeField] private Image _fadeImage;
	[SerializeField] private Image _sceneLabel;

	public  Image fadeImage {
		get { return _fadeImage; }
	}

	[SerializeField] private GameObject _perent;
	[SerializeField] private MUUIMenuRef _uiMenuRef;
	[SerializeField] private List<LabelInfo> _labelInfoList;

	private Vector3 _originPos = new Vector3 (-960f, 470f, 0f);

	void Start () {
		StartCoroutine (coDelay ());
	}

	public void AddResourcesRequests (List<UUResources.IRequest> requests) {
		_uiMenuRef.AddResourcesRequests (requests);
	}

	/// <summary>
	/// Waits a frame, then moves the fade image to the end of its siblings so it draws over them.
	/// </summary>
	private IEnumerator coDelay () {
		yield return null;
		fadeImage.transform.SetAsLastSibling ();
	}

	public void DrawOrder () {
		StartCoroutine (DrawOrderSet ());
	}

	/// <summary>
	/// Reparents a content dialog found one frame later under _perent and keeps its local layout. A
	/// dialog must exist by then.
	/// </summary>
	private IEnumerator DrawOrderSet () {
		yield return null;
		MUContentDialog cd = GameObject.FindObjectOfType <MUContentDialog>();
		cd.gameObject.transform.SetParent (_perent.transform,false);
	}

	public GameObject DialogRoot () {
		return _perent;
	}

	public void OnPushReturnButton () {
		// Only the top menu leaves the scene. The three sub-canvases return to the top menu, and
		// any other value does nothing.
		switch (MUCreateCostumeManager._currentCanvas) {
		case MUCreateCostume_CHANGE_CANVAS.TOP_MENU:
			MUGameManager.instance.GoBackToPrevScene ();
			break;
		case MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME:
			MUCreateCostumeManager.ChangeCanvasAction (MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
			UpdateSceneLabel ("TopMenu");
			break;
		case MUCreateCostume_CHANGE_CANVAS.CREATE_ACT:
			MUCreateCostumeManager.ChangeCanvasAction (MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
			UpdateSceneLabel ("TopMenu");
			break;
		case MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM:
			MUCreateCostumeManager.ChangeCanvasAction (MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
			UpdateSceneLabel ("TopMenu");
			break;
		}
	}

	/// <summary>
	/// An unknown name leaves the label unchanged. The label's centre goes to origin x + 280 + half
	/// its width, so a 400-wide image lands at -960 + 280 + 200 = -480. It starts transparent and
	/// fades in over one second.
	/// </summary>
	public void UpdateSceneLabel (string str) {
		LabelInfo info = GetLabelInfo (str);
		if (info == null) {
			return;
		}
		_sceneLabel.sprite = info.labelImage;
		_sceneLabel.SetNativeSize ();
		float pos = _sceneLabel.rectTransform.sizeDelta.x / 2f;
		_sceneLabel.transform.localPosition = new Vector3 (_originPos.x + (280f + pos),_originPos.y,_originPos.z);
		_sceneLabel.color = new Color (1f,1f,1f,0f);
		uTools.uTweenAlpha.Begin (_sceneLabel.gameObject,1f,0f,0f,1f);
	}

	private LabelInfo GetLabelInfo (string lName) {
		foreach (LabelInfo info in _labelInfoList) {
			if (info.labelName == lName) {
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Unity names instantiated copies with a (Clone) suffix. The dialog goes one index before the
	/// last child, so that child keeps drawing above it.
	/// </summary>
	public void MoveChild () {
		Transform t = GameObject.Find ("MUContentDialog(Clone)").transform;
		t.SetParent (_perent.transform,false);
		t.SetSiblingIndex (_perent.transform.childCount - 2);
	}
}
