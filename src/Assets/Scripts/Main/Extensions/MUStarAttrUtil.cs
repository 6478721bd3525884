/*
 * Maps string keys to star attribute values through a keyed info table, where each entry also
 * carries a display label.
 */
using UnityEngine;
using UU;

public static class MUStarAttrUtil
{
	public static readonly EnumInfosWithKey<MUStarAttr> Infos = new EnumInfosWithKey<MUStarAttr>(new[] {
		new EnumInfoWithKey<MUStarAttr>(MUStarAttr.None, "none", "無属性"),
		new EnumInfoWithKey<MUStarAttr>(MUStarAttr.Sora, "sora", "宙"),
		new EnumInfoWithKey<MUStarAttr>(MUStarAttr.Mizu, "mizu", "水"),
		new EnumInfoWithKey<MUStarAttr>(MUStarAttr.Hibiki, "hibiki", "響"),
	});

	public static MUStarAttr AtKey(string key) {
		EnumInfoWithKey<MUStarAttr> info;
		if (Infos.TryGetInfo (key, out info)) {
			return info.value;
		}
		// Unknown or unmatched keys fall back to None instead of failing.
		return MUStarAttr.None;
	}
}
