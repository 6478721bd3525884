/*
 * Runs the costume-making scene. SetupScene fetches recipe, item and voice data, then queues icon,
 * button-image and tutorial textures. It then requests master data for every costume id found in
 * the recipes and, once everything has loaded, opens the first canvas. Canvas switches are posted
 * through static fields by ChangeCanvasAction, and Update picks them up and runs a fade coroutine.
 * Making a costume deducts materials locally, calls the server and plays a performance prefab. It
 * then shows either the new costume or a chain of material dialogs and reloads the recipes.
 */
using Weltavan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using uTools;
using UU;

using UnityEngine.UI;

using static UUResources;
using static UUServerApi;
using static Weltavan.ServerApi.SApis;


public class MUMakeCostumeManager : MUScene {

	/// <summary>
	/// Passed as scene data. actorId picks the toggle to select, and showCanvas becomes the current
	/// canvas.
	/// </summary>
	public class SetupData {
		public int actorId;
		public MUMAKECOSTUME_CHANGE_CANVAS showCanvas;
	}
	/// <summary>
	/// GetCanvas maps Lenght to null, so it never names a real canvas.
	/// </summary>
	public enum MUMAKECOSTUME_CHANGE_CANVAS {
		TOP_MENU,
		CREATE_COSTUME,
		Lenght,
	}

	/// <summary>
	/// Both names are loaded under "ui/" and turned into sprites for the two menu buttons.
	/// </summary>
	private const string _makeCostumeImageName = "ui_btn_make_costume";	//　画像ソースへのパス
	private const string _reinforceImageName = "ui_btn_reinforce";	//　画像ソースへのパス


	[SerializeField]
	private MUMakeCostumeUIMenu _uiCanvas = null;

	[SerializeField]
	private MUMakeCostumeBackGround _bgCanvas = null;

	[SerializeField]
	private MUMakeCostumeTopMenu _topMenuCanvas = null;

	[SerializeField]
	private MUMakeCostumeCreateCostume _createCostumeCanvas = null;

	[SerializeField]
	private MUUILoadBackground _background = null;

	[SerializeField]
	private List<MUBaseCanvas> _changeCanvasList = null;

	[SerializeField]
	private GameObject _dialogRoot = null;
	protected override GameObject GetDialogRoot() {
		return _dialogRoot;
	}

	[SerializeField]
	private GameObject _showPrefab = null;

	[SerializeField]
	private List<Camera> _cameraList = null;

	public override string bgmName {
		get {
			return "bgm_03";
		}
	}

	/// <summary>
	/// The selected toggle. Its name is parsed as an integer and used as the key for costume lists,
	/// the character-name lookup and the make request.
	/// </summary>
	private Toggle _currentToggle = null;

	/// <summary>
	/// This is the length of each half of a canvas switch: 0.2s fading in, then 0.2s fading out.
	/// </summary>
	private readonly float _defaultDelayTime = 0.2f;

	private MUMakeCostumeJWData.CostumeAllDataList _cosDataList = null;
	private JWDataList<MUCostumeMasterData> _masterCostumeDataList = null;

	/// <summary>
	/// Each sprite is named after its texture, and ShowMakeDialog looks sprites up by that name.
	/// </summary>
	private List<Sprite> _iconList = null;

	/// <summary>
	/// These fields are static so the static ChangeCanvasAction can post a request. Update consumes
	/// the request on a later frame.
	/// </summary>
	public static MUMAKECOSTUME_CHANGE_CANVAS _currentCanvas;
	private static MUMAKECOSTUME_CHANGE_CANVAS _setCanvas;
	private static bool _isChangeAction;
	private static Action _action;

	private Dictionary<MUVoiceJWData.VoiceSituationData, AudioClip> _voiceDic = null;

	[SerializeField]
	private Image _makeCostumeImage = null;

	[SerializeField]
	private Image _reinforceImage = null;

	public override void SetupScene(object data, Action<float> progress, Action completion) {
		MUVoiceJWData.VoicePlayData voicePlayData = null;

		var actor2d = _uiCanvas.actor2d;

		MUServerApi.instance.InvokeWWW(new IApi [] {
				new Weltavan.ServerApi.SApis.MakeCostume.RecipeData((api, responce) => {

				// Progress moves through 0.05, 0.1 and 0.15 as each call returns, then reaches 0.2
				// with the master data.
				progress(0.05f);

				// Recipes that are already loaded are kept.
				if(_cosDataList == null) {
					_cosDataList = JWData.Create<MUMakeCostumeJWData.CostumeAllDataList> (responce.data);
				}

			}),

			new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) => {
				progress(0.1f);
				var itemDataList = JWData.Create<MUItemDataList>(response.data);
				MUGameManager.instance.ownUserData.SetItems( itemDataList.itemList);
			}),

			new Weltavan.ServerApi.SApis.Voice.SituationList("make_costume", (api, responce) => {
				progress(0.15f);
				var voiceData = MUVoiceJWData.VoiceSituationDataList.CreateWithResponseData(responce.data);
				if(voiceData != null) {
					voicePlayData = MUVoiceJWData.VoicePlayData.GetPlayData(voiceData);
					if(voicePlayData != null) {
						actor2d.voicePlayData = voicePlayData.GetSTDataList(MUChara.ID.Kate);
					}
				}
			}),
			}
			, () => {

				_iconList = new List<Sprite>();

				var requests = new List<IRequest>(); 

				foreach(var itemData in MUGameManager.instance.ownUserData.items) {

					// Items with an empty resourceId have no icon to load.
					if( itemData.resourceId.Length == 0)
						continue;
					requests.Add(new Request<Texture2D>(
								Path.Combine("icon", itemData.resourceId), (result) => {
								// A failed icon load adds nothing, so _iconList may lack some
								// icons.
								if(result.code == Result.Code.Ok) {
								var rect = new Vector2(result.asset.width, result.asset.height);
								var icon =  Sprite.Create(result.asset, new Rect(Vector2.zero, rect),Vector2.one / 2);
								icon.name = result.asset.name;
								_iconList.Add(icon);
								}
								}));

				}

				var costumeIdList = new List<int>();
				var iconStrings = new List<string>();

				// Ids are collected without duplicates. For example, two recipes that both use
				// costumeId 5 add it once.
				foreach(var CostumeData in _cosDataList.costumeDataList){

					foreach(var item in CostumeData.costumeList){

						if(!iconStrings.Contains(item.resourceId))
							iconStrings.Add(item.resourceId);

						if(!costumeIdList.Contains(item.costumeId))
							costumeIdList.Add(item.costumeId);
					}
				}

				requests.Add(new Request<Texture2D>(
							"ui/" + _makeCostumeImageName, (result) => {
							var rect = new Vector2(result.asset.width, result.asset.height);
							var a =  Sprite.Create(result.asset, new Rect(Vector2.zero, rect),Vector2.one / 2);
							a.name = result.asset.name;
							_makeCostumeImage.sprite = a;
							}));
				requests.Add(new Request<Texture2D>(
							"ui/" + _reinforceImageName, (result) => {
							var rect = new Vector2(result.asset.width, result.asset.height);
							var a =  Sprite.Create(result.asset, new Rect(Vector2.zero, rect),Vector2.one / 2);
							a.name = result.asset.name;
							_reinforceImage.sprite = a;
							}));

				foreach(var icon in iconStrings){
					requests.Add(new Request<Texture2D>(
								Path.Combine("icon", icon), (result) => {
								if(result.code == Result.Code.Ok) {
								var rect = new Vector2(result.asset.width, result.asset.height);
								var sprite =  Sprite.Create(result.asset, new Rect(Vector2.zero, rect),Vector2.one / 2);
								sprite.name = result.asset.name;
								_iconList.Add(sprite);
								}
								}));
				}
				var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.MakeCostume, requests);

				_background.AddResourcesRequests(requests);
				_uiCanvas.AddResourcesRequests(requests);
				actor2d.AddResourcesRequests(requests);

				if(voicePlayData != null) {
					voicePlayData.AddResourcesRequests(requests);
				}
				// The texture group only loads inside this callback, so the canvas opens after
				// master data has arrived.
				MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(
							costumeIdList, (api, response) => {
							progress(0.2f);
							_masterCostumeDataList = response.data as JWDataList<MUCostumeMasterData>;

							RequestGroup.LoadGroup(requests.ToArray(),  (result) => {

								// With SetupData, the create screen opens on the actor's toggle.
								// Without it, the top menu opens with toggle "2" preselected.
								if(data != null) {
								var d = data as SetupData;
								_uiCanvas.UpdateSceneLabel("CreateCostume");
								_uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME);
								// _currentToggle is still null here, so OnPushRarityButton builds
								// the list and switches the toggle on.
								OnPushRarityButton(_createCostumeCanvas.GetToggle(d.actorId));
								_currentCanvas = d.showCanvas;
								}
								else{
								_uiCanvas.UpdateSceneLabel("TopMenu");
								_uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU);
								OnPushRarityButton(_createCostumeCanvas.GetToggle(2));
								_currentCanvas = MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU;
								}
								// Clears any switch posted during loading, so Update does not fade
								// over the first canvas.
								_isChangeAction = false;
								ShowCanvas(GetCanvas(_currentCanvas));
								completion();
								MUTutorialSlide.Show(tutorialSlide);
								},
								(pv)=> {
								// Maps group progress 0..1 onto 0.2..1.0. For example, pv 0.5
								// gives 0.6.
								progress(0.2f + pv * 0.8f);
								});
}));	// Costume.MasterList
});
}	// SetupScene

	public override void StartScene() {
		base.StartScene();

		// The normal voice is not played while the tutorial is active.
		if(!MUGameManager.Tutorial.isActive) {
			_uiCanvas.actor2d.PlayVoice(MUVoiceJWData.SituationType.Normal);
		}
	}

	/// <summary>
	/// Refreshes the recipes, then the items, then reloads icons in "icon" mode Both. It fetches
	/// master data for the collected costume ids and rebuilds the list for the current toggle, and
	/// each step starts in the previous step's callback.
	/// </summary>
	private void UpdateRecipeData() {
		MUServerApi.instance.InvokeWWW(new IApi[] {
				new Weltavan.ServerApi.SApis.MakeCostume.RecipeData((api, responce) => {
					_cosDataList = JWData.Create<MUMakeCostumeJWData.CostumeAllDataList> (responce.data);
					}), },
				() => {

				MUServerApi.instance.InvokeWWW(new IApi [] {
						new Weltavan.ServerApi.SApis.MakeCostume.ItemData((api, response) => {
							var responseData = JWData.Create<MUItemDataList>(response.data);
							MUGameManager.instance.ownUserData.SetItems(responseData.itemList);
							}),}, () => {
							var requests = new List<IRequest>(); 
							foreach(var _itemData in MUGameManager.instance.ownUserData.items) {

								requests.Add(new Request<Texture2D>(
											_itemData.resourceId, (result) => {
											if(result.code == Result.Code.Ok) {
											var rect = new Vector2(result.asset.width, result.asset.height);
											var icon =  Sprite.Create(result.asset, new Rect(Vector2.zero, rect),Vector2.one / 2);
											icon.name = result.asset.name;
											if(!_iconList.Contains(icon))
												_iconList.Add(icon);
											}
											}));
							}

							var costumeIdList = new List<int>();
							var iconStrings = new List<string>();
							foreach(var CostumeData in _cosDataList.costumeDataList){

								foreach(var item in CostumeData.costumeList){

									if(!iconStrings.Contains(item.resourceId))
										iconStrings.Add(item.resourceId);

									if(!costumeIdList.Contains(item.costumeId))
										costumeIdList.Add(item.costumeId);
								}
							}
							foreach(var icon in iconStrings){
								requests.Add(new Request<Texture2D>(
											icon, (result) => {
											if(result.code == Result.Code.Ok) {
											var rect = new Vector2(result.asset.width, result.asset.height);
											var iconPath =  Sprite.Create(result.asset, new Rect(Vector2.zero, rect),Vector2.one / 2);
											iconPath.name = result.asset.name;
											_iconList.Add(iconPath);
											}
											}));
							}

							RequestGroup.LoadGroup(requests.ToArray(),"icon", LoadMode.Both,  (result) => {
								MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Costume.MasterList(costumeIdList,(api, response) => {
									_masterCostumeDataList = null;
									_masterCostumeDataList = response.data as JWDataList<MUCostumeMasterData>;
									OnPushRarityButton(_currentToggle);
									}));	// Costume.MasterList
								});
							});	// ItemData
				});
	}

/// <summary>
/// A pending switch starts one coroutine, and coChangeCanvas clears the flag at once, so one
/// request runs once.
/// </summary>
void Update() {
	if(!_isChangeAction) return;
	StartCoroutine(coChangeCanvas());
}

/// <summary>
/// A second call before the next Update overwrites the target and the action, so only the latest
/// request runs.
/// </summary>
public static void ChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS c, System.Action action = null) {

	_setCanvas = c;
	_isChangeAction = true;
	_action = null;
	_action = action;

}

/// <summary>
/// Returns null for Lenght and for any other value, and ChangeCanvas then does nothing.
/// </summary>
private MUBaseCanvas GetCanvas(MUMAKECOSTUME_CHANGE_CANVAS target) {
	//全画面追加するごとに追記
	switch(target) {
		case MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU:
			return _topMenuCanvas;
		case MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME:
			return _createCostumeCanvas;

#pragma warning disable 162
		case MUMAKECOSTUME_CHANGE_CANVAS.Lenght:
		default:
			break;
#pragma warning restore 162
	}

	return null;
}

/// <summary>
/// _currentCanvas is updated here after a switch, and otherwise only in SetupScene.
/// </summary>
private void ChangeCanvas() {

	var targetCanvas = GetCanvas(_setCanvas);

	if(targetCanvas == null) {
		return;
	}

	ShowCanvas(targetCanvas);
	_currentCanvas = _setCanvas;
}

private IEnumerator coChangeCanvas() {

	// The flag is cleared before the first yield, so later frames do not start a second fade while
	// this one runs.
	_isChangeAction = false;

	//全画面追加するごとに追記
	switch(_setCanvas) {
		case MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU:
			{
				yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas,  _action));
			}
			break;
		case MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME:
			{
				yield return StartCoroutine(coChangeCanvasAction(_currentCanvas, _setCanvas,  _action));
			}
			break;

	}
}

/// <summary>
/// From and to are read when the coroutine starts. Buttons on both canvases stay disabled for the
/// whole 0.4s transition.
/// </summary>
private IEnumerator coChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS from_, MUMAKECOSTUME_CHANGE_CANVAS to_, Action action = null) {

	var current = GetCanvas(from_);
	var next = GetCanvas(to_);

	current.SetButtonEnable(false);
	next.SetButtonEnable(false);

	_uiCanvas.fadeImage.enabled = true;
	uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 0f,  1f);

	yield return new WaitForSeconds(_defaultDelayTime);

	// The alphas are swapped while the overlay is opaque, so the change is hidden.
	current.group.alpha = 0;
	next.group.alpha = 1;

	// The action runs mid-fade, which is where callers update the scene label and guide.
	if(action != null) {
		action();
	}

	ChangeCanvas();

	uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, _defaultDelayTime, 0f, 1,  0f);

	yield return new WaitForSeconds(_defaultDelayTime);

	_uiCanvas.fadeImage.enabled = false;
	current.SetButtonEnable(true);
	next.SetButtonEnable(true);
}

/// <summary>
/// Canvases are matched by canvasName. Every listed canvas whose name matches is activated and all
/// the others are deactivated.
/// </summary>
private void ShowCanvas(MUBaseCanvas targetCanvas) {

	foreach(var c in _changeCanvasList) {
		var active = (c.canvasName == targetCanvas.canvasName) ? true : false;
		c.gameObject.SetActive(active);
	}

}

/// <summary>
/// A name such as "2" selects GetCostumeDataList(2).
/// </summary>
public void OnPushRarityButton(Toggle t) {

	// On the first call the list is always built and the toggle forced on.
	if(_currentToggle == null) {
		var list = _createCostumeCanvas.CreateItemList(_cosDataList.GetCostumeDataList(Int32.Parse(t.name)), _iconList, _masterCostumeDataList);

		_createCostumeCanvas.SetItemCount(list);
		_currentToggle = t;
		t.isOn = true;
	}
	else {
		if(t.isOn) {
			var list = _createCostumeCanvas.CreateItemList(_cosDataList.GetCostumeDataList(Int32.Parse(t.name)), _iconList, _masterCostumeDataList);
			_createCostumeCanvas.SetItemCount(list);
			_currentToggle = t;
		}
		else {
			// Turning a toggle off only clears the list. The toggle turned on next rebuilds it,
			// and _currentToggle keeps its old value until then.
			_createCostumeCanvas.DestoryItemList();
		}
	}
}

private void ShowMakeDialog(MUCostumeData info) {


	Sprite costumeSprite = null;

	foreach(var item in _iconList) {
		if(item.name == info.appearanceId.ToString()) {
			costumeSprite = item;	
		}
	}


	MUCommonItemInfoDialog.ShowDefaultCDDialog(info,
			"作製完了",
			"閉じる",
			completion: null
				);

	_uiCanvas.SetImageDraw();
}

/// <summary>
/// cname stays null when the toggle's number has no entry in characterID.
/// </summary>
private void ShowMakePreViewDialog(MUMakeCostumeListItemView.MakeItemInfo info) {


	string cname = null;

	MUADCharacterID.characterID.TryGetValue(Int32.Parse(_currentToggle.name), out cname);

	MUMakeCostumeDialogs.ShowCreateConfirm(
			cname,
			info.costumeData,
			()=>{
			var ownData = MUGameManager.instance.ownUserData;

			// Owned counts drop locally before the server call. For example, a have of 10 with num
			// 3 becomes 7.
			foreach(var material in info.costumeData.materialList) {
			var value = ownData.items.AtId(material.itemId).have;
			ownData.items.AtId(material.itemId).have = value - material.num;
			}

			_uiCanvas.SetImageDraw();

			StartCoroutine(coShowPerformance(info.costumeData));
			}
			);
}

public void OnPushMakeButton(MUUIListViewController liv) {

	var info = liv.selectedInfo as MUMakeCostumeListItemView.MakeItemInfo;

	ShowMakePreViewDialog(info);
}

/// <summary>
/// Shows one dialog per item. Each close removes the first entry and recurses, so three items give
/// three dialogs in turn. An empty list returns at once.
/// </summary>
private void ShowGetMaterialDialogLoop(List<MUItemData> itemDataList) {
	if(itemDataList.Count == 0) {
		return;
	}

	var item = itemDataList[0];
	MUCommonItemInfoDialogContent.Show("素材アイテム", item.resourceId, item.name, item.itemType, "プレゼントボックスに送られます", item.num, ()=>{
			itemDataList.RemoveAt(0);
			ShowGetMaterialDialogLoop(itemDataList);
			},"OK");
}

/// <summary>
/// Fades the overlay in, hides the scene cameras and sends the make request. It then plays the
/// performance prefab until a click, waits for the server result and shows it, then restores the
/// cameras and fades the overlay out.
/// </summary>
private IEnumerator coShowPerformance(MUMakeCostumeJWData.MakeCostumeData data ) {
	yield return new WaitForSeconds(0.1f);
	_uiCanvas.fadeImage.enabled = true;
	uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 1f, 0f, 0f, 1f);

	// This waits for most of the 1s fade before hiding the cameras.
	yield return new WaitForSeconds(0.98f);

	foreach(var item in _cameraList) {
		item.gameObject.SetActive(false);
	}

	var sendData = new MUMakeCostumeJWData.SendMakeCostumeData(
			data.costumeId,
			Int32.Parse(_currentToggle.name),
			data.recipeId
			);

	MUCostumeData costumeData = null;
	List<MUItemData> itemDataList = null;

	MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.MakeCostume.MakeCostumed(sendData.GetJson(), (api, response) =>
			{
			var rawData = SafeValue.AsDictionary(response.data);
			var serverResult = JWData.Create<MUMakeCostumeJWData.MakedCostumeData>(rawData, "result");

			var me = MUGameManager.instance.ownUserData;

			// A missing grade, or a grade that changed, yields a costume. An unchanged grade
			// instead fetches the content group for givedMaterialId and keeps the item list of its
			// first group.
			if(serverResult.grade == null || serverResult.grade.after != serverResult.grade.before) {

			var targetCostume = me.costumes.AtId(serverResult.costumeData.id);

			// A new costume is added. An existing one is updated in place and read back, so
			// costumeData points at the stored instance.
			if(targetCostume == null) {
			MUGameManager.instance.ownUserData.SafeAddCostume(serverResult.costumeData);
			costumeData = serverResult.costumeData;
			costumeData.UpdateMasterData();
			}
			else {
			me.UpdateCostumeData(serverResult.costumeData);
			costumeData = me.costumes.AtId(serverResult.costumeData.id);
			costumeData.UpdateMasterData();
			}

			}
			else {
			MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Item.ContentGroup(serverResult.givedMaterialId,(api2, response2) => {
					var contentGroup = JWData.Create<JWDataList<MUContentGroup.ContentGroupList>>(SafeValue.AsDictionary(response2.data), "result");

					itemDataList = contentGroup[0].itemList;
					}));
			}

			// The recipes are reloaded after either branch, so material counts and the list match
			// the server.
			UpdateRecipeData();
			}));

	// The prefab is spawned 4000 units along x, and its manager is initialised with the recipe
	// before it is activated.
	GameObject obj = (GameObject)Instantiate(_showPrefab, Vector3.right * 4000f, Quaternion.identity);
	MUCreateCostumeCompletionManager manager = obj.GetComponent<MUCreateCostumeCompletionManager>();
	manager.Init(data);
	obj.SetActive(true);

	Animator animator = obj.GetComponent<Animator>();

	// The loop ends only on a primary mouse button press, yielding one frame per pass.
	while(true) {
		if(Input.GetMouseButtonDown(0)) {
			break;
		}

		AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo(0);
		if(animatorState.fullPathHash == Animator.StringToHash("Main.main_end")) {

		}
		yield return null;
	}

	// Waits frame by frame until a server callback sets either the costume or the item list.
	while(costumeData == null && itemDataList == null) {
		yield return null;
	}

	// If the costume is set, it is shown in preference to the material items.
	if(costumeData != null) {
		ShowMakeDialog(costumeData);
	}
	else if(itemDataList != null) {
		ShowGetMaterialDialogLoop(itemDataList);
	}

	// The wait lasts as long as the value returned by FadeOout.
	yield return new WaitForSeconds(manager.FadeOout());

	Destroy(obj);

	foreach(var item in _cameraList) {
		item.gameObject.SetActive(true);
	}

	// The overlay fades out over 1s and is disabled afterwards.
	uTools.uTweenAlpha.Begin(_uiCanvas.fadeImage.gameObject, 1f, 0f, 1f, 0f);


	yield return new WaitForSeconds(1f);

	_uiCanvas.fadeImage.enabled = false;
}
/// <summary>
/// From the top menu this leaves the scene. From the create screen it fades back to the top menu
/// and updates the label mid-fade.
/// </summary>
public void OnPushReturnButton() {
	switch(_currentCanvas) {
		case MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU:
			MUGameManager.instance.GoBackToPrevScene();
			break;
		case MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME:
			ChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU, () => {
					_uiCanvas.UpdateSceneLabel("TopMenu");
					_uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.TOP_MENU);
					});
			break;

	}
}

/// <summary>
/// The label and guide switch while the overlay is opaque.
/// </summary>
public void OnPushMakeCostumeButton() {
	ChangeCanvasAction(MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME, () => {
			_uiCanvas.UpdateSceneLabel("CreateCostume");
			_uiCanvas.UpdateGuidePos(MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME);
			});

}

/// <summary>
/// Leaves this scene with a fade transition.
/// </summary>
public void OnPushCostumeReinforceButton() {
	MUGame.ChangeScene(MUSceneID.CostumeReinforce, MUSceneTransitionType.Fade);
}


}   // MUMakeCostumeManager
