/*
 * Places navigation markers on screen and removes them together. Each AddMarker gets a new object
 * from NewMarker, which registers it in _markers with a CanvasGroup at alpha 0. AddMarker then
 * places the marker over a UI rect or a world target and fades it to 1. FadeOutAndDestroy takes
 * every live marker out of the list, fades each to 0, destroys it when its fade ends and reports
 * once after the last one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ナビゲートのマーカー (矢印・長押し・タッチ) を並べます。
/// マーカーは種類の名前の GameObject で、ターゲットの位置に置いてフェードインします。
/// </summary>
public class MUUINavigateMarkers : MonoBehaviour
{
	public enum NaviType
	{
		ArrowDown,
		LongDown,
		LongUp,
		Touch,
	}

	/// <summary>
	/// Every marker made by NewMarker, kept until FadeOutAndDestroy empties the list; destroyed
	/// markers compare equal to null in Unity, so that method filters them out.
	/// </summary>
	List<MUUINavigateMarker> _markers = new List<MUUINavigateMarker>();

	/// <summary>
	/// UI のターゲットにマーカーを付けます。outsideButton ならボタンの外 (上) に置きます。
	/// </summary>
	public MUUINavigateMarker AddMarker(NaviType naviType, RectTransform target, bool outsideButton, float duration, Action<bool> completion)
	{
		MUUINavigateMarker marker = NewMarker(naviType, transform);
		Vector3 position = target.position;
		if (outsideButton)
		{
			// Raises the marker by the rect's height in world units: with height 80 and
			// lossyScale.y 0.01 it sits 0.8 above the target's pivot.
			position.y += target.rect.height * target.lossyScale.y;
		}
		marker.transform.position = position;
		marker.Fade(1, duration, completion);
		return marker;
	}

	/// <summary>
	/// targetCamera で見ているワールドのターゲットにマーカーを付けます。
	/// </summary>
	public MUUINavigateMarker AddMarker(NaviType naviType, Transform parent, Camera uiCamera, Camera targetCamera, Transform target, float duration, Action<bool> completion)
	{
		MUUINavigateMarker marker = NewMarker(naviType, parent);
		if (uiCamera != null && targetCamera != null)
		{
			// Goes through screen space: the target as seen by targetCamera becomes a pixel point,
			// which uiCamera maps back into its own world, reusing the screen z as depth.
			marker.transform.position = uiCamera.ScreenToWorldPoint(targetCamera.WorldToScreenPoint(target.position));
		}
		else
		{
			marker.transform.position = target.position;
		}
		marker.Fade(1, duration, completion);
		return marker;
	}

	/// <summary>
	/// すべてのマーカーをフェードアウトして破棄します。
	/// </summary>
	public void FadeOutAndDestroy(float duration, Action<bool> completion)
	{
		// Copies the live markers and clears the list first, so markers added during the fades are
		// untouched and a second call does not fade these again.
		var markers = _markers.FindAll(m => m != null);
		_markers.Clear();
		int rest = markers.Count;
		bool allFinished = true;
		// With no markers the completion fires at once with true, since no fade callback would
		// ever run.
		if (rest == 0)
		{
			if (completion != null)
			{
				completion(true);
			}
			return;
		}
		foreach (var marker in markers)
		{
			MUUINavigateMarker m = marker;
			m.Fade(0, duration, finished => {
				// Any fade reporting false makes the final result false; rest counts down so
				// completion runs once, after the last fade.
				allFinished &= finished;
				Destroy(m.gameObject);
				if (--rest == 0 && completion != null)
				{
					completion(allFinished);
				}
			});
		}
	}

	MUUINavigateMarker NewMarker(NaviType naviType, Transform parent)
	{
		var go = new GameObject(naviType.ToString());
		go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		go.AddComponent<CanvasGroup>().alpha = 0;
		MUUINavigateMarker marker = go.AddComponent<MUUINavigateMarker>();
		_markers.Add(marker);
		return marker;
	}
}
