// A plain stand-in of Unity (headless): scenes. No scene files: the scene list (stubs/UnityEngine/scenes.txt, copied
// next to the program) names, for each scene, the root component to build (`SceneName RootComponentType facts...`);
// the scene is one root GameObject named after the scene carrying it. Loads happen at the start of the next frame,
// as Unity's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		internal SceneManager.SceneData data { get { return SceneManager.Data(m_Handle); } }
		public int handle { get { return m_Handle; } }
		public string name { get { var d = data; return d == null ? null : d.name; } }
		public bool isLoaded { get { var d = data; return d != null && d.loaded; } }
		public bool IsValid() { return data != null; }
		public GameObject[] GetRootGameObjects()
		{
			var h = m_Handle;
			// An unloaded or invalid scene gives an empty array in this stub; Unity throws an
			// ArgumentException for a scene that is not loaded.
			return Engine.Roots.Where(r => r._scene.m_Handle == h).ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
		public override string ToString() { return name; }
	}

	/// <summary>
	/// This stub has no sceneLoaded, sceneUnloaded or activeSceneChanged events, so loading,
	/// unloading or SetActiveScene tells no listener, unlike Unity's SceneManager, which raises
	/// those events.
	/// </summary>
	public static class SceneManager
	{
		internal sealed class SceneData
		{
			public int handle;
			public string name;
			public bool loaded;
		}

		static readonly List<SceneData> s_scenes = new List<SceneData>();
		static readonly List<Action> s_pending = new List<Action>();
		static int s_nextHandle = 1;
		static int s_active;
		static int s_dontDestroy;


		internal static SceneData Data(int handle) { return s_scenes.FirstOrDefault(s => s.handle == handle); }

		internal static void Reset()
		{
			s_scenes.Clear();
			s_pending.Clear();
			s_dontDestroy = 0;
			s_active = NewScene("").handle;
		}
		static SceneData NewScene(string name)
		{
			var d = new SceneData { handle = s_nextHandle++, name = name, loaded = true };
			s_scenes.Add(d);
			return d;
		}

		internal static void MoveToDontDestroyOnLoad(GameObject root)
		{
			if (s_dontDestroy == 0) s_dontDestroy = NewScene("DontDestroyOnLoad").handle;
			root._scene = new Scene(s_dontDestroy);
		}

		public static int sceneCount { get { return s_scenes.Count(s => s.loaded && s.handle != s_dontDestroy); } }
		public static Scene GetActiveScene()
		{
			if (Data(s_active) == null) s_active = NewScene("").handle;
			return new Scene(s_active);
		}
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			var old = GetActiveScene();
			s_active = scene.m_Handle;
			return true;
		}
		public static Scene GetSceneByName(string name)
		{
			var d = s_scenes.LastOrDefault(s => s.name == name && s.handle != s_dontDestroy);
			return new Scene(d == null ? 0 : d.handle);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!Known(sceneName)) return;
			s_pending.Add(() => Load(sceneName, mode, null));
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		/// Loads at the start of the next frame once allowSceneActivation is true (progress stays at 0.9 until then).
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Known(sceneName)) return null;
			var op = new AsyncOperation();
			Action step = null;
			step = () =>
			{
				if (!op.allowSceneActivation) { op._progress = 0.9f; s_pending.Add(step); return; }
				Load(sceneName, mode, op);
			};
			s_pending.Add(step);
			return op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances. See Scripting reference for more details.")]
		public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }
		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(Scene scene) { return Unload(scene); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded) return null;
			var op = new AsyncOperation();
			s_pending.Add(() => { Unload(scene); op.Complete(); });
			return op;
		}

		static bool Known(string sceneName)
		{
			if (sceneName != null && Engine.SceneLine(sceneName) != null) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (stubs/UnityEngine/scenes.txt)");
			return false;
		}

		static bool Unload(Scene scene) { return Unload(scene, true); }
		static bool Unload(Scene scene, bool pickActive)
		{
			var d = scene.data;
			if (d == null || !d.loaded || d.handle == s_dontDestroy) return false;
			foreach (var root in scene.GetRootGameObjects()) Engine.DestroyNow(root);
			d.loaded = false;
			s_scenes.Remove(d);
			if (s_active == d.handle && pickActive)
			{
				var next = s_scenes.FirstOrDefault(s => s.loaded && s.handle != s_dontDestroy);
				// Here even the only loaded scene can be unloaded, and a new empty scene then
				// becomes active; Unity refuses to unload the last loaded scene.
				s_active = next != null ? next.handle : NewScene("").handle;
			}
			return true;
		}

		static void Load(string sceneName, LoadSceneMode mode, AsyncOperation op)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var d in s_scenes.Where(s => s.handle != s_dontDestroy).ToArray()) Unload(new Scene(d.handle), false);
			var data = NewScene(sceneName);
			if (mode == LoadSceneMode.Single || Data(s_active) == null || Data(s_active).name == "") s_active = data.handle;
			var line = Engine.SceneLine(sceneName);
			var type = Engine.FindType(line.type);
			if (type == null) Debug.LogError("Scene '" + sceneName + "': its root class " + line.type + " is not in the build");
			else
			{
				var root = Serializer.Build(sceneName, type, line.facts);
				root._scene = new Scene(data.handle);
				Engine.SetAsset(root, false);
			}
			if (op != null) op.Complete();
		}

		/// Runs the loads and unloads asked for since the last frame.
		internal static void ProcessPending()
		{
			var work = s_pending.ToArray();
			s_pending.Clear();
			foreach (var w in work) w();
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SceneManagement;

	public static partial class Engine
	{
		internal sealed class ListLine
		{
			public string name, type;
			public List<string> facts = new List<string>();
		}

		static List<ListLine> s_sceneLines, s_prefabLines;
		/// Where scenes.txt and prefabs.txt are read (default: next to the program).
		public static string ListFolder = AppContext.BaseDirectory;

		static List<ListLine> ReadList(string file)
		{
			var list = new List<ListLine>();
			var path = Path.Combine(ListFolder, file);
			if (!File.Exists(path)) return list;
			foreach (var raw in File.ReadAllLines(path))
			{
				var line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				var words = Split(line);
				if (words.Count < 2) continue;
				list.Add(new ListLine { name = words[0], type = words[1], facts = words.Skip(2).ToList() });
			}
			return list;
		}
		/// Words split on blanks; "double quotes" keep blanks inside a word.
		static List<string> Split(string line)
		{
			var words = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, any = false;
			foreach (var ch in line)
			{
				if (ch == '"') { quoted = !quoted; any = true; continue; }
				if (!quoted && char.IsWhiteSpace(ch)) { if (any) words.Add(sb.ToString()); sb.Clear(); any = false; continue; }
				sb.Append(ch); any = true;
			}
			if (any) words.Add(sb.ToString());
			return words;
		}

		static List<ListLine> SceneLines { get { return s_sceneLines ?? (s_sceneLines = ReadList("scenes.txt")); } }
		static List<ListLine> PrefabLines { get { return s_prefabLines ?? (s_prefabLines = ReadList("prefabs.txt")); } }
		internal static ListLine SceneLine(string name) { return SceneLines.FirstOrDefault(l => l.name == name); }

		/// The first scene of the scene list (the build's first scene).
		public static string FirstScene { get { return SceneLines.Count > 0 ? SceneLines[0].name : null; } }

		/// Whether a scene of the list can be built: its line exists and its root class is in the build.
		public static bool CanLoadScene(string name, out string problem)
		{
			var line = SceneLine(name);
			if (line == null) { problem = "scene '" + name + "' is not in stubs/UnityEngine/scenes.txt"; return false; }
			if (FindType(line.type) == null) { problem = "scene '" + name + "': its root class " + line.type + " is not in the build yet"; return false; }
			problem = null;
			return true;
		}

		static GameObject LoadPrefab(string path, bool byLastSegment)
		{
			var line = PrefabLines.FirstOrDefault(l => string.Equals(l.name, path, StringComparison.OrdinalIgnoreCase));
			if (line == null && byLastSegment)
			{
				var last = path.Substring(path.LastIndexOf('/') + 1);
				line = PrefabLines.FirstOrDefault(l => string.Equals(l.name.Substring(l.name.LastIndexOf('/') + 1), last, StringComparison.OrdinalIgnoreCase));
			}
			string key = path;
			if (line == null)
			{
				// `folder/prefix*`: every prefab of that folder whose name begins so (e.g. one line for all costume models)
				line = PrefabLines.FirstOrDefault(l => l.name.EndsWith("*") && path.StartsWith(l.name.Substring(0, l.name.Length - 1), StringComparison.OrdinalIgnoreCase));
				if (line == null) return null;
			}
			else key = line.name;
			GameObject built;
			if (s_prefabs.TryGetValue(key, out built) && built != null) return built;
			var type = FindType(line.type);
			if (type == null) { Debug.LogError("Prefab '" + path + "': its root class " + line.type + " is not in the build"); return null; }
			return s_prefabs[key] = Serializer.Build(key.Substring(key.LastIndexOf('/') + 1), type, line.facts);
		}
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		static IEnumerable<string> PrefabPaths(string folder)
		{
			var prefix = folder.Length == 0 ? "" : folder + "/";
			return PrefabLines.Where(l => l.name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(l => l.name);
		}
	}
}
