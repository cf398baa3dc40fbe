// Stand-in for the Unity engine's player loop: the host calls Step once a frame. It keeps every
// live GameObject and MonoBehaviour, sends the message methods (found by reflection on the
// script's own type, private and inherited ones included), runs coroutines and Invoke calls, and
// carries out deferred Destroy. Exceptions from scripts are logged and collected, not thrown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool s_SceneLoaded;

        // every exception a script threw (also printed through Debug.LogException)
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static event Action PreUpdate;
        public static event Action PostUpdate;
        public static event Action OnReset;

        private class InvokeCall
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public float Repeat;
        }

        // ---- the frame ----

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);

            if (!s_SceneLoaded)
            {
                s_SceneLoaded = true;
                Guard(UnityEngine.SceneManagement.SceneManager.RaiseSceneLoaded);
            }
            RunStarts();
            // FixedUpdate is sent exactly once per Step, whatever deltaTime is, whereas Unity runs
            // it zero or more times per frame to keep pace with its fixed timestep.
            CallAll("FixedUpdate");
            Guard(PreUpdate);
            CallAll("Update");
            RunCoroutines(false);
            RunInvokes();
            Guard(PostUpdate);
            CallAll("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        private static void Guard(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { Report(e); }
        }

        private static void RunStarts()
        {
            while (true)
            {
                var pending = s_Behaviours.Where(b => !b.m_Started && b.m_EnabledCalled).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour b in pending)
                {
                    if (b.m_Started || !b.m_EnabledCalled || b.m_Destroyed) continue;
                    b.m_Started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_Started && b.m_EnabledCalled && !b.m_Destroyed) Send(b, message);
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_EnabledCalled && !b.m_Destroyed) Send(b, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent, and every object stays registered and live
            // afterwards; in Unity the quitting scene is then also torn down, with OnDisable and
            // OnDestroy sent to its scripts.
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // Destroys every object at once without messages and clears all engine state.
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                foreach (Component c in go.ComponentList()) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            Exceptions.Clear();
            s_SceneLoaded = false;
            Time.Clear();
            Input.Clear();
            Random.Clear();
            PlayerPrefs.Unload();
            UnityEngine.SceneManagement.SceneManager.Clear();
            UnityEngine.UI.Graphic.ClearDefaultMaterial();
            OnReset?.Invoke();
        }

        // ---- registry ----

        internal static void Register(GameObject go) { s_GameObjects.Add(go); }
        internal static void Register(MonoBehaviour b) { s_Behaviours.Add(b); }

        internal static void Unregister(GameObject go) { s_GameObjects.Remove(go); }

        internal static void Unregister(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            s_Behaviours.Remove(b);
            StopCoroutines(b, r => true);
            CancelInvokes(b);
        }

        internal static IEnumerable<GameObject> AllGameObjects() { return s_GameObjects; }

        // ---- life cycle ----

        // The object has become active in the hierarchy: Awake (once) and OnEnable down the tree.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.ComponentList().ToArray())
            {
                Awaken(c);
                if (!go.activeInHierarchy) return;
            }
            Transform t = go.transform;
            foreach (Transform child in t.Cast<Transform>().ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.m_EnabledCalled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
            {
                c.m_EnabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        // The object has become inactive in the hierarchy: OnDisable down the tree, coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.ComponentList().ToArray())
            {
                if (c.m_EnabledCalled)
                {
                    c.m_EnabledCalled = false;
                    Send(c, "OnDisable");
                }
                if (c is MonoBehaviour b) StopCoroutines(b, r => true);
            }
            foreach (Transform child in go.transform.Cast<Transform>().ToArray())
                Deactivate(child.gameObject);
        }

        // ---- messages ----

        internal static object Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return null;
            return Call(c, m, args);
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        // Most-derived declaration first, private ones included; MonoBehaviour itself declares none.
        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
            s_Methods[(type, name)] = found;
            return found;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Routine = routine };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (c.Done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.Routine.Current;
            c.WaitFrame = Time.frameCount;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                y = StartCoroutine(c.Owner, nested);
            c.Wait = y;
            if (y is WaitForSeconds w) c.ResumeAt = Time.s_Time + w.m_Seconds;
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            s_Coroutines.Remove(c);
            foreach (Coroutine parent in s_Coroutines.Where(p => p.Wait == c).ToArray())
                if (!parent.Done) Advance(parent);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.WaitFrame >= Time.frameCount) return false;
            switch (c.Wait)
            {
                case WaitForSeconds _: return Time.s_Time + 1e-6 >= c.ResumeAt;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine child: return child.Done;
                default: return true;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.Done && Ready(c, endOfFrame)) Advance(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.Owner == (object)owner && match(c)).ToArray())
            {
                c.Done = true;
                s_Coroutines.Remove(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeCall { Target = target, Method = method, Due = Time.s_Time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            s_Invokes.RemoveAll(i => i.Target == (object)target);
        }

        private static void RunInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(call) || Time.s_Time + 1e-6 < call.Due) continue;
                if (call.Repeat > 0f) call.Due += call.Repeat;
                else s_Invokes.Remove(call);
                MethodInfo m = FindMethod(call.Target.GetType(), call.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + call.Target.GetType().Name + "." + call.Method + " couldn't be called.");
                else Call(call.Target, m, new object[0]);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            while (true)
            {
                var due = s_Destroys.Where(d => d.Value <= Time.time).ToList();
                if (due.Count == 0) return;
                foreach (var d in due) s_Destroys.Remove(d);
                foreach (var d in due) Object.DestroyImmediate(d.Key);
            }
        }
    }
}
