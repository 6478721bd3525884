// A plain stand-in of Unity (headless): the host API (Engine), the player loop with the life-cycle messages, and
// deferred destruction. Step(dt) runs one frame; the player calls it in real time, tests with a fixed dt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static Assembly[] s_assemblies = new Assembly[0];
		internal static int s_building;       // > 0 while a prefab, a scene root or a clone is being built
		internal static bool s_inFrame;
		internal enum Phase { None, Fixed, Update, Late, EndOfFrame }
		internal static Phase s_phase;

		/// Where Debug.Log and the engine's own messages go (standard error unless set).
		public static TextWriter Log = Console.Error;

		/// Sets up the engine: the folder for PlayerPrefs, persistentDataPath, temporaryCachePath and the device id, and the
		/// game's assemblies (where a type named in scenes.txt or prefabs.txt is looked up). Calls Reset first.
		public static void Start(string dataFolder, params Assembly[] gameAssemblies)
		{
			Reset();
			s_assemblies = gameAssemblies ?? new Assembly[0];
			Application.SetDataFolder(dataFolder);
		}

		/// Destroys every object (with OnDisable/OnDestroy) and clears the engine's state: time, coroutines, scenes, input,
		/// loaded assets, PlayerPrefs cache. The data folder and assemblies stay as Start set them.
		public static void Reset()
		{
			foreach (var go in s_roots.ToArray()) DestroyNow(go);
			foreach (var b in s_behaviours.ToArray()) if (b != null && b._gameObject != null) DestroyNow(b._gameObject);
			s_roots.Clear();
			s_behaviours.Clear();
			s_pendingDestroy.Clear();
			s_coroutines.Clear();
			s_timed.Clear();
			s_building = 0;
			s_inFrame = false;
			s_phase = Phase.None;
			Time.Reset();
			ResetSubsystems();
		}

		static partial void ResetSubsystems();

		/// Runs one frame of dt seconds: scene loads, FixedUpdate steps, Start, Update, coroutines, LateUpdate,
		/// Canvas.willRenderCanvases, end-of-frame coroutines, deferred Destroy.
		public static void Step(float dt)
		{
			s_inFrame = true;
			try
			{
				Time.BeginFrame(dt);
				BeginFrameSubsystems();
				RunStarts();
				s_phase = Phase.Fixed;
				while (Time.NextFixedStep())
				{
					ForEachActive("FixedUpdate");
					RunCoroutines(Phase.Fixed);
				}
				Time.EndFixedSteps();
				s_phase = Phase.Update;
				RunStarts();
				ForEachActive("Update");
				RunCoroutines(Phase.Update);
				RunTimed();
				s_phase = Phase.Late;
				RunStarts();
				ForEachActive("LateUpdate");
				ProcessDestroys();
				Canvas.SendWillRenderCanvases();
				s_phase = Phase.EndOfFrame;
				RunCoroutines(Phase.EndOfFrame);
				ProcessDestroys();
			}
			finally
			{
				s_phase = Phase.None;
				s_inFrame = false;
			}
		}

		static partial void BeginFrameSubsystems();

		// animation events and the like: each runs in the Update phase of a later frame, once its time has come
		static readonly List<Tuple<int, float, Action>> s_timed = new List<Tuple<int, float, Action>>();
		internal static void After(float seconds, Action action) { s_timed.Add(Tuple.Create(Time.frameCount + 1, Time.time + seconds, action)); }
		static void RunTimed()
		{
			foreach (var t in s_timed.ToArray())
			{
				if (t.Item1 > Time.frameCount || t.Item2 > Time.time) continue;
				s_timed.Remove(t);
				try { t.Item3(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		// ---------------------------------------------------------------- registry

		internal static void Register(Object o)
		{
			var go = o as GameObject;
			if (go != null && !go._asset) s_roots.Add(go);
		}
		internal static void AddRoot(GameObject go) { if (!go._asset && !s_roots.Contains(go)) s_roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
		internal static IEnumerable<GameObject> Roots { get { return s_roots.Where(r => !r._destroyed).ToArray(); } }
		/// The roots as drawn: the scenes' first, those kept across loads (the game manager's dialog layers) over them.
		internal static IEnumerable<GameObject> DrawOrder() { return Roots.OrderBy(r => r.scene.name == "DontDestroyOnLoad" ? 1 : 0); }

		/// Moves an object built as an asset (a prefab, a clone in the making) into the scene, or back.
		internal static void SetAsset(GameObject go, bool asset)
		{
			bool wasActive = go.activeInHierarchy && !go._asset;
			var list = new List<GameObject>();
			Gather(go.transform, list);
			foreach (var g in list)
			{
				g._asset = asset;
				foreach (var c in g._components)
				{
					var mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (asset) s_behaviours.Remove(mb);
					else if (!s_behaviours.Contains(mb)) s_behaviours.Add(mb);
				}
			}
			if (go.transform.parent == null) { if (asset) RemoveRoot(go); else AddRoot(go); }
			if (!asset && go.activeInHierarchy) Activate(go.transform);
			else if (asset && wasActive) Deactivate(go.transform);
		}
		static void Gather(Transform t, List<GameObject> list)
		{
			list.Add(t._gameObject);
			foreach (var c in t._children) Gather(c, list);
		}

		/// Scene objects of a type, active ones only (as FindObjectOfType).
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var root in Roots)
				foreach (var c in root.GetComponentsInChildren<Component>(false))
					if (type.IsInstanceOfType(c)) yield return c;
			if (typeof(GameObject) == type)
				foreach (var root in Roots)
					foreach (var t in root.GetComponentsInChildren<Transform>(false)) yield return t.gameObject;
		}

		/// An active object by name, or by '/' path (matched against the end of its hierarchy path; a leading '/'
		/// anchors it at a root): the first in hierarchy order, or with last, the last (the one drawn on top).
		internal static GameObject FindActive(string nameOrPath, bool last = false)
		{
			GameObject found = null;
			foreach (var go in FindAllActive(nameOrPath))
			{
				if (!last) return go;
				found = go;
			}
			return found;
		}

		/// Every active object by that name or path, in hierarchy order; with trimmed, names are matched without the spaces
		/// round them.
		internal static IEnumerable<GameObject> FindAllActive(string nameOrPath, bool trimmed = false)
		{
			if (string.IsNullOrEmpty(nameOrPath)) yield break;
			var parts = nameOrPath.Trim('/').Split('/');
			foreach (var root in DrawOrder())
				foreach (var t in root.GetComponentsInChildren<Transform>(false))
				{
					var x = t; int i = parts.Length - 1;
					while (i >= 0 && x != null && (trimmed ? x.name.Trim() == parts[i].Trim() : x.name == parts[i])) { x = x._parent; i--; }
					if (i < 0 && (!nameOrPath.StartsWith("/") || x == null)) yield return t.gameObject;
				}
		}

		// ---------------------------------------------------------------- components and messages

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added");
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(RectTransform))
			{
				if (go.transform is RectTransform) return go.transform;
				return ReplaceTransform(go);
			}
			if (type.GetCustomAttributes(typeof(DisallowMultipleComponent), true).Length > 0 && go.GetComponent(type) != null)
				return null;
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null && !go._asset)
			{
				s_behaviours.Add(mb);
				if (go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		static RectTransform ReplaceTransform(GameObject go)
		{
			var old = go._transform;
			var rt = new RectTransform();
			rt._gameObject = go;
			rt._parent = old._parent;
			rt._localPosition = old._localPosition;
			rt._localRotation = old._localRotation;
			rt._localScale = old._localScale;
			rt._children.AddRange(old._children);
			foreach (var c in rt._children) c._parent = rt;
			if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
			go._components[go._components.IndexOf(old)] = rt;
			go._transform = rt;
			old._destroyed = true;
			return rt;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				SendMessageTo(mb, "Awake");
			}
			if (mb.enabled && !mb._enableCalled && !mb._destroyed && mb._gameObject.activeInHierarchy)
			{
				mb._enableCalled = true;
				SendMessageTo(mb, "OnEnable");
			}
		}
		static void Sleep(MonoBehaviour mb)
		{
			if (mb._enableCalled)
			{
				mb._enableCalled = false;
				SendMessageTo(mb, "OnDisable");
			}
		}

		static void Activate(Transform t)
		{
			if (!t._gameObject._activeSelf || t._gameObject._asset) return;
			foreach (var c in t._gameObject._components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null && !mb._destroyed && t._gameObject.activeInHierarchy) Wake(mb);
				else if (c is Animator && t._gameObject.activeInHierarchy) ((Animator)c).Activated();
			}
			foreach (var child in t._children.ToArray()) Activate(child);
		}
		static void Deactivate(Transform t)
		{
			if (!t._gameObject._activeSelf) return;
			foreach (var c in t._gameObject._components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				Sleep(mb);
				StopCoroutines(mb, co => true);
			}
			foreach (var child in t._children.ToArray()) Deactivate(child);
		}

		internal static void OnActiveChanged(GameObject go, bool wasActiveInHierarchy)
		{
			if (go._asset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActiveInHierarchy) return;
			if (now) Activate(go.transform);
			else
			{
				// deactivate as if the object were still active, so the subtree walk reaches it
				bool self = go._activeSelf;
				go._activeSelf = true;
				Deactivate(go.transform);
				go._activeSelf = self;
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || mb._gameObject == null || mb._gameObject._asset || !mb._gameObject.activeInHierarchy) return;
			if (mb.enabled) Wake(mb);
			else Sleep(mb);
		}

		internal static void OnParentChanged(Transform t) { }

		internal static void OnRectTransformDimensionsChange(RectTransform rt)
		{
			if (rt._gameObject == null || rt._gameObject._asset || !rt._gameObject.activeInHierarchy) return;
			foreach (var c in rt._gameObject._components.ToArray())
				if (c is MonoBehaviour mb && mb._enableCalled) SendMessageTo(mb, "OnRectTransformDimensionsChange");
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (var mb in s_behaviours.ToArray())
				{
					if (mb._started || mb._destroyed || !mb._enableCalled) continue;
					mb._started = true;
					any = true;
					var r = SendMessageTo(mb, "Start") as IEnumerator;
					if (r != null) StartCoroutine(mb, r);
				}
				if (!any) break;
			}
		}

		static void ForEachActive(string message)
		{
			foreach (var mb in s_behaviours.ToArray())
				if (mb._started && mb._enableCalled && !mb._destroyed && mb._gameObject.activeInHierarchy)
					SendMessageTo(mb, message);
		}

		/// Calls a message method (any access, declared on the type or its bases) if the object has one.
		internal static object SendMessageTo(Object target, string method, object arg = null)
		{
			var m = FindMethod(target.GetType(), method, arg == null ? 0 : 1) ?? (arg != null ? FindMethod(target.GetType(), method, 0) : null);
			if (m == null) return null;
			return Call(m, target, m.GetParameters().Length == 0 ? null : new[] { arg });
		}

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			s_methods[key] = m;
			return m;
		}

		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// ---------------------------------------------------------------- destruction

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 10 && s_pendingDestroy.Count > 0; pass++)
			{
				var due = s_pendingDestroy.Where(p => p.Value <= Time.time).ToList();
				if (due.Count == 0) break;
				foreach (var p in due) s_pendingDestroy.Remove(p);
				foreach (var p in due) if (!p.Key._destroyed) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (!go._asset && go.activeInHierarchy) Deactivate(go.transform);
				DestroyTree(go.transform);
				var parent = go.transform._parent;
				if (parent != null) parent._children.Remove(go.transform);
				RemoveRoot(go);
				return;
			}
			var c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				var mb = c as MonoBehaviour;
				if (mb != null)
				{
					Sleep(mb);
					StopCoroutines(mb, co => true);
					if (mb._awoken) SendMessageTo(mb, "OnDestroy");
					s_behaviours.Remove(mb);
				}
				if (c._gameObject != null) c._gameObject._components.Remove(c);
				c._destroyed = true;
				return;
			}
			if (obj is ScriptableObject) SendMessageTo(obj, "OnDestroy");
			obj._destroyed = true;
		}

		static void DestroyTree(Transform t)
		{
			var go = t._gameObject;
			foreach (var c in go._components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				StopCoroutines(mb, co => true);
				if (mb._awoken) SendMessageTo(mb, "OnDestroy");
				s_behaviours.Remove(mb);
			}
			foreach (var child in t._children.ToArray()) DestroyTree(child);
			foreach (var c in go._components) c._destroyed = true;
			go._destroyed = true;
		}

		// ---------------------------------------------------------------- types

		/// A type by name: a full name in the game's assemblies or this one, else a simple name of a top-level type
		/// (the game's first, then this one's, e.g. Button for UnityEngine.UI.Button, then the third-party stand-ins
		/// that the game is built with, e.g. SkeletonGraphic).
		internal static Type FindType(string name)
		{
			var all = s_assemblies.Concat(new[] { typeof(Engine).Assembly }).Concat(ThirdPartyAssemblies()).Distinct().ToArray();
			foreach (var a in all)
			{
				var t = a.GetType(name);
				if (t != null) return t;
			}
			foreach (var a in all)
				foreach (var x in SafeTypes(a))
					if (!x.IsNested && x.Name == name) return x;
			return null;
		}
		static IEnumerable<Assembly> ThirdPartyAssemblies()
		{
			foreach (var a in s_assemblies)
				foreach (var n in a.GetReferencedAssemblies())
				{
					if (n.Name.StartsWith("System") || n.Name.StartsWith("Microsoft") || n.Name == "netstandard" || n.Name == "mscorlib") continue;
					Assembly r = null;
					try { r = Assembly.Load(n); } catch (Exception) { }
					if (r != null) yield return r;
				}
		}
		static readonly Dictionary<Assembly, Type[]> s_types = new Dictionary<Assembly, Type[]>();
		static Type[] SafeTypes(Assembly a)
		{
			Type[] r;
			if (s_types.TryGetValue(a, out r)) return r;
			try { r = a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { r = e.Types.Where(x => x != null).ToArray(); }
			return s_types[a] = r;
		}
	}
}
