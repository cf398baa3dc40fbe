using UnityEngine;
using Game2258;

/// <summary>
/// Singleton holding an IsEnabled flag, true by default.
/// </summary>
public class TouchManager : InstanceManager<TouchManager> {

    public bool IsEnabled = true;

}
