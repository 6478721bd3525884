/*
 * Runs the costume and act creation scene. SetupScene hooks up the result canvas's events and
 * shows the top menu. After that, any canvas can request a switch through the static
 * ChangeCanvasAction. The request is only stored; the next Update starts a coroutine that fades a
 * full-screen image in, swaps the visible canvas and background behind it, and fades the image out
 * again. Confirming a creation dialog runs a longer performance coroutine: it hides the listed
 * cameras, spawns an animated object far to the side, waits for a click, then restores everything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MUCreateCostumeManager : MUScene {
	#region constant
	/// <summary>
	/// Length in seconds of each half of a canvas fade, so a full switch takes about 0.4 s.
	/// </summary>
	private readonly float _defaultDelayTime = 0.2f;
	#endregion

	#region serialize
	[SerializeField]
	private MUCreateCostumeBackGround _bgCanvas;
	[SerializeField]
	private MUCreateCostumeTopMenu _topMenuCanvas;
	[SerializeField]
	private MUCreateCostumeCreateCostume _createCostumeCanvas;
	[SerializeField]
	private MUCreateCostumeCreateAct _createActCanvas;
	[SerializeField]
	private MUCreateCostumeResultItem _resultItemCanvas;
	[SerializeField]
	private MUCreateCostumeCharacterManager _characterCanvas;
	[SerializeField]
	private MUCreateCostumeUIMenu _uiCanvas;
	[SerializeField]
	private List<MUBaseCanvas> _changeCanvasList;
	[SerializeField]
	private GameObject _showObj;
	/// <summary>
	/// Turned off while the performance object plays and turned back on after it is destroyed.
	/// </summary>
	[SerializeField]
	private List<Camera> _cameraList;

	/// <summary>
	/// Canvas currently shown. It is the fading-out side of the next switch and is updated only
	/// after ChangeCanvas finds a target canvas.
	/// </summary>
	public static MUCreateCostume_CHANGE_CANVAS _currentCanvas;


	#endregion

	#region property

	/// <summary>
	/// Pending switch target and flag, static so canvases can request a switch without a reference
	/// to this manager. If several requests arrive before the next Update, only the last target is
	/// used.
	/// </summary>
	private static MUCreateCostume_CHANGE_CANVAS _setCanvas;
	private static bool _isChangeAction;
	private int index = 1;
	private int bNum = 1;
	#endregion
	#region override

	/// <summary>
	/// Setup finishes at once, so progress goes straight to 1.0 before completion runs; null
	/// callbacks are skipped.
	/// </summary>
	public override void SetupScene (object data, Action<float> progress, Action completion)
	{
		Init ();
		if (progress != null) {
			progress (1.0f);
		}
		if (completion != null) {
			completion ();
		}
	}

	#endregion


	private void Init(){
		// The result canvas raises these events from its detail and repeat buttons, so they are
		// subscribed before anything is shown.
		_resultItemCanvas.ShowDetailCharacter += _characterCanvas.SetDetailActive;
		_resultItemCanvas.CreateCostume += ShowCreatePerformance;
		_resultItemCanvas.CreateAct += ShowCreateActPerformance;
		this._characterCanvas.SetCameraActive (false);
		_isChangeAction = false;
		_currentCanvas = MUCreateCostume_CHANGE_CANVAS.TOP_MENU;
		this.ShowCanvas (_topMenuCanvas);

	}

	private void Start(){
		// Progress is sent to the shared progress view, which is hidden once setup completes.
		this.SetupScene(null, (value) => {
			MUProgressView.progress = value;
		}, MUProgressView.Hide);
	}

	private void Update(){
		// The coroutine clears the flag before its first yield, so each request starts one switch
		// rather than one per frame.
		if (!_isChangeAction) {
			return;
		}
		StartCoroutine(coChangeCanvas ());
	}

	// change canvas 
	public static void ChangeCanvasAction (MUCreateCostume_CHANGE_CANVAS c){
		_setCanvas = c;
		_isChangeAction = true;
	}

	/// <summary>
	/// Maps the enum to its canvas. Values without a case give null, which ChangeCanvas treats as
	/// staying on the current canvas.
	/// </summary>
	private MUBaseCanvas GetCanvas(MUCreateCostume_CHANGE_CANVAS target){
		switch (target) {
		case MUCreateCostume_CHANGE_CANVAS.TOP_MENU:
			return _topMenuCanvas;
		case MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME:
			return _createCostumeCanvas;
		case MUCreateCostume_CHANGE_CANVAS.CREATE_ACT:
			return _createActCanvas;
		case MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM:
			return _resultItemCanvas;
		default:
			return null;
		}
	}

	private void ChangeCanvas(){
		MUBaseCanvas next = this.GetCanvas (_setCanvas);
		if (next == null) {
			return;
		}
		this.ShowCanvas (next);
		// Recorded only after the canvas is shown, so a null lookup leaves the current canvas
		// unchanged.
		_currentCanvas = _setCanvas;

	}

	private IEnumerator coChangeCanvas(){
		_isChangeAction = false;

		// The bool sets whether the background canvas shows: on for the two creation canvases, off
		// for the top menu and the results. Targets outside these four cases do nothing.
		switch (_setCanvas) {
		case MUCreateCostume_CHANGE_CANVAS.TOP_MENU:
			yield return StartCoroutine (coChangeCanvasAction (_currentCanvas, _setCanvas, false));
			break;

		case MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME:
			yield return StartCoroutine(coChangeCanvasAction (_currentCanvas, _setCanvas, true));
			break;

		case MUCreateCostume_CHANGE_CANVAS.CREATE_ACT:
			yield return StartCoroutine(coChangeCanvasAction (_currentCanvas, _setCanvas, true));
			break;

		case MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM:
			yield return StartCoroutine(coChangeCanvasAction (_currentCanvas, _setCanvas, false));
			break;
		}

	}

	private IEnumerator coChangeCanvasAction (MUCreateCostume_CHANGE_CANVAS from_, MUCreateCostume_CHANGE_CANVAS to_, bool isBGActive){
		MUBaseCanvas current = this.GetCanvas (from_);
		MUBaseCanvas next = this.GetCanvas (to_);
		// Buttons on both canvases stay disabled for the whole transition, so a tap mid-fade
		// cannot queue another switch.
		current.SetButtonEnable (false);
		next.SetButtonEnable (false);

		_uiCanvas.fadeImage.enabled = true;
		// Fades the image from alpha 0 to 1 over 0.2 s. The wait below lets it cover the screen
		// before the swap happens behind it.
		uTools.uTweenAlpha.Begin (this._uiCanvas.fadeImage.gameObject, this._defaultDelayTime, 0.0f, 0f, 1.0f);
		yield return new WaitForSeconds (this._defaultDelayTime);
		// Group alpha is set directly because a canvas switched away from earlier was left at
		// alpha 0.
		current.group.alpha = 0.0f;
		next.group.alpha = 1.0f;
		_bgCanvas.SetActive (isBGActive);
		// ChangeCanvas reads the static _setCanvas rather than to_; the two match here because
		// coChangeCanvas passes _setCanvas.
		ChangeCanvas ();
		uTools.uTweenAlpha.Begin (this._uiCanvas.fadeImage.gameObject, this._defaultDelayTime, 0.0f, 1.0f, 0f);
		yield return new WaitForSeconds (this._defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;

		current.SetButtonEnable (true);
		next.SetButtonEnable (true);
	}

	/// <summary>
	/// Matching is by canvasName, so every list entry with the target's name is shown.
	/// </summary>
	private void ShowCanvas (MUBaseCanvas targetCanvas){
		foreach (MUBaseCanvas o in _changeCanvasList) {
			bool active = (o.canvasName == targetCanvas.canvasName) ? true : false;
			o.gameObject.SetActive (active);
		}

		// Checks the pending target rather than targetCanvas, so the character camera goes off
		// whenever the top menu is the requested destination.
		if (MUCreateCostume_CHANGE_CANVAS.TOP_MENU == _setCanvas) {
			_characterCanvas.SetCameraActive (false);
		}
	}

	#region Create Act
	public void ShowCreateActPerformance(){
		// Only the confirm callback starts the performance; the cancel callback is empty.
		// DrawOrder runs right after the dialog opens, not after confirming.
		MUDialogs.ShowDetailedConfirmation("エンヌを消費してアクトを習得しますか？", "\n必要エンヌ3000\n", () => {
			StartCoroutine(coShowCreateActPerformance());
		}, "習得する", () => {
		}, "やめる", null);
		this._uiCanvas.DrawOrder ();
	}

	private IEnumerator coShowCreateActPerformance(){

		// Short pause after confirming. A 1 s fade to opaque follows, and the 0.98 s wait ends
		// just before that tween finishes.
		yield return new WaitForSeconds(0.1f);
		// 初回終了するまでタッチを効かないように
		_uiCanvas.fadeImage.enabled = true;
		uTools.uTweenAlpha.Begin (this._uiCanvas.fadeImage.gameObject, 1f, 0.0f, 0f, 1.0f);
		yield return new WaitForSeconds (0.98f);
		// 演出生成
		_characterCanvas.SetEffectEnable(false);
		_characterCanvas.SetCharPosX(1.5f, 0f);
		_uiCanvas.UpdateSceneLabel("ResultAccessory");

		// Canvases are toggled directly here rather than through ChangeCanvasAction, so
		// _currentCanvas is not changed by the performance.
		UUExt.SetActive(this._topMenuCanvas, false);
		UUExt.SetActive(this._createCostumeCanvas, false);
		UUExt.SetActive(this._createCostumeCanvas, false);
		UUExt.SetActive(this._createActCanvas, false);
		UUExt.SetActive(this._resultItemCanvas, true);
		// Marks the results as an act result, which decides which event the repeat button raises.
		this._resultItemCanvas.ShowType("act");

		foreach (var item in this._cameraList) {
			item.gameObject.SetActive (false);
		}
		// Spawned 4000 units along the x axis, away from the scene, while the listed scene cameras
		// are disabled.
		var objPerformance = Instantiate (this._showObj, Vector3.right * 4000, Quaternion.identity) as GameObject;
		var performance = objPerformance.GetComponent<MUCreateCostumeCompletionManager> ();
		performance.Init (this._createCostumeCanvas._cc.GetCurrentCharacterID (), 1);

		objPerformance.SetActive (true);

		Animator anim = objPerformance.GetComponent<Animator>();

		// Polls once per frame until the primary mouse button is pressed, with no timeout.
		while( !Input.GetMouseButtonDown( 0 ) ) {
			anim.GetCurrentAnimatorStateInfo(0);
			
			yield return null;
		}
		
		// FadeOout returns a wait in seconds, letting the spawned object finish its own fade
		// before it is destroyed.
		yield return new WaitForSeconds (performance.FadeOout());
		
		Destroy(objPerformance);
		
		foreach (var item in this._cameraList) {
			item.gameObject.SetActive (true);
		}
		
		// Fades the full-screen image back out over 0.2 s to reveal the result canvas, then
		// disables it so input reaches the canvases again.
		uTools.uTweenAlpha.Begin (this._uiCanvas.fadeImage.gameObject, this._defaultDelayTime, 0.0f, 1.0f, 0f);
		yield return new WaitForSeconds (this._defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;
	}

	#endregion
	#region CreateCostume
	public void ShowCreatePerformance(){
		MUDialogs.ShowDetailedConfirmation("エンヌを消費して\n衣装を作成依頼しますか？", "消費エンヌ\n3000", () => {
			StartCoroutine(coShowCreateCostumePerformance());
		}, "はい", () => {
		}, "いいえ", null);
		this._uiCanvas.DrawOrder ();
	}

	/// <summary>
	/// Same sequence as the act performance, except the result type is "costume", the character's
	/// rotation is reset and the scene label differs.
	/// </summary>
	private IEnumerator coShowCreateCostumePerformance(){

		yield return new WaitForSeconds(0.1f);
		// 初回終了するまでタッチを効かないように
		_uiCanvas.fadeImage.enabled = true;
		uTools.uTweenAlpha.Begin (this._uiCanvas.fadeImage.gameObject, 1f, 0.0f, 0f, 1.0f);
		yield return new WaitForSeconds (0.98f);
		// 演出生成
		_characterCanvas.SetEffectEnable(false);
		_characterCanvas.SetCharPosX(1.5f, 0f);
		_resultItemCanvas.ShowType("costume");
		_uiCanvas.UpdateSceneLabel("ResultCostume");

		UUExt.SetActive(this._topMenuCanvas, false);
		UUExt.SetActive(this._createCostumeCanvas, false);
		UUExt.SetActive(this._createActCanvas, false);
		UUExt.SetActive(this._resultItemCanvas, true);
		this._characterCanvas.ResetRotate ();
		foreach (var item in this._cameraList) {
			item.gameObject.SetActive (false);
		}
		var objPerformance = Instantiate (this._showObj, Vector3.right * 4000, Quaternion.identity) as GameObject;
		var performance = objPerformance.GetComponent<MUCreateCostumeCompletionManager> ();
		performance.Init (this._createCostumeCanvas._cc.GetCurrentCharacterID (), 1);
		
		objPerformance.SetActive (true);
		
		Animator anim = objPerformance.GetComponent<Animator>();
		
		while( !Input.GetMouseButtonDown( 0 ) ) {
			anim.GetCurrentAnimatorStateInfo(0);
			
			yield return null;
		}
		
		yield return new WaitForSeconds (performance.FadeOout());
		
		Destroy(objPerformance);
		
		foreach (var item in this._cameraList) {
			item.gameObject.SetActive (true);
		}
		
		uTools.uTweenAlpha.Begin (this._uiCanvas.fadeImage.gameObject, this._defaultDelayTime, 0.0f, 1.0f, 0f);
		yield return new WaitForSeconds (this._defaultDelayTime);
		_uiCanvas.fadeImage.enabled = false;
	}
#endregion

	#region Button Action

	/// <summary>
	/// Button handlers pass the character and UI canvases to the canvas that owns the action; that
	/// canvas then requests the actual switch.
	/// </summary>
	public void OnPushPickUpItemButton(){
		this._topMenuCanvas.OnPushPickUpItemButton (_characterCanvas, _uiCanvas);
    }

	public void OnPushCreateCostumeButton(){
		this._topMenuCanvas.OnPushCreateCostumeButton (_characterCanvas, _uiCanvas);
	}

	public void OnPushCreateActButton(){
	}

	public void OnPushRightArrow(){
		this._createCostumeCanvas.OnPushRightArrow (_characterCanvas);
	}

	public void OnPushLeftArrow(){
		this._createCostumeCanvas.OnPushLeftArrow (_characterCanvas);
	}

	public void OnPushChangeCreateActButton(){
		this._createCostumeCanvas.OnPushChangeCreateActButton (_uiCanvas, _characterCanvas);

	}

	public void OnPushChangeCreateCostumeButton(){
		this._createActCanvas.OnPushChangeCreateCostumeButton (_characterCanvas, _uiCanvas);
	}


	#endregion


}
