/*
 * Keeps each value in a dictionary keyed by TKey and in a list in insertion order. Add, Remove and
 * Clear change both together so they hold the same entries.
 */
using System.Collections.Generic;

/// <summary>
/// 独自リスト：Count使用不可
/// </summary>
public class ListEx<TKey, TValue>
{
    public Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();
    public List<TValue> list = new List<TValue>();

    public void Add(TKey key_, TValue value_)
    {
        // A duplicate key returns silently, so the first value stays and neither collection
        // changes.
        if (dic.ContainsKey(key_) == true)
            return;

        dic.Add(key_, value_);
        list.Add(dic[key_]);
    }

    public void Remove(TKey key_)
    {
        if (dic.ContainsKey(key_) == false)
            return;

        list.Remove(dic[key_]);
        dic.Remove(key_);
    }

    public void Clear()
    {
        dic.Clear();
        list.Clear();
    }
}
