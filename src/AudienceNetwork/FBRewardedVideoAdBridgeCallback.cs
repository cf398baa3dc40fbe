/*
 * Parameterless callback signature for rewarded video ad events without a payload.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBRewardedVideoAdBridgeCallback ();
}
