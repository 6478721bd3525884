/*
 * After the base Start, moves the render camera, if assigned, to this object's world position and
 * rotation.
 */
using UnityEngine;
using UU;
using UnityEngine.UI;

public class MUUIRenderImageSyncCamera : MUUIRenderImage {
	protected override void Start()
	{
		base.Start();
        
        if (_renderCamera != null) {
            _renderCamera.transform.position = transform.position;
            _renderCamera.transform.rotation = transform.rotation;
        }
    }
}
