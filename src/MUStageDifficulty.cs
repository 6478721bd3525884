/*
 * Defines four stage difficulty levels and a table that pairs each level with a lowercase key, an
 * uppercase display name and a color-tagged rich-text label.
 */
using System;

public static class MUStageDifficulty {
	#region 定数
	public enum Type {
		Easy,
		Normal,
		Hard,
		Expert,
	}
	#endregion

	#region クラス
	public class Info : UU.EnumInfoWithKey<Type> {
		/// <summary>
		/// Holds the display name wrapped in a color tag, for text that renders rich-text markup.
		/// </summary>
		public readonly string richText;

		public Info(Type value_, string key_, string name_, string richText_) : base(value_, key_, name_) {
			richText = richText_;
		}
	}
	#endregion

	#region 静的メンバ
	public static readonly UU.EnumCustomInfos<Type, Info> Infos = new UU.EnumCustomInfos<Type, Info>(
		new Info(Type.Easy, "easy", "EASY", "<color=#98FB98>EASY</color>"),
		new Info(Type.Normal, "normal", "NORMAL", "<color=yellow>NORMAL</color>"),
		new Info(Type.Hard, "hard", "HARD", "<color=red>HARD</color>"),
		new Info(Type.Expert, "expert", "EXPERT", string.Empty)
	);
	#endregion
}
