/*
 * Implements BaseAdsNetwork without an ad SDK. Every Load call reports OnAdLoaded at once and
 * before returning, and every Show call opens the UI. Init must run first: until then each Show
 * returns without doing anything and IsAdsLoaded is false. Whether an ad counts as loaded, and how
 * it ends, is decided by calls and clicks on the UI, not by this class.
 */
using UnityEngine;

namespace PeldaTro
{
    /// <summary>
    /// Local test backend. It routes every show to the PeldaTroUI child and relays that UI's events
    /// as AdNetwork.Test.
    /// </summary>
    public class TestAds : BaseAdsNetwork
    {
        private PeldaTroUI peldaTro;
        private bool isInitialized;

        protected override void Init()
        {
            // The first PeldaTroUI in the children is used, so this object must have one; it may be
            // inactive already, since its Awake hides it.
            peldaTro = GetComponentInChildren<PeldaTroUI>(true);
            // Plain assignment replaces any handlers already on these delegates; onInitializeEvent
            // is not assigned here.
            peldaTro.onAdStartedEvent = OnAdStartedEventHandler;
            peldaTro.adPlayableEvent = OnAdPlayableEventHandler;
            peldaTro.onAdFinishedEvent = OnAdFinishedEventHandler;
            if (OnInitialize != null)
            {
                OnInitialize();
            }

            // Set after OnInitialize runs, so a handler that tries to show an ad from inside
            // OnInitialize gets nothing, because every Show returns while this is false.
            isInitialized = true;
        }

        private void OnAdStartedEventHandler(AdPlacement adPlacement)
        {
            if (OnAdStarted != null)
            {
                OnAdStarted(AdNetwork.Test, adPlacement);
            }
        }

        public override bool IsAdsLoaded(AdPlacement adPlacement)
        {
            // Nothing is loaded until Init has found the UI.
            if (peldaTro == null)
            {
                return false;
            }

            // The placement is ignored: every placement gets the UI's last Load result, which
            // stays true until Load is called with false.
            return isInitialized && peldaTro.AdLoaded();
        }

        /// <summary>
        /// Turns the UI's playable report into OnAdLoaded or OnAdFailedToLoad. A false report comes
        /// from Load with false or from the fail-to-load button.
        /// </summary>
        private void OnAdPlayableEventHandler(AdPlacement adPlacement, bool playable)
        {
            if (playable)
            {
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(AdNetwork.Test, adPlacement);
                }
            }
            else
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(AdNetwork.Test, adPlacement);
                }
            }
        }

        private void OnAdFinishedEventHandler(AdPlacement adPlacement, AdEndedEventArgs adEndedEventArgs)
        {
            if (OnAdFinished != null)
            {
                OnAdFinished(AdNetwork.Test, adPlacement, adEndedEventArgs);
            }
        }

        /// <summary>
        /// Makes no request and ignores the UI's loaded state, reporting success before returning.
        /// </summary>
        protected override void LoadRewardedVideo(AdPlacement adPlacement)
        {
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Test, adPlacement);
            }
        }

        protected override void ShowRewardedVideo(AdPlacement adPlacement, bool isShowDefault = true)
        {
            if (!isInitialized)
            {
                return;
            }

            // Init assigns peldaTro before isInitialized can become true, and it throws earlier if
            // no UI is found. Past the check above, peldaTro is therefore already set.
            while (peldaTro == null)
            {
            }

            peldaTro.Show(adPlacement);
        }

        protected override void LoadInterstitial(AdPlacement adPlacement)
        {
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Test, adPlacement);
            }
        }

        protected override void ShowInterstitial(AdPlacement adPlacement, bool isShowDefault = true)
        {
            if (!isInitialized)
            {
                return;
            }

            while (peldaTro == null)
            {
            }

            peldaTro.Show(adPlacement);
        }

        protected override void LoadBanner(AdPlacement adPlacement)
        {
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Test, adPlacement);
            }
        }

        protected override void ShowBanner(AdPlacement adPlacement, bool isShowDefault = false)
        {
            if (!isInitialized)
            {
                return;
            }

            while (peldaTro == null)
            {
            }

            peldaTro.Show(adPlacement);
        }

        /// <summary>
        /// Native ads load here too, unlike in FacebookAds and UnityAds, which report native as a
        /// failed load.
        /// </summary>
        protected override void LoadNative(AdPlacement adPlacement)
        {
            if (OnAdLoaded != null)
            {
                OnAdLoaded(AdNetwork.Test, adPlacement);
            }
        }

        protected override void ShowNative(AdPlacement adPlacement, bool isShowDefault = false)
        {
            if (!isInitialized)
            {
                return;
            }

            while (peldaTro == null)
            {
            }

            peldaTro.Show(adPlacement);
        }

        /// <summary>
        /// Detaches the handlers Init assigned, so the UI no longer calls into this destroyed
        /// object. This is skipped when Init never found a UI.
        /// </summary>
        private void OnDestroy()
        {
            if (peldaTro == null)
            {
                return;
            }

            peldaTro.onAdStartedEvent -= OnAdStartedEventHandler;
            peldaTro.adPlayableEvent -= OnAdPlayableEventHandler;
            peldaTro.onAdFinishedEvent -= OnAdFinishedEventHandler;
        }
    }
}
