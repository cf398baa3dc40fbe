using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using System;

namespace PeldaTro
{
    /// <summary>
    /// Carries the outcome of a finished or failed ad to the game; the reward decision reads
    /// IsCompletedView and IsFailedToLoad.
    /// </summary>
    public class AdEndedEventArgs : EventArgs
    {
        public AdEndedEventArgs()
        {
        }

        public bool WasCallToActionClicked { get; set; }
        public bool IsCompletedView { get; set; }
        public bool IsFailedToLoad { get; set; }
        public double TimeWatched { get; set; }
    }

    /// <summary>
    /// Admob adapter. The SDK's rewarded video is one for the app, so every clone of this component
    /// shares it; each clone keeps its own interstitial and banner.
    /// </summary>
    public class AdmobAds : BaseAdsNetwork
    {
        const string appId = "YOUR_ADMOB_APP_ID";

        private readonly Dictionary<AdPlacement, string> _placementIds;

        private static RewardBasedVideoAd rewardBasedVideo;
        private InterstitialAd interstitialAd;
        private BannerView bannerView;

        /// <summary>
        /// Placement that later banner and native callbacks report back; the rewarded video and the
        /// interstitial keep their own, so each callback reports the placement of its own ad's
        /// latest load or show.
        /// </summary>
        private AdPlacement currentAdPlacement;
        private AdPlacement rewardedAdPlacement;
        private AdPlacement interstitialAdPlacement;

        /// <summary>
        /// The clone of the latest rewarded load or show. The shared rewarded video calls back
        /// every clone, and only this one reports it.
        /// </summary>
        private static AdmobAds rewardedAdsOwner;
        /// <summary>
        /// Whether the rewarded video this clone shows has rewarded the user.
        /// </summary>
        private bool isRewarded;
        public AdmobAds()
        {
            // A placement whose id is empty or absent is treated as unsupported by this network:
            // loads return early and IsAdsLoaded reports false.
            _placementIds = new Dictionary<AdPlacement, string>()
            {
                {AdPlacement.Default, string.Empty},
                {AdPlacement.Revive, "YOUR_REVIVE_AD_UNIT_ID"},
                {AdPlacement.GameOver, "YOUR_GAMEOVER_AD_UNIT_ID"},
                {AdPlacement.AppResume, "YOUR_GAMEOVER_AD_UNIT_ID"},
                {AdPlacement.GiftBox, "YOUR_GIFTBOX_AD_UNIT_ID"},
                {AdPlacement.NewHighScore, "YOUR_NEWHIGHSCORE_AD_UNIT_ID"},
                {AdPlacement.LuckyWheel, "YOUR_LUCKYWHEEL_AD_UNIT_ID"},
                {AdPlacement.MoreGold, "YOUR_MOREGOLD_AD_UNIT_ID"},
                {AdPlacement.BottomBanner, "YOUR_BOTTOMBANNER_AD_UNIT_ID"}
            };
        }

        protected override void Init()
        {
            MobileAds.Initialize(appId);

            rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Without the rewarded singleton no handlers are attached and OnInitialize is not
            // raised, so this network never reports any rewarded events.
            if (rewardBasedVideo == null)
            {
                Debug.LogError("Admob can not initialize");
                return;
            }

            // OnInitialize fires before the handlers are attached; listeners set after Instantiate
            // run after Awake, so they are usually still null here.
            if (OnInitialize != null)
                OnInitialize();

            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded += HandleAdLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad += HandleAdFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideo.OnAdOpening += HandleAdOpened;
            // Called when the ad starts to play.
            rewardBasedVideo.OnAdStarted += HandleAdStarted;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += HandleAdClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication += HandleAdLeftApplication;
        }

        #region Implementation of BaseAdsNetwork

        public override bool IsAdsLoaded(AdPlacement adPlacement)
        {
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            if (TextUtil.Empty(placementId))
            {
                return false;
            }
            switch (adPlacement.GetAdType())
            {
                // Banners count as ready as soon as the placement has an id, whether or not a
                // banner has actually loaded.
                case AdType.Banner:
                    return true;

                case AdType.Native:
                    return false;
                
                case AdType.Interstitial:
                    return interstitialAd != null && interstitialAd.IsLoaded();

                case AdType.Rewarded:
                    // The rewarded singleton is not null-checked here; if Init failed to obtain it
                    // this call throws.
                    return rewardBasedVideo.IsLoaded();
                default:
                    return false;
            }
            
        }
        #region load/show

        protected override void LoadRewardedVideo(AdPlacement adPlacement)
        {
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            if (rewardBasedVideo == null || TextUtil.Empty(placementId))
            {
                return;
            }
            // The placement is recorded before LoadAd so the loaded or failed callback can report
            // it.
            rewardedAdPlacement = adPlacement;
            rewardedAdsOwner = this;
            rewardBasedVideo.LoadAd(CreateAdRequest(placementId), placementId);
        }

        protected override void ShowRewardedVideo(AdPlacement adPlacement, bool isShowDefault = true)
        {
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            // Any missing piece is reported as a load failure so the caller hears back instead of
            // waiting for a show that never comes.
            if (rewardBasedVideo == null || TextUtil.Empty(placementId) || !rewardBasedVideo.IsLoaded())
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Admob, adPlacement);
                }
                return;
            }
            rewardedAdPlacement = adPlacement;
            rewardedAdsOwner = this;
            isRewarded = false;
            rewardBasedVideo.Show();
        }

        protected override void LoadInterstitial(AdPlacement adPlacement)
        {
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            if (TextUtil.Empty(placementId))
            {
                return;
            }

            interstitialAdPlacement = adPlacement;
            // Each load replaces this clone's interstitial; the old one is destroyed first so its
            // native ad is released before the new one takes its place.
            if (interstitialAd != null)
            {
                interstitialAd.Destroy();
            }
            interstitialAd = new InterstitialAd(placementId);
            // Called when the ad is closed.
            interstitialAd.OnAdClosed += HandleAdClosed;
            // Called when an ad request failed to load.
            interstitialAd.OnAdFailedToLoad += HandleAdFailedToLoad;
            // Called when an ad request has successfully loaded.
            interstitialAd.OnAdLoaded += HandleAdLoaded;
            // Called when an ad is shown.
            interstitialAd.OnAdOpening += HandleAdOpened;
            // Called when the ad click caused the user to leave the application.
            interstitialAd.OnAdLeavingApplication += HandleAdLeftApplication;
            // Handlers are attached before LoadAd so a load that finishes at once is still
            // reported.
            interstitialAd.LoadAd(CreateAdRequest(placementId));
        }

        protected override void ShowInterstitial(AdPlacement adPlacement, bool isShowDefault = true)
        {
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            if (TextUtil.Empty(placementId) || interstitialAd == null || !interstitialAd.IsLoaded())
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Admob, adPlacement);
                }
                Debug.Log("admob intertitial fail to load: " + placementId);
                return;
            }

            interstitialAdPlacement = adPlacement;
            interstitialAd.Show();
            Debug.Log("admob intertitial show");
        }

        protected override void LoadBanner(AdPlacement adPlacement)
        {
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            if (TextUtil.Empty(placementId))
            {
                return;
            }

            currentAdPlacement = adPlacement;
            // Only BottomBanner is placed at the bottom; every other banner placement goes at the
            // top.
            bannerView = new BannerView(placementId, AdSize.SmartBanner, adPlacement==AdPlacement.BottomBanner? AdPosition.Bottom:AdPosition.Top);
            bannerView.OnAdLoaded += HandleAdLoaded;
            bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
            bannerView.OnAdOpening += HandleAdOpened;
            bannerView.OnAdClosed += HandleAdClosed;
            bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
            bannerView.LoadAd(CreateAdRequest(placementId));
        }
        protected override void ShowBanner(AdPlacement adPlacement, bool isShowDefault = false)
        {
            // First show goes through LoadBanner to create the view; later shows reuse it and
            // request a fresh ad.
            if (bannerView == null)
            {
                LoadBanner(adPlacement);
                if (bannerView != null)
                    bannerView.Show();
                return;
            }
            string placementId;
            _placementIds.TryGetValue(adPlacement, out placementId);
            if (TextUtil.Empty(placementId))
            {
                return;
            }
            currentAdPlacement = adPlacement;
            bannerView.LoadAd(CreateAdRequest(placementId));
            bannerView.Show();
        }
        protected override void LoadNative(AdPlacement adPlacement)
        {
            // Native ads are not served by Admob; only the placement is recorded, and IsAdsLoaded
            // always reports false for them.
            currentAdPlacement = adPlacement;
        }
        protected override void ShowNative(AdPlacement adPlacement, bool isShowDefault = false)
        {
            currentAdPlacement = adPlacement;
        }

        private AdRequest CreateAdRequest(string placementId)
        {
            // The placement id is attached as a request extra as well as used as the unit id.
            var adRequest = new AdRequest.Builder().AddTestDevice("SIMULATOR")
                                                   .AddExtra("placement_id", placementId).Build();
            return adRequest;
        }

        #endregion

        public override void Hide()
        {
            // Deactivates this component's object as well as hiding the shared banner view.
            base.Hide();
            if (bannerView != null)
            {
                bannerView.Hide();
            }
        }
        /// <summary>
        /// Detaches handlers from the SDK objects so a destroyed clone is not called back, and
        /// destroys its interstitial; the banner is unhooked but not destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            if (rewardBasedVideo != null)
            {
                rewardBasedVideo.OnAdLoaded -= HandleAdLoaded;
                rewardBasedVideo.OnAdFailedToLoad -= HandleAdFailedToLoad;
                rewardBasedVideo.OnAdOpening -= HandleAdOpened;
                rewardBasedVideo.OnAdStarted -= HandleAdStarted;
                rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
                rewardBasedVideo.OnAdClosed -= HandleAdClosed;
                rewardBasedVideo.OnAdLeavingApplication -= HandleAdLeftApplication;
            }
            if (interstitialAd != null)
            {
                interstitialAd.OnAdClosed -= HandleAdClosed;
                interstitialAd.OnAdFailedToLoad -= HandleAdFailedToLoad;
                interstitialAd.OnAdLoaded -= HandleAdLoaded;
                interstitialAd.OnAdOpening -= HandleAdOpened;
                interstitialAd.OnAdLeavingApplication -= HandleAdLeftApplication;
                interstitialAd.Destroy();
            }
            if (bannerView != null)
            {
                bannerView.OnAdLoaded -= HandleAdLoaded;
                bannerView.OnAdFailedToLoad -= HandleAdFailedToLoad;
                bannerView.OnAdOpening -= HandleAdOpened;
                bannerView.OnAdClosed -= HandleAdClosed;
                bannerView.OnAdLeavingApplication -= HandleAdLeftApplication;
            }
        }
        #endregion

        #region Google Banner Callbacks

        private void HandleAdLoaded(object sender, EventArgs args)
        {
            MonoBehaviour.print(string.Format("Admob ad loaded={0}", PlacementOf(sender)));
            if (OnAdLoaded != null && Reports(sender))
            {
                OnAdLoaded(AdNetwork.Admob, PlacementOf(sender));
            }
        }

        private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print(string.Format("Admob ad failed to load={0}", PlacementOf(sender)));
            if (OnAdFailedToLoad != null && Reports(sender))
            {
                OnAdFailedToLoad(AdNetwork.Admob, PlacementOf(sender));
            }
        }

        /// <summary>
        /// Opening and started both raise OnAdStarted, so a rewarded video can report started
        /// twice.
        /// </summary>
        private void HandleAdOpened(object sender, EventArgs args)
        {
            MonoBehaviour.print(string.Format("Admob ad opened={0}", PlacementOf(sender)));
            if (OnAdStarted != null && Reports(sender))
            {
                OnAdStarted(AdNetwork.Admob, PlacementOf(sender));
            }
        }

        private void HandleAdStarted(object sender, EventArgs args)
        {
            MonoBehaviour.print(string.Format("Admob ad started={0}", rewardedAdPlacement));
            if (OnAdStarted != null && Reports(sender))
            {
                OnAdStarted(AdNetwork.Admob, rewardedAdPlacement);
            }
        }

        /// <summary>
        /// Close is reported as a completed view for interstitials and banners. A rewarded video
        /// that rewarded the user has reported its completed view already; one closed before that
        /// is reported as a view not completed.
        /// </summary>
        private void HandleAdClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print(string.Format("Admob ad closed={0}", PlacementOf(sender)));
            if (OnAdFinished != null && Reports(sender) && !(sender == rewardBasedVideo && isRewarded))
            {
                var tender = new AdEndedEventArgs()
                {
                    IsCompletedView = sender != rewardBasedVideo,
                    IsFailedToLoad = false,
                    TimeWatched = 0,
                    WasCallToActionClicked = false
                };
                OnAdFinished(AdNetwork.Admob, PlacementOf(sender), tender);
            }
        }

        /// <summary>
        /// A rewarded video sends OnAdFinished on reward, as its completed view; its close then
        /// sends nothing more.
        /// </summary>
        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            MonoBehaviour.print(string.Format("Admob ad rewarded={0}", rewardedAdPlacement));
            if (OnAdFinished != null && Reports(sender))
            {
                isRewarded = true;
                var tender = new AdEndedEventArgs()
                {
                    IsCompletedView = true,
                    IsFailedToLoad = false,
                    TimeWatched = 0,
                    WasCallToActionClicked = false
                };
                OnAdFinished(AdNetwork.Admob, rewardedAdPlacement, tender);
            }
        }
        
        private void HandleAdLeftApplication(object sender, EventArgs args)
        {
            MonoBehaviour.print(string.Format("Admob ad left application={0}", PlacementOf(sender)));
        }

        /// <summary>
        /// The placement of the ad that raised a callback.
        /// </summary>
        private AdPlacement PlacementOf(object sender)
        {
            return sender == rewardBasedVideo ? rewardedAdPlacement
                : sender == interstitialAd ? interstitialAdPlacement : currentAdPlacement;
        }

        /// <summary>
        /// Whether this clone reports a callback: the rewarded video's only on its owner clone.
        /// </summary>
        private bool Reports(object sender)
        {
            return sender != rewardBasedVideo || rewardedAdsOwner == this;
        }
        #endregion
    }
}
