/*
 * Static helpers that raise game events on EventManager's instance; each returns only after every
 * listener registered for that event type has run. The first three build the event from plain
 * arguments, and the rest pass on an event object the caller built.
 */
using System.Collections.Generic;

/// <summary>
/// Raises the game's events through EventManager.
/// </summary>
public static class GlobalEventTrigger
{
    public static void TriggerEvent_OnLuckyWheelTurnChange(int value)
    {
        EventManager.Instance.TriggerEvent(new OnLuckyWheelTurnChange { value = value });
    }

    public static void TriggerEvent_OnCheckGrid(bool isScored)
    {
        EventManager.Instance.TriggerEvent(new OnCheckGrid { isScored = isScored });
    }

    /// <summary>
    /// Listeners receive the caller's own lists, not copies, so a listener that changes them
    /// changes them for the caller too.
    /// </summary>
    public static void TriggerEvent_OnDestroyGrid(List<int> rows, List<int> columns)
    {
        EventManager.Instance.TriggerEvent(new OnDestroyGrid { rows = rows, columns = columns });
    }

    /// <summary>
    /// From here on the caller creates the event and these methods pass it through unchanged.
    /// </summary>
    public static void TriggerEvent_OnCompletedGame(OnCompletedGame evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }

    public static void TriggerEvent_OnReachNewHighScore(OnReachNewHighScore evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }

    public static void TriggerEvent_OnClaimCoinOnBoard(OnClaimCoinOnBoard evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }

    public static void TriggerEvent_OnClaimCoinLuckyWheel(OnClaimCoinLuckyWheel evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }

    public static void TriggerEvent_OnExplosionBombItem(OnExplosionBombItem evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }

    public static void TriggerEvent_OnUseMissile(OnUseMissile evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }

    public static void TriggerEvent_OnRotateLuckyWheel(OnRotateLuckyWheel evt)
    {
        EventManager.Instance.TriggerEvent(evt);
    }
}
