/// <summary>
/// Popup identifiers starting at 1; only the buy help confirm popup exists.
/// </summary>
public enum PopupId
{
    BuyHelpConfirm = 1
}
