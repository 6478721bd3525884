/*
 * Spins the object about its local Z axis at _anglePerSeconds, scaled by frame time.
 */
using UnityEngine;

public class MURotateZ : MonoBehaviour 
{
	[SerializeField]
	private float _anglePerSeconds;

	//-------------------------------------------------
	private void Update()
	{
		var a = transform.localEulerAngles;
		a.z += Time.deltaTime * _anglePerSeconds;
		transform.localEulerAngles = a;
	}
}
