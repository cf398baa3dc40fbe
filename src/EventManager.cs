using System;
using System.Collections.Generic;

/// <summary>
/// Event bus: listeners register per event type, and TriggerEvent calls that type's listeners at
/// once, on the caller's thread, in the order they were added. Adding the same listener twice
/// registers it twice.
/// </summary>
public class EventManager : InstanceManager<EventManager>
{
    private readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

    public void AddListener<T>(Action<T> listener) where T : IEventParameterBase
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(typeof(T), out list))
        {
            list = new List<Delegate>();
            listeners[typeof(T)] = list;
        }
        list.Add(listener);
    }

    /// <summary>
    /// Removes one registration of a listener equal to the given one (same method, same object).
    /// </summary>
    public void RemoveListener<T>(Action<T> listener) where T : IEventParameterBase
    {
        List<Delegate> list;
        if (listeners.TryGetValue(typeof(T), out list))
        {
            list.Remove(listener);
        }
    }

    public bool IsListenerRegisted<T>(Action<T> listener) where T : IEventParameterBase
    {
        List<Delegate> list;
        return listeners.TryGetValue(typeof(T), out list) && list.Contains(listener);
    }

    /// <summary>
    /// Listeners added or removed by a listener take effect from the next trigger.
    /// </summary>
    public void TriggerEvent<T>(T evt) where T : IEventParameterBase
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(typeof(T), out list))
        {
            return;
        }
        foreach (Delegate listener in list.ToArray())
        {
            ((Action<T>)listener)(evt);
        }
    }
}
