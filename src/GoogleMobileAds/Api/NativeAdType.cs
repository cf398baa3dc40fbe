namespace GoogleMobileAds.Api
{
    // The type of a NativeAd. All types of native ads share a common base, but
    // have distinct features and appearance.
    public enum NativeAdType
    {
        // A native ad always has a custom format.
        CustomTemplate
    }
}
