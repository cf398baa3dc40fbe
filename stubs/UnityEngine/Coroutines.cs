// Stand-in for the Unity engine's coroutine types: Coroutine, the yield instructions
// (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, WaitWhile) and the legacy
// WWW, which reads a file:// URL or a local path at once. EngineHost runs the coroutines.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Wait;          // what the routine last yielded
        internal int WaitFrame;        // frame in which it yielded
        internal double ResumeAt;      // for WaitForSeconds (scaled time)
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double m_End;
        public WaitForSecondsRealtime(float time) { m_End = Time.s_UnscaledTime + time; }
        public override bool keepWaiting { get { return Time.s_UnscaledTime + 1e-6 < m_End; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // Reads the URL (file://... or a local path) when created; other URLs give nothing.
    [Obsolete("Use UnityWebRequest")]
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] m_Bytes;

        public string text { get { return m_Bytes == null ? "" : System.Text.Encoding.UTF8.GetString(m_Bytes); } }

        // a blank texture when something was read
        public Texture2D texture { get { return m_Bytes == null ? null : new Texture2D(); } }

        public WWW(string url)
        {
            string path = url != null && url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            try
            {
                if (!string.IsNullOrEmpty(path) && !path.Contains("://") && File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
            }
            catch (IOException) { }
        }

        public override bool keepWaiting { get { return false; } }
    }
}
