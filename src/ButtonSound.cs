/*
 * Plays the shared button sound on each click. The listener is added on enable and removed on
 * disable, so re-enabling the object never adds it twice.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour {
    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        _button.onClick.AddListener(OnClicked);
    }

    private void OnClicked()
    {
        InstanceManager<SoundManager>.Instance.PlayButtonSound();
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(OnClicked);
    }
}
