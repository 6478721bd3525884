/*
 * Wraps the event menu canvas. It forwards resource requests and the dialog root to the referenced
 * UI menu. One frame after Start it moves the fade image to the last sibling, so it draws above
 * the others. It also shows a scene label chosen by name and fades it in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using UU;
using static UUResources;

public class MUStoryEventUIMenu : MUBaseCanvas {
	[Serializable]
	public class LabelInfo {
		public string labelName;
		public Sprite labelImage;
	}

	[SerializeField] private MUUIMenuRef _uiMenu;
	[SerializeField] private Image _fadeImage;
	[SerializeField] private Image _sceneLabel;
	[SerializeField] private List<LabelInfo> _labelInfoList;

	public Image fadeImage { get { return this._fadeImage; } }

	/// <summary>
	/// Anchor from which the scene label position is offset.
	/// </summary>
	private Vector3 _originPos = new Vector3(-960f, 470f, 0f);

	public GameObject GetDialogRoot() { return this._uiMenu.gameObject; }

	private void Start() { this.StartCoroutine(this.coDelay());	}

	private IEnumerator coDelay() {
		yield return null;
		this.fadeImage.transform.SetAsLastSibling();
	}


	public void AddResourcesRequests(List<UUResources.IRequest> requests) { this._uiMenu.AddResourcesRequests(requests); }

	/// <summary>
	/// An unknown name leaves the label unchanged. Otherwise x = -960 + 280 + half the native
	/// width, so a width of 200 gives -580 at y = 470. The alpha is then set to 0 before
	/// uTweenAlpha runs.
	/// </summary>
	public void UpdateSceneLabel(string str) {
		LabelInfo info = this.GetLabelInfo(str);
		if(info == null) { return; }

		this._sceneLabel.sprite = info.labelImage;
		this._sceneLabel.SetNativeSize();

		float viewXpos = this._sceneLabel.rectTransform.sizeDelta.x/2.0f;

		this._sceneLabel.transform.localPosition = new Vector3(_originPos.x + (280.0f + viewXpos), _originPos.y, _originPos.z);
		this._sceneLabel.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		uTools.uTweenAlpha.Begin(this._sceneLabel.gameObject, 1f, 0f, 0f, 1f);
	}

	/// <summary>
	/// Returns the first entry with that name, or null when none matches.
	/// </summary>
	private LabelInfo GetLabelInfo(string lName) {
		foreach(LabelInfo info in this._labelInfoList) {
			if(info.labelName == lName) {
				return info;
			}
		}
		return null;
	}
}
