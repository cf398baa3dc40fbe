/*
 * Rewarded video callback that receives an error message as a string.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBRewardedVideoAdBridgeErrorCallback (string error);
}
