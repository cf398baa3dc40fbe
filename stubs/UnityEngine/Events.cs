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
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke()
        {
            try
            {
                foreach (UnityAction call in m_Calls.ToArray()) call();
            }
            catch (Exception e) { EngineHost.Report(e); }
        }
    }
}
