/*
 * Converts numbers and flags to and from strings, writing bools as "1" and "0". ParseBool accepts
 * "0", "1", "True" or "False" case-sensitively and returns false for anything else, so
 * ParseBool(1) is true while ParseBool(2) and "true" give false. ParseInt uses int.Parse and
 * throws on bad text.
 */
using UnityEngine;

namespace UnityPurchaseLib.Util
{
	public static class ValueParser {
		public static string ParseString(int value) {
			return(value.ToString());
		}
		public static string ParseString(long value) {
			return(value.ToString());
		}
		public static string ParseString(float value) 	{
			return(value.ToString());
		}
		public static string ParseString(double value) {
			return(value.ToString());
		}
		public static string ParseString(bool value) {
			return(value ? "1" : "0");
		}
		public static int ParseInt(string value) {
			int	result = int.Parse(value);
			return(result);
		}
		public static int ParseInt(bool value) {
			return(value ? 1 : 0);
		}
		public static bool ParseBool(string value) {
			if(value.Equals("0") || value.Equals("1")) {
				value = value.Equals("0") ? bool.FalseString : bool.TrueString;
			}
			if(value.Equals(bool.TrueString) || value.Equals(bool.FalseString)) {
				bool	result =bool.Parse(value);
				return(result);
			}
			return(false);
		}
		public static bool ParseBool(int value) {
			return(ParseBool(ParseString(value)));
		}
	}
}
