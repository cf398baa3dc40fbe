/*
 * Internal rewarded video callback that passes only an integer uniqueId.
 */
using UnityEngine;

namespace AudienceNetwork
{
    internal delegate void FBRewardedVideoAdBridgeExternalCallback (int uniqueId);
}
