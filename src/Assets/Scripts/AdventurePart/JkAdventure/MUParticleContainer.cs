/*
 * Spawns the particle prefab where the mouse is clicked, as a child of this object.
 */
using UnityEngine;

public class MUParticleContainer : MonoBehaviour 
{
	[SerializeField] private GameObject _particlePrefab;
	[SerializeField] private Camera _camera;

	private void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			CreateParticlePrefab();
		}
	}

	private void CreateParticlePrefab()
	{
		// Sets the screen point's depth to the camera's distance from the world origin, so the
		// particle lands at that depth.
		Vector3 distance = Vector3.forward * Vector3.Distance(_camera.transform.position, Vector3.zero);
		Vector3 worldposition = _camera.ScreenToWorldPoint(Input.mousePosition + distance);

		// A local point is needed because SetParent keeps the local position.
		worldposition = transform.InverseTransformPoint(worldposition);
		GameObject particle = Instantiate(_particlePrefab, worldposition, Quaternion.identity) as GameObject;
		particle.transform.SetParent(transform, false);
	}
}
