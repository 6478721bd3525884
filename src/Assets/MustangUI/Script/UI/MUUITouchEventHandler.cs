/*
 * Fires onTouch on press, then, while held and with repeat on, again after half a second and every
 * tenth of a second after that, driven by Update.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// 押したときに onTouch を呼ぶ. isRepeated なら押している間くり返す.
public class MUUITouchEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	const float REPEAT_DELAY = 0.5f;
	const float REPEAT_INTERVAL = 0.1f;

	[SerializeField]
	bool _isRepeated = true;
	[SerializeField]
	UnityEvent _onTouch = new UnityEvent();

	bool _isDown;
	float _nextTime;

	public bool isRepeated {
		set {
			_isRepeated = value;
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		_isDown = true;
		_nextTime = Time.time + REPEAT_DELAY;
		_onTouch.Invoke();
	}

	public void OnPointerUp(PointerEventData eventData) {
		_isDown = false;
	}

	/// <summary>
	/// Drops the held state so the handler does not keep repeating after it is re-enabled.
	/// </summary>
	void OnDisable() {
		_isDown = false;
	}

	void Update() {
		if (_isDown && _isRepeated && Time.time >= _nextTime) {
			// Adds to the scheduled time rather than the current time, so a press at 2.0 fires at
			// 2.5, 2.6, 2.7 and so on, at most once per frame.
			_nextTime += REPEAT_INTERVAL;
			_onTouch.Invoke();
		}
	}
}
