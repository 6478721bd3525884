// A plain stand-in of the Metaps analytics SDK (a device service; third-party, no registry serves it): the event that
// the game tracks is written to the log instead of being sent to the analytics service.
using UnityEngine;

public static class MetapsAnalyticsScript
{
	public static void TrackEvent(string category, string action)
	{
		Debug.Log("[Metaps] TrackEvent " + category + " " + action);
	}
}
