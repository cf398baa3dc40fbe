/*
 * Internal native ad error callback pairing an integer uniqueId with the error string.
 */
using UnityEngine;

namespace AudienceNetwork
{
    internal delegate void FBNativeAdBridgeErrorExternalCallback (int uniqueId, string error);
}
