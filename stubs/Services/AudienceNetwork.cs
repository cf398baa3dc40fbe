// Stand-in for Facebook Audience Network (AudienceNetwork: RewardedVideoAd, InterstitialAd,
// AdView). A load reports loaded and a show reports a completed view (rewarded: impression,
// complete, close; interstitial: impression, close) through the callbacks on the next frame.
// Calls and results go to the "ads" log channel. A test sets RewardedVideoAd.NextClosedEarly so
// that the next rewarded Show closes before the end, with no complete (cleared by that Show and on
// EngineHost.Reset).
// The delegate types and the AdSize/AdPosition enums are declared in src/AudienceNetwork, above
// this project, so the callbacks here are plain Action / Action<string> (the game assigns lambdas)
// and AdView takes the enums as System.Enum.
using System;
using Stubs;
using UnityEngine;

namespace AudienceNetwork
{
    public class RewardedVideoAd : FanAd
    {
        public static bool NextClosedEarly;

        static RewardedVideoAd()
        {
            EngineHost.OnReset += () => NextClosedEarly = false;
        }

        public RewardedVideoAd(string placementId) : base("rewarded", placementId)
        {
        }

        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdComplete;
        public Action RewardedVideoAdDidSucceed;
        public Action RewardedVideoAdDidClose;

        public void LoadAd()
        {
            Load(() => RewardedVideoAdDidLoad?.Invoke());
        }

        public bool Show()
        {
            bool closedEarly = NextClosedEarly;
            NextClosedEarly = false;
            return Show(() =>
            {
                RewardedVideoAdWillLogImpression?.Invoke();
                Log(closedEarly ? "closed early" : "completed");
                if (!closedEarly) RewardedVideoAdComplete?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            });
        }
    }

    public class InterstitialAd : FanAd
    {
        public InterstitialAd(string placementId) : base("interstitial", placementId)
        {
        }

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClose;

        public void LoadAd()
        {
            Load(() => InterstitialAdDidLoad?.Invoke());
        }

        public bool Show()
        {
            return Show(() =>
            {
                InterstitialAdWillLogImpression?.Invoke();
                Log("completed");
                InterstitialAdDidClose?.Invoke();
            });
        }
    }

    /// <summary>
    /// A banner loads and then only records where it is shown.
    /// </summary>
    public class AdView : FanAd
    {
        public AdView(string placementId, Enum size) : base("banner", placementId)
        {
        }

        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidFinishClick;

        public void LoadAd()
        {
            Load(() => AdViewDidLoad?.Invoke());
        }

        public bool Show(Enum position)
        {
            Log("show", " " + position + (loaded ? string.Empty : " not loaded"));
            return loaded;
        }
    }

    /// <summary>
    /// Stand-in support, not part of the SDK: the load and show flow that the three ad kinds share.
    /// </summary>
    public abstract class FanAd : IDisposable
    {
        private readonly string kind;
        private readonly string placementId;
        protected bool loaded;

        protected FanAd(string kind, string placementId)
        {
            this.kind = kind;
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void Dispose()
        {
            loaded = false;
        }

        /// <summary>
        /// Loaded on the next frame; then didLoad.
        /// </summary>
        protected void Load(Action didLoad)
        {
            Log("load");
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                loaded = true;
                Log("loaded");
                didLoad();
            });
        }

        /// <summary>
        /// False (nothing shown) unless an ad is loaded; else the view's callbacks on the next frame.
        /// The ad must be loaded again to show again.
        /// </summary>
        protected bool Show(Action view)
        {
            Log("show", loaded ? string.Empty : " not loaded");
            if (!loaded)
            {
                return false;
            }

            loaded = false;
            UnityThreadHelper.Dispatcher.Dispatch(view);
            return true;
        }

        protected void Log(string what, string detail = "")
        {
            StubLog.Add("ads", "fan " + what + " " + kind + " " + placementId + detail);
        }
    }
}
