// Stand-in for the Google Play Games plugin (GPGS 0.9.x): PlayGamesPlatform with achievements and
// the leaderboard UI, over the local user of the Social stand-in. The achievements the platform
// defines are read when it starts from <Application.persistentDataPath>/achievements.json, an
// object of each id with its total steps (no file: none; an unknown id fails); changes go to the
// "achievement" log channel and shown UI to "ui". Also the empty types and namespaces that
// src/GooglePlayGames/IClientImpl.cs needs to compile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using GooglePlayGames.BasicApi;
using Stubs;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static Dictionary<string, Achievement> achievements;

        static PlayGamesPlatform()
        {
            EngineHost.OnReset += () => achievements = null;
        }

        /// <summary>
        /// The achievements the game has on the platform, by id, read on first use in a launch.
        /// </summary>
        private static Dictionary<string, Achievement> Achievements
        {
            get
            {
                if (achievements == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, "achievements.json");
                    var steps = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
                    achievements = steps.ToDictionary(a => a.Key, a => new Achievement { Id = a.Key, TotalSteps = a.Value });
                }

                return achievements;
            }
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// Holds no state of its own (achievements are static, the user is Social's).
        /// </summary>
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>
        /// Makes Play Games the social platform; Social.localUser is already the shared local user.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// An empty list while the player is not signed in.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(Social.localUser.authenticated ? Achievements.Values.ToArray<IAchievement>() : new IAchievement[0]);
        }

        public Achievement GetAchievement(string id)
        {
            Achievement achievement;
            Achievements.TryGetValue(id, out achievement);
            return achievement;
        }

        public void UnlockAchievement(string id, Action<bool> callback)
        {
            Achievement achievement = Find(id);
            if (achievement != null)
            {
                achievement.IsUnlocked = true;
                achievement.CurrentSteps = achievement.TotalSteps;
                StubLog.Add("achievement", id + " unlocked");
            }

            callback?.Invoke(achievement != null);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            Achievement achievement = Find(id);
            if (achievement != null)
            {
                achievement.CurrentSteps = Math.Min(achievement.TotalSteps, achievement.CurrentSteps + steps);
                achievement.IsUnlocked |= achievement.CurrentSteps >= achievement.TotalSteps;
                StubLog.Add("achievement", id + " " + achievement.CurrentSteps + "/" + achievement.TotalSteps);
            }

            callback?.Invoke(achievement != null);
        }

        public void ShowLeaderboardUI()
        {
            StubLog.Add("ui", "leaderboards");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            StubLog.Add("ui", "leaderboard " + leaderboardId);
        }

        /// <summary>
        /// The achievement when the player is signed in and the id exists, else null.
        /// </summary>
        private static Achievement Find(string id)
        {
            return Social.localUser.authenticated ? Instance.GetAchievement(id) : null;
        }
    }

    /// <summary>
    /// Compile-only (IClientImpl).
    /// </summary>
    public interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public class Achievement : IAchievement
    {
        public string Id { get; set; }
        public bool IsUnlocked { get; set; }
        public int CurrentSteps { get; set; }
        public int TotalSteps { get; set; }

        string IAchievement.id => Id;
        bool IAchievement.completed => IsUnlocked;
    }

    // Compile-only (IClientImpl).
    public struct PlayGamesClientConfiguration
    {
    }

    public enum CommonStatusCodes
    {
        Success
    }

    public class PlayerStats
    {
    }
}

// Namespaces that src imports without using a type from them; each holds one empty type
// (GooglePlayGames.Native exists through GooglePlayGames.Native.PInvoke).
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct NearbyConnectionConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
    }
}
