// A plain stand-in of Unity (headless): the UI components (UnityEngine.UI) and Canvas, CanvasGroup, CanvasRenderer.
// State and events only; no mesh, no drawing, no layout pass (a Text's preferred size is an estimate from its text).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();
		public static event WillRenderCanvases willRenderCanvases;
		internal static void SendWillRenderCanvases()
		{
			var e = willRenderCanvases;
			if (e != null)
				foreach (WillRenderCanvases d in e.GetInvocationList())
				{
					try { d(); }
					catch (Exception x) { Debug.LogException(x); }
				}
			UI.Graphic.RebuildDirty();
		}
		internal static void ResetAll() { willRenderCanvases = null; }

		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_Camera;
		[SerializeField] int m_SortingOrder;
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas
		{
			get
			{
				Canvas r = this;
				for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) r = c; }
				return r;
			}
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
	}

	public sealed class CanvasRenderer : Component
	{
		Color _color = Color.white;
		public void SetColor(Color color) { _color = color; }
		public Color GetColor() { return _color; }
		public void SetAlpha(float alpha) { _color.a = alpha; }
		public float GetAlpha() { return _color.a; }
		public bool cull { get; set; }
	}
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
	}

	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		static readonly List<Graphic> s_dirty = new List<Graphic>();

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public static Material defaultGraphicMaterial { get { return s_default ?? (s_default = new Material(Shader.Find("UI/Default"))); } }
		static Material s_default;
		public virtual Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; SetMaterialDirty(); } }
		public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
		public virtual Texture mainTexture { get { return material == null ? null : material.mainTexture; } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetLayoutDirty() { MarkDirty(); }
		public virtual void SetVerticesDirty() { MarkDirty(); }
		public virtual void SetMaterialDirty() { MarkDirty(); }
		void MarkDirty() { if (!s_dirty.Contains(this)) s_dirty.Add(this); }
		public virtual void SetNativeSize() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		/// <summary>
		/// The colour is set at once, and duration, ignoreTimeScale, useAlpha and useRGB are
		/// ignored; Unity tweens the colour over the duration and keeps the current alpha or RGB
		/// when told not to fade it.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { canvasRenderer.SetColor(targetColor); }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { canvasRenderer.SetColor(targetColor); }

		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }

		/// The canvas update: each dirty, active graphic rebuilds and hears LayoutComplete and GraphicUpdateComplete.
		internal static void RebuildDirty()
		{
			var list = s_dirty.ToArray();
			s_dirty.Clear();
			foreach (var g in list)
			{
				if (g == null || !g.IsActive()) continue;
				try
				{
					// Only the Layout and PreRender stages reach each graphic here. Unity's canvas
					// update also runs the Prelayout, PostLayout and LatePreRender stages.
					g.Rebuild(CanvasUpdate.Layout);
					g.LayoutComplete();
					g.Rebuild(CanvasUpdate.PreRender);
					g.GraphicUpdateComplete();
				}
				catch (Exception e) { Debug.LogException(e); }
			}
		}
		internal static void ResetAll() { s_dirty.Clear(); }
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;
		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
		public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public override Texture mainTexture { get { return m_Sprite != null ? m_Sprite.texture : base.mainTexture; } }
		/// <summary>
		/// The preferred sizes, and SetNativeSize below, use the sprite's rect in pixels as it is.
		/// Unity divides by the image's pixelsPerUnit (the sprite's value over the canvas
		/// reference), so the results agree only when that ratio is 1.
		/// </summary>
		public float preferredWidth { get { return m_Sprite == null ? 0 : m_Sprite.rect.width; } }
		public float preferredHeight { get { return m_Sprite == null ? 0 : m_Sprite.rect.height; } }
		/// The sprite's pixel size.
		public override void SetNativeSize()
		{
			if (m_Sprite == null || rectTransform == null) return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = m_Sprite.rect.size;
			SetAllDirty();
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
		public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }
		public override Texture mainTexture { get { return m_Texture; } }
		public override void SetNativeSize()
		{
			if (m_Texture == null || rectTransform == null) return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
		}
	}

	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; }
				else if (m_Text == value) return;
				else m_Text = value;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}
		public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetAllDirty(); } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetVerticesDirty(); } }

		/// An estimate: the longest line at fontSize per full-width character (half for ASCII).
		public virtual float preferredWidth
		{
			get
			{
				float best = 0;
				foreach (var line in Lines())
				{
					float w = 0;
					foreach (var ch in line) w += ch < 0x80 ? m_FontSize * 0.5f : m_FontSize;
					best = Math.Max(best, w);
				}
				return best;
			}
		}
		/// An estimate: the lines at fontSize times the line spacing.
		public virtual float preferredHeight { get { return Lines().Length * m_FontSize * m_LineSpacing; } }
		string[] Lines()
		{
			var s = m_Text ?? "";
			if (m_RichText) s = System.Text.RegularExpressions.Regex.Replace(s, "<[^>]+>", "");
			return s.Length == 0 ? new string[0] : s.Split('\n');
		}
	}


	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_DisabledColor;
		[SerializeField] float m_ColorMultiplier, m_FadeDuration;
		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					m_NormalColor = new Color32(255, 255, 255, 255), m_HighlightedColor = new Color32(245, 245, 245, 255),
					m_PressedColor = new Color32(200, 200, 200, 255), m_DisabledColor = new Color32(200, 200, 200, 128),
					m_ColorMultiplier = 1f, m_FadeDuration = 0.1f,
				};
			}
		}
	}

	/// <summary>
	/// Unlike Unity's Selectable, this one handles no pointer enter or exit and no navigation.
	/// Hovering never highlights it; only being selected does.
	/// </summary>
	[DisallowMultipleComponent]
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		bool m_GroupsAllowInteraction = true;
		bool isPointerDown, hasSelection;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set { if (m_Interactable == value) return; m_Interactable = value; OnSetProperty(); }
		}

		/// interactable, and no CanvasGroup above says otherwise.
		public virtual bool IsInteractable()
		{
			UpdateGroups();
			return m_GroupsAllowInteraction && m_Interactable;
		}
		void UpdateGroups()
		{
			bool allow = true;
			for (var t = transform; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable) { allow = false; stop = true; }
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			m_GroupsAllowInteraction = allow;
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (isPointerDown) return SelectionState.Pressed;
				if (hasSelection) return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}
		void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false); }

		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}
		protected override void OnEnable() { base.OnEnable(); DoStateTransition(currentSelectionState, true); }
		protected override void OnDisable() { isPointerDown = hasSelection = false; base.OnDisable(); }
		protected override void OnCanvasGroupChanged() { OnSetProperty(); }

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// Only ColorTint has an effect here. SpriteSwap and Animation do nothing, whereas
			// Unity swaps the target image's sprite or sets an Animator trigger.
			if (!gameObject.activeInHierarchy || m_Transition != Transition.ColorTint || m_TargetGraphic == null) return;
			Color c;
			switch (state)
			{
				case SelectionState.Highlighted: c = m_Colors.highlightedColor; break;
				case SelectionState.Pressed: c = m_Colors.pressedColor; break;
				case SelectionState.Disabled: c = m_Colors.disabledColor; break;
				default: c = m_Colors.normalColor; break;
			}
			m_TargetGraphic.CrossFadeColor(c * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
			DoStateTransition(currentSelectionState, false);
		}
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = false;
			DoStateTransition(currentSelectionState, false);
		}
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; DoStateTransition(currentSelectionState, false); }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; DoStateTransition(currentSelectionState, false); }
		public virtual void Select()
		{
			if (EventSystem.current != null && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
		/// <summary>
		/// Unity's Button also shows the pressed tint briefly after a submit; this stub only
		/// invokes onClick.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None, Fade }
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}
		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMemberValue) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}
		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}
		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && IsActive() && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this);
			}
			// The checkmark graphic's alpha jumps at once, and toggleTransition is ignored; with
			// Fade, Unity cross-fades the alpha instead.
			if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}
		internal void SetSilently(bool value) { Set(value, false); }

		protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
		protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	[DisallowMultipleComponent]
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void NotifyToggleOn(Toggle toggle)
		{
			// A toggle that is not registered in this group is accepted here; Unity's ToggleGroup
			// throws an ArgumentException for it.
			foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false;
		}
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t.isOn); }
		public void SetAllTogglesOff()
		{
			bool old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (var t in m_Toggles.ToArray()) t.isOn = false;
			m_AllowSwitchOff = old;
		}
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] Direction m_Direction;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		[SerializeField] RectTransform m_FillRect;
		[SerializeField] RectTransform m_HandleRect;

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public virtual float value { get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; } set { Set(value); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		protected virtual void Set(float input, bool sendCallback = true)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = (float)Math.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
		/// A drag moves the value by the delta over the slider's length.
		public virtual void OnDrag(PointerEventData eventData)
		{
			// Unity sets a slider's value from where the pointer is inside the handle's area and
			// moves fillRect and handleRect to match. This stub adds the drag delta over its own
			// rect's length, and it never moves those rects.
			if (!IsActive() || !IsInteractable()) return;
			var size = rectTransform.rect.size;
			bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			float len = horizontal ? size.x : size.y;
			float d = horizontal ? eventData.delta.x : eventData.delta.y;
			if (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom) d = -d;
			if (len > 0) normalizedValue += d / len;
		}
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
		RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Scrollbar : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] Direction m_Direction;
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float value
		{
			get { float v = m_Value; if (m_NumberOfSteps > 1) v = (float)Math.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
			set { Set(value); }
		}
		void Set(float input, bool sendCallback = true)
		{
			float old = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (old != value && sendCallback) m_OnValueChanged.Invoke(value);
		}
		public virtual void OnDrag(PointerEventData eventData)
		{
			// Unity places the value from the pointer position relative to the handle and updates
			// the handle's anchors. This stub only adds the drag delta, scaled by the track length
			// left over after the handle size.
			if (!IsActive() || !IsInteractable()) return;
			var rt = transform as RectTransform;
			bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			float len = horizontal ? rt.rect.width : rt.rect.height;
			float d = horizontal ? eventData.delta.x : eventData.delta.y;
			if (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom) d = -d;
			if (len > 0) value += d / (len * (1 - m_Size) + 1e-6f);
		}
	}

	/// Scrolls its content within its viewport: positions follow the content's anchoredPosition; a drag moves the content
	/// (clamped unless the movement is Unrestricted); onValueChanged reports the normalized position.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		Vector2 m_Velocity;
		bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		// how far the content reaches past the view on each axis
		Vector2 Hidden()
		{
			if (m_Content == null) return Vector2.zero;
			return Vector2.Max(Vector2.zero, m_Content.rect.size - viewRect.rect.size);
		}
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}
		public float horizontalNormalizedPosition
		{
			// The position is read straight from the content's anchoredPosition. It agrees with
			// Unity's value, which comes from the content and view bounds, only when the content
			// is anchored and pivoted at the view's top-left corner.
			get { var h = Hidden(); return h.x <= 0 ? 0f : Mathf.Clamp01(-m_Content.anchoredPosition.x / h.x); }
			set { SetNormalized(value, 0); }
		}
		public float verticalNormalizedPosition
		{
			get { var h = Hidden(); return h.y <= 0 ? 1f : Mathf.Clamp01(1f - m_Content.anchoredPosition.y / h.y); }
			set { SetNormalized(value, 1); }
		}
		protected virtual void SetNormalizedPosition(float value, int axis) { SetNormalized(value, axis); }
		void SetNormalized(float value, int axis)
		{
			if (m_Content == null) return;
			var h = Hidden();
			var p = m_Content.anchoredPosition;
			if (axis == 0) p.x = -Mathf.Clamp01(value) * h.x;
			else p.y = (1f - Mathf.Clamp01(value)) * h.y;
			SetContentAnchoredPosition(p);
		}
		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
			if (position == m_Content.anchoredPosition) return;
			m_Content.anchoredPosition = position;
			m_OnValueChanged.Invoke(normalizedPosition);
		}
		public virtual void StopMovement() { m_Velocity = Vector2.zero; }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { if (IsActive()) m_Dragging = true; }
		public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive() || m_Content == null) return;
			var p = m_Content.anchoredPosition + eventData.delta;
			// Elastic drags are clamped exactly like Clamped ones here. Unity lets an elastic drag
			// overshoot and springs it back in LateUpdate, and it keeps the content moving with
			// inertia; this stub never moves the content from velocity.
			if (m_MovementType != MovementType.Unrestricted)
			{
				var h = Hidden();
				p = new Vector2(Mathf.Clamp(p.x, -h.x, 0), Mathf.Clamp(p.y, 0, h.y));
			}
			SetContentAnchoredPosition(p);
		}
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] LineType m_LineType;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = "";
		bool m_Focused;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public bool isFocused { get { return m_Focused; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public string text
		{
			get { return m_Text; }
			set
			{
				// Only line breaks and characterLimit are applied here. Unity also enforces the
				// character rules of the content type, such as digits only for IntegerNumber.
				var v = value ?? "";
				if (!multiLine) v = v.Replace("\n", "").Replace("\r", "");
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (v == m_Text) return;
				m_Text = v;
				UpdateLabel();
				m_OnValueChanged.Invoke(m_Text);
			}
		}
		void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}
		protected override void Start() { base.Start(); UpdateLabel(); }

		public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }
		public void DeactivateInputField()
		{
			if (!m_Focused) return;
			m_Focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		/// <summary>
		/// Any pointer button activates the field here; Unity's InputField reacts only to the left
		/// button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }

		/// What typing on the keyboard and closing it does: the text, then the end-edit event.
		internal void TypeAndSubmit(string value)
		{
			ActivateInputField();
			text = value;
			m_Focused = true;
			DeactivateInputField();
		}
	}

	/// <summary>
	/// The mask has an empty body here, so it clips nothing; Unity's Mask clips its children to its
	/// graphic.
	/// </summary>
	public class Mask : UIBehaviour { }

	/// <summary>
	/// This raycaster adds nothing to BaseRaycaster; Unity's GraphicRaycaster tests the pointer
	/// against the canvas's graphics.
	/// </summary>
	public class GraphicRaycaster : BaseRaycaster
	{
	}

	public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }

	/// Layout groups hold their settings; no layout runs.
	public abstract class LayoutGroup : UIBehaviour, ILayoutGroup
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment;
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true;
		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
		public enum Axis { Horizontal, Vertical }
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField] protected Vector2 m_Spacing;
		[SerializeField] protected Constraint m_Constraint;
		[SerializeField] protected int m_ConstraintCount = 2;
		[SerializeField] protected Corner m_StartCorner;
		[SerializeField] protected Axis m_StartAxis;
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	/// Sizes its RectTransform to a Text's or Image's preferred size on the axes set to PreferredSize.
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		[SerializeField] protected FitMode m_HorizontalFit;
		[SerializeField] protected FitMode m_VerticalFit;
		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
		public virtual void SetLayoutHorizontal() { Fit(0, m_HorizontalFit); }
		public virtual void SetLayoutVertical() { Fit(1, m_VerticalFit); }
		void Fit(int axis, FitMode mode)
		{
			// MinSize leaves the size unchanged here; Unity sizes the rect to the minimum size on
			// that axis.
			if (mode != FitMode.PreferredSize) return;
			var rt = (RectTransform)transform;
			float size;
			var text = GetComponent<Text>();
			var image = GetComponent<Image>();
			if (text != null) size = axis == 0 ? text.preferredWidth : text.preferredHeight;
			else if (image != null) size = axis == 0 ? image.preferredWidth : image.preferredHeight;
			else return;
			rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
		}
	}

}

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
