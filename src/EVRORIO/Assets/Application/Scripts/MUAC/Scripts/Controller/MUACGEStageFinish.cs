/*
 * Stage-finish event that keeps a shared main camera in step with this event's own camera rig.
 * Assigning the camera target or the main camera copies transforms into the look-at and lerp
 * components and updates them at once. After that, a fixed loop started in Awake runs UpdateCamera
 * every fixed step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MUACGEStageFinish : MUACGameEvent
{
	[SerializeField]
	Camera _mainCamera;

	[SerializeField]
	Transform _cameraTarget;

	[SerializeField]
	MULookAt _lookAt;

	[SerializeField]
	MULerpPosition _lerpPosition;

	[SerializeField]
	MULerpFieldOfView _lerpFieldOfView;

	protected MUACMainCamera _acMainCamera;

	protected Transform _cameraTargetOriginal;
	
	public Transform cameraTargetOriginal
	{
		get
		{
			return _cameraTargetOriginal;
		}
		set
		{
			_cameraTargetOriginal = value;

			// The target is only copied when both transforms exist, so setting null just clears
			// the stored value.
			if (_cameraTarget != null && _cameraTargetOriginal != null)
			{
				_cameraTarget.SetTransform(_cameraTargetOriginal);
				_lerpPosition.UpdatePosition();
				_lookAt.UpdateRotation();
				UpdateCamera();
			}
		}
	}
	
	public MUACMainCamera mainCamera
	{
		get
		{
			return _acMainCamera;
		}
		set
		{
			_acMainCamera = value;

			if (_acMainCamera != null)
			{
				_lerpFieldOfView.home = _acMainCamera.camera;
				_lookAt.home.SetTransform(_acMainCamera.transform);
				_lerpPosition.home.SetTransform(_acMainCamera.transform);
				_lookAt.UpdateRotation();
				_lerpPosition.UpdatePosition();
				UpdateCamera();
			}
			else
			{
				// Clearing the field-of-view home stops it from driving a camera that is no longer
				// assigned.
				_lerpFieldOfView.home = null;
			}
		}
	}

	public void Pause()
	{
		animator.speed = 0f;
	}

	void Awake()
	{
		this.FixedLoop(() => {
			UpdateCamera();
			return true;}, true);
	}

	/// <summary>
	/// This replaces the base Completion without the autoDestroy check, so finishing never destroys
	/// this object here.
	/// </summary>
	public override void Completion()
	{
		if (_completion != null)
		{
			_completion();
		}
	}

	protected override void OnDestroy()
	{
		_acMainCamera = null;

		base.OnDestroy();
	}

	/// <summary>
	/// The target and homes are updated before the main camera copies _mainCamera, so the copy
	/// reflects this step's rig.
	/// </summary>
	void UpdateCamera()
	{
		// カメラターゲット
		if (_cameraTarget != null && _cameraTargetOriginal != null)
		{
			_cameraTarget.SetTransform(_cameraTargetOriginal);
		}

		// 新しいカメラ手順
		if (_acMainCamera != null)
		{
			// 注視点位置更新
			_lookAt.home.SetTransform(_acMainCamera.transform);

			// カメラ位置更新
			_lerpPosition.home.SetTransform(_acMainCamera.transform);
		}
		
		// MainCamera 更新
		if (_acMainCamera != null && _mainCamera != null)
		{
			_acMainCamera.transform.SetTransform(_mainCamera.transform);
		}
	}
}
