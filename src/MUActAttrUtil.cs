/*
 * Holds the table linking stat keys to MUActAttr values and display names. AtKey turns a key back
 * into its attribute.
 */
using UnityEngine;
using UU;

public static class MUActAttrUtil
{
	// キーはステータス名 (MUCostumeMasterData の並び: rhythm=None, technique=Yellow, physical=Red, charisma=Green)
	public static readonly EnumInfosWithKey<MUActAttr> Infos = new EnumInfosWithKey<MUActAttr>(new[] {
		new EnumInfoWithKey<MUActAttr>(MUActAttr.None, "rhythm", "リズム"),
		new EnumInfoWithKey<MUActAttr>(MUActAttr.Yellow, "technique", "テクニック"),
		new EnumInfoWithKey<MUActAttr>(MUActAttr.Red, "physical", "フィジカル"),
		new EnumInfoWithKey<MUActAttr>(MUActAttr.Green, "charisma", "カリスマ"),
	});

	public static MUActAttr AtKey(string key) {
		EnumInfoWithKey<MUActAttr> info;
		// A null key skips the lookup, and null or unknown keys both return None, the same result
		// as "rhythm".
		if (key != null && Infos.TryGetInfo(key, out info)) {
			return info.value;
		}
		return MUActAttr.None;
	}
}
