/*
 * Editor buttons for trying features by hand: logging a random split of a number into parts,
 * starting a test quest and spinning the lucky wheel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    [Header("Test Split number")]
    public int testNumber = 0;
    public int parts = 0;

    [EditorButton]
    public void SPlitNumber()
    {
        List<int> numbers = MathHelper.GetRandomSplitNumbers(testNumber, parts);
        foreach(int n in numbers)
        {
            Debug.Log("Split Number: " + n);
        }
    }

    [EditorButton]
    public void NewQuest()
    {
        QuestController.Instance.TestQuest();
    }

    [EditorButton]
    public void NewBlock()
    {

    }

    [EditorButton]
    public void RotateWheel()
    {
        // Unlike the quest button, this checks that the wheel controller exists before using it.
        if (LuckyWheelController.Instance)
            LuckyWheelController.Instance.DoRandomRotate();
    }
}
