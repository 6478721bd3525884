/*
 * Each Update, or each FixedUpdate when _fixedUpdate is set, turns this object toward _target plus
 * _targetOffset, blending from _home's rotation by _rate.
 */
using UnityEngine;

public class MULookAt : MonoBehaviour
{
	[SerializeField] private Transform _home;
	[SerializeField] Transform _target;
	[SerializeField] private Vector3 _targetOffset;
	[SerializeField] float _rate;
	[SerializeField] bool _fixedUpdate;

	public Transform home
	{
		get { return _home; }
		set { _home = value; }
	}

	private void Update()
	{
		if (!_fixedUpdate) {
			UpdateRotation ();
		}
	}

	private void FixedUpdate()
	{
		if (_fixedUpdate) {
			UpdateRotation ();
		}
	}

	public void UpdateRotation()
	{
		Vector3 dir = _target.transform.position + _targetOffset - transform.position;

		// LookRotation has no facing for a zero vector, so the rotation is left as it is when the
		// object sits exactly on the target point.
		if (dir != Vector3.zero) {
			transform.rotation = Quaternion.Lerp (_home.transform.rotation, Quaternion.LookRotation (dir, Vector3.up), _rate);
		}
	}
}
