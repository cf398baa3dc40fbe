using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary field filled in the inspector. Closed subclasses (HelpButtonDictionary and the
/// others) give the serializer a non-generic type to store.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
