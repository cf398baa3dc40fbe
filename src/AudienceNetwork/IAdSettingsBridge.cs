/*
 * Internal ad settings contract for registering a test device and setting a URL prefix.
 */
using AudienceNetwork;
using UnityEngine;

namespace AudienceNetwork
{
    internal interface IAdSettingsBridge
    {
        void addTestDevice (string deviceID);
        void setUrlPrefix (string urlPrefix);
    }
}
