/*
 * Spawns the particle prefab under this object at the point where the left mouse button is
 * clicked.
 */
using UnityEngine;

public class TestTouchPosition : MonoBehaviour {

    [SerializeField]
    GameObject _particlePrefab;
    [SerializeField]
    Camera _camera;

    // Update is called once per frame
    void Update () {
        if (Input.GetMouseButtonDown(0)) {
            CreateParticlePrefab();
        }
    }

    void CreateParticlePrefab() {

        // The depth equals the camera's distance to the world origin; e.g. a camera at (0,0,-10)
        // gives a z of 10.
        Vector3 pos = Vector3.forward * Vector3.Distance(_camera.transform.position, Vector3.zero);
        Vector3 mousePos = _camera.ScreenToWorldPoint(Input.mousePosition + pos);

        mousePos = transform.InverseTransformPoint(mousePos);
        GameObject prefab = Instantiate(_particlePrefab, mousePos, Quaternion.identity) as GameObject;
        // With worldPositionStays false, the local point computed above becomes the localPosition.
        prefab.transform.SetParent(this.transform, false);
    }
}
