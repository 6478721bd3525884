/*
 * Opens the Android market page for the app id held in settings.
 */
using UnityEngine;

public static class MUAppReview{
	public static void Request(){
		Application.OpenURL("market://details?id=" + UUSetting.instance.androidId);
	}

}
