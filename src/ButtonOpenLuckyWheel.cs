/*
 * Opens the lucky wheel menu when its button is clicked and shows the number of turns left in a
 * text label. Start sets the label, each turn-change event refreshes it, and OnDestroy removes the
 * listener so a destroyed button gets no more events.
 */
using DG.Tweening;
using Game2258;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonOpenLuckyWheel : MonoBehaviour {

    public Text textCount;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            MenuLuckyWheel.Show();
        });

        EventManager.Instance.AddListener<OnLuckyWheelTurnChange>(OnLuckyWheelTurnChange);
        textCount.text = InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft().ToString();
    }

    void OnLuckyWheelTurnChange(OnLuckyWheelTurnChange param)
    {
        textCount.text = InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft().ToString();
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<OnLuckyWheelTurnChange>(OnLuckyWheelTurnChange);
    }
}
