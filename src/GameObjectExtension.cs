/*
 * Extension helpers that act on a GameObject's direct children by iterating its transform: setting
 * a layer, destroying them immediately, or toggling their active state.
 */
using UnityEngine;
using System.Collections.Generic;
public static class GameObjectExtension
{
    public static void SetLayer(this GameObject parent, int layer, bool includeChild = true)
    {
        parent.layer = layer;
        if(!includeChild)
        {
            return;
        }    
        // Only direct children are changed here; grandchildren keep whatever layer they had.
        foreach (Transform trans in parent.transform)
        {
            trans.gameObject.layer = layer;
        }
    }
    public static void RemoveAllChild(this GameObject parent)
    {
        List<GameObject> childs = new List<GameObject>();
        // Children are gathered first so the destruction does not alter the transform's child set
        // while it is still being enumerated.
        foreach (Transform trans in parent.transform)
        {
            childs.Add(trans.gameObject);
        }
        foreach (GameObject child in childs)
        {
            GameObject.DestroyImmediate(child);
        }
    }

    public static void SetActiveAllChild(this GameObject parent, bool enable)
    {
        foreach (Transform trans in parent.transform)
        {
            trans.gameObject.SetActive(enable);
        }
    }
}
