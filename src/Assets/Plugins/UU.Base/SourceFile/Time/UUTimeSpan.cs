/*
 * Formats a TimeSpan using whole seconds. One format is a colon clock with zero-padded fields,
 * which drops the hours when there are none. The other uses Japanese hour, minute and second units
 * and drops leading parts that are zero.
 */
using System;

public static class UUTimeSpan {
	// 秒数 (端数切り捨て).
	public static int GetTickIntSeconds(TimeSpan span) {
		// Integer division truncates toward zero: 1.9 s gives 1 and -1.9 s gives -1.
		return (int)(span.Ticks / TimeSpan.TicksPerSecond);
	}

	// 例 : 4:05, 1:02:03
	public static string ToStringUUFormat(TimeSpan span) {
		int sec = GetTickIntSeconds(span);
		int h = sec / 3600;
		// For 3723 s: h = 1, m = 62 % 60 = 2, s = 3, so the clock reads 1:02:03.
		int m = sec / 60 % 60;
		int s = sec % 60;
		if (h > 0) {
			return string.Format("{0}:{1:00}:{2:00}", h, m, s);
		}
		return string.Format("{0}:{1:00}", m, s);
	}

	// 例 : 1時間2分3秒, 5分0秒, 8秒
	public static string ToStringUUFormatJP(TimeSpan span) {
		int sec = GetTickIntSeconds(span);
		int h = sec / 3600;
		int m = sec / 60 % 60;
		int s = sec % 60;
		if (h > 0) {
			return string.Format("{0}時間{1}分{2}秒", h, m, s);
		}
		if (m > 0) {
			return string.Format("{0}分{1}秒", m, s);
		}
		return string.Format("{0}秒", s);
	}
}
