// Stand-in for Facebook Audience Network (AudienceNetwork: RewardedVideoAd, InterstitialAd,
// AdView). A load reports loaded and a show reports a completed view (rewarded: impression,
// complete, close; interstitial: impression, close) through the callbacks on the next frame.
// Calls and results go to the "ads" log channel. A test sets RewardedVideoAd.NextFails or
// InterstitialAd.NextFails to make the next load of that kind fail (cleared after that load and
// on EngineHost.Reset).
// The delegate types and the AdSize/AdPosition enums are declared in src/AudienceNetwork, above
// this project, so the callbacks here are plain Action / Action<string> (the game assigns lambdas)
// and AdView takes the enums as System.Enum.
using System;
using Stubs;
using UnityEngine;

namespace AudienceNetwork
{
    public class RewardedVideoAd : IDisposable
    {
        public static bool NextFails;

        private readonly string placementId;
        private bool loaded;

        static RewardedVideoAd()
        {
            EngineHost.OnReset += () => NextFails = false;
        }

        public RewardedVideoAd(string placementId)
        {
            this.placementId = placementId;
        }

        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdComplete;
        public Action RewardedVideoAdDidSucceed;
        public Action RewardedVideoAdDidClose;

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            bool fails = NextFails;
            NextFails = false;
            Fan.Log("load rewarded", placementId);
            Fan.Later(() =>
            {
                if (fails)
                {
                    Fan.Log("failed rewarded", placementId);
                    Fan.Fail(RewardedVideoAdDidFailWithError);
                    return;
                }

                loaded = true;
                Fan.Log("loaded rewarded", placementId);
                Fan.Call(RewardedVideoAdDidLoad);
            });
        }

        /// <summary>
        /// False (nothing shown) unless an ad is loaded.
        /// </summary>
        public bool Show()
        {
            Fan.Log("show rewarded", loaded ? placementId : placementId + " not loaded");
            if (!loaded)
            {
                return false;
            }

            loaded = false;
            Fan.Later(() =>
            {
                Fan.Call(RewardedVideoAdWillLogImpression);
                Fan.Log("completed rewarded", placementId);
                Fan.Call(RewardedVideoAdComplete);
                Fan.Call(RewardedVideoAdDidClose);
            });
            return true;
        }

        public void Dispose()
        {
            loaded = false;
        }
    }

    public class InterstitialAd : IDisposable
    {
        public static bool NextFails;

        private readonly string placementId;
        private bool loaded;

        static InterstitialAd()
        {
            EngineHost.OnReset += () => NextFails = false;
        }

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClose;

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            bool fails = NextFails;
            NextFails = false;
            Fan.Log("load interstitial", placementId);
            Fan.Later(() =>
            {
                if (fails)
                {
                    Fan.Log("failed interstitial", placementId);
                    Fan.Fail(InterstitialAdDidFailWithError);
                    return;
                }

                loaded = true;
                Fan.Log("loaded interstitial", placementId);
                Fan.Call(InterstitialAdDidLoad);
            });
        }

        public bool Show()
        {
            Fan.Log("show interstitial", loaded ? placementId : placementId + " not loaded");
            if (!loaded)
            {
                return false;
            }

            loaded = false;
            Fan.Later(() =>
            {
                Fan.Call(InterstitialAdWillLogImpression);
                Fan.Log("completed interstitial", placementId);
                Fan.Call(InterstitialAdDidClose);
            });
            return true;
        }

        public void Dispose()
        {
            loaded = false;
        }
    }

    /// <summary>
    /// A banner loads and then only records where it is shown.
    /// </summary>
    public class AdView : IDisposable
    {
        private readonly string placementId;
        private bool loaded;

        public AdView(string placementId, Enum size)
        {
            this.placementId = placementId;
        }

        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidFinishClick;

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            Fan.Log("load banner", placementId);
            Fan.Later(() =>
            {
                loaded = true;
                Fan.Log("loaded banner", placementId);
                Fan.Call(AdViewDidLoad);
            });
        }

        public bool Show(Enum position)
        {
            Fan.Log("show banner", placementId + " " + position + (loaded ? string.Empty : " not loaded"));
            return loaded;
        }

        public void Dispose()
        {
            loaded = false;
        }
    }

    /// <summary>
    /// Stand-in support shared by the three ad kinds.
    /// </summary>
    internal static class Fan
    {
        internal static void Log(string what, string placementId)
        {
            StubLog.Add("ads", "fan " + what + " " + placementId);
        }

        internal static void Later(Action action)
        {
            UnityThreadHelper.Dispatcher.Dispatch(action);
        }

        internal static void Call(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        internal static void Fail(Action<string> callback)
        {
            if (callback != null)
            {
                callback("No fill");
            }
        }
    }
}
