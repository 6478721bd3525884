/*
 * Groups values by key into lists kept in first-seen key order. _indices maps each key to its
 * list's position, so TryGetIndex plus the indexer gives that key's values. Cleanup empties both
 * collections.
 */
using System.Collections.Generic;

/// <summary>
/// キーごとに値を集めたもの. キーは追加順に並び, 位置 (キーの追加順) から同じキーの値の一覧を引ける.
/// </summary>
public class MUKeyValues<K, V> : UUIObject
{
    List<List<V>> _values = new List<List<V>>();
    Dictionary<K, int> _indices = new Dictionary<K, int>();

    // キーの数
    public int Count
    {
        get { return _values.Count; }
    }

    public List<V> this[int index]
    {
        get { return _values[index]; }
    }

    public void Add(K key, V value)
    {
        int index;
        if (!_indices.TryGetValue(key, out index))
        {
            index = _values.Count;
            _indices.Add(key, index);
            // A new key gets the next position: adding under keys a, b, a gives Count 2, and a's
            // list at 0 holds two values.
            _values.Add(new List<V>());
        }
        _values[index].Add(value);
    }

    public bool TryGetIndex(K key, out int index)
    {
        return _indices.TryGetValue(key, out index);
    }

    public void Cleanup()
    {
        _values.Clear();
        _indices.Clear();
    }
}
