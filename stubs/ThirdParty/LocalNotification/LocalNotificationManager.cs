// A plain stand-in of the device's local-notification plugin (a device service; no registry serves it): Init
// registers nothing with a device, it writes to the log that the game set the service up.
using UnityEngine;

public static class LocalNotificationManager
{
	public static void Init()
	{
		Debug.Log("[LocalNotification] Init");
	}
}
