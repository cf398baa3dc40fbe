using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses objects instead of destroying them. Spawn hands out an active object, re-initialised
/// through its OnEnable: a recycled copy of the same prefab when there is one, reset to the
/// prefab's scale and rotation, else a new copy. Recycle switches an object off and keeps it under
/// the pool until it is spawned again; an object the pool did not spawn is destroyed instead.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    private readonly Dictionary<GameObject, List<GameObject>> recycled = new Dictionary<GameObject, List<GameObject>>();
    private readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    private readonly List<GameObject> spawned = new List<GameObject>();

    public GameObject Spawn(GameObject prefab)
    {
        GameObject obj = Take(prefab, null);
        obj.SetActive(true);
        return obj;
    }

    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position)
    {
        GameObject obj = Take(prefab, parent);
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject obj = Take(prefab, null);
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Recycling an object that is already in the pool does nothing.
    /// </summary>
    public void Recycle(GameObject obj)
    {
        if (!spawned.Remove(obj))
        {
            if (!prefabOf.ContainsKey(obj))
            {
                Destroy(obj);
            }
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        recycled[prefabOf[obj]].Add(obj);
    }

    /// <summary>
    /// Recycles every spawned object that still exists.
    /// </summary>
    public void RecycleAll()
    {
        foreach (GameObject obj in spawned.ToArray())
        {
            if (obj != null)
            {
                Recycle(obj);
            }
        }
        spawned.Clear();
    }

    /// <summary>
    /// A recycled copy, switched off so the caller's activation runs OnEnable again, or a new one.
    /// </summary>
    private GameObject Take(GameObject prefab, Transform parent)
    {
        List<GameObject> free;
        if (!recycled.TryGetValue(prefab, out free))
        {
            free = new List<GameObject>();
            recycled[prefab] = free;
        }

        GameObject obj;
        if (free.Count > 0)
        {
            obj = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            obj.SetActive(false);
            obj.transform.SetParent(parent);
            obj.transform.localScale = prefab.transform.localScale;
            obj.transform.rotation = prefab.transform.rotation;
        }
        else
        {
            obj = Instantiate(prefab);
            obj.transform.SetParent(parent);
            prefabOf[obj] = prefab;
        }
        spawned.Add(obj);
        return obj;
    }
}
