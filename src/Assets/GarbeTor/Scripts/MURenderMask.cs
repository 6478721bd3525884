/*
 * Renders a chosen set of layers through a separate camera into an offscreen texture and hands it
 * to the sibling Image's material as _MaskTex. OnEnable hooks OnPreRender onto
 * Canvas.willRenderCanvases, so each canvas update re-renders the mask. CreateMaskObjects builds
 * or rebuilds the texture first, and OnDisable releases it and unhooks.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MURenderMask : MonoBehaviour
{
	[SerializeField] protected Camera		m_MaskCamera	= null;
	private									RenderTexture m_MaskTexture = null;
	[SerializeField] protected UU.IntVector2 m_TextureSize	= new UU.IntVector2( 256, 256 );
	[SerializeField] protected LayerMask	m_MaskLayers	= ~0;

	private UU.IntVector2 m_OldMaskTextureSize = UU.IntVector2.zero;

	/// <summary>
	/// Shared by all instances and set only while a mask camera renders, so any OnPreRender reached
	/// during that render returns at once.
	/// </summary>
	static private bool s_InsideRendering = false;

	//--------------------------------------------------

    public void OnPreRender()
    {
		// for fastPath
		if( s_InsideRendering ) {
			return;
		}

		var baseImage = GetComponent<Image>();

		if( !enabled || !baseImage || !baseImage.enabled ) {
			return;
		}

		// no maskCamera, return
		if( !m_MaskCamera ) {
			return;
		}

		s_InsideRendering = true;

		//--------------------------------------------------

		CreateMaskObjects();

		int oldLightCount = QualitySettings.pixelLightCount;
		QualitySettings.pixelLightCount = 0;	// set pixel light 0 for PerformanceIssue
      
		// Keeps the chosen layers but always drops layer 4; with the default ~0 that is every
		// layer except 4.
		m_MaskCamera.cullingMask = ~( 1 << 4 ) & m_MaskLayers.value;
		m_MaskCamera.targetTexture = m_MaskTexture;

		GL.invertCulling = true;	// reverse cull for camera culling mask
		m_MaskCamera.Render();
		GL.invertCulling = false;

		var mat = baseImage.material;

		if( mat.HasProperty( "_MaskTex" ) ) {
			mat.SetTexture( "_MaskTex", m_MaskTexture );
		}

		QualitySettings.pixelLightCount = oldLightCount;

		s_InsideRendering = false;
    }

	private void OnEnable()
	{
		Canvas.willRenderCanvases += OnPreRender;
	}

	private void OnDisable()
	{
		if( m_MaskTexture ) {
			m_MaskCamera.targetTexture = null;
			DestroyImmediate( m_MaskTexture );
			m_MaskTexture = null;
		}

		Canvas.willRenderCanvases -= OnPreRender;
	}

	private void CreateMaskObjects()
	{
		// Rebuilds when the texture is missing or the size changed: going from 256x256 to 512x512
		// destroys the old texture and makes a new one.
		if( !m_MaskTexture || m_OldMaskTextureSize != m_TextureSize) {
			if( m_MaskTexture ) {
				DestroyImmediate( m_MaskTexture );
			}

			m_MaskTexture							= new RenderTexture( m_TextureSize.x, m_TextureSize.y, 16 );
			m_MaskTexture.name						= "__UIMaskTexutre" + GetInstanceID();
			m_MaskTexture.isPowerOfTwo				= true;
			m_MaskTexture.hideFlags					= HideFlags.DontSave;
			m_MaskTexture.format					= RenderTextureFormat.ARGB32;
			m_MaskTexture.filterMode				= FilterMode.Trilinear;
			m_MaskTexture.depth						= 0;
			m_OldMaskTextureSize						= m_TextureSize;
		}
	}
}
