/*
 * Receives notifications when a screen is shown and when it is hidden.
 */
using UnityEngine;

public interface IScreenEventsHandler
{
    void OnScreenShow();
    void OnScreenHide();
}
