// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the link to the
// GameObject, component lookup, enabled (OnEnable/OnDisable), coroutines and Invoke by method name.
// MonoBehaviour declares no message methods itself: EngineHost finds Awake, Start, Update, ... by
// reflection on the script's own type, private ones included.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // life cycle: Awake sent, Start sent, OnEnable sent (and no OnDisable since)
        internal bool m_Awoken, m_Started, m_EnabledCalled;

        public GameObject gameObject { get { return m_GameObject; } }
        /// <summary>
        /// A destroyed component still hands back its Transform here, whereas Unity throws a
        /// MissingReferenceException when a destroyed component is accessed.
        /// </summary>
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        internal void DestroyNow(bool sendMessages)
        {
            if (m_Destroyed) return;
            if (this is Transform)
            {
                m_GameObject.DestroyNow(sendMessages);
                return;
            }
            if (sendMessages)
            {
                if (m_EnabledCalled)
                {
                    m_EnabledCalled = false;
                    EngineHost.Send(this, "OnDisable");
                }
                if (m_Awoken) EngineHost.Send(this, "OnDestroy");
            }
            m_Destroyed = true;
            m_GameObject.ComponentList().Remove(this);
            EngineHost.Unregister(this);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Destroyed || !m_Awoken || !gameObject.activeInHierarchy) return;
                if (value && !m_EnabledCalled)
                {
                    m_EnabledCalled = true;
                    EngineHost.Send(this, "OnEnable");
                }
                else if (!value && m_EnabledCalled)
                {
                    m_EnabledCalled = false;
                    EngineHost.Send(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.Routine == routine); }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvokes(this); }

        public static void print(object message) { Debug.Log(message); }
    }
}
