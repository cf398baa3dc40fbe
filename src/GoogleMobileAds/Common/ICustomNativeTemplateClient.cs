#if UNITY_ANDROID || UNITY_IOS
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    public interface ICustomNativeTemplateClient
    {
        // Returns the custom native template ID.
        string GetTemplateId();

        // Gets a resource named by key as byte array data.
        byte[] GetImageByteArray(string key);

        // Returns a list of available asset names.
        List<string> GetAvailableAssetNames();

        // Returns the string value corresponding to the given key, or null if none
        // exists.
        string GetText(string key);

        // Performs an internal click event.
        void PerformClick(string assetName);

        // Manually records the impression.
        void RecordImpression();
    }
}
#endif // UNITY_ANDROID || UNITY_IOS
