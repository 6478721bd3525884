/*
 * Top menu canvas. On Start it turns each banner sprite into a list item info for the list view.
 * Its button handlers request a canvas switch from the manager, then after a short delay set up
 * the character canvas and scene label for the destination.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MUCreateCostumeTopMenu : MUBaseCanvas {
	#region serialize
	[SerializeField]
	private MUUIListViewController _listViewController;
	[SerializeField]
	private List<Sprite> _bannerList;
	#endregion 
	// characterの座標
	private Vector2 characterPos = new Vector2(-3.4f, 0.7f);

	private void Start(){
		CreateBanner();
	}


	private void CreateBanner(){
		var infos = new List<MUUIListItemView.Info>();
		foreach (var info in this._bannerList) {
			infos.Add(new MUCreateCostumePickUpItemListView.PickUpItemInfo(info));
		}
		
		_listViewController.SetItemInfos(infos);
	}


	#region Action

	public void OnPushPickUpItemButton(MUCreateCostumeCharacterManager characterCanvas, MUCreateCostumeUIMenu uiCanvas){
		StartCoroutine(coAction(()=>{
			characterCanvas.EnableSetting(true, true, characterPos);
			uiCanvas.UpdateSceneLabel("CreateCostume");
		}, MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME));
	}

	public void OnPushCreateCostumeButton(MUCreateCostumeCharacterManager characterCanvas, MUCreateCostumeUIMenu uiCanvas){
		StartCoroutine(coAction(()=>{
			characterCanvas.EnableSetting(true, true, characterPos);
			uiCanvas.UpdateSceneLabel("CreateCostume");
		}, MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME));
	}

	public void OnPushCreateActButton(MUCreateCostumeCharacterManager characterCanvas, MUCreateCostumeUIMenu uiCanvas){
		StartCoroutine(coAction(()=>{
			characterCanvas.EnableSetting(false, false, characterPos);
			uiCanvas.UpdateSceneLabel("CreateAccessory");
		}, MUCreateCostume_CHANGE_CANVAS.CREATE_ACT));
	}



	private IEnumerator coAction(System.Action action, MUCreateCostume_CHANGE_CANVAS type){
		MUCreateCostumeManager.ChangeCanvasAction (type);
		// The manager picks up the request on its next Update and fades in over 0.2 s. The 0.19 s
		// wait therefore runs the action while the fade image is close to opaque.
		yield return new WaitForSeconds(0.19f);


		action();
	}
#endregion
}
