using UnityEngine;
using System;

///	@brief	UI のまとまり
///	@details alpha は CanvasGroup でまとめて変える
/// \ingroup UI
public class MUUIWidget : MonoBehaviour
{
	CanvasGroup _canvasGroup;

	CanvasGroup canvasGroup {
		get {
			if (_canvasGroup == null) {
				_canvasGroup = GetComponent<CanvasGroup> ();
				if (_canvasGroup == null) {
					_canvasGroup = gameObject.AddComponent<CanvasGroup> ();
				}
			}
			return _canvasGroup;
		}
	}

	public float alpha {
		get{ return canvasGroup.alpha; }
		set{ canvasGroup.alpha = value; }
	}

	///	@brief	大きさ (RectTransform の sizeDelta)
	public Vector2 size {
		get{ return GetComponent<RectTransform> ().sizeDelta; }
		set{ GetComponent<RectTransform> ().sizeDelta = value; }
	}

	///	@brief	自分と子孫のすべての GameObject に action を行う
	public void ActionForAll (Action<GameObject> action)
	{
		ActionForAll (transform, action);
	}

	static void ActionForAll (Transform t, Action<GameObject> action)
	{
		action (t.gameObject);
		for (int i = 0; i < t.childCount; i++) {
			ActionForAll (t.GetChild (i), action);
		}
	}
}
