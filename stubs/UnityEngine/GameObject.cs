// Stand-in for the Unity engine's GameObject: a name, tag and layer, its components (the first is
// its Transform), SetActive with activeSelf/activeInHierarchy (OnEnable/OnDisable sent on changes),
// component lookup (also by interface and base class) and FindWithTag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_ActiveSelf;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag is set that the project
        /// has not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform), true) { }

        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Transform = (Transform)CreateComponent(transformType);
            EngineHost.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        [Obsolete("use activeSelf or activeInHierarchy")]
        public bool active { get { return activeInHierarchy; } }

        public void SetActive(bool value)
        {
            // On a destroyed object the call is silently ignored here, whereas Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                if (value) EngineHost.Activate(this);
                else EngineHost.Deactivate(this);
            }
        }

        // ---- components ----

        internal List<Component> ComponentList() { return m_Components; }

        internal Component CreateComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.Register(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // On a destroyed object this returns null silently; Unity throws a
            // MissingReferenceException instead.
            if (m_Destroyed) return null;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform)) return m_Transform;
                Transform old = m_Transform;
                m_Transform = (Transform)CreateComponent(componentType);
                m_Components.Remove(m_Transform);
                m_Components[0] = m_Transform;
                m_Transform.TakeOver(old);
                old.m_Destroyed = true;
                return m_Transform;
            }
            Component c = CreateComponent(componentType);
            if (activeInHierarchy) EngineHost.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents<T>());
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++) CollectInChildren(t.GetChild(i).gameObject, includeInactive, result);
        }

        // ---- find ----

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined simply gives null here, unlike Unity, which throws for an
            // undefined tag.
            return EngineHost.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        // ---- destruction ----

        internal void DestroyNow(bool sendMessages)
        {
            if (m_Destroyed) return;
            if (sendMessages && activeInHierarchy) EngineHost.Deactivate(this);
            DestroyTree(sendMessages);
            m_Transform.SetParentRaw(null);
        }

        private void DestroyTree(bool sendMessages)
        {
            for (int i = m_Transform.childCount - 1; i >= 0; i--)
                m_Transform.GetChild(i).gameObject.DestroyTree(sendMessages);
            foreach (Component c in m_Components.ToArray())
                if (!(c is Transform)) c.DestroyNow(sendMessages);
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            EngineHost.Unregister(this);
        }
    }
}
