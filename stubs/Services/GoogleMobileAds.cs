// Stand-in for the Google Mobile Ads Unity plugin 3.x (GoogleMobileAds.Api: MobileAds,
// RewardBasedVideoAd, InterstitialAd, BannerView, AdRequest ...). A load reports loaded and a
// show reports a completed view (rewarded: opening, started, rewarded, closed; interstitial:
// opening, closed) through the ad's events on the next frame. Calls and results go to the "ads"
// log channel. A test sets RewardBasedVideoAd.NextClosedEarly so that the next rewarded Show closes
// before the end, with no rewarded event (cleared by that Show and on EngineHost.Reset).
using System;
using GoogleMobileAds.Common;
using Stubs;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Nothing to set up here.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    /// <summary>
    /// Nothing reads a request's test devices or extras here.
    /// </summary>
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class RewardBasedVideoAd : StandInAd
    {
        private static RewardBasedVideoAd instance;
        public static bool NextClosedEarly;

        static RewardBasedVideoAd()
        {
            EngineHost.OnReset += () =>
            {
                instance = null;
                NextClosedEarly = false;
            };
        }

        private RewardBasedVideoAd() : base("rewarded", null)
        {
        }

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load();
        }

        public void Show()
        {
            bool closedEarly = NextClosedEarly;
            NextClosedEarly = false;
            ShowThen(() =>
            {
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                if (closedEarly) Log("closed early", null);
                else OnAdRewarded?.Invoke(this, new Reward());
            });
        }
    }

    public class InterstitialAd : StandInAd
    {
        public InterstitialAd(string adUnitId) : base("interstitial", adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            ShowThen(null);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    /// <summary>
    /// A banner loads and then only records Show and Hide.
    /// </summary>
    public class BannerView : StandInAd
    {
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("banner", adUnitId)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Log("show", position.ToString());
        }

        public void Hide()
        {
            Log("hide", null);
        }
    }
}

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// Stand-in support, not part of the plugin: the events and the load/show flow that the three
    /// ad kinds share. A destroyed ad raises nothing more. (A load never fails here.)
    /// </summary>
    public abstract class StandInAd
    {
        private readonly string kind;
        protected string adUnitId;
        protected bool loaded;
        protected bool destroyed;

        protected StandInAd(string kind, string adUnitId)
        {
            this.kind = kind;
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load()
        {
            Log("load", null);
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                if (destroyed)
                {
                    return;
                }

                loaded = true;
                Log("loaded", null);
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Shows a loaded ad (an ad that is not loaded is only logged): next frame, OnAdOpening,
        /// then the kind's own events, then OnAdClosed. The ad must be loaded again to show again.
        /// </summary>
        protected void ShowThen(Action between)
        {
            if (!loaded)
            {
                Log("show", "not loaded");
                return;
            }

            loaded = false;
            Log("show", null);
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                if (destroyed)
                {
                    return;
                }

                OnAdOpening?.Invoke(this, EventArgs.Empty);
                between?.Invoke();
                Log("completed", null);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected void Log(string what, string detail)
        {
            StubLog.Add("ads", "admob " + what + " " + kind + " " + adUnitId + (detail == null ? string.Empty : " " + detail));
        }
    }
}
