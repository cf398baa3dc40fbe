using UnityEngine;

/// <summary>
/// Same lookup as InstanceManager: Instance is the scene's one object of type T, found on first
/// use (inactive objects included), looked up again once it is destroyed, never created. Subclasses
/// hide Awake or Start, so Instance does not rely on either.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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

    protected virtual void Start()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
