/*
 * Maps models to and from JSON in both directions: each model describes its fields once in
 * PropertyProcess. The same code reads when given a Reader over a parsed dictionary and writes
 * when given a Writer that collects a Dictionary<string, object>. ReadTree and ToTree choose the
 * processor, nested models and lists recurse through DataProperty, and TryConvert turns tree
 * values into the declared field type. GetJson serializes the written tree with JsonText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UU {
	/// <summary>
	/// JSON のデータモデル. 派生クラスは PropertyProcess 一つで読み (isReader) と書きの両方を記述する.
	/// 読みは JsonText の木 (IDictionary / IList / long / double / string / bool) から行う.
	/// 読みの規則: キーが無い・null・型に変換できない値は、既定値を取る版では既定値に、取らない版では元の値のままにする.
	/// 数値は数でも文字列でも読む. 日付は JsonText.DateTimeFormat で書き、TryParse で読む.
	/// </summary>
	public abstract class JWData {
		public virtual int id { get { return 0; } }
		/// <summary>
		/// The default stringId is id in invariant digits, e.g. 1234 becomes "1234" with no group
		/// separators.
		/// </summary>
		public virtual string stringId { get { return id.ToString(CultureInfo.InvariantCulture); } }

		public static T Create<T>(object json, string key = null, JWData parent = null) where T : JWData, new() {
			if (key != null) {
				// With a key, only the value that SafeValue.GetValue finds under it is read.
				json = SafeValue.GetValue(json, key);
			}
			T data = new T();
			data.ReadTree(json, parent);
			return data;
		}

		/// JSON テキストから作る. JSON でないテキストは null.
		public static T CreateWithJsonString<T>(string json) where T : JWData, new() {
			object tree;
			try {
				tree = JsonText.Parse(json);
			}
			catch (FormatException) {
				return null;
			}
			return Create<T>(tree);
		}

		public static string ToJson(object obj) {
			return JsonText.Write(obj);
		}

		public void ReadJsonObject(object json, JWData parent = null) {
			ReadTree(json, parent);
		}

		/// コルーチン用. 次のフレームで読み、json がこのデータの形 (object / 配列) だったかを completion に渡す.
		public IEnumerator ReadJsonObjectAsync(object json, JWData parent, Action<bool> completion) {
			// The first yield delays the read by one frame when run as a coroutine; with the base
			// ReadTree, success means json was a dictionary.
			yield return null;
			bool success = ReadTree(json, parent);
			if (completion != null) {
				completion(success);
			}
		}

		public string GetJson() {
			return GetJson(false);
		}

		/// prettyPrint: 改行・字下げ付きで書く.
		public string GetJson(bool prettyPrint) {
			return JsonText.Write(ToTree(null), prettyPrint);
		}

		protected virtual void PropertyProcess(PropertyProcessor proc, JWData parent) {
			// JWData 自身の項目は無い
		}

		internal virtual bool ReadTree(object json, JWData parent) {
			// A non-dictionary json still runs PropertyProcess with a null dictionary, so every
			// field takes the missing-key path: fields with an explicit default take it and the
			// others keep their current value. The result only reports whether json was a
			// dictionary.
			var dict = json as IDictionary;
			PropertyProcess(new Reader(dict), parent);
			return dict != null;
		}

		internal virtual object ToTree(JWData parent) {
			var writer = new Writer();
			PropertyProcess(writer, parent);
			return writer.json;
		}

		public abstract class PropertyProcessor {
			public abstract bool isReader { get; }

			protected abstract bool TryGet(string key, out object value);
			protected abstract void Set(string key, object value);

			public void Property<T>(string key, ref T value, T def) {
				if (isReader) {
					object v;
					// For example, reading an int from "42" gives 42, while "4x" gives def.
					value = TryGet(key, out v) && TryConvert(v, typeof(T), out v) ? (T)v : def;
				}
				else {
					Set(key, value);
				}
			}

			public void Property<T>(string key, ref T value) {
				// Passing the current value as the default is what leaves the field unchanged when
				// the key is absent or cannot be converted.
				Property(key, ref value, value);
			}

			/// enum を数で読み書きする.
			public void EnumProperty<E>(string key, ref E value) where E : struct {
				Property(key, ref value, value);
			}

			/// enum を名前で読み書きする.
			public void EnumStringProperty<E>(string key, ref E value) where E : struct {
				if (isReader) {
					Property(key, ref value, value);
				}
				else {
					// Writes the member name, e.g. "Normal"; reading accepts a name in any case,
					// or a number, through TryConvert.
					Set(key, value.ToString());
				}
			}

			/// 文字列を map で値にして読み、値を map のキーで書く.
			public void ValueFromStringProperty<E>(string key, ref E value, Dictionary<string, E> map) {
				if (isReader) {
					string s = null;
					// Reads the string with a null default, so a missing key or a string not in
					// map leaves value unchanged.
					Property(key, ref s, null);
					E e;
					if (s != null && map.TryGetValue(s, out e)) {
						value = e;
					}
				}
				else {
					// Writes the first key whose value equals the field; with no match the key is
					// written as null.
					foreach (var pair in map) {
						if (EqualityComparer<E>.Default.Equals(pair.Value, value)) {
							Set(key, pair.Key);
							return;
						}
					}
					Set(key, null);
				}
			}

			public void DataProperty<D>(string key, ref D value, JWData parent) where D : JWData, new() {
				if (isReader) {
					object v;
					// A present non-null value replaces the whole nested model with a new one; an
					// absent or null value keeps the existing instance.
					if (TryGet(key, out v) && v != null) {
						value = Create<D>(v, null, parent);
					}
				}
				else {
					Set(key, value == null ? null : value.ToTree(parent));
				}
			}

			public void DataProperty<D>(string key, ref List<D> value, JWData parent) where D : JWData, new() {
				DataProperty<D, D>(key, ref value, parent);
			}

			/// 要素を TCreate で作り List&lt;TBase&gt; に入れる.
			public void DataProperty<TCreate, TBase>(string key, ref List<TBase> value, JWData parent) where TCreate : TBase, new() where TBase : JWData {
				if (isReader) {
					object v;
					// Only a JSON array replaces the list. Each element becomes a new TCreate read
					// through ReadTree, even a null or non-object element.
					if (TryGet(key, out v) && v is IList) {
						var list = new List<TBase>();
						foreach (var x in (IList)v) {
							var d = new TCreate();
							d.ReadTree(x, parent);
							list.Add(d);
						}
						value = list;
					}
				}
				else {
					Set(key, value == null ? null : WriteList(value, parent));
				}
			}

			public void DataProperty<D>(string key, ref D[] value, JWData parent) where D : JWData, new() {
				if (isReader) {
					List<D> list = null;
					DataProperty(key, ref list, parent);
					if (list != null) {
						value = list.ToArray();
					}
				}
				else {
					Set(key, value == null ? null : WriteList(value, parent));
				}
			}

			internal static List<object> WriteList<D>(IEnumerable<D> list, JWData parent) where D : JWData {
				var result = new List<object>();
				foreach (var x in list) {
					// Null elements stay null so list positions are kept.
					result.Add(x == null ? null : x.ToTree(parent));
				}
				return result;
			}

			/// 木の値 v を型 t にする. 数は数でも文字列でもよい. できなければ false.
			internal static bool TryConvert(object v, Type t, out object result) {
				result = null;
				if (v == null) {
					return false;
				}
				// Numbers become strings in invariant format, e.g. 1.5 gives "1.5"; bools become
				// "true" or "false".
				if (t == typeof(string)) {
					if (v is bool) {
						result = (bool)v ? "true" : "false";
					}
					else if (v is string || v is long || v is double) {
						result = Convert.ToString(v, CultureInfo.InvariantCulture);
					}
					return result != null;
				}
				if (t == typeof(bool)) {
					// Any nonzero number is true. A string is tried as an integer first, so "0" is
					// false and "2" is true, then as "true" or "false".
					string s = v as string;
					long n;
					bool b;
					if (v is bool) {
						result = v;
					}
					else if (v is long || v is double) {
						result = Convert.ToDouble(v) != 0;
					}
					else if (s != null && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
						result = n != 0;
					}
					else if (s != null && bool.TryParse(s, out b)) {
						result = b;
					}
					return result != null;
				}
				if (t == typeof(DateTime)) {
					DateTime d;
					// Dates are read only from strings; a number is rejected.
					if (v is string && DateTime.TryParse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) {
						result = d;
					}
					return result != null;
				}
				if (t.IsEnum) {
					if (v is long || v is double) {
						// Enum.ToObject accepts values that name no member, such as 99, and
						// Convert.ToInt64 rounds a double to the nearest integer.
						result = Enum.ToObject(t, Convert.ToInt64(v));
					}
					else if (v is string) {
						// Name lookup ignores case; on failure result stays null.
						Enum.TryParse(t, (string)v, true, out result);
					}
					return result != null;
				}
				if (t.IsPrimitive || t == typeof(decimal)) {
					// Only JSON scalars are converted, so a nested object or array for a primitive
					// field fails.
					if (!(v is long || v is double || v is string || v is bool)) {
						return false;
					}
					try {
						// ChangeType does the work: long 300 to byte overflows and fails, double
						// 2.7 to int rounds to 3, and "12" to int parses.
						result = Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
					}
					catch (FormatException) {
					}
					catch (OverflowException) {
					}
					return result != null;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					var src = v as IList;
					if (src == null) {
						return false;
					}
					var itemType = t.GetGenericArguments()[0];
					// A list converts all or nothing: one bad element fails the whole list.
					var list = (IList)Activator.CreateInstance(t);
					foreach (var x in src) {
						object item;
						if (!TryConvert(x, itemType, out item)) {
							return false;
						}
						list.Add(item);
					}
					result = list;
					return true;
				}
				// Only string-keyed dictionaries are converted here; other key types fall through
				// to the instance check.
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) && t.GetGenericArguments()[0] == typeof(string)) {
					var src = v as IDictionary;
					if (src == null) {
						return false;
					}
					var valueType = t.GetGenericArguments()[1];
					var dict = (IDictionary)Activator.CreateInstance(t);
					foreach (DictionaryEntry x in src) {
						object item;
						if (!TryConvert(x.Value, valueType, out item)) {
							return false;
						}
						dict[(string)x.Key] = item;
					}
					result = dict;
					return true;
				}
				// As a last resort a tree value that is already of type t, such as an IDictionary
				// for an IDictionary field, is taken as is.
				if (t.IsInstanceOfType(v)) {
					result = v;
					return true;
				}
				return false;
			}
		}

		class Reader : PropertyProcessor {
			IDictionary _json;

			public Reader(IDictionary json) {
				_json = json;
			}

			public override bool isReader { get { return true; } }

			protected override bool TryGet(string key, out object value) {
				if (_json != null && _json.Contains(key)) {
					value = _json[key];
					return true;
				}
				value = null;
				return false;
			}

			protected override void Set(string key, object value) {
				throw new InvalidOperationException("JWData reader cannot write '" + key + "'");
			}
		}

		class Writer : PropertyProcessor {
			public readonly Dictionary<string, object> json = new Dictionary<string, object>();

			public override bool isReader { get { return false; } }

			protected override bool TryGet(string key, out object value) {
				throw new InvalidOperationException("JWData writer cannot read '" + key + "'");
			}

			protected override void Set(string key, object value) {
				json[key] = value;
			}
		}
	}
}
