// A plain stand-in of Unity (headless): the host's screen and touch for the player and the tests: Find, Type, Dump.
using System;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Engine
	{
		static partial void ResetSubsystems()
		{
			ResetAssets();
			SceneManager.Reset();
			Input.Reset();
			Camera.ResetAll();
			EventSystem.ResetAll();
			s_held.Clear();
			Canvas.ResetAll();
			Graphic.ResetAll();
			s_eventCamera = null;
			lock (s_requests) s_requests.Clear();
			WWW.s_cookies = new System.Net.CookieContainer();
			s_sceneLines = s_prefabLines = null;
			QuitRequested = false;
		}

		static partial void BeginFrameSubsystems()
		{
			FinishRequests();
			CompleteAsyncOperations();
			SceneManager.ProcessPending();
			Input.BeginFrame();
		}

		/// An active GameObject by name, or by a '/' path matched against the end of its hierarchy path
		/// ("Title/_startButton", "/Title/_startButton" from a root); of several, the last in hierarchy order (the one
		/// a UI draws on top, e.g. the newest dialog's). "NAME#2" is the second of them in hierarchy order (a list's rows).
		/// Where no name matches exactly, one that differs only by spaces round it does (a button named " いいえ ").
		public static GameObject Find(string nameOrPath)
		{
			int hash = nameOrPath == null ? -1 : nameOrPath.LastIndexOf('#');
			int n;
			if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), out n) && n > 0)
				return FindAllActive(nameOrPath.Substring(0, hash)).ElementAtOrDefault(n - 1) ?? FindAllActive(nameOrPath.Substring(0, hash), true).ElementAtOrDefault(n - 1);
			return FindActive(nameOrPath, true) ?? FindAllActive(nameOrPath, true).LastOrDefault();
		}

		/// Types into an InputField (on the object or below it): sets its text, then fires its end-edit event.
		public static bool Type(GameObject target, string text)
		{
			if (target == null || !target.activeInHierarchy) return false;
			var field = target.GetComponent<InputField>() ?? target.GetComponentInChildren<InputField>();
			if (field == null || !field.IsActive() || !field.IsInteractable()) return false;
			field.TypeAndSubmit(text);
			return true;
		}

		/// The active hierarchy, indented: each object's name, a Text's or TextMesh's text in quotes, and marks for
		/// [button], [toggle on|off], [input "text"], [slider v], [clickable] (a game pointer handler), [off] (not interactable).
		/// An object on a layer that its scene's cameras don't draw is left out, with what is under it.
		public static string Dump()
		{
			var sb = new StringBuilder();
			foreach (var root in DrawOrder())
				if (root.activeInHierarchy) Dump(root.transform, 0, sb, Camera.DrawnLayers(root.scene));
			return sb.ToString();
		}

		static void Dump(Transform t, int depth, StringBuilder sb, int drawn)
		{
			var go = t._gameObject;
			if ((drawn & 1 << go.layer) == 0) return;
			sb.Append(' ', depth * 2).Append(go.name);
			foreach (var c in go._components)
			{
				var b = c as Behaviour;
				if (b != null && !b.enabled) continue;
				if (c is Text || c is TextMesh) sb.Append(" \"").Append(((c is Text ? ((Text)c).text : ((TextMesh)c).text) ?? "").Replace("\n", "\\n")).Append('"');
				else if (c is InputField) sb.Append(" [input \"").Append(((InputField)c).text).Append("\"]");
				else if (c is Toggle) sb.Append(((Toggle)c).isOn ? " [toggle on]" : " [toggle off]");
				else if (c is Slider) sb.Append(" [slider ").Append(((Slider)c).value.ToString("0.##")).Append(']');
				else if (c is Button) sb.Append(" [button]");
				else if (c is RawImage && ((RawImage)c).texture != null) sb.Append(" [image ").Append(((RawImage)c).texture.name).Append(']');
				else if (c is IPointerClickHandler || c is IPointerDownHandler) { if (!(c is Selectable) && !(c is ScrollRect)) sb.Append(" [clickable]"); }
				if (c is Selectable && !((Selectable)c).IsInteractable()) sb.Append(" [off]");
			}
			sb.Append('\n');
			foreach (var child in t._children.ToArray())
				if (child._gameObject._activeSelf) Dump(child, depth + 1, sb, drawn);
		}
	}
}
