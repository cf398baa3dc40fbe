// Stand-in for the Unity engine's coroutine types: Coroutine, the yield instructions
// (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame) and the legacy WWW, which finds a
// file:// URL or a local path at once. EngineHost runs the coroutines.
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
        public WaitForSecondsRealtime(float time) { m_End = Time.s_Time + time; }
        public override bool keepWaiting { get { return Time.s_Time + 1e-6 < m_End; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // Done when created: a file (file://... or a local path) that exists gives its bytes; other
    // URLs give an error.
    [Obsolete("Use UnityWebRequest")]
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public byte[] bytes { get; }
        public string error { get; }

        public WWW(string url)
        {
            string path = url != null && url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (!string.IsNullOrEmpty(path) && !path.Contains("://") && File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Cannot connect to destination host";
        }

        public void Dispose() { }

        public override bool keepWaiting { get { return false; } }
    }
}
