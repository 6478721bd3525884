/*
 * Snap points every camera other than the overlay camera that has no target of its own at the
 * RawImage's RenderTexture, renders each one, then clears its target again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUOverlay : MonoBehaviour
{
	[SerializeField] private Camera		_overlayCamera;
	[SerializeField] private RawImage	_overlayImage;

	private void Start()
	{
	}

	private void Snap()
	{
		Camera[] camList = GameObject.FindObjectsOfType<Camera>();

		Dictionary<float, Camera>	targetCamsDict = new Dictionary<float, Camera>();

		foreach( var cam in camList ) {
			if( cam == _overlayCamera || cam.targetTexture != null ) {
				continue;
			}

			cam.targetTexture = _overlayImage.mainTexture as RenderTexture;

			// Cameras are keyed by depth, so two such cameras with equal depth make Add throw.
			targetCamsDict.Add( cam.depth, cam );
		}

		foreach( var pair in targetCamsDict ) {
			pair.Value.Render();
			pair.Value.targetTexture = null;
		}
	}

	private void Update()
	{
	}
}
