/*
 * Shows a revive button's price: red when disabled, white when enabled. The IsEnabled property
 * keeps the flag for callers to read.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpButtonRevive : MonoBehaviour
{
	public Button _button;

	public TextMeshProUGUI price;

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
		this.price.text = price.ToString();
	}
}
