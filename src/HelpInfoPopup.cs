/*
 * Opens and closes a dialog through the Dialog base with static calls. Show points its canvas at
 * the main camera and draws it at order 10 on the "Dialog" layer. The close listener is added on
 * enable and removed on disable, so reopening does not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpInfoPopup : Dialog<HelpInfoPopup>
{
	public Button btnClose;

	private void OnEnable()
	{
		btnClose.onClick.AddListener(OnClickedBtnClose);
	}

	private void OnClickedBtnClose()
	{
		Hide();
	}

	public static void Show()
	{
		Dialog<HelpInfoPopup>.Open();
		// The canvas is optional; without one, the dialog opens with its own settings.
		if ((bool)Dialog<HelpInfoPopup>.Instance.GetComponent<Canvas>())
		{
			Dialog<HelpInfoPopup>.Instance.GetComponent<Canvas>().worldCamera = Camera.main;
			Dialog<HelpInfoPopup>.Instance.GetComponent<Canvas>().sortingOrder = 10;
			Dialog<HelpInfoPopup>.Instance.GetComponent<Canvas>().sortingLayerName = "Dialog";
		}
	}

	public static void Hide()
	{
		Dialog<HelpInfoPopup>.Close();
	}

	private void OnDisable()
	{
		btnClose.onClick.RemoveListener(OnClickedBtnClose);
	}
}
