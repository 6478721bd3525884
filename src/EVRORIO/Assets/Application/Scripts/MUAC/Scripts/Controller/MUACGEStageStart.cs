/*
 * Stage-start event that puts its actor under a controller and drives the shared main camera from
 * its own camera. Assigning mainCamera copies the skybox and sets the look-at and lerp homes.
 * After that, FixedUpdate copies the transform and field of view every fixed step. OnDestroy
 * unlinks the actor and the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUACGEStageStart : MUACActorEvent
{
	[SerializeField]
	MUActorController _actorController;

	[SerializeField]
	Camera _mainCamera;

	[SerializeField]
	Skybox _skybox;

	// 新しいカメラ手順
	protected MUACMainCamera _acMainCamera;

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
				if (_skybox != null)
				{
					// Uses the shared camera's skybox material so the start scene matches it.
					_skybox.material = _acMainCamera.skybox.material;
				}
				if (_mainCamera != null)
				{
					// 初期カメラでの処理
					// カメラを親にしない
					// 遷移カメラの親にはせずに、SUB を更新していく
					var LookAt = _mainCamera.GetComponent<MULookAt>();
					var LerpPosition = _mainCamera.GetComponent<MULerpPosition>();
					LookAt.home.SetTransform(_acMainCamera.transform);
					LerpPosition.home.SetTransform(_acMainCamera.transform);
				}
			}
		}
	}

	protected override void UpdateActor()
	{
		base.UpdateActor();

		if (_actorController != null)
		{
			// The actor is parented without keeping its world position, so it takes the
			// controller's local space.
			_actorController.actor = _actor;
			_actor.SetParent(_actorController.transform, false);
		}
	}

	public void Pause()
	{
		animator.speed = 0f;
	}

	protected override void OnDestroy()
	{
		if (_actorController != null)
		{
			// Unlinks the actor before base cleanup so the controller keeps no reference to it.
			_actorController.actor = null;
		}
		_acMainCamera = null;

		base.OnDestroy();
	}

	/// <summary>
	/// The field of view is copied here too, unlike the finish event, which relies on its lerp
	/// component.
	/// </summary>
	void FixedUpdate()
	{
		// MainCamera 更新
		if (_acMainCamera != null && _mainCamera != null)
		{
			_acMainCamera.transform.SetTransform(_mainCamera.transform);
			_acMainCamera.fieldOfView = _mainCamera.fieldOfView;
		}
	}
}
