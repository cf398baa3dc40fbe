/*
 * Base for ad network adapters: a subclass supplies Init and, per ad type, the load, show and
 * readiness logic, while Load and Show route a placement to the method for its AdType. Awake calls
 * Init, so setup runs as soon as the component wakes, including on each Instantiate of an active
 * adapter. The public callbacks are assigned by the controller and raised by the subclass.
 */
using System;
using UnityEngine;

namespace PeldaTro
{

    [Serializable()]
    public abstract class BaseAdsNetwork : MonoBehaviour
    {
        public Action OnInitialize;
        public Action<AdNetwork, AdPlacement> OnAdLoaded;
        public Action<AdNetwork, AdPlacement> OnAdFailedToLoad;
        public Action<AdNetwork, AdPlacement> OnAdStarted;
        public Action<AdNetwork, AdPlacement, AdEndedEventArgs> OnAdFinished;


        protected abstract void Init();

        public abstract bool IsAdsLoaded(AdPlacement adPlacement);
        protected abstract void LoadRewardedVideo(AdPlacement adPlacement);
        /// <summary>
        /// Default values bind to the static type at the call, so Show, which always passes
        /// isShowDefault, decides the value, not any default an override declares.
        /// </summary>
        protected abstract void ShowRewardedVideo(AdPlacement adPlacement, bool isShowDefault = false);
        protected abstract void LoadInterstitial(AdPlacement adPlacement);
        protected abstract void ShowInterstitial(AdPlacement adPlacement, bool isShowDefault = false);
        protected abstract void LoadBanner(AdPlacement adPlacement);
        protected abstract void ShowBanner(AdPlacement adPlacement, bool isShowDefault = false);
        protected abstract void LoadNative(AdPlacement adPlacement);
        protected abstract void ShowNative(AdPlacement adPlacement, bool isShowDefault = false);

        public void Load(AdPlacement adPlacement)
        {
            switch (adPlacement.GetAdType())
            {
                case AdType.Interstitial:
                    LoadInterstitial(adPlacement);
                    break;
                case AdType.Banner:
                    LoadBanner(adPlacement);
                    break;
                case AdType.Native:
                    LoadNative(adPlacement);
                    break;
                // Any type other than the three above, rewarded included, takes the rewarded video
                // path.
                default:
                    LoadRewardedVideo(adPlacement);
                    break;
            }
        }

        public void Show(AdPlacement adPlacement, bool isShowDefault = false)
        {
            // Reactivates the GameObject that Hide switches off, so a hidden adapter can show
            // again.
            gameObject.SetActive(true);
            switch (adPlacement.GetAdType())
            {
                case AdType.Interstitial:
                    ShowInterstitial(adPlacement, isShowDefault);
                    break;
                case AdType.Banner:
                    ShowBanner(adPlacement, isShowDefault);
                    break;
                case AdType.Native:
                    ShowNative(adPlacement, isShowDefault);
                    break;
                default:
                    ShowRewardedVideo(adPlacement, isShowDefault);
                    break;
            }
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
        /// <summary>
        /// An override that does not call this base Awake skips Init.
        /// </summary>
        protected virtual void Awake()
        {
            Init();
        }
    }
}
