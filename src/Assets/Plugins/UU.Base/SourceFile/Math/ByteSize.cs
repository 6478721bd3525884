/*
 * Formats a byte count for display, with one decimal place, in steps of 1024 from KB to TB.
 */
namespace UU {
	public static class ByteSize {
		static readonly string[] Units = { "KB", "MB", "GB", "TB" };

		// 表示用の文字列 (例 : 512B, 1.5KB, 12.3MB).
		public static string GetDisplayString(ulong size) {
			if (size < 1024) {
				return size.ToString() + "B";
			}
			double value = size;
			int unit = -1;
			// unit starts at -1 because the first division moves to KB. For example, 1536 becomes
			// 1.5 at unit 0, giving "1.5KB". Values past TB stay in TB.
			while (value >= 1024 && unit < Units.Length - 1) {
				value /= 1024;
				unit ++;
			}
			return value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + Units[unit];
		}
	}
}
