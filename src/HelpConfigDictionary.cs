/*
 * A serializable map from each HELPS value to its HelpConfig, stored with the object that holds
 * it.
 */
using System;

[Serializable]
public class HelpConfigDictionary : SerializableDictionary<HELPS, HelpConfig>
{
}
