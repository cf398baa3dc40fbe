using UnityEngine;

/// <summary>
/// A popup the PopupManager holds a reference to.
/// </summary>
public class BasePopup : MonoBehaviour
{
}
