/*
 * Shows a countdown as two-digit minutes and seconds. Show activates the panel and starts a
 * coroutine that ticks once per real-time second. The OnTimeOut callback runs after 00:00 has been
 * displayed. Hide deactivates the panel, and the delayed Hide is an iterator that the caller must
 * start as a coroutine.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TimerPanel : SingletonBehaviour<TimerPanel>
{
    public TextMeshProUGUI minus;
    public TextMeshProUGUI second;
    public Button btnShow;

    int timeInSecond, remainSecond;
    Action OnTimeOut;

    // Use this for initialization
    void Start()
    {
    }

    public void Show(int timeInSecond, Action OnTimeOut = null)
    {
        // Zero or negative times are ignored, leaving the panel and callback unchanged.
        if (timeInSecond <= 0) return;
        this.timeInSecond = timeInSecond;
        this.OnTimeOut = OnTimeOut;
        gameObject.SetActive(true);

        var timespan = TimeSpan.FromSeconds(timeInSecond);
        // Only the minutes component is shown. Example: 3725 s shows 02:05 because the hour is
        // dropped.
        minus.text = string.Format("{0:D2}", timespan.Minutes);
        second.text = string.Format("{0:D2}", timespan.Seconds);

        // Stops any earlier countdown so only one clock updates the labels.
        StopAllCoroutines();
        StartCoroutine(RefreshClock());
    }

    IEnumerator RefreshClock()
    {
        remainSecond = timeInSecond;
        while (true)
        {
            TimeSpan t = TimeSpan.FromSeconds(remainSecond);
            minus.text = string.Format("{0:D2}", t.Minutes);
            second.text = string.Format("{0:D2}", t.Seconds);
            // Example: 3 s displays 3, 2, 1, 0. The counter then reaches -1 and the loop exits
            // after three 1 s waits.
            remainSecond--;
            if (remainSecond < 0)
            {
                break;
            }
            // Real-time waits keep counting while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
        }

        if (OnTimeOut != null)
        {
            OnTimeOut();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses scaled time, unlike the clock. A delay of zero or less hides the panel immediately.
    /// </summary>
    public IEnumerator Hide(float delay)
    {
        if (delay <= 0)
        {
            Hide();
            yield break;
        }

        yield return new WaitForSeconds(delay);
        Hide();
    }
}
