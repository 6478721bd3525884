/*
 * Reads typed values out of parsed JSON trees without throwing. A missing key, a non-dictionary
 * source and a value that TryConvert rejects all give the caller's default. GetInt and GetString
 * share GetValue for the lookup and JWData.PropertyProcessor.TryConvert for the conversion. Two
 * small extensions pass an object through unchanged and forward Create to JWData.Create.
 */
using System.Collections;

namespace UU {
	/// <summary>
	/// JSON の木 (Response.data など) から型を確かめて値を取る. 無い・変換できない時は def.
	/// </summary>
	public static class SafeValue {
		public static IDictionary AsDictionary(this object obj, IDictionary def = null) {
			var dict = obj as IDictionary;
			return dict != null ? dict : def;
		}

		internal static object GetValue(object dict, string key) {
			var d = dict as IDictionary;
			// Returns null both for a missing key and for a key that holds null.
			return (d != null && d.Contains(key)) ? d[key] : null;
		}

		public static int GetInt(this object dict, string key, int def) {
			object v;
			return JWData.PropertyProcessor.TryConvert(GetValue(dict, key), typeof(int), out v) ? (int)v : def;
		}

		public static string GetString(this object dict, string key, string def) {
			object v;
			return JWData.PropertyProcessor.TryConvert(GetValue(dict, key), typeof(string), out v) ? (string)v : def;
		}
	}

	public static class SafeValueExtension {
		/// Response.data などをそのまま SafeValue の拡張 (AsDictionary など) に渡す.
		public static object SafeValue(this object obj) {
			return obj;
		}
	}

	public static class JWDataExtension {
		public static T Create<T>(this object json, string key = null) where T : JWData, new() {
			return JWData.Create<T>(json, key);
		}
	}
}
