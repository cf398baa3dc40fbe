/// <summary>
/// A scene singleton found like InstanceManager's (inactive objects included, looked up again once
/// destroyed, never created); its subclasses override Start.
/// </summary>
public class SingletonBehaviour<T> : InstanceManager<T> where T : UnityEngine.MonoBehaviour
{
    protected virtual void Start()
    {
    }
}
