/*
 * Manages the costume-creation screen's header UI. It keeps the fade image and the content dialog
 * in the right drawing order by reparenting or re-indexing them a frame after start. It sends the
 * return button according to the manager's current canvas. It also swaps in a scene label sprite
 * looked up by name, placing it from its width and fading it in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class MUCreateCostumeUIMenu : MUBaseCanvas {
	[SerializeField]
	private Image _fadeImage;

	[SerializeField]
	private Image _sceneLabel;

	[SerializeField]
	private GameObject _perent; // DialogがUIの前にくるように

	[SerializeField]
	private List<LabelInfo> _labelInfoList;

	private Vector3 _originPos = new Vector3(-960, 470, 0);

	public Image fadeImage{get{return this._fadeImage;}}
	private void Start(){
		StartCoroutine (coDelay ());
	}

	private IEnumerator coDelay(){
		// Waiting one frame lets anything added during the first frame come first, so the fade
		// image ends up drawn over it.
		yield return null;
		this.fadeImage.transform.SetAsLastSibling ();
	}

	#region camvasの描画順
	// 描画順を替えるために
	public void DrawOrder(){
		StartCoroutine (DrawOrderSet());
	}

	private IEnumerator DrawOrderSet(){
		yield return null;
		MUContentDialog cd = GameObject.FindObjectOfType<MUContentDialog>();
		// Passing false keeps the dialog's local layout instead of its world position.
		cd.gameObject.transform.SetParent (this._perent.transform, false);
	}
	#endregion

	#region UI Action
	// create or result -> main menu
	public void OnPushReturnButton(){

		// From the top menu this leaves the scene; from each of the three other canvases it
		// returns to the top menu.
		switch (MUCreateCostumeManager._currentCanvas) {
		case MUCreateCostume_CHANGE_CANVAS.TOP_MENU:
			MUGameManager.instance.GoBackToPrevScene ();
			break;

		case MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME:
			MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
			this.UpdateSceneLabel("TopMenu");
			break;

		case MUCreateCostume_CHANGE_CANVAS.CREATE_ACT:
			MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
			this.UpdateSceneLabel("TopMenu");
			break;

		case MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM:
			MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
			this.UpdateSceneLabel("TopMenu");
			break;
		}
	}

	public void UpdateSceneLabel(string str){
		LabelInfo info = this.GetLabelInfo (str);
		// An unknown name leaves the current label untouched.
		if (info == null) {
			return;
		}
		_sceneLabel.sprite = info.labelImage;
		_sceneLabel.SetNativeSize ();
		float length = _sceneLabel.rectTransform.sizeDelta.x / 2.0f;
		// This keeps the label's left edge 280 right of the origin. A 200-wide sprite gives length
		// 100, so x = -960 + 380 = -580.
		_sceneLabel.transform.localPosition = new Vector3 (_originPos.x + (280 + length), _originPos.y, _originPos.z); 
		// Starting fully transparent makes the alpha tween fade the label in.
		_sceneLabel.color = new Color (1, 1, 1, 0);
		uTools.uTweenAlpha.Begin (this._sceneLabel.gameObject, 1f, 0.0f, 0f, 1.0f);


	}

	private LabelInfo GetLabelInfo(string lName){
		// The first entry with a matching name wins.
		foreach (var info in this._labelInfoList) {
			if (info.labelName == lName) {
				return info;
			}
		}
		return null;
	}

	[System.Serializable]
	public class LabelInfo{
		public string labelName;
		public Sprite labelImage;
	}
	#endregion


	public void MoveChild(){
		Transform t = GameObject.Find ("MUContentDialog(Clone)").transform;
		t.SetParent (this._perent.transform, false);
		// SetParent makes the dialog the last child, so childCount - 2 moves it one place back,
		// under the former last child.
		t.SetSiblingIndex(this._perent.transform.childCount - 2);
	}
}
