using System.Collections.Generic;

/// <summary>
/// 追加順に並んだキーと値. キーから位置を引ける (同じキーは最初のもの).
/// </summary>
public class MUKeyValues<K, V> : UUIObject
{
    List<KeyValuePair<K, V>> _list = new List<KeyValuePair<K, V>>();
    Dictionary<K, int> _indices = new Dictionary<K, int>();

    public int Count
    {
        get { return _list.Count; }
    }

    public void Add(K key, V value)
    {
        if (!_indices.ContainsKey(key))
        {
            _indices.Add(key, _list.Count);
        }
        _list.Add(new KeyValuePair<K, V>(key, value));
    }

    public bool TryGetIndex(K key, out int index)
    {
        return _indices.TryGetValue(key, out index);
    }

    public void Cleanup()
    {
        _list.Clear();
        _indices.Clear();
    }
}
