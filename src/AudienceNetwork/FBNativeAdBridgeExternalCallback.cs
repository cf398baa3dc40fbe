/*
 * Internal native ad callback that passes only an integer uniqueId.
 */
using UnityEngine;

namespace AudienceNetwork
{
    internal delegate void FBNativeAdBridgeExternalCallback (int uniqueId);
}
