/*
 * Shows and hides a game object by fading an alpha value that subclasses supply through the
 * virtual alpha and interactable properties. Setting isShown switches at once, while Fade stops
 * any running animation, activates the object when fading in, and lerps from the current alpha to
 * the target. Show and Hide are 0.3-second fades to 1 and 0.
 */
using System;
using UnityEngine;

public class UUAlphaAnimation : UUMonoBehaviour, UUIShowHide {
	bool			_isShown;
	UUUpdate		_animation;

	public bool isShown {
		get { return _isShown; }
		set {
			if (_isShown != value) {
				UUUpdate.Stop(ref _animation);
				_isShown			= value;
				gameObject.SetActive(_isShown);
				this.alpha			= _isShown ? 1 : 0;
			}
		}
	}

	public virtual float	alpha {
		get { return 0; } set { }
	}

	public virtual bool		interactable {
		get { return false; } set { }
	}

	protected virtual void Awake() {
		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive(false);
			this.alpha			= 0;
		}
		// The object counts as shown only when it is active itself and its alpha is above zero.
		_isShown			= gameObject.activeSelf && this.alpha > 0;
	}

	protected virtual void Start() { }

	public bool Fade(float value, float duration, Action< bool > completion = null) {
		return Fade(this, value, duration, completion);
	}

	public bool Fade(MonoBehaviour mb, float value, float duration, Action< bool > completion = null) {
		// There is nothing to animate, but completion still receives false.
		if (this.alpha == value) {
			if (completion != null) {
				completion(false);
			}
			return false;
		}
		bool shown				= value > 0;
		UUUpdate.Stop(ref _animation);
		if (shown) {
			gameObject.SetActive(true);
		}
		// An object under an inactive parent cannot run the animation, so the target alpha is
		// applied at once.
		if (!gameObject.activeInHierarchy) {
			this.alpha			= value;
			_isShown			= shown;
			if (completion != null) {
				completion(false);
			}
			return false;
		}
		// Interaction stays off during the fade and comes back at the end, unless a completed
		// fade-out deactivates the object.
		interactable			= false;
		// The start alpha is captured so each step lerps from it; for example, going from 0.2 to
		// 1, d of 0.5 gives 0.6.
		float a					= this.alpha;
		_animation = UUAnimation.NewLinear(duration, delegate(float d) {
			this.alpha = UU.MathExt.Lerp(a, value, d);
		}, delegate(bool finished) {
			if (finished && !shown) {
				gameObject.SetActive(false);
			} else {
				interactable	= true;
			}
			if (completion != null) {
				completion(finished);
			}
		});
		// The target state is recorded right away, before the fade ends.
		_isShown				= shown;
		mb.Loop(_animation);
		return true;
	}

	public bool Show(Action< bool > completion) {
		return Fade(this, 1, 0.3f, completion);
	}

	public bool Hide(Action< bool > completion) {
		return Fade(this, 0, 0.3f, completion);
	}
}
