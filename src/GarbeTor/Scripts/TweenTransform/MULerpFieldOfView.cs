using UnityEngine;

/// <summary>
/// Each frame sets this object's camera field of view to a fixed blend between the home camera's
/// and the target value. It is not a cumulative ease: home 60, target 40, rate 0.25 gives 55, and
/// Mathf.Lerp clamps rate to 0–1.
/// </summary>
public class MULerpFieldOfView : MonoBehaviour
{
	[SerializeField] private Camera _home;
	[SerializeField] float _targetFieldOfView;
	[SerializeField] float _rate;
	/// <summary>
	/// Picks whether Update or FixedUpdate runs the blend, never both.
	/// </summary>
	[SerializeField] bool _fixedUpdate;

	private Camera _camera;

	public Camera home
	{
		get { return _home; }
		set { _home = value; }
	}

	private void Update()
	{
		if (!_fixedUpdate) {
			UpdateFieldOfView ();
		}
	}

	private void FixedUpdate()
	{
		if (_fixedUpdate) {
			UpdateFieldOfView ();
		}
	}

	public void UpdateFieldOfView()
	{
		if (_home == null) {
			return;
		}
		// The camera lookup is cached. It is tried again each call until one is found, and nothing
		// happens without a home camera.
		if (_camera == null) {
			_camera = GetComponent<Camera> ();
		}
		if (_camera != null) {
			_camera.fieldOfView = Mathf.Lerp (_home.fieldOfView, _targetFieldOfView, _rate);
		}
	}
}
