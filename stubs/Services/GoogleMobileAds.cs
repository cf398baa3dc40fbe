// Stand-in for the Google Mobile Ads Unity plugin 3.x (GoogleMobileAds.Api: MobileAds,
// RewardBasedVideoAd, InterstitialAd, BannerView, AdRequest ...). A load reports loaded and a
// show reports a completed view (rewarded: opening, started, rewarded, closed; interstitial:
// opening, closed) through the ad's events on the next frame. Calls and results go to the "ads"
// log channel. A test sets RewardBasedVideoAd.NextFails or InterstitialAd.NextFails to make the
// next load of that kind fail (cleared after that load and on EngineHost.Reset).
using System;
using System.Collections.Generic;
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

    public class AdRequest
    {
        public readonly List<string> TestDevices = new List<string>();
        public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();

        private AdRequest()
        {
        }

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.TestDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                request.Extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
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
        public static bool NextFails;

        private static RewardBasedVideoAd instance;

        static RewardBasedVideoAd()
        {
            EngineHost.OnReset += () =>
            {
                instance = null;
                NextFails = false;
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
            bool fails = NextFails;
            NextFails = false;
            Load(fails);
        }

        public void Show()
        {
            ShowThen(() =>
            {
                if (OnAdStarted != null)
                {
                    OnAdStarted(this, EventArgs.Empty);
                }

                if (OnAdRewarded != null)
                {
                    OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
                }
            });
        }
    }

    public class InterstitialAd : StandInAd
    {
        public static bool NextFails;

        static InterstitialAd()
        {
            EngineHost.OnReset += () => NextFails = false;
        }

        public InterstitialAd(string adUnitId) : base("interstitial", adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            bool fails = NextFails;
            NextFails = false;
            Load(fails);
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
            Load(false);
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
    /// ad kinds share. A destroyed ad raises nothing more.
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

        protected void Load(bool fails)
        {
            Log("load", null);
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                if (destroyed)
                {
                    return;
                }

                if (fails)
                {
                    Log("failed", null);
                    if (OnAdFailedToLoad != null)
                    {
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    }

                    return;
                }

                loaded = true;
                Log("loaded", null);
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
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

                if (OnAdOpening != null)
                {
                    OnAdOpening(this, EventArgs.Empty);
                }

                if (between != null)
                {
                    between();
                }

                Log("completed", null);
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }

        protected void Log(string what, string detail)
        {
            StubLog.Add("ads", "admob " + what + " " + kind + " " + adUnitId + (detail == null ? string.Empty : " " + detail));
        }
    }
}
