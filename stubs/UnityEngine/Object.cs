// Stand-in for the Unity engine's UnityEngine.Object: fake null for destroyed objects, Instantiate
// (a deep clone of a GameObject hierarchy with its components and their fields), Destroy (deferred
// to the end of the frame), DestroyImmediate and FindObjectOfType(s); plus the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed flag makes an object compare equal to null and test false, while Equals stays
    /// plain reference identity. Instantiate hands its work to Cloner, which builds the copied
    /// hierarchy, fills component fields through one shared original-to-clone map, sets the pose
    /// and then activates the root through EngineHost. The find calls walk EngineHost's game
    /// objects and each one's components in order, skipping inactive ones unless asked.
    /// </summary>
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// This uses plain reference identity, so a destroyed object does not Equals null here,
        /// whereas Unity's Equals treats it as equal to null, as == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyNow(true);
            else if (obj is Component c) c.DestroyNow(true);
            else obj.m_Destroyed = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        private static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.ComponentList())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    // Deep clone behind Instantiate. A GameObject (for a component, its GameObject) is cloned with its
    // whole hierarchy; component fields are copied, references into the cloned hierarchy are remapped
    // to the clones, lists and arrays are copied (one new list per field), [Serializable] class
    // instances are copied, other class instances are shared. Delegates and [NonSerialized] fields
    // keep the clone's own constructor value, as Unity does not serialize them.
    internal static class Cloner
    {
        // place, when given, sets the clone's pose before its Awake.
        public static Object Clone(Object original, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);

            place?.Invoke(root.transform);
            if (root.activeInHierarchy) EngineHost.Activate(root);
            return (Object)map[original];
        }

        private static GameObject CloneObjects(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType(), src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform, ct = go.transform;
            map[st] = ct;
            ct.CopyLocal(st);
            foreach (Component c in src.ComponentList())
            {
                if (c is Transform) continue;
                Component copy = go.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneObjects(st.GetChild(i).gameObject, map);
                child.transform.SetParentRaw(ct);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !EngineBase(t); t = t.BaseType)
                CopyDeclaredFields(t, src, dst, map, 0);
        }

        // Engine-internal base classes: their state (links, life cycle) belongs to the clone itself.
        private static bool EngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        private static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Every field is copied unless it is [NonSerialized], private ones included.
                // Unity's Instantiate copies only serialized fields (public or [SerializeField]),
                // so there a plain private field keeps the clone's own initial value.
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(dst, Map(f.GetValue(src), map, depth));
            }
        }

        private static object Map(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Type) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object || value is Delegate || depth > 8) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list) copy.Add(Map(item, map, depth + 1));
                return copy;
            }
            // Dictionaries are copied here, though Unity does not serialize them and leaves the
            // clone's own value.
            if (value is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dict) copy[Map(e.Key, map, depth + 1)] = Map(e.Value, map, depth + 1);
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false)) return Copy(value, map, depth + 1);
            return value;
        }

        private static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            Type type = value.GetType();
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = copy;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                CopyDeclaredFields(t, value, copy, map, depth);
            return copy;
        }
    }

    // ---- inspector attributes (no effect at run time) ----

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
