/*
 * Shows an integer in a TextMeshPro label and, when asked to, animates the displayed number from
 * the old value to a new one. AddValue or ToValue sets the target in currentValue and arms the
 * animation, and then Update advances counterTimer on each frame until IncreaseScore writes the
 * exact target and stops. The running number, countNumber, is shared state: each frame moves it
 * further toward the target. ResetValue clears both numbers without touching the animation flag.
 */
using TMPro;
using UnityEngine;

public class NumberCounterEffect : MonoBehaviour
{
    [Header("Number Counter")] public TextMeshProUGUI textCounter;
    public AnimationCurve counterCurve;
    private int currentValue;
    private int countNumber;
    private float counterTimer;
    private bool isCounting;
    public float intervalTime = 0.5f;
    private string formatValue = "N0";


    // Update is called once per frame
    void Update()
    {
        if (!isCounting)
            return;

        // The step is a fixed fraction of intervalTime rather than elapsed time, so a count lasts
        // about 50 frames whatever intervalTime is (0.5 → steps of 0.01).
        counterTimer += intervalTime / 50;
        IncreaseScore();
    }

    private void IncreaseScore()
    {
        if (counterTimer > intervalTime)
        {
            textCounter.text = currentValue.ToString(formatValue);
            isCounting = false;
            return;
        }

        // Lerp starts from the already-moved countNumber, so progress compounds: counting 0→100
        // with a curve value of 0.1 gives 10, then moves from 10 onward.
        countNumber = Mathf.RoundToInt(Mathf.Lerp(countNumber, currentValue,
            counterCurve.Evaluate(counterTimer / intervalTime)));
        textCounter.text = countNumber.ToString(formatValue);
    }

    /// <summary>
    /// A non-positive intervalTime or an empty format keeps the previous setting; an animated add
    /// starts from the last target, not from the number on screen.
    /// </summary>
    public void AddValue(int amount, float intervalTime = 0.5f,string format = "N0",bool playAnimation = true)
    {
        if (intervalTime > 0)
        {
            this.intervalTime = intervalTime;
        }

        if (!string.IsNullOrEmpty(format))
        {
            formatValue = format;
        }

        if (playAnimation)
        {
            countNumber = currentValue;
            currentValue += amount;
            counterTimer = 0;
            isCounting = true;
        }
        else
        {
            currentValue += amount;
            textCounter.text = currentValue.ToString(formatValue);
        }
    }

    public void ToValue(int amount, float intervalTime = 0.5f, string format = "N0", bool playAnimation = true)
    {
        if (intervalTime > 0)
        {
            this.intervalTime = intervalTime;
        }

        if (!string.IsNullOrEmpty(format))
        {
            formatValue = format;
        }

        if (playAnimation)
        {
            countNumber = currentValue;
            currentValue = amount;
            counterTimer = 0;
            isCounting = true;
        }
        else
        {
            currentValue = amount;
            textCounter.text = currentValue.ToString(formatValue);
        }
    }

    public void ResetValue()
    {
        countNumber = 0;
        currentValue = 0;
        // Writes a literal "0" rather than formatting with formatValue.
        textCounter.text = "0";
    }
}
