// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy 2.x/3.x API). Initialize makes every
// placement ready; Show reports its result to the ShowOptions callback on the next frame. Calls
// and results go to the "ads" log channel. A test sets Advertisement.NextResult for the next Show
// (default Finished, restored after that Show and on EngineHost.Reset).
using System;
using Stubs;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static ShowResult NextResult = ShowResult.Finished;

        static Advertisement()
        {
            EngineHost.OnReset += () =>
            {
                isInitialized = false;
                NextResult = ShowResult.Finished;
            };
        }

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = NextResult;
            NextResult = ShowResult.Finished;
            StubLog.Add("ads", "unity show " + placementId);
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                StubLog.Add("ads", "unity " + result.ToString().ToLowerInvariant() + " " + placementId);
                if (options != null && options.resultCallback != null)
                {
                    options.resultCallback(result);
                }
            });
        }
    }
}
