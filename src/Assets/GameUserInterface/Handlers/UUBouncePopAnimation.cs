/*
 * Shows and hides its GameObject by animating scale and alpha; alpha is virtual and does nothing
 * in the base class. _isShown holds the logical state. Show, Hide and BounceHide return false and
 * call completion(false) when already in the requested state. Otherwise they flip _isShown at
 * once, stop the running _update and start a UUUpdates group of a scale and an alpha animation.
 * The group is stepped with Time.deltaTime, starting in the same frame. The hide variants
 * deactivate the object only when the animation completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UUBouncePopAnimation : MonoBehaviour, UUIShowHide {
	private UUUpdate	_update;
	private bool		_isShown;


	/// <summary>
	/// Jumps straight to the state without animation; a running _update is not stopped.
	/// </summary>
	public bool isShown {
		get { return _isShown; }
		set {
			if (_isShown != value) {
				_isShown			= value;
				gameObject.SetActive(_isShown);
				this.alpha			= _isShown ? 1 : 0;
			}
		}
	}

	protected virtual void Awake() {
		CheckActive();
		// With the base alpha fixed at 0, this starts false unless a subclass reports an alpha
		// above 0.
		_isShown					= this.gameObject.activeSelf && this.alpha > 0;
	}

	public virtual float alpha {
		get { return 0; } set { }
	}

	/// <summary>
	/// An inactive object is reset to zero alpha and zero scale so Show grows it from nothing.
	/// </summary>
	private void CheckActive() {
		if (!gameObject.activeSelf) {
			this.alpha				= 0;
			transform.localScale	= Vector3.zero;
		}
	}

	public bool Show(System.Action< bool > completion = null) {
		if (_isShown) {
			if (completion != null) {
				completion(false);
			}
			return false;
		}
		CheckActive();
		_isShown = true;
		gameObject.SetActive(true);
		UUUpdate.Stop(_update);
		// The scale bounces from its current value to one while the alpha runs linearly from its
		// current value to 1.
		_update = UUUpdates.New(new List< UUUpdate >() {
			UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.4f, transform.localScale, Vector3.one, delegate(Vector3 value) {
				transform.localScale = value;
			}, 0.05f), null),
			UUStandardAnimation.GetLinear(0.1f, 0.05f, this.alpha, 1, delegate(float value) {
				this.alpha = value;
			}, null)
		}, delegate(bool finished) {
			if (completion != null) {
				completion(finished);
			}
		});
		this.Loop(_update, delegate() {return Time.deltaTime;}, true);
		return true;
	}

	public bool Hide(System.Action< bool > completion = null) {
		if (!_isShown) {
			if (completion != null) {
				completion(false);
			}
			return false;
		}
		_isShown = false;
		UUUpdate.Stop(_update);
		// The scale eases in and out to zero while the alpha runs linearly to 0.
		_update = UUUpdates.New(new List< UUUpdate >() {
			UUStandardAnimation.GetEaseInOut(0.3f, transform.localScale, Vector3.zero, delegate(Vector3 value) {
				transform.localScale = value;
			}),
			UUStandardAnimation.GetLinear(0.1f, 0.05f, this.alpha, 0, delegate(float value) {
				this.alpha = value;
			})
		}, delegate(bool finished) {
			// An interrupted hide leaves the object active, possibly at partial scale.
			if (finished) {
				gameObject.SetActive(false);
			}
			if (completion != null) {
				completion(finished);
			}
		});
		this.Loop(_update, delegate() {return Time.deltaTime;}, true);
		return true;
	}

	/// <summary>
	/// Like Hide, but scales down with a reverse bounce inside a queue, and with different timing
	/// arguments for the alpha.
	/// </summary>
	public bool BounceHide(System.Action< bool > completion = null) {
		if (!_isShown) {
			if (completion != null) {
				completion(false);
			}
			return false;
		}
		_isShown = false;
		UUUpdate.Stop(_update);
		_update = UUUpdates.New(new List< UUUpdate >() {
			UUUpdateQueues.New(UUStandardAnimation.GetReverseBounce(0.3f, transform.localScale, Vector3.zero, delegate(Vector3 value) {
				transform.localScale = value;
			}, 0.05f), null),
			UUStandardAnimation.GetLinear(0.1f, 0.25f, this.alpha, 0, delegate(float value) {
				this.alpha = value;
			})
		}, delegate(bool finished) {
			if (finished) {
				gameObject.SetActive(false);
			}
			if (completion != null) {
				completion(finished);
			}
		});
		this.Loop(_update, delegate() {return Time.deltaTime;}, true);
		return true;
	}
}
