/*
 * Adds show and hide to the button: the authored local position is the shown spot, and hidden
 * means sitting at that spot plus _hideOffset with the object inactive. Show either jumps there at
 * once or runs a bounce in or a reverse bounce out, and each path first removes the running move
 * so only one drives localPosition.
 */
using UnityEngine;

public class MUUIHiddenButton : MUUIButton {
	[SerializeField]
	Vector3 _hideOffset;
	[SerializeField]
	bool _isShown;
	Vector3 _showPosition;
	UULoopHandle _showAnimation;

	public bool isShown {
		get {
			return _isShown;
		}
		// Setting the property never animates.
		set {
			Show(value, false, null);
		}
	}

	protected override void Awake() {
		base.Awake();
		Init();
	}

	void Init() {
		_showPosition = transform.localPosition;
		// A button not marked shown starts hidden and inactive.
		if (!_isShown) {
			transform.localPosition = _showPosition + _hideOffset;
			gameObject.SetActive(false);
		}
	}

	public void Show(bool show, bool animation = true, System.Action<bool> completion = null) {
		// Asking for the current state does nothing, and the completion is not called.
		if (_isShown != show) {
			_isShown = show;
			if (animation) {
				if (_isShown) {
					EnterAnimation(_showPosition, completion);
				} else {
					ExitAnimation(_showPosition + _hideOffset, completion);
				}
			} else {
				UULoopHandle.Remove(ref _showAnimation);
				if (_isShown) {
					transform.localPosition = _showPosition;
					gameObject.SetActive(true);
				} else {
					transform.localPosition = _showPosition + _hideOffset;
					gameObject.SetActive(false);
				}
			}
		}
	}

	public void EnterAnimation(Vector3 localPosition, System.Action<bool> completion) {
		UULoopHandle.Remove(ref _showAnimation);

		// Activated before the move so the bounce in is visible.
		gameObject.SetActive(true);
		var q = UUUpdateQueues.New(
			UUStandardAnimation.GetBounce(0.3f
				, transform.localPosition, localPosition
				, (p) => { transform.localPosition = p; }
				, 0.1f, 0f)
			, completion);
		_showAnimation = UUExtEventDelegator.Loop(this, () => {
			return q.Update(Time.deltaTime);
		}, true);
	}

	public void ExitAnimation(Vector3 localPosition, System.Action<bool> completion) {
		UULoopHandle.Remove(ref _showAnimation);

		var q = UUUpdateQueues.New(
			UUStandardAnimation.GetReverseBounce(0.3f
				, transform.localPosition, localPosition
				, (p) => { transform.localPosition = p; }
				, 0.1f)
			, (finished) => {
				// Deactivates only when the exit queue calls back, then passes its finished flag
				// on.
				gameObject.SetActive(false);
				if (completion != null) {
					completion(finished);
				}
		});
		_showAnimation = UUExtEventDelegator.Loop(this, () => {
			return q.Update(Time.deltaTime);
		}, true);
	}
}
