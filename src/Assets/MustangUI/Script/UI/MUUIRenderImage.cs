/*
 * Shows a camera's output in a RawImage by rendering it into a RenderTexture just before canvases
 * are drawn. Start disables the camera so it renders only on request and hooks
 * Canvas.willRenderCanvases. Each callback recreates the texture when its size changes and then
 * renders once. OnDestroy unhooks the callback and frees the texture.
 */
using UnityEngine;
using UU;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class MUUIRenderImage : MonoBehaviour {
	[SerializeField]
	protected Camera _renderCamera;

	[SerializeField]
	protected IntVector2 _textureSize;

	[SerializeField]
	protected bool _useMipmap;

	[SerializeField]
	protected FilterMode _filterMode;

	/// <summary>
	/// Shared by every instance, so while one render is running, all nested canvas callbacks return
	/// early.
	/// </summary>
	private static bool s_insideRendering = false;
	
	private RawImage     _image;
	private RenderTexture _renderTexture;
	private IntVector2   _oldTextureSize;

	public RawImage image { get { return _image; } }
	
	/// <summary>
	/// Subclasses that override this must call it, or _image stays null and the callback is never
	/// hooked.
	/// </summary>
	protected virtual void Start()
	{
		if (_renderCamera != null) {
			_renderCamera.enabled = false;
		}
		
		_image = GetComponent<RawImage>();
		Canvas.willRenderCanvases += OnWillRenderCanvases;
	}
	
	private void OnDestroy()
	{
		Canvas.willRenderCanvases -= OnWillRenderCanvases;
		if (_renderTexture) {
			Destroy(_renderTexture);
		}
	}
	
	private void OnWillRenderCanvases()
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
		// Rebuilds when there is no texture yet or the serialized size changed; the third argument
		// is a 16-bit depth buffer.
		if (!_renderTexture || _oldTextureSize != _textureSize) {
			if (_renderTexture) {
				DestroyImmediate(_renderTexture);
			}
			_renderTexture = new RenderTexture(_textureSize.x, _textureSize.y, 16);
			_renderTexture.useMipMap = _useMipmap;
			_renderTexture.generateMips = _useMipmap;
			_renderTexture.filterMode = _filterMode;
			_renderTexture.isPowerOfTwo = true;
			// HideAndDontSave keeps the texture out of the scene and out of saving, which is why
			// OnDestroy destroys it explicitly.
			_renderTexture.hideFlags = HideFlags.HideAndDontSave;
			_renderCamera.targetTexture = _renderTexture;

			_oldTextureSize = _textureSize;
			_image.texture = _renderTexture;
		}
	}
}
