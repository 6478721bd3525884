// A plain stand-in of Unity (headless): Resources, AssetBundle, TextAsset, AsyncOperation.
// - A GameObject by path comes from the prefab list (stubs/UnityEngine/prefabs.txt, copied next to the program): the
//   line `path RootComponentType facts...` builds it once; an unlisted path loads nothing (null).
// - A TextAsset, or a ScriptableObject's serialized fields (`<path>.json`), is read from the game's data folder
//   src/Assets/Resources/ (copied next to the program as Assets/Resources/); a missing file loads nothing.
// - Art (Sprite, Texture2D, AudioClip, Material, Font, AnimationClip, ...) is a blank placeholder named after the path's
//   last segment, as Unity names assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal static TextAsset FromBytes(string name, byte[] bytes) { return new TextAsset { name = name, _bytes = bytes }; }
		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}
		public byte[] bytes { get { return _bytes; } }
		public override string ToString() { return text; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float _progress;
		internal bool _done;
		bool _allow = true;

		public bool isDone { get { return _done; } }
		public float progress { get { return _done ? 1f : _progress; } }
		public bool allowSceneActivation
		{
			get { return _allow; }
			set { _allow = value; }
		}
		internal void Complete()
		{
			if (_done) return;
			_done = true;
			_progress = 1f;
		}
		internal static T Done<T>(T op) where T : AsyncOperation { op.Complete(); return op; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset { get { return _asset; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle _bundle;
		public AssetBundle assetBundle { get { return _bundle; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object[] _assets = new Object[0];
		public Object asset { get { return _assets.Length > 0 ? _assets[0] : null; } }
		public Object[] allAssets { get { return _assets; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) { return Engine.LoadAsset(path, systemTypeInstance); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// Done at the next frame, as a load that takes one frame.
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { _asset = Load(path, type) };
			Engine.CompleteNextFrame(r);
			return r;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return Engine.LoadAllAssets(path, systemTypeInstance); }
		/// <summary>
		/// Frees nothing and returns an operation that is already done, whereas Unity unloads the
		/// assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(new AsyncOperation()); }
	}

	/// A bundle of placeholders: an asset by name is a listed prefab (prefabs.txt, by path or last segment), a data file,
	/// or art named after it. Any bytes or existing file open as a bundle (its CRC is not checked).
	public class AssetBundle : Object
	{
		readonly List<string> _loaded = new List<string>();

		public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0); }
		public static AssetBundle LoadFromFile(string path, uint crc) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null; }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
		{
			var r = new AssetBundleCreateRequest { _bundle = LoadFromFile(path, crc) };
			Engine.CompleteNextFrame(r);
			return r;
		}
		public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return binary != null && binary.Length > 0 ? new AssetBundle { name = "" } : null; }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
		{
			var r = new AssetBundleCreateRequest { _bundle = LoadFromMemory(binary, crc) };
			Engine.CompleteNextFrame(r);
			return r;
		}

		/// <summary>
		/// Loads the asset to give its answer and records the name, so a name only tested here
		/// still shows in GetAllAssetNames and LoadAllAssets; Unity's Contains loads nothing.
		/// </summary>
		public bool Contains(string name) { return LoadAsset(name) != null; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			var path = name;
			// The bundle name is mapped to a path in the data folder or the prefab list, e.g.
			// assets/ui/icon.png becomes ui/icon; Unity reads the asset from the bundle itself.
			if (path.StartsWith("assets/", StringComparison.OrdinalIgnoreCase)) path = path.Substring(7);
			int dot = path.LastIndexOf('.');
			if (dot > path.LastIndexOf('/')) path = path.Substring(0, dot);
			var asset = Engine.LoadAsset(path, type, true);
			if (asset != null && !_loaded.Contains(name)) _loaded.Add(name);
			return asset;
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var a = LoadAsset(name, type);
			var r = new AssetBundleRequest { _assets = a == null ? new Object[0] : new[] { a } };
			Engine.CompleteNextFrame(r);
			return r;
		}
		/// The assets handed out so far (a placeholder bundle has no table of contents).
		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
		public Object[] LoadAllAssets(Type type) { return _loaded.Select(n => LoadAsset(n, type)).Where(a => a != null).ToArray(); }
		public string[] GetAllAssetNames() { return _loaded.ToArray(); }
		/// <summary>
		/// The argument is ignored, so assets already handed out stay alive; Unity, given true,
		/// also destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { _destroyed = true; }
	}

	public static partial class Engine
	{
		static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		static readonly List<AsyncOperation> s_nextFrame = new List<AsyncOperation>();

		/// The game's data folder (default: Assets/Resources next to the program).
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

		internal static void CompleteNextFrame(AsyncOperation op) { s_nextFrame.Add(op); }
		static void CompleteAsyncOperations()
		{
			var due = s_nextFrame.ToArray();
			s_nextFrame.Clear();
			foreach (var op in due) op.Complete();
		}

		internal static Object LoadAsset(string path, Type type, bool fromBundle = false)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			var key = path + "|" + type.FullName;
			Object cached;
			if (s_assets.TryGetValue(key, out cached) && cached != null) return cached;
			var asset = MakeAsset(path, type, fromBundle);
			if (asset != null) s_assets[key] = asset;
			return asset;
		}

		static Object MakeAsset(string path, Type type, bool fromBundle)
		{
			var last = path.Substring(path.LastIndexOf('/') + 1);
			bool wantsObject = type == typeof(Object);
			if (wantsObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = LoadPrefab(path, fromBundle);
				if (prefab != null) return type == typeof(GameObject) || wantsObject ? prefab : (Object)prefab.GetComponent(type);
				if (!wantsObject) return null;
			}
			// With Object as the type, only a prefab or a text file is found here; Unity's untyped
			// Resources.Load returns an asset of any type at the path, art included.
			if (wantsObject || type == typeof(TextAsset))
			{
				var file = DataFile(path, s_textExtensions);
				if (file != null) return TextAsset.FromBytes(last, File.ReadAllBytes(file));
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var file = DataFile(path, new[] { ".json" });
				if (file == null || type.IsAbstract) return null;
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				so.name = last;
				using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					Serializer.FromJson(so, doc.RootElement);
				SendMessageTo(so, "Awake");
				SendMessageTo(so, "OnEnable");
				return so;
			}
			// Art is made for any path, even one with no asset behind it, where Unity's
			// Resources.Load gives null for a path with nothing there.
			return Placeholder(type, last);
		}

		/// A blank asset of an art type, or null for a type that is not art.
		static Object Placeholder(Type type, string name)
		{
			if (type == typeof(Sprite)) return Sprite.Placeholder(name);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return Texture2D.Placeholder(name);
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
			if (type == typeof(Font)) return new Font(name);
			if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
			if (type == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };
			if (type == typeof(AnimatorOverrideController)) return new AnimatorOverrideController { name = name };
			if (type == typeof(Shader)) return Shader.Find(name);
			if (type == typeof(Mesh)) return new Mesh { name = name };
			return null;
		}

		static string DataFile(string path, string[] extensions)
		{
			foreach (var ext in extensions)
			{
				var f = Path.Combine(ResourcesFolder, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		internal static Object[] LoadAllAssets(string folder, Type type)
		{
			folder = (folder ?? "").Replace('\\', '/').Trim('/');
			var list = new List<Object>();
			foreach (var p in PrefabPaths(folder))
			{
				var o = LoadAsset(p, type);
				if (o != null) list.Add(o);
			}
			var dir = Path.Combine(ResourcesFolder, folder);
			// Only text and ScriptableObject data are read from the folder, so art types give
			// nothing beyond prefab components, unlike Unity's LoadAll, which returns every asset
			// of the type under the path.
			if (Directory.Exists(dir) && (type == typeof(Object) || type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type)))
				foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
				{
					if (!s_textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())) continue;
					var rel = Path.GetRelativePath(ResourcesFolder, f).Replace('\\', '/');
					rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					var o = LoadAsset(rel, type);
					if (o != null && type.IsInstanceOfType(o)) list.Add(o);
				}
			return list.Where(o => type.IsInstanceOfType(o)).ToArray();
		}

		static void ResetAssets()
		{
			foreach (var a in s_assets.Values) if (a is GameObject) DestroyNow(a); else if ((object)a != null) a._destroyed = true;
			foreach (var p in s_prefabs.Values) if ((object)p != null) DestroyNow(p);
			s_assets.Clear();
			s_prefabs.Clear();
			s_nextFrame.Clear();
		}
	}
}
