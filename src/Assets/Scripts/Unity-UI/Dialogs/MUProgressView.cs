/*
 * Shows one loading overlay with a progress bar, built from the UI/MUUIProgressView prefab and
 * placed under the dialog root, or else under the first Canvas found. The static _onlyView field
 * holds the live instance. Show creates a view only when none exists, Hide starts the fade-out and
 * clears the field at once, and setting progress creates a view on demand. Each instance adds a
 * background filter in Awake. PlayShow and PlayHide then animate scale and alpha every frame, and
 * the hide animation destroys the object when it finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UU;

/// \ingroup UI
/// \defgroup MUProgressView
/// @{
/// /// \ingroup MUProgressView
/// \defgroup MUProgressView_UI UI
/// @}
/// @}
///	@brief	プログレスビュー
///	@details ローディング用のビュー
/// \ingroup MUProgressView
public class MUProgressView : MUUIWidget
{
	/// <summary>
	/// Bar width at progress 1; the getter divides by it and the setter lerps up to it.
	/// </summary>
	const float barWidthMax = 264.0f;

	[SerializeField]
	protected MUUIWidget _body;
	[SerializeField]
	private RectTransform _progressBar;

	//	Widget group that "stops the interaction"
	private MUUIWidget _disableFilter;

	bool _hide;
	/// <summary>
	/// The one shown instance; null means no progress view is up.
	/// </summary>
	static MUProgressView _onlyView;

	///	@brief 	プログレスバーの表示のインスタンスの生成
	///	@details プレハブからはじめから用意されているものをStaticのメソッドを用いて作成する
	///	@return プログレスバーの表示
	///	\ingroup MUProgressView_UI
	public static MUProgressView LoadAndInstantiate ()
	{
		GameObject res = Resources.Load<GameObject> ("UI/MUUIProgressView");
		MUProgressView result;

		if (res != null) {
			GameObject obj = GameObject.Instantiate (res);
			result = obj.GetComponent<MUProgressView> ();

			//	Set layer
			GameObject uiDialogRoot = MUDialog.dialogRoot;
			if (uiDialogRoot == null) {
				Canvas canvas = GameObject.FindObjectOfType<Canvas> ();
				if (canvas != null) {
					uiDialogRoot = canvas.gameObject;
				}
			}

			if (uiDialogRoot != null) {
				result.ActionForAll (o => {
					o.layer = uiDialogRoot.gameObject.layer;
				});
	            
				obj.transform.SetParent (uiDialogRoot.transform, false);
			}
		} else {
			result = null;
		}
        
		Hide ();
		_onlyView = result;

		return result;
	}

	///	@brief 	プログレスバーの表示
	///	@details プレハブからはじめから用意されているものを追加して、プログレスバーを表示させる
	///	\ingroup MUProgressView_UI
	public static void Show (Action onDidShow= null)
	{
		if (_onlyView != null) {
			return;
		}

		MUProgressView obj = LoadAndInstantiate ();
		obj.PlayShow (onDidShow);
	}

	///	@brief 	プログレスバーの非表示
	///	@details ここではプログレスビューの非表示を行う
	///	\ingroup MUProgressView_UI
	public static void Hide ()
	{
		if (_onlyView != null) {
			_onlyView.PlayHide ();
			_onlyView = null;
		}
	}

	///	@brief	プログレスービューが現在表示されているかどうか
	public static bool shownProgress {
		get{ return _onlyView != null; }
	}

	///	@brief	プログレスビューの進捗
	///	@details ここではプログレスビューの進捗を返す
	///	@param[in,out]	progress	プログレスの設定
	///	@return プログレスビューの進捗
	///	\ingroup MUProgressView_UI
	public static float progress {
		get{ 
			if (_onlyView != null) {
				// Reverse of the setter: a width of 143 reads as 143 / 264 ≈ 0.54, and because the
				// setter's minimum width is 22, setting 0 reads back as about 0.083.
				return _onlyView._progressBar.sizeDelta.x / barWidthMax;
			}
			return 0;
		}
		set { 
			if (_onlyView == null) {
				Show ();
			}
			if(_onlyView != null){
				// Maps progress 0..1 onto widths 22..264, so 0.5 gives 22 + 0.5 × 242 = 143;
				// Mathf.Lerp clamps values outside 0..1.
				_onlyView._progressBar.SetWidth (Mathf.Lerp (22.0f, barWidthMax, value));
			}
			
		}
	}

	// Use this for initialization
	protected virtual void Awake ()
	{

		AddBGFilter ();

		// Body and filter start invisible and the body at zero scale, so PlayShow animates in from
		// nothing; AddBGFilter must run first because this uses _disableFilter.
		Reset ();
	}

	protected virtual void Reset ()
	{

		_body.alpha = 0;
		_body.transform.localScale = Vector3.zero;
		_disableFilter.alpha = 0;
	}

	private void AddBGFilter ()
	{
		GameObject res = Resources.Load<GameObject> ("Dialog/MUDialogBGFilter");
		if (res != null) {
			_disableFilter = this.AddChild<MUUIWidget> (res);
			_disableFilter.transform.SetSiblingIndex (0);
		}
	}

	protected void PlayShow (Action onDidShow)
	{
		Transform target = _body.gameObject.transform;

		UUUpdates updates = new UUUpdates ();
		updates.Play (new List<UUUpdate> () {
			UUUpdateQueues.New(UUStandardAnimation.GetBounce (0.4f, target.localScale, Vector3.one, value=>{
				target.localScale = value;
			})),
			UUStandardAnimation.GetLinear (0.1f, 0.05f, _body.alpha,1, value => {
				_body.alpha = value;
			}),
			UUStandardAnimation.GetLinear (0.4f, 0.0f,0, 1, value => {
				// The filter only ever reaches a quarter alpha, dimming what is behind it.
				_disableFilter.alpha = value*0.25f;
			})
		},
		finished => {
			if (onDidShow != null) {
				onDidShow ();
			}
		});

		this.Loop (() => updates.Update (Time.deltaTime), true);
	}

	protected void PlayHide ()
	{
		// Stops a second hide on the same instance from starting another animation and a second
		// Destroy.
		if (_hide == true) {
			return;
		}
		_hide = true;

		Transform target = _body.gameObject.transform;

		UUUpdates updates = new UUUpdates ();
		updates.Play (new List<UUUpdate> () {
			UUStandardAnimation.GetEaseInOut (0.3f, target.localScale, Vector3.zero, value => {
				target.localScale = value;
			}),
			UUStandardAnimation.GetLinear (0.1f, 0.05f, _body.alpha, 0, value => {
				_body.alpha = value;
			}),
			UUStandardAnimation.GetLinear (0.3f, 0.0f,0, 1, value => {
				_disableFilter.alpha = value*0.25f;
			})
		},
		finished => {
			OnHideComplete ();
		});

		this.Loop (() => updates.Update (Time.deltaTime), true);
	}

	void OnHideComplete ()
	{
		Destroy (this.gameObject);
	}


}
