/*
 * Each Update, or each FixedUpdate when _fixedUpdate is set, places this object at fraction _rate
 * of the way from _home to _target plus _targetOffset.
 */
using UnityEngine;

public class MULerpPosition : MonoBehaviour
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
			UpdatePosition ();
		}
	}

	private void FixedUpdate()
	{
		if (_fixedUpdate) {
			UpdatePosition ();
		}
	}

	public void UpdatePosition()
	{
		// Not cumulative: with _rate 0.25 the object always sits a quarter of the way, recomputed
		// from _home each frame.
		transform.position = Vector3.Lerp (_home.transform.position, _target.transform.position + _targetOffset, _rate);
	}
}
