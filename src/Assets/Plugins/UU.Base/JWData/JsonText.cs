/*
 * Converts between JSON text and plain trees of dictionaries, lists, strings, numbers, booleans
 * and nulls, using System.Text.Json. Parse reads the text into a JsonDocument and copies it into
 * the tree through ToTree, so the tree outlives the disposed document. Write feeds the value
 * through WriteValue, recursively, into a Utf8JsonWriter over a memory stream and returns the
 * bytes as UTF-8 text. It also accepts JWData, dates, enums and other numeric types, none of which
 * occur in parsed trees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UU {
	/// <summary>
	/// JSON テキストと素の木 (object = Dictionary&lt;string, object&gt; / 配列 = List&lt;object&gt; /
	/// 整数 = long, それ以外の数 = double / string / bool / null) の相互変換 (System.Text.Json).
	/// </summary>
	public static class JsonText {
		/// 日付を書く形式 (読む時は TryParse で "2017-04-01 12:00:00", "2017/04/01 12:00:00", ISO 8601 も読む).
		public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

		/// JSON テキストを木にする. JSON でないテキストは FormatException.
		public static object Parse(string json) {
			// Null, empty and whitespace-only text all fail here with a FormatException, before
			// JsonDocument is reached.
			if (string.IsNullOrWhiteSpace(json)) {
				throw new FormatException("JSON text is empty");
			}
			try {
				using (var doc = JsonDocument.Parse(json)) {
					return ToTree(doc.RootElement);
				}
			}
			catch (JsonException e) {
				// The message quotes at most the first 80 characters of the text and adds "..."
				// when it was cut.
				string head = json.Length > 80 ? json.Substring(0, 80) + "..." : json;
				throw new FormatException("Not JSON (" + e.Message + "): " + head, e);
			}
		}

		/// 木 (または JWData) を JSON テキストにする.
		public static string Write(object tree, bool prettyPrint = false) {
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
					WriteValue(writer, tree);
				}
				// The writer is disposed, and so flushed, before the stream is read; reading
				// inside the writer's using block could miss buffered output.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static object ToTree(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) {
						// Because properties are assigned by name, a later duplicate property
						// replaces an earlier one.
						dict[p.Name] = ToTree(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var x in e.EnumerateArray()) {
						list.Add(ToTree(x));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					// Integers within long range become long, e.g. 42 gives 42L. Fractions and
					// out-of-range integers, such as 1.5 or 9223372036854775808, become double.
					if (e.TryGetInt64(out l)) {
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		static void WriteValue(Utf8JsonWriter w, object v) {
			if (v == null) {
				w.WriteNullValue();
			}
			else if (v is string) {
				// Strings are IEnumerable too, so they must be tested before the array branch.
				w.WriteStringValue((string)v);
			}
			else if (v is bool) {
				w.WriteBooleanValue((bool)v);
			}
			else if (v is DateTime) {
				// Dates become strings, so parsing the output back yields a string, not a
				// DateTime.
				w.WriteStringValue(((DateTime)v).ToString(DateTimeFormat, CultureInfo.InvariantCulture));
			}
			else if (v is Enum) {
				// Enums are written as their numeric value, not their name.
				w.WriteNumberValue(Convert.ToInt64(v));
			}
			else if (v is float) {
				w.WriteNumberValue((float)v);
			}
			else if (v is double) {
				w.WriteNumberValue((double)v);
			}
			else if (v is decimal) {
				w.WriteNumberValue((decimal)v);
			}
			else if (v is ulong) {
				w.WriteNumberValue((ulong)v);
			}
			else if (v is IConvertible && ((IConvertible)v).GetTypeCode() >= TypeCode.SByte && ((IConvertible)v).GetTypeCode() <= TypeCode.UInt32 || v is long) {
				w.WriteNumberValue(Convert.ToInt64(v));
			}
			else if (v is JWData) {
				// JWData is tested before IEnumerable because list types such as JWDataList are
				// both; this routes them through ToTree.
				WriteValue(w, ((JWData)v).ToTree(null));
			}
			else if (v is IDictionary) {
				w.WriteStartObject();
				foreach (DictionaryEntry p in (IDictionary)v) {
					// Keys become strings under the invariant culture, so a numeric key 1 is
					// written as "1". This branch must come before the array branch because
					// dictionaries are also enumerable.
					w.WritePropertyName(Convert.ToString(p.Key, CultureInfo.InvariantCulture));
					WriteValue(w, p.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IEnumerable) {
				w.WriteStartArray();
				foreach (var x in (IEnumerable)v) {
					WriteValue(w, x);
				}
				w.WriteEndArray();
			}
			else {
				throw new NotSupportedException("JsonText.Write: " + v.GetType().FullName + " has no JSON form");
			}
		}
	}
}
