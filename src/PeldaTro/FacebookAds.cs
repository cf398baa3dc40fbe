/*
 * Adapts the Audience Network SDK to BaseAdsNetwork by mapping each AdPlacement to a placement id.
 * It keeps one rewarded video, one interstitial and one banner view at a time. Each Load call
 * disposes the previous ad of its kind, creates and registers a new one, wires its SDK callbacks
 * and starts the request. The callbacks set loaded flags and forward base-class events tagged
 * AdNetwork.FAN through UnityThreadHelper's dispatcher. Show calls check the id and the loaded
 * state and report OnAdFailedToLoad instead of showing when either is missing. Native ads are not
 * supported.
 */
using System.Collections.Generic;
using AudienceNetwork;
using UnityEngine;

namespace PeldaTro
{
    public class FacebookAds : BaseAdsNetwork
    {
        /// <summary>
        /// Every lookup uses TryGetValue, so a placement missing from the map yields a null id,
        /// which goes to TextUtil.Empty like any other id.
        /// </summary>
        private readonly Dictionary<AdPlacement, string> _placementIds;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each placement appears once. GameOver and
        /// AppResume get the same interstitial id, and placements not added here, such as Revive,
        /// have no id.
        /// </summary>
        public FacebookAds()
        {
            _placementIds = new Dictionary<AdPlacement, string>();
            _placementIds.Add(AdPlacement.Default, string.Empty);
            _placementIds.Add(AdPlacement.BottomBanner, "YOUR_FAN_BANNER_PLACEMENT_ID");
            _placementIds.Add(AdPlacement.GameOver, "YOUR_FAN_INTERSTITIAL_PLACEMENT_ID");
            _placementIds.Add(AdPlacement.AppResume, "YOUR_FAN_INTERSTITIAL_PLACEMENT_ID");
            _placementIds.Add(AdPlacement.GiftBox, "YOUR_FAN_REWARDED_PLACEMENT_ID");
        }

        /// <summary>
        /// No SDK setup is done here; initialization only raises OnInitialize when a handler is
        /// set.
        /// </summary>
        protected override void Init()
        {
            if (OnInitialize != null)
            {
                OnInitialize();
            }
        }

        public override bool IsAdsLoaded(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id))
            {
                return false;
            }

            // The type comes from the placement, not from which object was loaded, so the answer
            // reflects whichever placement of that type loaded last.
            switch (adPlacement.GetAdType())
            {
                case AdType.Banner:
                    // A banner counts as loaded whenever its placement has an id, even before
                    // LoadBanner has created a view.
                    return true;
                case AdType.Native:
                    return false;
                case AdType.Interstitial:
                    // Both the interstitial object and its loaded flag must be set for the ad to
                    // be shown.
                    return interstitialAd != null && isInterstitalLoaded;
                // Every remaining type is judged by the single rewarded ad and its flag, which all
                // such placements share.
                default:
                    return rewardedVideoAd != null && isRewardVideoLoaded;
            }
        }

        /// <summary>
        /// Requests a rewarded video for the placement. Results arrive only through the callbacks
        /// wired below.
        /// </summary>
        protected override void LoadRewardedVideo(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id))
            {
                return;
            }

            // Each load disposes and replaces this clone's rewarded ad. The loaded flag is cleared
            // first so the old ad cannot be shown while the new one loads.
            RewardedVideoAd rewardedVideoAd = new RewardedVideoAd(id);
            isRewardVideoLoaded = false;
            if (this.rewardedVideoAd != null)
            {
                this.rewardedVideoAd.Dispose();
            }
            this.rewardedVideoAd = rewardedVideoAd;
            // This local is captured only by this ad's callbacks, so it starts false on each load
            // and is never reset between views of the same ad.
            bool isRewardVideoCompleted = false;
            rewardedVideoAd.Register(gameObject);
            rewardedVideoAd.RewardedVideoAdDidLoad = () =>
            {
                // adPlacementCurrent only feeds the log line; the dispatched lambda captures
                // adPlacement, which holds the same value.
                var adPlacementCurrent = adPlacement;
                print("Facebook ad loaded=" + adPlacementCurrent);
                // The flag is set here, before the dispatched OnAdLoaded reaches listeners, so
                // IsAdsLoaded can already return true at that point.
                isRewardVideoLoaded = true;
                if (OnAdLoaded != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdLoaded(AdNetwork.FAN, adPlacement); });
                }
            };
            // A failed load leaves the flag false and the failed ad in the field, so
            // ShowRewardedVideo reports failure until a later load succeeds.
            rewardedVideoAd.RewardedVideoAdDidFailWithError = (error) =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad failed to load=" + adPlacementCurrent);
                if (OnAdFailedToLoad != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
                }
            };
            // One rewarded view raises OnAdFinished once: as a completed view on complete or
            // succeed, whichever comes first, or as a view not completed on a close before both.
            rewardedVideoAd.RewardedVideoAdComplete = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad completed=" + adPlacementCurrent);
                if (OnAdFinished != null && !isRewardVideoCompleted)
                {
                    isRewardVideoCompleted = true;
                    // This network never reports watch time or clicks: TimeWatched is 0 and
                    // WasCallToActionClicked is false in every event it raises.
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = true,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFinished(AdNetwork.FAN, adPlacement, adFinishedEventArgs); });
                }
            };
            rewardedVideoAd.RewardedVideoAdDidClose = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad closed=" + adPlacementCurrent);
                if (OnAdFinished != null && !isRewardVideoCompleted)
                {
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = false,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFinished(AdNetwork.FAN, adPlacement, adFinishedEventArgs); });
                }
            };
            rewardedVideoAd.RewardedVideoAdDidSucceed = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad success=" + adPlacementCurrent);
                if (OnAdFinished != null && !isRewardVideoCompleted)
                {
                    isRewardVideoCompleted = true;
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = true,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFinished(AdNetwork.FAN, adPlacement, adFinishedEventArgs); });
                }
            };
            // The logged impression is what raises OnAdStarted; ShowRewardedVideo itself raises no
            // start event.
            rewardedVideoAd.RewardedVideoAdWillLogImpression = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad started=" + adPlacementCurrent);
                if (OnAdStarted != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdStarted(AdNetwork.FAN, adPlacement); });
                }
            };
            // The request starts only after all callbacks are assigned, so a load that completes
            // quickly still finds them in place.
            rewardedVideoAd.LoadAd();
        }

        /// <summary>
        /// isShowDefault is not read. Showing does not clear isRewardVideoLoaded; only the next
        /// LoadRewardedVideo resets it.
        /// </summary>
        protected override void ShowRewardedVideo(AdPlacement adPlacement, bool isShowDefault = true)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            // The failure goes through the same dispatcher as the SDK callbacks, so every
            // OnAdFailedToLoad from this class reaches listeners the same way.
            if (this.rewardedVideoAd == null || TextUtil.Empty(id) || !isRewardVideoLoaded)
            {
                if (OnAdFailedToLoad != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
                }
                return;
            }

            this.rewardedVideoAd.Show();
        }

        /// <summary>
        /// One rewarded ad serves all rewarded placements; loading for one placement replaces
        /// whatever another placement loaded.
        /// </summary>
        private RewardedVideoAd rewardedVideoAd;
        private bool isRewardVideoLoaded;

        /// <summary>
        /// Follows the same flow as LoadRewardedVideo, but for an interstitial and with no
        /// completion tracking.
        /// </summary>
        protected override void LoadInterstitial(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id))
            {
                return;
            }

            // As with rewarded video, the interstitial is disposed and replaced on every load and
            // the loaded flag is reset before the new request.
            InterstitialAd interstitialAd = new InterstitialAd(id);
            isInterstitalLoaded = false;
            if (this.interstitialAd != null)
            {
                this.interstitialAd.Dispose();
            }
            this.interstitialAd = interstitialAd;

            interstitialAd.Register(gameObject);
            //  set delegates for any callbacks you want to receive.
            interstitialAd.InterstitialAdDidLoad = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad loaded=" + adPlacementCurrent);
                isInterstitalLoaded = true;
                if (OnAdLoaded != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdLoaded(AdNetwork.FAN, adPlacement); });
                }
            };
            // Every close is reported as a completed view. Interstitials have no completed or
            // skipped distinction here.
            interstitialAd.InterstitialAdDidClose = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad closed=" + adPlacementCurrent);
                if (OnAdFinished != null)
                {
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = true,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFinished(AdNetwork.FAN, adPlacement, adFinishedEventArgs); });
                }
            };
            interstitialAd.InterstitialAdDidFailWithError = (error) =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad failed to load=" + adPlacementCurrent);
                if (OnAdFailedToLoad != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
                }
            };
            interstitialAd.InterstitialAdWillLogImpression = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad started=" + adPlacementCurrent);
                if (OnAdStarted != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdStarted(AdNetwork.FAN, adPlacement); });
                }
            };
            // initiate the request to load the ad.
            interstitialAd.LoadAd();
        }

        protected override void ShowInterstitial(AdPlacement adPlacement, bool isShowDefault = true)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            // Any loaded interstitial passes, whichever placement loaded it. For example, after a
            // load for AppResume, showing GameOver plays that same ad, because both placements
            // have an id and share one object.
            if (TextUtil.Empty(id) || interstitialAd == null || !isInterstitalLoaded)
            {
                if (OnAdFailedToLoad != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
                }

                return;
            }

            interstitialAd.Show();
        }

        /// <summary>
        /// Each clone keeps its own ads, so an old clone destroyed after a reload disposes only
        /// the ads it loaded.
        /// </summary>
        private InterstitialAd interstitialAd;
        private bool isInterstitalLoaded;

        /// <summary>
        /// Creates a banner view 50 units high for the placement and shows it as soon as it loads.
        /// </summary>
        protected override void LoadBanner(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id))
            {
                return;
            }

            // Create a banner's ad view.
            AdView adView = new AdView(id, AdSize.BANNER_HEIGHT_50);
            // The previous banner view is disposed, and the new one stored before registration so
            // the load callback can show it through the field.
            if (this.bannerView != null)
            {
                this.bannerView.Dispose();
            }
            this.bannerView = adView;

            adView.Register(gameObject);
            // Set delegates to get notified on changes or when the user interacts with the ad.
            adView.AdViewDidLoad = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad loaded=" + adPlacementCurrent);
                // BottomBanner docks at the bottom; every other placement that loads a banner is
                // placed at the top.
                var position = adPlacementCurrent == AdPlacement.BottomBanner
                    ? AdPosition.BOTTOM
                    : AdPosition.TOP;
                bannerView.Show(position);
                if (OnAdLoaded != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdLoaded(AdNetwork.FAN, adPlacement); });
                }
            };
            adView.AdViewDidFailWithError = (error) =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad failed to load=" + adPlacementCurrent);
                if (OnAdFailedToLoad != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
                }
            };
            // For banners, OnAdFinished comes only from this click-finish callback, always as a
            // completed view.
            adView.AdViewDidFinishClick = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad closed=" + adPlacementCurrent);
                if (OnAdFinished != null)
                {
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = true,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFinished(AdNetwork.FAN, adPlacement, adFinishedEventArgs); });
                }
            };
            adView.AdViewWillLogImpression = () =>
            {
                var adPlacementCurrent = adPlacement;
                print("Facebook ad started=" + adPlacementCurrent);
                if (OnAdStarted != null)
                {
                    UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdStarted(AdNetwork.FAN, adPlacement); });
                }
            };

            // Initiate a request to load an ad.
            adView.LoadAd();
        }

        /// <summary>
        /// Without a view this only starts a load, and the load callback shows the banner. The id
        /// is checked here only once a view exists, because LoadBanner checks its own id.
        /// </summary>
        protected override void ShowBanner(AdPlacement adPlacement, bool isShowDefault = false)
        {
            if (bannerView == null)
            {
                LoadBanner(adPlacement);
                return;
            }

            string adUnitId;
            _placementIds.TryGetValue(adPlacement, out adUnitId);
            if (TextUtil.Empty(adUnitId))
            {
                return;
            }

            var position = adPlacement == AdPlacement.BottomBanner
                ? AdPosition.BOTTOM
                : AdPosition.TOP;
            // Re-shows the existing view, which may have been loaded for a different banner
            // placement. Only the position follows the requested placement.
            bannerView.Show(position);
        }

        private AdView bannerView;

        /// <summary>
        /// Load and show both report OnAdFailedToLoad for native, and IsAdsLoaded returns false for
        /// it.
        /// </summary>
        protected override void LoadNative(AdPlacement adPlacement)
        {
            if (OnAdFailedToLoad != null)
            {
                UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
            }
        }

        protected override void ShowNative(AdPlacement adPlacement, bool isShowDefault = false)
        {
            if (OnAdFailedToLoad != null)
            {
                UnityThreadHelper.Dispatcher.Dispatch(() => { OnAdFailedToLoad(AdNetwork.FAN, adPlacement); });
            }
        }

        /// <summary>
        /// Disposes this clone's ads when it is destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            // Dispose of the ads when the scene is destroyed
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd.Dispose();
            }

            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
            }

            if (bannerView != null)
            {
                bannerView.Dispose();
            }
        }
    }
}
