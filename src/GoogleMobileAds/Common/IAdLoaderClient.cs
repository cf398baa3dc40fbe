namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    public interface IAdLoaderClient
    {
        // This event is raised when an ad load fails.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is raised when a native custom template ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// The outcome is reported only through the two events, so subscribe before calling LoadAd.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
