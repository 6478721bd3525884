/*
 * Keeps every added value in insertion order, while a dictionary maps each non-null key to the
 * first value added under it. Count, the indexer and enumeration all use the list, so they include
 * duplicates. Cleanup empties both.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 追加順に並んだ値とキーからの検索. 位置 (追加順) でも取り出せる.
/// </summary>
public class MUListDictionary<K, V> : IEnumerable<V>, UUIObject
{
    List<V> _list = new List<V>();
    Dictionary<K, V> _dictionary = new Dictionary<K, V>();

    public int Count
    {
        get { return _list.Count; }
    }

    public V this[int index]
    {
        get { return _list[index]; }
    }

    // 同じキーが既にあれば検索は最初のものを返す (並びには加える).
    public void SafeAdd(K key, V value)
    {
        // A null key skips the lookup but still appends, so that value can be reached only by
        // position or by enumeration.
        if (key != null && !_dictionary.ContainsKey(key))
        {
            _dictionary.Add(key, value);
        }
        _list.Add(value);
    }

    public bool TryGetValue(K key, out V value)
    {
        // Checked first because Dictionary throws on a null key.
        if (key == null)
        {
            value = default(V);
            return false;
        }
        return _dictionary.TryGetValue(key, out value);
    }

    public IEnumerator<V> GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Cleanup()
    {
        _list.Clear();
        _dictionary.Clear();
    }
}
