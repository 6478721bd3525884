// A plain stand-in of Unity (headless): UIBehaviour, the EventSystem, pointer event data and the handler interfaces.
// Engine.Click delivers pointer down, up and click as Unity's input module does (each to the nearest object up the
// hierarchy that handles it), to objects active in the hierarchy, not under a CanvasGroup that blocks raycasts and drawn
// (on a layer that the active cameras of their scene draw).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnCanvasGroupChanged() { }
	}

	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public GameObject selectedObject
		{
			get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
			set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerPress { get; set; }
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public Camera enterEventCamera { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_systems = new List<EventSystem>();
		GameObject m_CurrentSelected;

		/// The enabled event system (made on first use when the game has none).
		public static EventSystem current
		{
			get
			{
				s_systems.RemoveAll(e => e == null);
				foreach (var e in s_systems) if (e.isActiveAndEnabled) return e;
				return null;
			}
			set { if (value != null) { s_systems.Remove(value); s_systems.Insert(0, value); } }
		}
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool alreadySelecting { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting || selected == m_CurrentSelected) return;
			alreadySelecting = true;
			try
			{
				if (m_CurrentSelected != null) foreach (var h in m_CurrentSelected.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
				m_CurrentSelected = selected;
				if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
			}
			finally { alreadySelecting = false; }
		}
		protected override void OnEnable() { base.OnEnable(); if (!s_systems.Contains(this)) s_systems.Add(this); }
		protected override void OnDisable() { s_systems.Remove(this); base.OnDisable(); }
		internal static void ResetAll() { s_systems.Clear(); }
	}

	public abstract class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
	using UnityEngine.EventSystems;

	public static partial class Engine
	{
		/// Taps a GameObject: pointer down, up and click to the handlers on it or up its parents (Button.onClick, the
		/// game's IPointer*Handler), as Unity's input module; Input shows the button down in the next frame, up in the one
		/// after. False (and nothing delivered) when the object is not active in the hierarchy, a CanvasGroup above it
		/// blocks raycasts or its scene's cameras don't draw its layer.
		public static bool Click(GameObject target)
		{
			var data = Press(target);
			if (data == null) return false;
			Release(data, target, true);
			return true;
		}

		static readonly Dictionary<GameObject, PointerEventData> s_held = new Dictionary<GameObject, PointerEventData>();

		/// Presses a GameObject and holds it (pointer down only) until ReleaseHeld: a long press, a hold. False as Click.
		public static bool PressAndHold(GameObject target)
		{
			if (target != null && s_held.ContainsKey(target)) return false;
			var data = Press(target);
			if (data == null) return false;
			s_held[target] = data;
			return true;
		}

		/// Lets go of a GameObject that PressAndHold holds: pointer up (no click). False when it is not held.
		public static bool ReleaseHeld(GameObject target)
		{
			PointerEventData data;
			if (target == null || !s_held.TryGetValue(target, out data)) return false;
			s_held.Remove(target);
			Release(data, target, false);
			return true;
		}

		/// Drags from a GameObject by a screen-space delta: down, begin drag, drag, end drag, up (no click).
		public static bool Drag(GameObject target, Vector2 delta)
		{
			var data = Press(target);
			if (data == null) return false;
			var drag = data.pointerDrag;
			if (drag != null)
			{
				data.dragging = true;
				data.delta = delta;
				data.position += delta;
				Input.s_mousePosition = data.position;
				Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
				Execute<IDragHandler>(drag, h => h.OnDrag(data));
				Execute<IEndDragHandler>(drag, h => h.OnEndDrag(data));
				data.dragging = false;
			}
			Release(data, target, false);
			return true;
		}

		static PointerEventData Press(GameObject target)
		{
			if (target == null || target._asset || !target.activeInHierarchy)
			{
				Debug.LogWarning("Click: " + (target == null ? "no object" : target.name + " is not active"));
				return null;
			}
			if (BlockedByCanvasGroup(target))
			{
				Debug.LogWarning("Click: " + target.name + " is under a CanvasGroup that blocks raycasts");
				return null;
			}
			if (Undrawn(target))
			{
				Debug.LogWarning("Click: " + target.name + " is on a layer that the scene's cameras don't draw");
				return null;
			}
			var es = EventSystem.current;
			Vector2 pos = ScreenPoint(target);
			Input.s_mousePosition = pos;
			Input.s_pendingClick = true;
			var data = new PointerEventData(es)
			{
				pointerId = -1, button = PointerEventData.InputButton.Left, position = pos, pressPosition = pos,
				eligibleForClick = true, rawPointerPress = target, pointerEnter = target, useDragThreshold = true,
				clickTime = Time.unscaledTime, clickCount = 1,
			};
			var cam = EventCamera(target);
			data.pressEventCamera = cam;
			data.enterEventCamera = cam;
			var pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			if (pressed == null) pressed = GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			data.pointerDrag = GetEventHandler<IDragHandler>(target);
			if (data.pointerDrag != null) Execute<IInitializePotentialDragHandler>(data.pointerDrag, h => h.OnInitializePotentialDrag(data));
			if (es != null)
			{
				var select = pressed ?? target;
				es.SetSelectedGameObject(select.GetComponent<Selectable>() != null ? select : null, data);
			}
			return data;
		}

		static void Release(PointerEventData data, GameObject target, bool click)
		{
			if (data.pointerPress != null) Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
			var clickHandler = GetEventHandler<IPointerClickHandler>(target);
			if (click && data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
				Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
			data.eligibleForClick = false;
			data.pointerPress = null;
			data.rawPointerPress = null;
		}

		static bool BlockedByCanvasGroup(GameObject go)
		{
			for (var t = go.transform; t != null; t = t._parent)
			{
				foreach (var g in t._gameObject.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.blocksRaycasts) return true;
					if (g.ignoreParentGroups) return false;
				}
			}
			return false;
		}

		// the object or one above it is on a layer that the active cameras of its scene leave out of their culling masks
		static bool Undrawn(GameObject go)
		{
			int drawn = Camera.DrawnLayers(go.scene);
			for (var t = go.transform; t != null; t = t._parent)
				if ((drawn & 1 << t._gameObject.layer) == 0) return true;
			return false;
		}

		static Camera EventCamera(GameObject go)
		{
			var canvas = go.GetComponentInParent<Canvas>();
			if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null) return canvas.worldCamera;
			return Camera.main ?? s_eventCamera ?? (s_eventCamera = MakeEventCamera());
		}
		static Camera s_eventCamera;
		static Camera MakeEventCamera()
		{
			s_building++;
			try { var go = new GameObject("EventCamera"); return go.AddComponent<Camera>(); }
			finally { s_building--; }
		}

		static Vector2 ScreenPoint(GameObject go)
		{
			var t = go.transform;
			var rt = t as RectTransform;
			var p = rt != null ? t.TransformPoint(rt.rect.center) : t.position;
			return EventCamera(go).WorldToScreenPoint(p);
		}

		static bool CanHandle<T>(GameObject go) where T : class, IEventSystemHandler
		{
			foreach (var c in go._components)
				if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) return true;
			return false;
		}
		static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
		{
			for (var t = go == null ? null : go.transform; t != null; t = t._parent)
				if (CanHandle<T>(t._gameObject)) return t._gameObject;
			return null;
		}
		static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
		{
			bool any = false;
			foreach (var c in go._components.ToArray())
			{
				var h = c as T;
				if (h == null || c is Behaviour && !((Behaviour)c).isActiveAndEnabled) continue;
				any = true;
				try { call(h); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return any;
		}
		static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
		{
			var h = GetEventHandler<T>(go);
			if (h != null) Execute(h, call);
			return h;
		}
	}
}
