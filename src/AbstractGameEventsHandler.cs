using UnityEngine;

/// <summary>
/// A scene manager that follows the game's life cycle. Every step does nothing by default, so a
/// subclass overrides only the steps it needs.
/// </summary>
public abstract class AbstractGameEventsHandler<T> : InstanceManager<T>, IGameEventsHandler where T : MonoBehaviour
{
    public virtual void OnGameInit()
    {
    }

    public virtual void OnGameStart()
    {
    }

    public virtual void OnGamePause(bool isPause)
    {
    }

    public virtual void OnGameOver()
    {
    }
}
