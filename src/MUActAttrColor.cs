/*
 * Maps an MUActAttr to a display color by its integer value. A value outside the table gives
 * white.
 */
using UnityEngine;

// 色の表示色 (アクションボタンと同じ)
public static class MUActAttrColor {
	static readonly Color[] s_colors = {
		new Color32(255, 255, 255, 255),	// None
		new Color32(255, 132, 213, 255),	// Red
		new Color32(255, 242, 26, 255),		// Yellow
		new Color32(80, 255, 19, 255),		// Green
	};

	public static Color Get(MUActAttr attr) {
		int i = (int)attr;
		return (i >= 0 && i < s_colors.Length) ? s_colors[i] : Color.white;
	}
}
