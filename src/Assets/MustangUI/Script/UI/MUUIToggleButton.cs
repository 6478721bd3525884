/*
 * Keeps the check state and the check mark object in step through the isChecked setter, which both
 * clicks and outside callers use.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// チェック付きボタン. 押すたびにチェックが入れ替わり onValueChanged に知らせる.
public class MUUIToggleButton : MonoBehaviour, IPointerClickHandler {
	[System.Serializable]
	public class CheckedEvent : UnityEvent<bool> {}

	[SerializeField]
	GameObject _checkMark;
	[SerializeField]
	bool _isChecked;
	[SerializeField]
	CheckedEvent _onValueChanged = new CheckedEvent();

	public bool isChecked {
		get {
			return _isChecked;
		}
		set {
			_isChecked = value;
			_checkMark.SetActive(value);
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		// Goes through the setter so the mark updates before listeners hear the new value.
		isChecked = !_isChecked;
		_onValueChanged.Invoke(_isChecked);
	}
}
