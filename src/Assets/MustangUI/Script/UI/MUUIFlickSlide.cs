/*
 * Compares the horizontal pointer position at drag start and drag end. A move of at least
 * _threshold pixels to the left fires onNext, the same to the right fires onPrev, and anything
 * shorter fires nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// 左右のフリックで次 (左へ) / 前 (右へ) を知らせる.
public class MUUIFlickSlide : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	[SerializeField]
	float _threshold = 50.0f;

	public UnityEvent onNext = new UnityEvent();
	public UnityEvent onPrev = new UnityEvent();

	Vector2 _beginPosition;

	public void OnBeginDrag(PointerEventData eventData) {
		_beginPosition = eventData.position;
	}

	// ドラッグを受けるのに要る. 途中では何もしない
	public void OnDrag(PointerEventData eventData) {
	}

	public void OnEndDrag(PointerEventData eventData) {
		// With the default 50, dx = -80 fires onNext, 60 fires onPrev and -30 fires neither.
		float dx = eventData.position.x - _beginPosition.x;
		if (dx <= -_threshold) {
			onNext.Invoke();
		} else if (dx >= _threshold) {
			onPrev.Invoke();
		}
	}
}
