/*
 * Extends the UI Button so that a press shrinks the button to 90% of its starting scale and a
 * release bounces it back. The click fires from the pointer-up path, not from the base click
 * handler. OnPointerDown marks the button down, stores a pending up action and polls the pointer.
 * OnPointerUp runs that action, which raises the up, pre-click and click callbacks and plays a
 * sound only if the pointer never left the button's screen rectangle. Buttons with a non-empty id
 * sit in a shared static registry for lookup, and with child-graphic sync on, colour tints reach
 * every Graphic under the target graphic.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
public class MUUIButton : Button, IBeginDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler, ICancelHandler, MUIButton {
	[SerializeField]
	string							_buttonId;
	[SerializeField]
	protected MUButtonSoundType		_soundType;
	[SerializeField]
	bool							_notAnimate;
	[SerializeField]
	bool							_syncChildGraphics;
	[FormerlySerializedAs("onDown")]
	[SerializeField]
	protected UnityAction			_onDown = delegate { };
	[FormerlySerializedAs("onUp")]
	[SerializeField]
	protected UnityAction			_onUp = delegate { };

	/// <summary>
	/// Static registry shared by every instance and keyed by buttonId; entries are added in Awake
	/// or the id setter and removed in OnDestroy or when the id changes.
	/// </summary>
	static MUMultiDictionary<string, MUIButton> s_buttons = new MUMultiDictionary<string, MUIButton>();
	public static event MUButtonAction onAddButton;

	public static MUIButton GetButton(string buttonId) {
		MUIButton button;
		// A null id returns null without touching the registry, as does an id with no entry.
		if (buttonId != null && s_buttons.TryGetValue(buttonId, out button)) {
			return button;
		}
		return null;
	}

	public static void AddButton(MUIButton button) {
		s_buttons.Add(button.buttonId, button);
		// Subscribers hear of each registration, both from Awake and from the id setter.
		if (onAddButton != null) {
			onAddButton(button);
		}
	}

	public static void RemoveButton(MUIButton button) {
		s_buttons.Remove(button.buttonId, button);
	}

	/// <summary>
	/// Captured in Awake; a press animates toward 0.9 times this scale and a release back to it, so
	/// a default of (1,1,1) dips to (0.9,0.9,0.9).
	/// </summary>
	Vector3				_defaultScale;
	UUUpdate			_animDownUp;
	/// <summary>
	/// Pending work for the next pointer release; null means a release does nothing.
	/// </summary>
	Action				_upAction;
	bool				_isDown;

	public bool isDown {
		get {
			return _isDown;
		}
	}

	public event UnityAction onPreClick {
		add { _onPreClick.AddListener(value); }
		remove { _onPreClick.RemoveListener(value); }
	}

	public event UnityAction onDown {
		add { _onDown += value; }
		remove { _onDown -= value; }
	}

	public event UnityAction onUp {
		add { _onUp += value; }
		remove { _onUp -= value; }
	}

	protected UnityEvent		_onPreClick = new UnityEvent();

	Graphic[]	_graphics;
	protected Graphic[] graphics {
		get {
			// Collected once on first use and cached, so child graphics added later are not
			// tinted; the list includes the target graphic itself, and with sync off it stays
			// null.
			if (_syncChildGraphics && _graphics == null) {
				_graphics = targetGraphic.GetComponentsInChildren<Graphic>();
			}
			return _graphics;
		}
	}

	public new ButtonClickedEvent onClick {
		get {
			return base.onClick;
		}
	}

	public string buttonId {
		get {
			return _buttonId;
		}
		set {
			// Unregisters under the old id before the change and registers under the new one, so
			// the registry never keeps the button under a stale id; null or empty ids are never
			// registered.
			if (_buttonId != value) {
				if (_buttonId != null && _buttonId.Length > 0) {
					RemoveButton(this);
				}
				_buttonId = value;
				if (_buttonId != null && _buttonId.Length > 0) {
					AddButton(this);
				}
			}
		}
	}

	public bool buttonEnabled {
		get {
			return enabled;
		}
		set {
			enabled = value;
		}
	}

	public Rect buttonRect {
		get {
			return targetGraphic.rectTransform.rect;
		}
	}

	public RectTransform rectTransform {
		get {
			return targetGraphic.rectTransform;
		}
	}

	public float width {
		get {
			return buttonRect.width;
		}
	}

	public float height {
		get {
			return buttonRect.height;
		}
	}

	public MUButtonSoundType soundType {
		get {
			return _soundType;
		}
		set {
			_soundType = value;
		}
	}

	Transform MUIButton.transform {
		get {
			return base.transform;
		}
	}

	protected override void Awake() {
		base.Awake();
		// Saved before any press animation can run, so a release always returns to the authored
		// scale.
		_defaultScale = transform.localScale;
		if (_buttonId != null && _buttonId.Length > 0) {
			AddButton(this);
		}
	}

	protected override void Start() {
		base.Start();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// Runs whether or not an id was ever set.
		RemoveButton(this);
	}

	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);

		// Base handling still runs for a non-interactable button, but no down state, animation or
		// click is set up.
		if (!interactable) {
			return;
		}

		InvokeOnDown();
		// Built at press time; the isDown check means a Cancel between press and release
		// suppresses the callbacks, the click and the sound.
		_upAction = () => {
			if (isDown) {
				InvokeOnUp();
				if (_onPreClick != null) {
					_onPreClick.Invoke();
				}
				if (onClick != null) {
					onClick.Invoke();
				}
				PlayClickSound();
			}
		};

		// The local rect corners, such as min (-50,-20) and max (50,20), are added to the world
		// position and projected through the press camera to get the screen rectangle the pointer
		// must stay inside.
		var camera = eventData.pressEventCamera;
		var rectMin = (Vector3)buttonRect.min;
		var rectMax = (Vector3)buttonRect.max;
		rectMin = camera.WorldToScreenPoint(rectTransform.position + rectMin);
		rectMax = camera.WorldToScreenPoint(rectTransform.position + rectMax);

		var rc = new Rect(rectMin.x, rectMin.y, rectMax.x - rectMin.x, rectMax.y - rectMin.y);
		// Keeps returning true while the pointer stays inside rc and an up action is pending;
		// leaving the rectangle swaps in an up action that only restores the button, so releasing
		// outside gives no click.
		UUExtEventDelegator.Loop(this, () => {
			var pos = Input.mousePosition;
			if (!rc.Contains(pos)) {
				_upAction = () => {
					InvokeOnUp();
				};
				return false;
			}
			if (_upAction == null) {
				return false;
			}
			return true;
		}, true);
	}

	public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);

		// Cleared after the call so a second release cannot fire it again.
		if (_upAction != null) {
			_upAction();
			_upAction = null;
		}
	}

	/// <summary>
	/// Left empty so the base Button never invokes onClick itself; clicks come only from the up
	/// action set in OnPointerDown.
	/// </summary>
	public override void OnPointerClick(PointerEventData eventData) {
	}

	public void OnBeginDrag(PointerEventData eventData) {
	}

	public void OnDrag(PointerEventData data) {
	}

	public void OnCancel(BaseEventData eventData) {
		Cancel();
	}

	void Cancel() {
		if (!isDown) {
			return;
		}
		// The release animation plays here even when _notAnimate is set.
		UpAnimation();
		_upAction = null;
		_isDown = false;
	}

  public virtual void InvokeOnDown() {
		if (!_notAnimate) {
			// Any running press or release animation is stopped first so two never drive
			// localScale at once.
			UUUpdate.Stop(ref _animDownUp);
			_animDownUp = UUUpdateQueues.New(
				UUStandardAnimation.GetBounce(0.2f
																			, transform.localScale, _defaultScale * 0.9f
																			, (Vector3 v) => {
																				transform.localScale = v; 
																			}
																			, 0.2f, 0f)
				, null
			);
			UUExtEventDelegator.Loop(this, _animDownUp, true);
		}
		// Set even when animation is off, because InvokeOnUp and the up action both check it.
		_isDown = true;
	}

	protected void UpAnimation() {
		UUUpdate.Stop(ref _animDownUp);
		_animDownUp = UUUpdateQueues.New(
			UUStandardAnimation.GetBounce(0.3f
			                              , transform.localScale, _defaultScale 
			                              , (Vector3 v) => {
			                              transform.localScale = v;
			                              }
			                              , 0.2f, 0f)
			, null
		);
		UUExtEventDelegator.Loop(this, _animDownUp, true);
	}
	
	public virtual void InvokeOnUp() {
		// Repeated calls are harmless: only the first after a press animates back.
		if (!isDown) {
			return;
		}
		if (!_notAnimate) {
			UpAnimation();
		}
		_isDown = false;
	}

	void PlayClickSound() {
		var manager = MUGameManager.instance;
		// Sound types without a case play nothing.
		switch (_soundType) {
		case MUButtonSoundType.Decision1: manager.SEPlayDecision1(); break;
		case MUButtonSoundType.Decision2: manager.SEPlayDecision2(); break;
		case MUButtonSoundType.Decision3: manager.SEPlayDecision3(); break;
		case MUButtonSoundType.Cancel: manager.SEPlayCancel(); break;
		case MUButtonSoundType.Select: manager.SEPlaySelect(); break;
		}
	}

	public Transform FindChild(string name) {
		return transform.Find(name);
	}

	public void InvokeOnClick() {
		onClick.Invoke();
	}

	public virtual void AddOneTimeClickEvent(Action action) {
		UnityAction call = null;
		// The lambda captures its own variable so it can remove itself after the first click.
		call = () => {
			action();
			onClick.RemoveListener(call);
		};
		onClick.AddListener(call);
	}

	protected override void DoStateTransition(SelectionState state, bool instant) {
		// With sync off, the stock transition tints targetGraphic alone.
		if (!_syncChildGraphics) {
			base.DoStateTransition(state, instant);
			return;
		}
		Color targetcolor;
		switch (state) {
		case SelectionState.Normal: targetcolor = colors.normalColor; break;
		case SelectionState.Highlighted: targetcolor = colors.highlightedColor; break;
		case SelectionState.Pressed: targetcolor = colors.pressedColor; break;
		case SelectionState.Disabled: targetcolor = colors.disabledColor; break;
		// Any other state maps to black.
		default: targetcolor = Color.black; break;
		}

		// Inactive objects skip the tween; while active with sync on, any transition other than
		// ColorTint throws.
		if (gameObject.activeInHierarchy) {
			switch (transition) {
			case Transition.ColorTint:
				ColorTween(targetcolor * colors.colorMultiplier, instant);
				break;
			default:
				throw new System.NotSupportedException();
			}
		}
	}

	void ColorTween(Color targetColor, bool instant) {
		if (targetGraphic == null) {
			return;
		}
		foreach(Graphic graphic in graphics) {
			graphic.CrossFadeColor(targetColor, (instant ? 0f : colors.fadeDuration), true, true);
		}
	}
}
