/*
 * A serializable map from each HELPS value to its button, so the pairing can be stored with the
 * object that holds it.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class HelpButtonDictionary : SerializableDictionary<HELPS, Button>
{
}
