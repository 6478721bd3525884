/*
 * Keeps a list of values per key in insertion order. Remove drops a key once its list empties, so
 * every stored list is non-empty and TryGetValue can return the newest value.
 */
using System.Collections.Generic;

// 1 つのキーに複数の値を持つ辞書. TryGetValue は最後に追加された値を返す.
public class MUMultiDictionary<K, V> {
	Dictionary<K, List<V>> _dictionary = new Dictionary<K, List<V>>();

	public void Add(K key, V value) {
		List<V> values;
		if (!_dictionary.TryGetValue(key, out values)) {
			values = new List<V>();
			_dictionary.Add(key, values);
		}
		// Duplicate values are kept, each as its own entry.
		values.Add(value);
	}

	public bool Remove(K key, V value) {
		List<V> values;
		// Only the first equal value is removed, so a value added twice needs two removals. A null
		// key returns false before reaching the inner dictionary.
		if (key == null || !_dictionary.TryGetValue(key, out values) || !values.Remove(value)) {
			return false;
		}
		if (values.Count == 0) {
			_dictionary.Remove(key);
		}
		return true;
	}

	public bool TryGetValue(K key, out V value) {
		List<V> values;
		if (_dictionary.TryGetValue(key, out values) && values.Count > 0) {
			value = values[values.Count - 1];
			return true;
		}
		value = default(V);
		return false;
	}
}
