/*
 * Pairs a help button with its price label, which turns red when disabled and white when enabled.
 * IsEnabled only records the flag for callers, and the overlay is optional.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpButton : MonoBehaviour
{
	public Button _button;

	public TextMeshProUGUI price;

	public Image _overlay;

	public bool IsEnabled
	{
		get;
		set;
	}

	public void SetEnabled(bool isEnabled)
	{
		IsEnabled = isEnabled;
		price.color = ((!isEnabled) ? Color.red : Color.white);
	}

	public void SetPrice(float price)
	{
		// Uses the float's default ToString, so 2.5 shows as "2.5" and 3 as "3".
		this.price.text = price.ToString();
	}

	public void SetProgress(float progress)
	{
	}

	public void ShowOverlay(bool active)
	{
		if ((bool)_overlay)
		{
			_overlay.gameObject.SetActive(active);
		}
	}
}
