/*
 * Slides the object with ease-out over 0.3 s between its starting local position and that position
 * plus _hideOffset. It activates the object before moving it and deactivates it once a hide
 * finishes.
 */
using UnityEngine;

// 表示位置とずらした位置の間を動いて出し入れする.
public class MUUIMoveHide : MonoBehaviour {
	const float MOVE_TIME = 0.3f;

	[SerializeField]
	Vector3 _hideOffset;
	[SerializeField]
	bool _isShown;

	Vector3 _showPosition;
	UUUpdate _animation;

	void Awake() {
		_showPosition = transform.localPosition;
		if (!_isShown) {
			transform.localPosition = _showPosition + _hideOffset;
			gameObject.SetActive(false);
		}
	}

	public void Show(bool show) {
		if (_isShown == show) {
			return;
		}
		_isShown = show;
		UUUpdate.Stop(ref _animation);
		gameObject.SetActive(true);
		Vector3 from = transform.localPosition;
		Vector3 to = show ? _showPosition : _showPosition + _hideOffset;
		_animation = UUAnimation.NewEaseOut(MOVE_TIME, d => {
			transform.localPosition = Vector3.Lerp(from, to, d);
		}, finished => {
			_animation = null;
			// Only a hide that completes with finished set, and is still the wanted state,
			// deactivates the object.
			if (finished && !_isShown) {
				gameObject.SetActive(false);
			}
		});
		this.Loop(_animation);
	}
}
