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

    // Done when created: a file (file://... or a local path) that exists gives a blank texture (the
    // art is not read, nothing is drawn); other URLs give none.
    [Obsolete("Use UnityWebRequest")]
    public class WWW : CustomYieldInstruction
    {
        public Texture2D texture { get; }

        public WWW(string url)
        {
            string path = url != null && url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (!string.IsNullOrEmpty(path) && !path.Contains("://") && File.Exists(path)) texture = new Texture2D();
        }

        public override bool keepWaiting { get { return false; } }
    }
}
