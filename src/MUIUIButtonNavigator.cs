/*
 * Starts, ends and adds navigation markers aimed at a target, each reporting its outcome through a
 * bool completion.
 */
using UnityEngine;

public interface MUIUIButtonNavigator
{
	MUUINavigateMarker StartNavigation(Camera camera, RectTransform target, MUUINavigateMarkers.NaviType naviType, bool dim, bool outsideButton, System.Action<bool> completion);

	bool EndNavigation(System.Action<bool> completion);
	MUUINavigateMarker AddNavi(MUUINavigateMarkers.NaviType naviType, Camera targetCamera, Transform targetTransform, System.Action<bool> completion);
}
