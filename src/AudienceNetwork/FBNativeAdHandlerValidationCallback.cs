/*
 * Native ad handler callback that reports a validation outcome as a boolean.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBNativeAdHandlerValidationCallback (bool success);
}
