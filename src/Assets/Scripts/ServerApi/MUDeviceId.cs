/*
 * Device identifier: the debug device ID from the game settings when it is set and not empty,
 * otherwise Unity's device unique identifier.
 */
using UnityEngine;

/// <summary>
/// 端末の識別子。デバッグ設定のIDがあればそちらを使う。
/// </summary>
public static class MUDeviceId
{
	public static string id {
		get {
			var debugId = MUGameSetting.instance != null ? MUGameSetting.instance.debugDeviceId : null;
			return string.IsNullOrEmpty(debugId) ? SystemInfo.deviceUniqueIdentifier : debugId;
		}
	}
}
