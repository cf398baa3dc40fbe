/*
 * Shows an app-resume ad on every Nth pause of the app and preloads that ad at start and on each
 * resume. N comes from remote settings. The pause handler does nothing while a TutManager instance
 * exists or when pause ads are disabled remotely.
 */
using PeldaTro;
using UnityEngine;

namespace Game2258
{
    public class AppStateController : MonoBehaviour
    {
        private int count;

        private void Start()
        {
            AdsController.Instance.Load(AdPlacement.AppResume);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (InstanceManager<TutManager>.Instance != null)
            {
                return;
            }

            if (!RemoteSettingsConfig.PauseAdsEnable)
            {
                return;
            }
            if (!pauseStatus)
            {
                AdsController.Instance.Load(AdPlacement.AppResume);
            }
            else
            {
                count++;
                // With an interval of 3 the ad shows on the 3rd, 6th and 9th counted pause. Pauses
                // skipped by the checks above are not counted.
                if (count % RemoteSettingsConfig.PauseAdsInterval == 0)
                {
                    AdsController.Instance.ShowAd(AdPlacement.AppResume);
                }
            }
        }
    }
}
