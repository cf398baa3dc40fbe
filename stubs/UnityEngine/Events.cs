// Stand-in for the Unity engine's UnityEngine.Events: the UnityAction delegates and UnityEvent
// (run-time listeners only). A listener that throws is logged as Unity's event system does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners() { m_Calls.Clear(); }

        protected void InvokeAll(params object[] args)
        {
            try
            {
                foreach (Delegate call in m_Calls.ToArray()) call.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException e) { EngineHost.Report(e.InnerException ?? e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}
