// A plain stand-in of Unity (headless): textures, sprites, materials, shaders, meshes, renderers, cameras: state only,
// nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public class Texture : Object
	{
		internal int _width, _height;
		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		Color[] _pixelData;
		Color[] _pixels { get { return _pixelData ?? (_pixelData = new Color[Math.Max(0, _width * _height)]); } set { _pixelData = value; } }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			_width = width; _height = height;
			format = textureFormat;
		}
		public TextureFormat format { get; private set; }
		/// A blank 100x100 texture standing for an art asset.
		internal static Texture2D Placeholder(string name) { return new Texture2D(100, 100) { name = name }; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// Keeps the bytes; the size stays a placeholder's (no image decoding here).
		public bool LoadImage(byte[] data) { _encoded = data; return data != null && data.Length > 0; }
		internal byte[] _encoded;
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { _width = width; _height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool useMipMap { get; set; }
		public bool generateMips { get; set; }
	}

	public sealed class Sprite : Object
	{
		Texture2D _texture;
		Rect _rect;
		Vector2 _pivot;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { _texture = texture, _rect = rect, _pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
		}
		internal static Sprite Placeholder(string name) { var s = Create(Texture2D.Placeholder(name), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
		public Texture2D texture { get { return _texture; } }
		public Rect rect { get { return _rect; } }
		public Rect textureRect { get { return _rect; } }
		public Vector2 pivot { get { return _pivot; } }
		public float pixelsPerUnit { get; private set; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Returns a new shader for any name, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return Animator.StringToHash(name); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (var p in source._properties) _properties[p.Key] = p.Value;
		}
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string name) { object v; return _properties.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetColor(string name, Color value) { _properties[name] = value; }
		public float GetFloat(string name) { object v; return _properties.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetFloat(string name, float value) { _properties[name] = value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public Texture GetTexture(string name) { object v; return _properties.TryGetValue(name, out v) ? (Texture)v : null; }
		public void SetTexture(string name, Texture value) { _properties[name] = value; }
		/// <summary>
		/// True only for properties set on this material, where Unity checks the properties its
		/// shader declares.
		/// </summary>
		public bool HasProperty(string name) { return _properties.ContainsKey(name); }
		public bool SetPass(int pass) { return true; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		// a renderer made in the editor has a material: the default one until the game sets another
		Material[] _materials = { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public Material sharedMaterial { get { return _materials.Length > 0 ? _materials[0] : null; } set { _materials = new[] { value }; } }
		public Material[] sharedMaterials { get { return _materials; } set { _materials = value ?? new Material[0]; } }
		/// The renderer's own copy of its first material, made on first use as Unity does; an empty slot gets its own copy of
		/// the default material (an idol's second body renderer, emptied for a one-piece costume, is still given a texture).
		public Material material
		{
			get
			{
				if (_materials.Length == 0) _materials = new Material[1];
				if (_materials[0] == null) { _materials[0] = new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" }; _instanced[0] = true; }
				if (!_instanced[0]) { _materials[0] = new Material(_materials[0]); _instanced[0] = true; }
				return _materials[0];
			}
			set { sharedMaterial = value; }
		}
		bool[] _instanced = new bool[1];
		public Material[] materials { get { return _materials; } set { _materials = value ?? new Material[0]; _instanced = new bool[Math.Max(1, _materials.Length)]; } }
		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public Rendering.LightProbeUsage lightProbeUsage { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
		/// <summary>
		/// A zero-size box at the transform's position, where Unity gives the world bounds of what
		/// the renderer draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Mesh sharedMesh { get; set; }
		// a renderer made in the editor names its root bone (`m_RootBone=/path` on a list line)
		[SerializeField] internal Transform m_RootBone;
		public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class TrailRenderer : Renderer
	{
	}
	public class ParticleSystemRenderer : Renderer { }


	/// A camera that maps world to screen points one to one (no projection) and draws nothing.
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> s_cameras = new List<Camera>();
		public Camera() { s_cameras.Add(this); }
		/// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (var c in s_cameras) if (c != null && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public RenderTexture targetTexture { get; set; }
		[SerializeField] int m_CullingMask = -1;
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float depth { get; set; }
		/// <summary>
		/// The setter ignores its value, where Unity overrides the aspect ratio with it.
		/// </summary>
		public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public void Render() { }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, transform.position.z), transform.forward); }
		internal static void ResetAll() { s_cameras.Clear(); }
		/// The layers that the scene's active cameras draw (every layer when it has none).
		internal static int DrawnLayers(Scene scene)
		{
			int mask = 0;
			bool any = false;
			foreach (var c in s_cameras)
				if (c != null && c.isActiveAndEnabled && !c.gameObject._asset && c.gameObject.scene == scene) { any = true; mask |= c.cullingMask; }
			return any ? mask : -1;
		}
	}

	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}
	public sealed class Projector : Behaviour
	{
		public Material material { get; set; }
	}

	public sealed class GL
	{
		public const int TRIANGLE_STRIP = 5;
		public static bool invertCulling { get; set; }
		public static bool wireframe { get; set; }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class GUI
	{
		public static void Label(Rect position, string text) { }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
	}


	public sealed class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public Font font { get; set; }
		public TextAnchor anchor { get; set; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct LayerMask
	{
		int m_Mask;
		static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		/// The built-in layers by name; any other name gets the next free layer (there is no project layer table here).
		public static int NameToLayer(string layerName)
		{
			int i = s_layers.IndexOf(layerName);
			if (i >= 0) return i;
			// Unity returns -1 for a name that is not a defined layer.
			if (string.IsNullOrEmpty(layerName) || s_layers.Count >= 32) return -1;
			s_layers.Add(layerName);
			return s_layers.Count - 1;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 4 }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}
