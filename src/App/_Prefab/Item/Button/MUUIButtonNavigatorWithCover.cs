/*
 * Hides everything inside a base rectangle except one target rectangle by sizing four cover panels
 * around the target, and attaches navigation markers to it. StartNavigation records the target and
 * camera, lays out the covers, adds a marker and stores a recovery action. EndNavigation runs that
 * action, which fades out the markers and destroys this object once the fade reports completion.
 * While the recovery action exists, StartNavigation refuses to start again, so each instance runs
 * one navigation.
 */
using System;
using UnityEngine;
using UU;

/// <summary>
/// ナビゲートするGameObjectの余白を隠します。
/// UI/MUUIButton/MUUINimation以下のButtonの計算の仕方があっていないので注意してください。
/// </summary>
[RequireComponent(typeof(MUUINavigateMarkers))]
public class MUUIButtonNavigatorWithCover : UUMonoBehaviour,MUIUIButtonNavigator
{
	[SerializeField]
	private RectTransform _baseRect = null;

	[SerializeField]
	private RectTransform _topRect = null;

	[SerializeField]
	private RectTransform _bottomRect = null;

	[SerializeField]
	private RectTransform _leftRect = null;

	[SerializeField]
	private RectTransform _rightRect = null;

	private Camera _camera = null;

	private MUUINavigateMarkers _markers = null;

	private RectTransform _target = null;

	/// <summary>
	/// Set by StartNavigation and not cleared in this class, so it marks that navigation has
	/// started; EndNavigation returns false until it exists.
	/// </summary>
	private Action<Action<bool>> _recoveryAction = null;

	public RectTransform target {
		get { return this._target; }
	}

	void Awake()
	{
		_markers = GetComponent<MUUINavigateMarkers>();
	}

	public MUUINavigateMarker AddNavi(MUUINavigateMarkers.NaviType naviType,Camera targetCamera,Transform targetTransform,Action<bool> completion = null)
	{
		// Passes _camera, which stays null until StartNavigation has run.
		return _markers.AddMarker(naviType,transform,_camera,targetCamera,targetTransform,0.5f,completion);
	}

	public MUUINavigateMarker StartNavigation(Camera camera,RectTransform target,MUUINavigateMarkers.NaviType naviType,bool dim = true,bool outsideButton = false,Action<bool> completion = null)
	{
		// A null target, or a navigation already started, yields null and leaves the covers and
		// markers untouched.
		if(target == null || _recoveryAction != null) {
			return null;
		}

		_target = target;
		_camera = camera;

		UpdateCover();

		MUUINavigateMarker marker = _markers.AddMarker(naviType,_target,outsideButton,0.5f,completion);

		// Clears the target and fades out every marker over 0.5 seconds, then forwards the fade's
		// completion flag to the caller's callback.
		_recoveryAction = (Action<bool> recoveryCompletion) => {
			_target = null;
			_markers.FadeOutAndDestroy(0.5f,completed => {
				if(recoveryCompletion != null) {
					recoveryCompletion(completed);
				}
			});
		};

		return marker;
	}

	public bool EndNavigation(Action<bool> completion = null)
	{
		if(_recoveryAction == null) {
			return false;
		}
			
		_recoveryAction(completed => {
			if(completed) {
				// The object is destroyed only when the fade completed; an interrupted fade leaves
				// it alive, but the callback still runs.
				Destroy(gameObject);
			}
			if(completion != null) {
				completion(completed);
			}
		});
		return true;
	}

	private void UpdateCover()
	{
		if(_target == null) {
			return;
		}
			
		// ターゲットの領域を取得
		Rect targetRect = _target.rect;
		// The rect keeps the target's size but is centred on its local position, so target and
		// base must share a coordinate space. For example, a 100x50 target at (30, 40) gives x
		// from -20 to 80 and y from 15 to 65.
		targetRect.center = _target.transform.localPosition;

		Rect baseRect = _baseRect.rect;

		// 上のスペースをターゲット用に切り取る
		float topHeight = baseRect.yMax - targetRect.yMax;
		if(topHeight > 0) {
			_topRect.gameObject.SetActive(true);
			_topRect.transform.localPosition = new Vector2(0,baseRect.yMax - topHeight * 0.5f);
			_topRect.sizeDelta = new Vector2(baseRect.size.x,topHeight);
		} else {
			_topRect.gameObject.SetActive(false);
		}

		// 下のスペースをターゲット用に切り取る
		float bottomHeight = targetRect.yMin - baseRect.yMin;
		if(bottomHeight > 0) {
			_bottomRect.gameObject.SetActive(true);
			_bottomRect.transform.localPosition = new Vector2(0,baseRect.yMin + bottomHeight * 0.5f);
			_bottomRect.sizeDelta = new Vector2(baseRect.size.x,bottomHeight);
		} else {
			_bottomRect.gameObject.SetActive(false);
		}

		// 左のスペースをターゲット用に切り取る
		float leftWidth = baseRect.xMax - targetRect.xMax;
		if(leftWidth > 0) {
			_leftRect.gameObject.SetActive(true);
			_leftRect.transform.localPosition = new Vector2(baseRect.xMax - leftWidth * 0.5f,0);
			_leftRect.sizeDelta = new Vector2(leftWidth,baseRect.size.y);
		} else {
			_leftRect.gameObject.SetActive(false);
		}

		// 右のスペースをターゲット用に切り取る
		float rightWidth = targetRect.xMin - baseRect.xMin;
		if(rightWidth > 0) {
			_rightRect.gameObject.SetActive(true);
			_rightRect.transform.localPosition = new Vector2(baseRect.xMin + rightWidth * 0.5f,0);
			_rightRect.sizeDelta = new Vector2(rightWidth,baseRect.size.y);
		} else {
			_rightRect.gameObject.SetActive(false);
		}
	}
}
