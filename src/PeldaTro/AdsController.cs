/*
 * Runs ads per placement through cloned network adapters. Start records, for each network listed
 * in the inspector, the adapter template to clone. Load and ShowAd clone the enabled adapters in
 * priority order under a holder GameObject named after the placement, copy the caller's listeners
 * onto each clone and start a load. ShowAd then shows through the first clone that reports an ad
 * ready, or reports a failure if none does. CurrentAdList keeps the clones per placement for show,
 * hide and readiness checks, and Clear drops them. Start must run before any load or show, since
 * the priority order reads the map it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PeldaTro
{
    public class AdsController : MonoBehaviour
    {
        /// <summary>
        /// Lazily finds the AdsController in the scene on first use and caches it; OnDestroy clears
        /// the cache so a later access searches again.
        /// </summary>
        public static AdsController Instance => _adsController ?? (_adsController = FindObjectOfType<AdsController>());
        private static AdsController _adsController;
        /// <summary>
        /// Network to adapter template, filled in Start from AdNetworks and null before then; the
        /// templates are cloned, never loaded or shown themselves.
        /// </summary>
        private Dictionary<AdNetwork, BaseAdsNetwork> AdNetworkList;
        public AdNetworks[] AdNetworks;
        /// <summary>
        /// For each placement, the adapter clones made by the latest Load, or by a ShowAd that
        /// found none, in priority order; a missing, null or empty entry means nothing is loaded
        /// for it.
        /// </summary>
        private Dictionary<AdPlacement, LinkedList<BaseAdsNetwork>> CurrentAdList = new Dictionary<AdPlacement, LinkedList<BaseAdsNetwork>>();
        #region public methods

        public void Load(AdPlacement adPlacement, AdListenerContainer adListenerContainer = null)
        {
            // The preferred network is read from remote settings by name, matched without regard
            // to case, so "admob" selects AdNetwork.Admob; a name that matches no member makes
            // Enum.Parse throw, the exception is caught, and Unity stays the preference.
            string adnetLoadPriority = RemoteSettingsConfig.PriorityAdNetwork;
            AdNetwork adNet = AdNetwork.Unity;
            try
            {
                adNet = (AdNetwork)Enum.Parse(typeof(AdNetwork), adnetLoadPriority, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            Load(adPlacement, adNet, adListenerContainer);
        }
        /// <summary>
        /// Replaces whatever was loaded for the placement with fresh clones of every enabled
        /// network, so a later ShowAd can fall back from one network to the next.
        /// </summary>
        public void Load(AdPlacement adPlacement, AdNetwork adNetwork, AdListenerContainer adListenerContainer = null)
        {
            Debug.Log("LoadAd: " + adPlacement);
            try
            {
                // The holder of an earlier load of this placement, with its clones, is destroyed
                // after one second rather than at once, leaving time for their callbacks to arrive.
                if (CurrentAdList.ContainsKey(adPlacement) && CurrentAdList[adPlacement] != null && CurrentAdList[adPlacement].Count > 0)
                {
                    //Load again
                    var adlist = new List<BaseAdsNetwork>(CurrentAdList[adPlacement]);
                    foreach (var baseAdsNetwork in adlist)
                    {
                        Destroy(baseAdsNetwork.transform.parent.gameObject, 1f);
                    }
                }
                // Cleared before the rebuild so that, if anything below throws, the placement
                // holds no list instead of clones already set for destruction, and the next ShowAd
                // builds a new set.
                CurrentAdList[adPlacement] = null;
                var adNetworklist = new LinkedList<BaseAdsNetwork>();
                var adNetworkPriority = SetPriorityAdNet(adNetwork);
                var adNetworkNode = adNetworkPriority.First;
                // All clones of this load share one holder under the controller, so destroying the
                // holder on the next Load removes them together.
                var gobj = new GameObject(adPlacement.ToString());
                gobj.transform.SetParent(transform);
                gobj.transform.localPosition = Vector3.zero;
                // In a do-while, continue jumps to the loop condition, which is false for a null
                // node; so with no enabled network the loop ends at once and an empty list is
                // stored.
                do
                {
                    if (adNetworkNode == null) continue;
                    var item = adNetworkNode.Value;
                    
                    // Instantiate runs the clone's Awake when the template is active, so the
                    // clone's Init runs before the listeners below are set on it.
                    var ad = Instantiate(item);
                    ad.transform.parent = gobj.transform;
                    // Only the listeners the caller supplied are copied; the others keep the
                    // clone's current values.
                    if (adListenerContainer != null)
                    {
                        if (adListenerContainer.OnInitialize != null)
                        {
                            ad.OnInitialize = adListenerContainer.OnInitialize;
                        }
                        if (adListenerContainer.OnAdStarted != null)
                        {
                            ad.OnAdStarted = adListenerContainer.OnAdStarted;
                        }
                        if (adListenerContainer.OnAdLoaded != null)
                        {
                            ad.OnAdLoaded = adListenerContainer.OnAdLoaded;
                        }
                        if (adListenerContainer.OnAdFailedToLoad != null)
                        {
                            ad.OnAdFailedToLoad = adListenerContainer.OnAdFailedToLoad;
                        }
                        if (adListenerContainer.OnAdCompleted != null)
                        {
                            ad.OnAdFinished = adListenerContainer.OnAdCompleted;
                        }

                    }
                    // Dispatches on the placement's ad type; the load itself completes later
                    // through the adapter's callbacks.
                    ad.Load(adPlacement);
                    adNetworklist.AddLast(ad);
                } while (adNetworkNode != null && (adNetworkNode = adNetworkNode.Next) != null);
                CurrentAdList[adPlacement] = adNetworklist;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets no sign that nothing was
                // loaded.
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Same remote preference lookup as Load, falling back to Unity when the setting names no
        /// network.
        /// </summary>
        public void ShowAd(AdPlacement adPlacement, AdListenerContainer adListenerContainer = null)
        {
            string adnetLoadPriority = RemoteSettingsConfig.PriorityAdNetwork;
            AdNetwork adNet = AdNetwork.Unity;
            try
            {
                adNet = (AdNetwork)Enum.Parse(typeof(AdNetwork), adnetLoadPriority, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            ShowAd(adPlacement, adNet, adListenerContainer);
        }

        public void ShowAd(AdPlacement adPlacement, AdNetwork adNetwork, AdListenerContainer adListenerContainer = null)
        {
            Debug.Log("ShowAd: " + adPlacement);
            try
            {
                LinkedList<BaseAdsNetwork> ads;
                // Reuses the clones from an earlier Load; otherwise builds a set the same way Load
                // does, destroying nothing since the placement has no clones. Clones made here
                // have only just started loading, so unless an adapter reports ready at once, the
                // loop below finds none and reports a failure, while the loads carry on for the
                // next call.
                if (CurrentAdList.ContainsKey(adPlacement) && CurrentAdList[adPlacement] != null && CurrentAdList[adPlacement].Count > 0)
                {
                    ads = CurrentAdList[adPlacement];
                }
                else
                {
                    var adNetworkPriority = SetPriorityAdNet(adNetwork);
                    ads = new LinkedList<BaseAdsNetwork>();
                    var gobj = new GameObject(adPlacement.ToString());
                    gobj.transform.SetParent(transform);
                    gobj.transform.localPosition = Vector3.zero;

                    // With no enabled network this stores an empty list, which the check above
                    // treats as absent, so each later ShowAd builds again.
                    foreach (var item in adNetworkPriority)
                    {
                        var ad = Instantiate(item);
                        ad.transform.parent = gobj.transform;
                        if (adListenerContainer != null)
                        {
                            if (adListenerContainer.OnInitialize != null)
                            {
                                ad.OnInitialize = adListenerContainer.OnInitialize;
                            }
                            if (adListenerContainer.OnAdStarted != null)
                            {
                                ad.OnAdStarted = adListenerContainer.OnAdStarted;
                            }
                            if (adListenerContainer.OnAdLoaded != null)
                            {
                                ad.OnAdLoaded = adListenerContainer.OnAdLoaded;
                            }
                            if (adListenerContainer.OnAdFailedToLoad != null)
                            {
                                ad.OnAdFailedToLoad = adListenerContainer.OnAdFailedToLoad;
                            }
                            if (adListenerContainer.OnAdCompleted != null)
                            {
                                ad.OnAdFinished = adListenerContainer.OnAdCompleted;
                            }

                        }
                        ad.Load(adPlacement);
                        ads.AddLast(ad);
                    }
                    CurrentAdList[adPlacement] = ads;

                }
               
                BaseAdsNetwork show = null;
                var adNetworkNode = ads.First;
                // Walks the clones in priority order and shows through the first one that reports
                // an ad ready; with order Unity, Admob, FAN and only Admob ready, Admob shows and
                // FAN is never asked.
                do
                {
                    if (adNetworkNode == null) continue;
                    var item = adNetworkNode.Value;
                    Debug.Log("AdNetwork=" + item + ",IsAdsLoaded=" + item.IsAdsLoaded(adPlacement));
                    if (item.IsAdsLoaded(adPlacement))
                    {
                        // This call's listeners are copied onto the adapter that shows, replacing
                        // those it got at load time wherever this call supplies one.
                        if (adListenerContainer != null)
                        {
                            if (adListenerContainer.OnInitialize != null)
                            {
                                item.OnInitialize = adListenerContainer.OnInitialize;
                            }
                            if (adListenerContainer.OnAdStarted != null)
                            {
                                item.OnAdStarted = adListenerContainer.OnAdStarted;
                            }
                            if (adListenerContainer.OnAdLoaded != null)
                            {
                                item.OnAdLoaded = adListenerContainer.OnAdLoaded;
                            }
                            if (adListenerContainer.OnAdFailedToLoad != null)
                            {
                                item.OnAdFailedToLoad = adListenerContainer.OnAdFailedToLoad;
                            }
                            if (adListenerContainer.OnAdCompleted != null)
                            {
                                item.OnAdFinished = adListenerContainer.OnAdCompleted;
                            }
                        }
                        item.Show(adPlacement);
                        show = item;
                        Debug.Log("AdNetwork=" + item + ",Show");
                        break;
                    }
                } while (adNetworkNode != null && (adNetworkNode = adNetworkNode.Next) != null);
                // UnityEngine.Object's bool conversion is false for null, so this branch runs when
                // no clone reported an ad ready.
                if (!show)
                {
                    Debug.LogError("All ad network fail to show: " + adPlacement);
                    // The failure goes to this call's OnAdCompleted if given, or else to the first
                    // clone's OnAdFinished left from load time; it carries the requested network
                    // rather than one that tried, with IsFailedToLoad set.
                    if (adListenerContainer != null && adListenerContainer.OnAdCompleted != null)
                    {
                        adListenerContainer.OnAdCompleted(adNetwork, adPlacement, new AdEndedEventArgs() { IsFailedToLoad = true, IsCompletedView = false, TimeWatched = 0, WasCallToActionClicked = false });
                    }
                    else if (ads.First != null && ads.First.Value != null && ads.First.Value.OnAdFinished != null)
                    {
                        ads.First.Value.OnAdFinished(adNetwork, adPlacement, new AdEndedEventArgs() { IsFailedToLoad = true, IsCompletedView = false, TimeWatched = 0, WasCallToActionClicked = false });
                    }
                }


            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Hides every clone of the placement; the Unity null check skips clones already destroyed,
        /// such as those of a replaced Load. BaseAdsNetwork.Hide deactivates the clone's
        /// GameObject, and Show reactivates it.
        /// </summary>
        public void HideAd(AdPlacement adPlacement)
        {

            if (CurrentAdList.ContainsKey(adPlacement) && CurrentAdList[adPlacement] != null && CurrentAdList[adPlacement].Count > 0)
            {
                foreach (var item in CurrentAdList[adPlacement])
                {
                    if (item)
                    {
                        item.Hide();
                    }
                }
            }
        }
        /// <summary>
        /// Checks whether any ad network has an ad loaded for the placement
        /// </summary>
        public bool IsAdsLoaded(AdPlacement adPlacement)
        {
            // With no clones for the placement this returns false and starts no load.
            if (CurrentAdList.ContainsKey(adPlacement) && CurrentAdList[adPlacement] != null && CurrentAdList[adPlacement].Count > 0)
            {
                foreach (var item in CurrentAdList[adPlacement])
                {
                    if (item != null && item.IsAdsLoaded(adPlacement))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Builds the fallback order of adapter templates for a preferred network: FAN gives FAN,
        /// Admob, Unity; Unity gives Unity, Admob, FAN; any other value gives Admob, FAN, Unity. A
        /// network disabled in remote settings or without a non-null template is left out, so the
        /// list can be empty. Before Start, AdNetworkList is null and this throws, which Load and
        /// ShowAd catch and log.
        /// </summary>
        LinkedList<BaseAdsNetwork> SetPriorityAdNet(AdNetwork adNetwork)
        {
            var sortAd = new LinkedList<BaseAdsNetwork>();
            sortAd.Clear();
            switch (adNetwork)
            {
                case AdNetwork.FAN:
                    if (RemoteSettingsConfig.FANEnable && AdNetworkList.ContainsKey(AdNetwork.FAN) && AdNetworkList[AdNetwork.FAN] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.FAN]);
                    }
                    if (RemoteSettingsConfig.AdmobEnable && AdNetworkList.ContainsKey(AdNetwork.Admob) && AdNetworkList[AdNetwork.Admob] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.Admob]);
                    }
                    if (RemoteSettingsConfig.UnityAdsEnable && AdNetworkList.ContainsKey(AdNetwork.Unity) && AdNetworkList[AdNetwork.Unity] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.Unity]);
                    }
                    break;
                case AdNetwork.Unity:
                    if (RemoteSettingsConfig.UnityAdsEnable && AdNetworkList.ContainsKey(AdNetwork.Unity) && AdNetworkList[AdNetwork.Unity] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.Unity]);
                    }
                    if (RemoteSettingsConfig.AdmobEnable && AdNetworkList.ContainsKey(AdNetwork.Admob) && AdNetworkList[AdNetwork.Admob] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.Admob]);
                    }
                    if (RemoteSettingsConfig.FANEnable && AdNetworkList.ContainsKey(AdNetwork.FAN) && AdNetworkList[AdNetwork.FAN] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.FAN]);
                    }
                    break;
                default:
                    if (RemoteSettingsConfig.AdmobEnable && AdNetworkList.ContainsKey(AdNetwork.Admob) && AdNetworkList[AdNetwork.Admob] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.Admob]);
                    }
                    if (RemoteSettingsConfig.FANEnable && AdNetworkList.ContainsKey(AdNetwork.FAN) && AdNetworkList[AdNetwork.FAN] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.FAN]);
                    }
                    if (RemoteSettingsConfig.UnityAdsEnable && AdNetworkList.ContainsKey(AdNetwork.Unity) && AdNetworkList[AdNetwork.Unity] != null)
                    {
                        sortAd.AddLast(AdNetworkList[AdNetwork.Unity]);
                    }
                    break;
            }
            return sortAd;
        }

        /// <summary>
        /// Maps each inspector entry's network to its template, a later entry for the same network
        /// replacing an earlier one, and instantiates each template once under an Initial holder so
        /// its Awake and Init run at startup; these clones are kept out of CurrentAdList.
        /// </summary>
        void Start()
        {
            var gobj = new GameObject("Initial");
            gobj.transform.SetParent(transform);
            gobj.transform.localPosition = Vector3.zero;
            AdNetworkList = new Dictionary<AdNetwork, BaseAdsNetwork>();
            foreach (var ads in AdNetworks)
            {
                AdNetworkList[ads.type] = ads.adnetwork;
                var adObject = Instantiate(ads.adnetwork);
                adObject.transform.parent = gobj.transform;
            }
        }

        /// <summary>
        /// Detaches every listener from the current clones and forgets all placements, so the next
        /// ShowAd builds new clones; the clones and their holders are not destroyed here.
        /// </summary>
        public void Clear()
        {
            foreach (var pair in CurrentAdList)
            {
                if (pair.Value == null)
                {
                    continue;
                }
                foreach (var item in pair.Value)
                {
                    if (item != null)
                    {
                        item.OnInitialize = null;
                        item.OnAdFailedToLoad = null;
                        item.OnAdFinished = null;
                        item.OnAdLoaded = null;
                        item.OnAdStarted = null;
                    }
                }
            }
            CurrentAdList.Clear();
        }

        /// <summary>
        /// Clears the cached instance so Instance searches the scene again.
        /// </summary>
        private void OnDestroy()
        {
            _adsController = null;
        }
    }

    /// <summary>
    /// Inspector entry pairing a network with the adapter template to clone for it.
    /// </summary>
    [Serializable()]
    public class AdNetworks
    {
        public AdNetwork type;
        public BaseAdsNetwork adnetwork;
    }
    /// <summary>
    /// Callbacks a caller hands to Load or ShowAd; only non-null ones are copied onto adapters, and
    /// OnAdCompleted becomes the adapter's OnAdFinished. ShowAd also calls OnAdCompleted itself
    /// when no adapter could show.
    /// </summary>
    public class AdListenerContainer
    {
        public Action OnInitialize;

        public Action<AdNetwork, AdPlacement, AdEndedEventArgs> OnAdCompleted;

        public Action<AdNetwork, AdPlacement> OnAdStarted;

        public Action<AdNetwork, AdPlacement> OnAdFailedToLoad;

        public Action<AdNetwork, AdPlacement> OnAdLoaded;
    }
}
