/*
 * Persists player progress in PlayerPrefs: gold, scores, help and tutorial indexes, play counters,
 * the saved board as JSON, lucky wheel and ad counters, and the double-coin end time. The finished
 * flag, both scores and the board have Config.PlayMode() appended to their keys, so each mode
 * keeps its own copy while the other keys are shared. Awake runs the daily check, which grants a
 * wheel turn and resets the ad counters once per local day. Counter updates read the stored value,
 * add, clamp at zero and write back, and gold and wheel-turn changes also raise events.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Game2258
{
    /// <summary>
    /// Saved board: the score and a 2D grid of dot values, stored through Json.NET.
    /// </summary>
    public class MapState
    {
        public ulong Score;
        public ulong[,] dotNumbers;
    }
    public class PersistentDataManager : InstanceManager<PersistentDataManager>
    {
        public const string GOLD_KEY = "GOLD_KEY";

        public const string IS_FINISHED_GAME = "IS_FINISHED_GAME";
        public const string CURRENT_SCORE = "CURRENT_SCORE";
        public const string BEST_SCORE = "BEST_SCORE";
        public const string IS_FIRST_TIME_PLAYING = "IS_FIRST_TIME_PLAYING";
        public const string MAP_STATE = "MAP_STATE";
        public const string HELP_INDEXES = "HELPS_INDEX";
        public const string CHEER_HELP_INDEX = "CHEER_HELP_INDEX";
        public const string TUT_INDEX = "TUT_INDEX";
        public const string PLAY_TIME = "PLAY_TIME";


        public const string LUCKY_WHEEL_TURN_LEFT = "LUCKY_WHEEL_TURN_LEFT";
        public const string LUCKY_WHEEL_REWARD_AD_COUNTER = "LUCKY_WHEEL_REWARD_AD_COUNTER";
        public const string FREE_GOLD_ADS_COUNTER = "FREE_GOLD_ADS_COUNTER";
        public const string NEXT_DAY_TIME_STAMP = "NEW_DAY_TIME_STAMP";
        public const string LUCKY_WHEEL_TOTAL_GIFT_RECEIVE = "LUCKY_WHEEL_TOTAL_GIFT_RECEIVE";

        public const string ITEM_DOUBLE_COIN_END_TIMESTAMP = "ITEM_DOUBLE_COIN_END_TIMESTAMP";
        /// <summary>
        /// Holds the last map state written, and is valid only while _LastMapStateMode matches the
        /// current play mode.
        /// </summary>
        private MapState _LastMapState;
        private string _LastMapStateMode;

        /// <summary>
        /// Each get deserializes a new list, so adding to the returned list stores nothing and the
        /// changed list must be assigned back. Missing or empty JSON yields an empty list.
        /// </summary>
        public List<int> HelpIndexes
        {
            get
            {
                string json = PlayerPrefs.GetString(HELP_INDEXES, null);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                if (string.IsNullOrEmpty(json))
                {
                    return new List<int>();
                }
                else
                {
                    return JsonConvert.DeserializeObject<List<int>>(json, settings);
                }
            }
            set
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                string json = JsonConvert.SerializeObject(value, settings);
                PlayerPrefs.SetString(HELP_INDEXES, json);
            }
        }


        protected override void Awake()
        {
            base.Awake();
            CheckNextDayTime();

        }
        public void CheckNextDayTime()
        {
            // The stored stamp defaults to 0, so a first launch passes this check and grants a
            // turn.
            int currentTimeStamp = HAUtilities.Instance.GetCurrentTimeStamp();
            if (currentTimeStamp >= GetNextDayTimeStamp())
            {
                // The next threshold is the coming local midnight, so however many days were
                // skipped, one check grants one turn.
                DateTime nextDayTime = DateTime.Now.AddDays(1).Date;
                int nextDayTimeStamp = HAUtilities.Instance.GetTimeStampFrom(nextDayTime);
                SetNextdayTimeStamp(nextDayTimeStamp);
                OnNewDayCome();
            }
        }

        public int GetNextDayTimeStamp()
        {
            return PlayerPrefs.GetInt(NEXT_DAY_TIME_STAMP, 0);
        }
        public void SetNextdayTimeStamp(int value)
        {
            PlayerPrefs.SetInt(NEXT_DAY_TIME_STAMP, value);
        }
        /// <summary>
        /// Adds a wheel turn, which raises the turn-change event, and zeroes the wheel and
        /// free-gold ad counters. The total-gift counter is left alone.
        /// </summary>
        void OnNewDayCome()
        {

            InstanceManager<PersistentDataManager>.Instance.AddLuckyWheelTurn(1);
            InstanceManager<PersistentDataManager>.Instance.ResetLuckyWheelAdRewardCounter();
            InstanceManager<PersistentDataManager>.Instance.ResetFreeGoldAdsCounter();

        }

        /// <summary>
        /// Thể hiện ván chơi trước người chơi có bị thua hay không
        /// </summary>
        public bool IsFinishedGame
        {
            get
            {
                // Reads as true when nothing has been stored for the current mode.
                return PlayerPrefs.GetInt(IS_FINISHED_GAME + InstanceManager<Config>.Instance.PlayMode(), 1) == 1 ? true : false;
            }
            set
            {
                PlayerPrefs.SetInt(IS_FINISHED_GAME + InstanceManager<Config>.Instance.PlayMode(), value ? 1 : 0);
            }
        }

        public ulong BestScore
        {
            get
            {
                try
                {
                    // PlayerPrefs has no 64-bit integer type, so ulong scores are kept as strings,
                    // and an unparsable value reads as 0.
                    return ulong.Parse(PlayerPrefs.GetString(BEST_SCORE + InstanceManager<Config>.Instance.PlayMode(), "0"));
                }
                catch (Exception)
                {
                    return 0;
                }

            }
            set
            {
                PlayerPrefs.SetString(BEST_SCORE + InstanceManager<Config>.Instance.PlayMode(), value.ToString());
            }
        }

        public ulong CurrentScore
        {
            get
            {
                try
                {
                    return ulong.Parse(PlayerPrefs.GetString(CURRENT_SCORE + InstanceManager<Config>.Instance.PlayMode(), "0"));
                }
                catch (Exception)
                {
                    return 0;
                }

            }
            set
            {
                PlayerPrefs.SetString(CURRENT_SCORE + InstanceManager<Config>.Instance.PlayMode(), value.ToString());
            }
        }

        public bool IsFirstTimePlaying
        {
            get
            {
                // Reads as true until something sets it false.
                return PlayerPrefs.GetInt(IS_FIRST_TIME_PLAYING, 1) == 1 ? true : false;
            }
            set
            {
                PlayerPrefs.SetInt(IS_FIRST_TIME_PLAYING, value ? 1 : 0);
            }
        }

        public int CheerHelpIndex
        {
            get
            {
                return PlayerPrefs.GetInt(CHEER_HELP_INDEX, 0);
            }
            set
            {
                PlayerPrefs.SetInt(CHEER_HELP_INDEX, value);
            }
        }

        public int TutIndex
        {
            get
            {
                return PlayerPrefs.GetInt(TUT_INDEX, 0);
            }
            set
            {
                PlayerPrefs.SetInt(TUT_INDEX, value);
            }
        }

        /// <summary>
        /// PlayTime, CheerHelpIndex and TutIndex use fixed keys shared by both modes. The per-mode
        /// play counts below use their own literal keys.
        /// </summary>
        public int PlayTime
        {
            get
            {
                return PlayerPrefs.GetInt(PLAY_TIME, 0);
            }
            set
            {
                PlayerPrefs.SetInt(PLAY_TIME, value);
            }
        }

        public int ClassicModePlayTime
        {
            get
            {
                return PlayerPrefs.GetInt("CLASSIC_MODE_PLAY_TIME", 0);
            }
            set
            {
                PlayerPrefs.SetInt("CLASSIC_MODE_PLAY_TIME", value);
            }
        }
        public int SurvivalModePlayTime
        {
            get
            {
                return PlayerPrefs.GetInt("SURVIVAL_MODE_PLAY_TIME", 0);
            }
            set
            {
                PlayerPrefs.SetInt("SURVIVAL_MODE_PLAY_TIME", value);
            }
        }

        public MapState LastMapState
        {
            get
            {
                // The cached value serves only the play mode it was set in. Reads that come from
                // stored JSON are not cached.
                if (_LastMapState != null && _LastMapStateMode == InstanceManager<Config>.Instance.PlayMode()) return _LastMapState;
                string json = PlayerPrefs.GetString(MAP_STATE + InstanceManager<Config>.Instance.PlayMode(), null);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<MapState>(json, settings);
                }
            }
            set
            {
                // Null drops the cache and writes null under this mode's key instead of JSON.
                if (value == null)
                {
                    PlayerPrefs.SetString(MAP_STATE + InstanceManager<Config>.Instance.PlayMode(), null);
                    _LastMapState = null;
                    return;
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                string json = JsonConvert.SerializeObject(value, settings);
                PlayerPrefs.SetString(MAP_STATE + InstanceManager<Config>.Instance.PlayMode(), json);
                // The cache keeps the assigned object itself, so later changes to that object show
                // through the getter in the same mode without being written to PlayerPrefs.
                _LastMapState = value;
                _LastMapStateMode = InstanceManager<Config>.Instance.PlayMode();
            }
        }

        /// <summary>
        /// Only raises the best score; equal or lower values leave it unchanged.
        /// </summary>
        public void SetPlayerBestScore(ulong exp)
        {
            if (exp > BestScore)
            {
                BestScore = exp;
            }
        }

        public void AddGolds(int amounts)
        {
            int currentGolds = GetGolds();
            currentGolds += amounts;
            // The balance clamps at zero, and the event carries the requested amount rather than
            // the applied one: with 30 gold, AddGolds(-50) stores 0 but reports changeAmounts -50.
            if (currentGolds <= 0)
            {
                currentGolds = 0;
            }
            PlayerPrefs.SetInt(GOLD_KEY, currentGolds);

            OnGoldChange eventDispatcher = new OnGoldChange();

            eventDispatcher.changeAmounts = amounts;
            eventDispatcher.currentTotalGolds = currentGolds;

            EventManager.Instance.TriggerEvent(eventDispatcher);
        }


        public int GetGolds()
        {
            return PlayerPrefs.GetInt(GOLD_KEY, 0);
        }

        public void SetHelpProgress(HELPS help, float progress)
        {
            // Keys include the name of the HELPS value, and GetHelpProgress returns 1 when nothing
            // was saved.
            PlayerPrefs.SetFloat(string.Format("HELP_PROGRESS_{0}", help), progress);
        }

        public float GetHelpProgress(HELPS help)
        {
            return PlayerPrefs.GetFloat(string.Format("HELP_PROGRESS_{0}", help), 1f);
        }
        public int GetLuckyWheelTurnLeft()
        {
            return PlayerPrefs.GetInt(LUCKY_WHEEL_TURN_LEFT, 0);
        }

        public void AddLuckyWheelTurn(int value)
        {
            // Clamped at zero like gold, and the event is raised with the requested change even
            // when clamping alters it.
            int currentGolds = GetLuckyWheelTurnLeft();
            currentGolds += value;
            if (currentGolds <= 0) currentGolds = 0;
            PlayerPrefs.SetInt(LUCKY_WHEEL_TURN_LEFT, currentGolds);
            GlobalEventTrigger.TriggerEvent_OnLuckyWheelTurnChange(value);
        }


        //Double Coin time

        public int GetItemDoubleCoinEndTimeStamp()
        {
            return PlayerPrefs.GetInt(ITEM_DOUBLE_COIN_END_TIMESTAMP, 0);
        }
        public void ActiveItemDoubleCoin(int durationSeconds)
        {
            // The end time restarts from now instead of extending: with 100 seconds left,
            // activating 300 seconds ends the item 300 seconds from now, not 400.
            int endTime = HAUtilities.Instance.GetCurrentTimeStamp();
            endTime += durationSeconds;
            PlayerPrefs.SetInt(ITEM_DOUBLE_COIN_END_TIMESTAMP, endTime);
        }

        public int GetDoubleCoinRemainingTime()
        {
            int endTime = GetItemDoubleCoinEndTimeStamp();
            int currentTime = HAUtilities.Instance.GetCurrentTimeStamp();
            // Negative once the item has expired, and minus the current timestamp when it was
            // never activated.
            int remainTime = endTime - currentTime;
            return remainTime;
        }

        public bool IsItemDoubleCoinActived()
        {
            int endTime = GetItemDoubleCoinEndTimeStamp();
            int currentTime = HAUtilities.Instance.GetCurrentTimeStamp();
            // The comparison is strict, so the item is off at the exact end second and off when
            // the stored end is the default 0.
            if (endTime > currentTime)
            {
                return true;
            }

            return false;
        }


        public int GetLuckyWheelAdRewardCounter()
        {
            return PlayerPrefs.GetInt(LUCKY_WHEEL_REWARD_AD_COUNTER, 0);
        }

        /// <summary>
        /// Follows the same read, add, clamp-at-zero and write pattern as the other counters, and
        /// raises no event.
        /// </summary>
        public void AddLuckyWheelAdRewardCounter(int value)
        {
            int currentCount = GetLuckyWheelAdRewardCounter();
            currentCount += value;
            if (currentCount <= 0) currentCount = 0;
            PlayerPrefs.SetInt(LUCKY_WHEEL_REWARD_AD_COUNTER, currentCount);

        }

        public void ResetLuckyWheelAdRewardCounter()
        {
            PlayerPrefs.SetInt(LUCKY_WHEEL_REWARD_AD_COUNTER, 0);
        }
        public int GetFreeGoldAdsCounter()
        {
            return PlayerPrefs.GetInt(FREE_GOLD_ADS_COUNTER, 0);
        }

        public void AddFreeGoldAdsCounter(int value)
        {
            int currentCount = GetFreeGoldAdsCounter();
            currentCount += value;
            if (currentCount <= 0) currentCount = 0;
            PlayerPrefs.SetInt(FREE_GOLD_ADS_COUNTER, currentCount);
        }

        public void ResetFreeGoldAdsCounter()
        {
            PlayerPrefs.SetInt(FREE_GOLD_ADS_COUNTER, 0);
        }

        public int GetLuckyWheelTotalGiftReceived()
        {
            return PlayerPrefs.GetInt(LUCKY_WHEEL_TOTAL_GIFT_RECEIVE, 0);
        }

        /// <summary>
        /// Unlike the two ad counters, this total is not reset by OnNewDayCome.
        /// </summary>
        public void AddLuckyWheelTotalGifReceived(int value)
        {
            int currentCount = GetLuckyWheelTotalGiftReceived();
            currentCount += value;
            if (currentCount <= 0) currentCount = 0;
            PlayerPrefs.SetInt(LUCKY_WHEEL_TOTAL_GIFT_RECEIVE, currentCount);
        }
    }
}
