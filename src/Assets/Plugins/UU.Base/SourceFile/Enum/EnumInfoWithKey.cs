/*
 * Adds a string key to the value-name pairs and indexes a set of them both by value and by key.
 * EnumCustomInfos fills its maps once, in the constructor. When nothing matches, lookups by value
 * or key return null and name lookups return an empty string. EnumInfosWithKey fixes the info type
 * to the plain EnumInfoWithKey.
 */
using System;
using System.Collections.Generic;

namespace UU {
	// 列挙値とキー (サーバーやデータでの文字列表現) と表示名.
	public class EnumInfoWithKey<T> : EnumInfo<T> {
		public readonly string key;

		public EnumInfoWithKey(T value_, string key_, string name_) : base(value_, name_) {
			key = key_;
		}

		public int intValue {
			// Convert.ToInt32 reads an enum's underlying number, e.g. a member declared as 3 gives
			// 3.
			get { return Convert.ToInt32(value); }
		}
	}

	// 値からもキーからも引ける EnumInfoWithKey の一覧.
	public class EnumCustomInfos<T, TInfo> where TInfo : EnumInfoWithKey<T> {
		private readonly Dictionary<T, TInfo> _byValue = new Dictionary<T, TInfo>();
		private readonly Dictionary<string, TInfo> _byKey = new Dictionary<string, TInfo>();
		private readonly Dictionary<string, T> _valueDictionary = new Dictionary<string, T>();

		public EnumCustomInfos(params TInfo[] infos) {
			foreach (var info in infos) {
				// Repeated values or keys keep the last info; a null key throws
				// ArgumentNullException.
				_byValue[info.value] = info;
				_byKey[info.key] = info;
				_valueDictionary[info.key] = info.value;
			}
		}

		// キー → 値.
		public Dictionary<string, T> valueDictionary {
			get { return _valueDictionary; }
		}

		public TInfo this[T value] {
			get {
				TInfo info;
				return _byValue.TryGetValue(value, out info) ? info : null;
			}
		}

		public TInfo this[string key] {
			get {
				TInfo info;
				// A null key gives null instead of the exception Dictionary would throw.
				return key != null && _byKey.TryGetValue(key, out info) ? info : null;
			}
		}

		public bool TryGetInfo(string key, out TInfo info) {
			info = null;
			return key != null && _byKey.TryGetValue(key, out info);
		}

		public string GetName(T value) {
			TInfo info = this[value];
			return info != null ? info.name : string.Empty;
		}

		public string GetName(int value) {
			// Linear scan comparing intValue, for callers that hold only the number; the first
			// match in dictionary order wins.
			foreach (var info in _byValue.Values) {
				if (info.intValue == value) {
					return info.name;
				}
			}
			return string.Empty;
		}
	}

	public class EnumInfosWithKey<T> : EnumCustomInfos<T, EnumInfoWithKey<T>> {
		public EnumInfosWithKey(params EnumInfoWithKey<T>[] infos) : base(infos) {
		}
	}
}
