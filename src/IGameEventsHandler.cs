/*
 * Receives game lifecycle notifications: init, start, pause toggling and game over.
 */
using UnityEngine;

public interface IGameEventsHandler
{
    void OnGameInit();

    void OnGameStart();

    void OnGamePause(bool isPause);

    void OnGameOver();
}
