/*
 * Formats in-game amounts for UI text, clamping most of them to a display range and grouping
 * thousands with the #,0 format. Score is not clamped, and MUNumber wraps a formatted int in a
 * rich-text color tag.
 */
using UnityEngine;
using UnityEngine.UI;

#region チケット（UI-Tickets）
public class MUTicket {
	public static string GetDisplayString (int value) {
		return string.Format ("{0}", Mathf.Clamp (value, 0, 99));
	}
	public static string GetDisplayString (int value, int maxValue) {
		// Each number is clamped to 0..99 on its own, so (150, 120) shows as 99/99.
		return string.Format ("{0}/{1}", Mathf.Clamp (value, 0, 99), Mathf.Clamp (maxValue, 0, 99));
	}
}
#endregion

#region エンネ（UI-Tickets）
public class MUEnne {
	public static string GetDisplayString (int value) {
		// #,0 inserts group separators and prints zero as 0, so under an English culture 12345
		// becomes 12,345 and anything above 9999999 shows as 9,999,999.
		return string.Format ("{0:#,0}", Mathf.Clamp (value, 0, 9999999));
	}
}
#endregion

#region きらら（UI-Tickets）
public class MUTacarat {
	public static string GetDisplayString (int value) {
		return string.Format ("{0:#,0}", Mathf.Clamp (value, 0, 999999));
	}
}
#endregion

#region プレイスコア（UI-Score）
public class MUScore {
	public static string GetDisplayString (int value) {
		return string.Format ("{0:#,0}", value);
	}
}
#endregion

#region EXP（UI-Score）
public class MUExp {
	public static string GetDisplayString (int value) {
		return string.Format ("{0:#,0}", Mathf.Clamp (value, 0, 9999999));
	}
}
#endregion

#region アイテム所持数（UI-Item Tex)
public class MUItemCount
{
	public static string GetDisplayString (int value) {
		return string.Format ("{0:#,0}", Mathf.Clamp (value, 0, 9999999));
	}
}
#endregion

public static class MUNumber {
	public static string ToHighlightString(this int value) {
		return string.Format ("<color=#FCAF04>{0:#,0}</color>", value);
	}
}
