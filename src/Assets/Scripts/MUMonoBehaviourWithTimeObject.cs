/*
 * Lets a behaviour run on a replaceable UUTime. The setter moves the enabled-change subscription
 * from the old time object to the new one, then calls the hook once. OnDestroy removes the
 * subscription.
 */
using UnityEngine;

/// <summary>
/// 時間の進み方 (UUTime) を持つ MonoBehaviour.
/// timeObject の enabled が変わると OnChangedEnableOfTimeObject が呼ばれる.
/// </summary>
public class MUMonoBehaviourWithTimeObject : MonoBehaviour {
	UUTime _timeObject;

	public static T LoadAndGetComponent<T>(string path) where T : Component {
		GameObject prefab = Resources.Load<GameObject>(path);
		return prefab != null ? prefab.GetComponent<T>() : null;
	}

	public UUTime timeObject {
		// A null field falls back to UUTime.standard, which is never subscribed to.
		get { return _timeObject ?? UUTime.standard; }
		set {
			if (_timeObject == value) {
				return;
			}
			if (_timeObject != null) {
				_timeObject.onChangedEnabled -= OnChangedEnableOfTimeObject;
			}
			_timeObject = value;
			if (_timeObject != null) {
				_timeObject.onChangedEnabled += OnChangedEnableOfTimeObject;
			}
			// Passes the property, so setting the time object to null reports UUTime.standard.
			OnChangedEnableOfTimeObject(timeObject);
		}
	}

	public float deltaTime {
		get { return timeObject.deltaTime; }
	}

	protected virtual void OnChangedEnableOfTimeObject(UUTime obj) {
	}

	void OnDestroy() {
		if (_timeObject != null) {
			_timeObject.onChangedEnabled -= OnChangedEnableOfTimeObject;
			_timeObject = null;
		}
	}
}
