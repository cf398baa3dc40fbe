// Stand-in for Unity's Social API (UnityEngine.Social) and the UnityEngine.SocialPlatforms
// interfaces it hands out. Sign-in succeeds at once with a local player ("signin" log channel);
// reported scores go to the "score" channel; showing the achievements UI is recorded on the "ui"
// channel. Google Play Games shares this local user.
using System;
using Stubs;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static LocalUser user = new LocalUser();

        static Social()
        {
            EngineHost.OnReset += () => user = new LocalUser();
        }

        public static ILocalUser localUser => user;

        /// <summary>
        /// Fails (false) when the player is not signed in.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                StubLog.Add("score", board + " " + score);
            }

            callback?.Invoke(ok);
        }

        public static void ShowAchievementsUI()
        {
            StubLog.Add("ui", "achievements");
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                StubLog.Add("signin", "Local Player");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
