/*
 * Adapts the Unity Ads Advertisement API to BaseAdsNetwork using a fixed map from placement to id.
 * Load calls make no SDK request; they only record the placement and report OnAdLoaded, and
 * readiness is asked of Advertisement.IsReady at show time. Rewarded and interstitial shows pass
 * HandleShowResult as the result callback, which reports the outcome for the placement stored in
 * currentAdPlacement. Banners and native ads never show. Events are raised directly, without a
 * dispatcher.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace PeldaTro
{
    public class UnityAds : BaseAdsNetwork
    {
        private const string gameId = "YOUR_UNITY_ADS_GAME_ID";
        private readonly Dictionary<AdPlacement, string> _placementIds;
        /// <summary>
        /// This is the single slot HandleShowResult reads. A load or show for another placement
        /// before a result arrives changes which placement that result is reported for.
        /// </summary>
        private AdPlacement currentAdPlacement;

        /// <summary>
        /// GameOver and AppResume share one id, so they share readiness and play the same ad.
        /// Placements not listed here, including Default and BottomBanner, have no id.
        /// </summary>
        public UnityAds()
        {
            _placementIds = new Dictionary<AdPlacement, string>();
            _placementIds.Add(AdPlacement.GameOver, "gameOver");
            _placementIds.Add(AdPlacement.AppResume, "gameOver");
            _placementIds.Add(AdPlacement.Revive, "revive");
            _placementIds.Add(AdPlacement.LuckyWheel, "luckyWheel");
            _placementIds.Add(AdPlacement.MoreGold, "moreGold");
            _placementIds.Add(AdPlacement.GiftBox, "giftBox");
            _placementIds.Add(AdPlacement.NewHighScore, "newHighScore");
        }

        protected override void Init()
        {
            // Initialize is skipped on unsupported platforms, yet OnInitialize still fires.
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(gameId);
            }

            if (OnInitialize != null)
            {
                OnInitialize();
            }
        }

        public override bool IsAdsLoaded(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            // Because the id is shared, IsAdsLoaded(GameOver) and IsAdsLoaded(AppResume) always
            // agree.
            return !TextUtil.Empty(id) && Advertisement.IsReady(id);
        }

        protected override void LoadRewardedVideo(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id))
            {
                return;
            }

            // No request is made here: OnAdLoaded reports success even while Advertisement.IsReady
            // is still false for this id.
            currentAdPlacement = adPlacement;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Unity, adPlacement);
            }
        }

        protected override void ShowRewardedVideo(AdPlacement adPlacement, bool isShowDefault = true)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            // Readiness is checked only now; an id that is not ready reports OnAdFailedToLoad
            // instead of showing.
            if (TextUtil.Empty(id) || !Advertisement.IsReady(id))
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Unity, adPlacement);
                }
                return;
            }

            // Must be set before Show, because HandleShowResult reports the result against this
            // field.
            currentAdPlacement = adPlacement;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(id, options);

            // OnAdStarted follows the Show call at once, without waiting for any SDK callback.
            if (OnAdStarted != null)
            {
                OnAdStarted(AdNetwork.Unity, adPlacement);
            }
        }

        private void LoadDefaultAds()
        {
            string id;
            _placementIds.TryGetValue(AdPlacement.Default, out id);
            if (TextUtil.Empty(id))
            {
                return;
            }

            currentAdPlacement = AdPlacement.Default;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Unity, AdPlacement.Default);
            }
        }

        private void ShowDefaultAds(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(AdPlacement.Default, out id);
            if (TextUtil.Empty(id))
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Unity, adPlacement);
                }

                return;
            }

            currentAdPlacement = adPlacement;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(id, options);

            if (OnAdStarted != null)
            {
                OnAdStarted(AdNetwork.Unity, adPlacement);
            }
        }

        protected override void LoadInterstitial(AdPlacement adPlacement)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id))
            {
                return;
            }

            currentAdPlacement = adPlacement;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Unity, adPlacement);
            }
        }

        protected override void ShowInterstitial(AdPlacement adPlacement, bool isShowDefault = true)
        {
            string id;
            _placementIds.TryGetValue(adPlacement, out id);
            if (TextUtil.Empty(id) || !Advertisement.IsReady(id))
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Unity, adPlacement);
                }

                return;
            }

            currentAdPlacement = adPlacement;
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(id, options);

            if (OnAdStarted != null)
            {
                OnAdStarted(AdNetwork.Unity, adPlacement);
            }
        }

        /// <summary>
        /// Banners report loaded here, but ShowBanner always reports a failure, so this adapter
        /// shows no banner.
        /// </summary>
        protected override void LoadBanner(AdPlacement adPlacement)
        {
            currentAdPlacement = adPlacement;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Unity, adPlacement);
            }
        }

        protected override void ShowBanner(AdPlacement adPlacement, bool isShowDefault = false)
        {
            currentAdPlacement = adPlacement;
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(AdNetwork.Unity, adPlacement);
            }
        }

        /// <summary>
        /// Native ads report a failure on both load and show.
        /// </summary>
        protected override void LoadNative(AdPlacement adPlacement)
        {
            currentAdPlacement = adPlacement;
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(AdNetwork.Unity, adPlacement);
            }
        }

        protected override void ShowNative(AdPlacement adPlacement, bool isShowDefault = false)
        {
            currentAdPlacement = adPlacement;
            if (OnAdFailedToLoad != null)
            {
                OnAdFailedToLoad(AdNetwork.Unity, adPlacement);
            }
        }

        protected void OnDestroy()
        {
        }

        /// <summary>
        /// Maps the SDK result: Finished becomes a completed view, Skipped an incomplete one, and
        /// Failed becomes OnAdFailedToLoad; any other value raises nothing. Every event carries
        /// currentAdPlacement as it is when the result arrives, with TimeWatched 0 and no click.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                print("Unity ad finished=" + currentAdPlacement);
                if (OnAdFinished != null)
                {
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = true,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    OnAdFinished(AdNetwork.Unity, currentAdPlacement, adFinishedEventArgs);
                }
            }
            else if (result == ShowResult.Skipped)
            {
                print("Unity ad skipped=" + currentAdPlacement);
                if (OnAdFinished != null)
                {
                    AdEndedEventArgs adFinishedEventArgs = new AdEndedEventArgs()
                    {
                        IsCompletedView = false,
                        IsFailedToLoad = false,
                        TimeWatched = 0,
                        WasCallToActionClicked = false
                    };
                    OnAdFinished(AdNetwork.Unity, currentAdPlacement, adFinishedEventArgs);
                }
            }
            else if (result == ShowResult.Failed)
            {
                print("Unity ad failed to load=" + currentAdPlacement);
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Unity, currentAdPlacement);
                }
            }
        }
    }
}
