/*
 * Internal interstitial callback that passes only an integer uniqueId.
 */
using UnityEngine;

namespace AudienceNetwork
{
    internal delegate void FBInterstitialAdBridgeExternalCallback (int uniqueId);
}
