/*
 * Pairs enum values with display names and collects such pairs by value.
 */
using System.Collections.Generic;

namespace UU {
	// 列挙値と表示名.
	public class EnumInfo<T> {
		public readonly T value;
		public readonly string name;

		public EnumInfo(T value_, string name_) {
			value = value_;
			name = name_;
		}
	}

	// 列挙値ごとの EnumInfo の一覧.
	public class EnumInfos<T> {
		protected readonly Dictionary<T, EnumInfo<T>> _infos = new Dictionary<T, EnumInfo<T>>();

		public EnumInfos(params EnumInfo<T>[] infos) {
			foreach (var info in infos) {
				// If two infos share a value, the last one is kept.
				_infos[info.value] = info;
			}
		}
	}
}
