/*
 * Internal ad view callback that passes only an integer uniqueId.
 */
using UnityEngine;

namespace AudienceNetwork
{
    internal delegate void FBAdViewBridgeExternalCallback (int uniqueId);
}
