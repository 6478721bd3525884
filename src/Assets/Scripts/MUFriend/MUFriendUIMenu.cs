/*
 * Canvas for the friend screen. One frame after Start it moves the fade image and the dialog root
 * to the front of their sibling lists. UpdateSceneLabel swaps in a label sprite looked up by name,
 * places it to the right of a fixed origin and fades it in. The canvas also forwards resource
 * requests and reparents a content dialog under the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUFriendUIMenu : MUBaseCanvas {
  [SerializeField]
  private MUUIMenuRef _uiMenu;

  [SerializeField]
  private Image _fadeImage;

  [SerializeField]
  private Image _sceneLabel;

  [SerializeField]
  private List<LabelInfo> _labelInfoList;

  [SerializeField]
  private GameObject _root;

  [SerializeField]
  private MUUIMenuRef _uiMenuRef;

  //固定変数
  private Vector3 _originPos = new Vector3(-960.0f, 470.0f, 0.0f);


  public Image fadeImage {
    get {
      return this._fadeImage;
    }
  }

  private void Start() {
    this.StartCoroutine(this.coDelay());
  }

  private IEnumerator coDelay() {
    // Waits one frame before reordering siblings.
    yield return null;
    this.fadeImage.transform.SetAsFirstSibling();
    // Run after the fade image, so the root ends as first sibling if both share a parent.
    this._root.transform.SetAsFirstSibling();
  }

  public GameObject GetDialogRoot() {
    return this._root;
  }

  public void AddResourcesRequests(List<UUResources.IRequest> requests) {
    this._uiMenuRef.AddResourcesRequests(requests);
  }

  public void UpdateSceneLabel(string str) {
    LabelInfo labelInfo = this.GetLabelInfo(str);
    // An unknown name leaves the label unchanged.
    if(labelInfo == null) {
      return;
    }
    this._sceneLabel.sprite = labelInfo.labelImage;
    this._sceneLabel.SetNativeSize();
    float halfWidth = this._sceneLabel.rectTransform.sizeDelta.x / 2f;
    // Puts the label's center 280 plus half its width right of the origin. For example, a width of
    // 200 gives x = -960 + 380 = -580.
    this._sceneLabel.transform.localPosition = new Vector3(this._originPos.x + (280f + halfWidth), this._originPos.y, this._originPos.z);
    // Zeroing alpha first means the label starts invisible before the tween begins.
    this._sceneLabel.color = new Color(1f, 1f, 1f, 0.0f);
    uTools.uTweenAlpha.Begin(this._sceneLabel.gameObject, 1f, 0.0f, 0.0f, 1f);
  }

  private LabelInfo GetLabelInfo(string lName) {
    foreach(LabelInfo labelInfo in this._labelInfoList) {
      // The first label with a matching name wins.
      if(labelInfo.labelName == lName) {
        return labelInfo;
      }
    }
    return null;
  }

  public void DrawOrder() {
    // Finds the dialog by its exact clone name and reparents it under the menu, keeping its local
    // transform because worldPositionStays is false.
    GameObject gameObject = GameObject.Find("MUContentDialog(Clone)");
    gameObject.transform.SetParent(this._uiMenu.transform, false);
  }

  [Serializable]
  public class LabelInfo {
    public string labelName;
    public Sprite labelImage;
  }
}
