/*
 * Singleton holding one BasePopup reference and no logic of its own.
 */
using UnityEngine;


public class PopupManager : InstanceManager<PopupManager>
{
    public BasePopup popups;
}
