/*
 * Simulates an ad on screen for testing. Show activates this object and either a banner panel or a
 * fullscreen panel. The banner panel is anchored to the top or bottom edge after a one-second
 * real-time delay; the fullscreen panel cycles placeholder text. The quit and finish buttons hide
 * the ad and report a finished event with an incomplete or a completed view. The fail-to-load
 * button hides it and reports the placement as not playable. Load records whether ads count as
 * loaded and reports the result through the same playable delegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PeldaTro
{
    public class PeldaTroUI : MonoBehaviour
    {
        public GameObject fullscreenAds;
        public GameObject bannerAds;

        public Text messageText;

        public Button btnShow;
        public Button btnQuit;
        public Button btnFinish;
        public Button btnFailToLoad;

        /// <summary>
        /// Holds the placement of the ad currently shown; the button handlers report their events
        /// for it.
        /// </summary>
        private AdPlacement id;

        public System.Action<AdPlacement> onAdStartedEvent;
        public System.Action<AdPlacement, AdEndedEventArgs> onAdFinishedEvent;
        public System.Action<AdPlacement, bool> adPlayableEvent;
        public System.Action onInitializeEvent;

        /// <summary>
        /// Everything starts hidden, including this object, so nothing shows until Show.
        /// onInitializeEvent fires only if it was assigned before Awake runs.
        /// </summary>
        private void Awake()
        {
            fullscreenAds.SetActive(false);
            bannerAds.SetActive(false);
            gameObject.SetActive(false);

            // The show button's listener is empty, so clicking it has no effect.
            btnShow.onClick.AddListener(() => { });
            btnQuit.onClick.AddListener(() =>
            {
                Hide();
                if (onAdFinishedEvent != null)
                {
                    var adEndedEventArgs = new AdEndedEventArgs();
                    adEndedEventArgs.IsCompletedView = false;
                    adEndedEventArgs.IsFailedToLoad = false;
                    // Quit reports a fixed TimeWatched of 5 and finish a fixed 30, whatever time
                    // actually passed.
                    adEndedEventArgs.TimeWatched = 5;
                    adEndedEventArgs.WasCallToActionClicked = false;
                    onAdFinishedEvent(id, adEndedEventArgs);
                }
            });
            btnFinish.onClick.AddListener(() =>
            {
                Hide();
                if (onAdFinishedEvent != null)
                {
                    var adEndedEventArgs = new AdEndedEventArgs();
                    adEndedEventArgs.IsCompletedView = true;
                    adEndedEventArgs.IsFailedToLoad = false;
                    adEndedEventArgs.TimeWatched = 30;
                    adEndedEventArgs.WasCallToActionClicked = false;
                    onAdFinishedEvent(id, adEndedEventArgs);
                }
            });
            btnFailToLoad.onClick.AddListener(() =>
            {
                Hide();
                if (adPlayableEvent != null)
                {
                    // A fail click reports the placement as not playable but leaves isAdsLoaded,
                    // and so AdLoaded, unchanged.
                    adPlayableEvent(id, false);
                }
            });

            if (onInitializeEvent != null)
            {
                onInitializeEvent();
            }
        }

        /// <summary>
        /// Starts true, so AdLoaded returns true until Load is called with false.
        /// </summary>
        private bool isAdsLoaded = true;

        public void Load(AdPlacement id, bool susscess)
        {
            isAdsLoaded = susscess;
            if (adPlayableEvent != null)
            {
                adPlayableEvent(id, susscess);
            }
        }

        public bool AdLoaded()
        {
            return isAdsLoaded;
        }

        /// <summary>
        /// Deactivating this object also stops any running ShowBanner or ShowMovie coroutine, so a
        /// hidden ad cannot reappear after its delay.
        /// </summary>
        private void Hide()
        {
            fullscreenAds.SetActive(false);
            bannerAds.SetActive(false);
            gameObject.SetActive(false);
        }

        public void Show(AdPlacement id)
        {
            this.id = id;
            // Activation must come first, because Unity cannot start a coroutine on an inactive
            // object.
            gameObject.SetActive(true);
            if (id.GetAdType() == AdType.Banner)
            {
                StartCoroutine(ShowBanner());
            }
            else
            {
                fullscreenAds.SetActive(true);
                StartCoroutine(ShowMovie(id));
            }

            // onAdStartedEvent fires at once, before either coroutine has shown anything.
            if (onAdStartedEvent != null)
            {
                onAdStartedEvent(id);
            }
        }

        private IEnumerator ShowBanner()
        {
            yield return new WaitForSecondsRealtime(1f);
            var rectTransform = bannerAds.GetComponent<RectTransform>();
            // BottomBanner stretches the panel across the bottom edge; every other placement
            // stretches it across the top.
            if (id == AdPlacement.BottomBanner)
            {
                rectTransform.anchorMin = new Vector2(0, 0);
                rectTransform.anchorMax = new Vector2(1, 0);
                rectTransform.pivot = new Vector2(0.5f, 0);
            }
            else
            {
                rectTransform.anchorMin = new Vector2(0, 1);
                rectTransform.anchorMax = new Vector2(1, 1);
                rectTransform.pivot = new Vector2(0.5f, 1);
            }
            bannerAds.SetActive(true);
        }

        /// <summary>
        /// The text changes at 1, 2.3 (1 + 1.3) and 3.8 (2.3 + 1.5) seconds of real time after
        /// Show, unaffected by Time.timeScale. The last text stays until a button hides the panel.
        /// </summary>
        private IEnumerator ShowMovie(AdPlacement id)
        {
            yield return new WaitForSecondsRealtime(1f);
            messageText.text = "ư... ư... ư...";
            yield return new WaitForSecondsRealtime(1.3f);
            messageText.text = "á... á... á...";
            yield return new WaitForSecondsRealtime(1.5f);
            messageText.text = "ớ... ớ... ớ...";
        }
    }
}
