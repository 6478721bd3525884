/*
 * Stores values under a group key and an item key, as a dictionary of per-group dictionaries. Add
 * creates a group for its first value, and Remove drops a group once its last value goes. Lookups
 * fail softly when either key is missing. Enumeration hands out the live inner dictionaries, while
 * AllValues walks every group's values lazily.
 */
using System.Collections;
using System.Collections.Generic;

namespace UU
{
	/// <summary>
	/// グループ (groupKey) ごとに分けた辞書。列挙するとグループ名とそのグループの辞書の組を返す。
	/// </summary>
	public class GroupDictionary<T> : IEnumerable<KeyValuePair<string, Dictionary<string, T>>>
	{
		public struct Key
		{
			public string key;
			public string groupKey;
		}

		Dictionary<string, Dictionary<string, T>> _groups = new Dictionary<string, Dictionary<string, T>>();

		public void Add(string groupKey, string key, T value)
		{
			Dictionary<string, T> group;
			if (!_groups.TryGetValue(groupKey, out group))
			{
				group = new Dictionary<string, T>();
				_groups.Add(groupKey, group);
			}
			// A repeated key within a group throws ArgumentException, as Dictionary.Add does.
			group.Add(key, value);
		}

		public bool Remove(string groupKey, string key)
		{
			Dictionary<string, T> group;
			if (!_groups.TryGetValue(groupKey, out group) || !group.Remove(key))
			{
				return false;
			}
			if (group.Count == 0)
			{
				_groups.Remove(groupKey);
			}
			return true;
		}

		public bool TryGetValue(string groupKey, string key, out T value)
		{
			Dictionary<string, T> group;
			if (_groups.TryGetValue(groupKey, out group))
			{
				return group.TryGetValue(key, out value);
			}
			// An unknown group gives default(T) and false, just like a missing key.
			value = default(T);
			return false;
		}

		/// <summary>全グループの値。</summary>
		public IEnumerable<T> AllValues
		{
			get
			{
				foreach (var group in _groups.Values)
				{
					foreach (var value in group.Values)
					{
						yield return value;
					}
				}
			}
		}

		public IEnumerator<KeyValuePair<string, Dictionary<string, T>>> GetEnumerator()
		{
			return _groups.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _groups.GetEnumerator();
		}
	}
}
