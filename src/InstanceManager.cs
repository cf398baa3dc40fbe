using UnityEngine;

/// <summary>
/// Base of the scene's single managers and screens: Instance is the one object of type T in the
/// scene. It is looked up on first use, inactive objects included, so it is found even when a
/// subclass hides Awake or its screen is switched off. Once that object is destroyed the cached
/// reference compares equal to null and Instance looks again. It never creates one, so Instance is
/// null while the scene holds none.
/// </summary>
public class InstanceManager<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T[] found = FindObjectsOfType<T>(true);
                instance = found.Length > 0 ? found[0] : null;
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
