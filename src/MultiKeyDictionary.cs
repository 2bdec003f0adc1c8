/*
 * Two-level dictionary whose outer indexer creates an empty inner dictionary for a missing key, so
 * m[a][b] = c needs no setup.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	public Dictionary<T2, T3> this[T1 key]
	{
		get
		{
			if (!ContainsKey(key))
				Add(key, new Dictionary<T2, T3>());
	
			Dictionary<T2, T3> obj;
			TryGetValue(key, out obj);
			return obj;
		}
	}
	/// <summary>
	/// Unlike the indexer, this adds nothing for a missing outer key.
	/// </summary>
	public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dic;
        TryGetValue(key1, out dic);
        if (dic == null) return false;
        
        return dic.ContainsKey(key2);
    }
}
