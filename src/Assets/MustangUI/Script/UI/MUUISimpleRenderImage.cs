/*
 * Renders a camera into a RenderTexture shown by a RawImage, once per Update rather than on the
 * canvas callback, with no mipmap or filter settings. Start disables the camera so it renders only
 * when called. Assigning renderCamera targets the current texture and renders at once. OnDestroy
 * frees the texture.
 */
using UnityEngine;
using UU;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class MUUISimpleRenderImage : MonoBehaviour {
	[SerializeField]
	private Camera _renderCamera;

	[SerializeField]
	private IntVector2 _textureSize;
		
	/// <summary>
	/// A static field separate from MUUIRenderImage's flag, shared by all instances of this class,
	/// that blocks nested renders.
	/// </summary>
	private static bool s_insideRendering = false;
	
	private RawImage     _image;
	private RenderTexture _renderTexture;
	private IntVector2   _oldTextureSize;

	public Camera renderCamera {
		get { return _renderCamera; }
		// The new camera is disabled and rendered at once, so the image updates without waiting
		// for the next Update.
		set { 
			_renderCamera = value;
			if (_renderCamera != null) {
				_renderCamera.enabled = false;
				_renderCamera.targetTexture = _renderTexture;
				_renderCamera.Render();
			}
		}
	}

	private void Start()
	{
		if (_renderCamera != null) {
			_renderCamera.enabled = false;
		}

		_image = GetComponent<RawImage>();
	}

	private void Update()
	{
		if (!enabled || !_image.enabled || _renderCamera == null) {
			return;
		}

		// CanvasRenderer.OnRequestRebuild で何か行うと二重ループになるみたい
		// （HideAndDontSaveフラグを設定した場合に発生した）
		// これが原因でクラッシュしていることがあったので対策
		if (s_insideRendering) {
			return;
		}
		s_insideRendering = true;

		UpdateRenderTexture();
		
		_renderCamera.Render();

		s_insideRendering = false;
	}

	private void UpdateRenderTexture()
	{
		// Rebuilds when there is no texture yet or the size changed, with a 16-bit depth buffer,
		// and points both the camera and the image at it.
		if (!_renderTexture || _oldTextureSize != _textureSize) {
			if (_renderTexture) {
				DestroyImmediate(_renderTexture);
			}
			_renderTexture = new RenderTexture(_textureSize.x, _textureSize.y, 16);
			_renderTexture.isPowerOfTwo = true;
			_renderTexture.hideFlags = HideFlags.HideAndDontSave;
			_renderCamera.targetTexture = _renderTexture;

			_oldTextureSize = _textureSize;
			_image.texture = _renderTexture;
		}
	}

	private void OnDestroy()
	{
		if (_renderTexture) {
			Destroy(_renderTexture);
			_renderTexture = null;
		}
	}
}
