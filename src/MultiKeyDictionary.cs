/*
 * A two-level dictionary: reading an outer key through the indexer creates its inner dictionary if
 * missing, so dict[a][b] = value needs no prior Add.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            //check for existance
            if (!this.ContainsKey(key))
                this.Add(key, new Dictionary<T2, T3>()); //if there is no dictionary, create one.
                                                //now retrieve
            Dictionary<T2, T3> t;
            this.TryGetValue(key, out t);
            return t;
        }
    }

    /// <summary>
    /// Checks both levels without creating an inner dictionary for a missing outer key.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> t;
        this.TryGetValue(key1, out t);
        if (t == null) return false;
        return t.ContainsKey(key2);
    }
}
