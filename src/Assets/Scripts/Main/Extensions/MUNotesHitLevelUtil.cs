/*
 * Maps hit-level key strings to integer levels, from perfect (3) down to miss (0).
 * GetHitLevelFromKey looks the key up in Infos and returns -1 when it is unknown.
 */
using UnityEngine;
using UU;

public static class MUNotesHitLevelUtil
{
	public static readonly EnumInfosWithKey<int> Infos = new EnumInfosWithKey<int>(new[] {
		new EnumInfoWithKey<int>(3, "perfect", "パーフェクト"),
		new EnumInfoWithKey<int>(2, "excellent", "エクセレント"),
		new EnumInfoWithKey<int>(1, "good", "グッド"),
		new EnumInfoWithKey<int>(0, "miss", "ミス")
	});

	public static int GetHitLevelFromKey(string key) {
		EnumInfoWithKey<int> info;
		if(Infos.TryGetInfo(key, out info)) {
			return info.value;
		}
		return -1;
	}
}
