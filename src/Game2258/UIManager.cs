/*
 * Switches between the game's UI screens so that at most one overlay screen is tracked as current,
 * with the gameplay screen kept as a base layer underneath. Awake gathers the screens, adding menu
 * and pause only when they are assigned. OnGameInit deactivates them all and then shows the menu,
 * or gameplay when no menu exists. Every show request goes through EnableScreen, which notifies
 * IScreenEventsHandler components and records the screen it hides so Back can return to it.
 */
using System.Collections;
using System.Collections.Generic;
using Game2258;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game2258
{
    public class UIManager : AbstractGameEventsHandler<UIManager>
    {
        public GameObject menuScreen;
        public GameObject gamePlayScreen;
        public GameObject gameOverScreen;
        public GameObject pauseScreen;
        public GameObject tutScreen;
        public GameObject settingScreen;

        /// <summary>
        /// Null while gameplay is the visible screen; lastScreen holds the most recent screen
        /// EnableScreen hid, giving a single step of history.
        /// </summary>
        GameObject currentScreen;
        GameObject lastScreen;
        List<GameObject> screens = new List<GameObject>();

        void Awake()
        {
            if (menuScreen != null)
            {
                screens.Add(menuScreen);
            }

            screens.Add(gamePlayScreen);
            screens.Add(gameOverScreen);

            if (pauseScreen != null)
            {
                screens.Add(pauseScreen);
            }

            screens.Add(tutScreen);
            screens.Add(settingScreen);
        }

        public void OnGameStart()
        {
            EnableScreen(gamePlayScreen);
            InstanceManager<ScoreManager>.Instance.OnGameStart();
            StartCoroutine(_OnGameStart());
        }

        IEnumerator _OnGameStart()
        {
            // Sound startup runs 0.25 s after the gameplay screen is shown and the score manager
            // has started.
            yield return new WaitForSeconds(0.25f);
            InstanceManager<SoundManager>.Instance.OnGameStart();
        }

        /// <summary>
        /// The gameplay screen acts as a base layer. It is never stored as currentScreen, so
        /// showing another screen leaves it active but sends it OnScreenHide. A request for the
        /// current screen while it is shown does nothing.
        /// </summary>
        public void EnableScreen(GameObject screen)
        {
            if (screen == currentScreen && currentScreen != null && currentScreen.activeSelf)
                return;

            // Only an active current screen is recorded as lastScreen, so the gameplay screen is
            // never a Back target.
            if (currentScreen != null && currentScreen.activeSelf)
            {
                lastScreen = currentScreen;

                currentScreen.SetActive(false);

                if (currentScreen.GetComponent<IScreenEventsHandler>() != null)
                {
                    currentScreen.GetComponent<IScreenEventsHandler>().OnScreenHide();
                }
            }

            if (screen != gamePlayScreen && gamePlayScreen != null && gamePlayScreen.GetComponent<IScreenEventsHandler>() != null)
            {
                gamePlayScreen.GetComponent<IScreenEventsHandler>().OnScreenHide();
            }


            // Unity's object truth test skips null or destroyed screens; a null request then
            // leaves currentScreen null, so the next call hides nothing.
            if (screen)
            {
                screen.SetActive(true);

                if (screen.GetComponent<IScreenEventsHandler>() != null)
                {
                    screen.GetComponent<IScreenEventsHandler>().OnScreenShow();
                }
            }

            if (screen != gamePlayScreen)
                currentScreen = screen;
            else
                currentScreen = null;
        }

        public override void OnGameInit()
        {
            base.OnGameInit();

            foreach (var screen in screens)
            {
                screen.SetActive(false);
            }

            EnableScreen(menuScreen == null ? gamePlayScreen : menuScreen);
        }

        public void OnGameOver()
        {
            EnableScreen(gameOverScreen);
        }

        public void ShowHome()
        {
            EnableScreen(menuScreen == null ? gamePlayScreen : menuScreen);
            MenuChatHeadLuckyWheel.Hide();
        }

        public void ShowSetting()
        {
            EnableScreen(settingScreen);
        }

        /// <summary>
        /// Only one level deep: going from menu to settings and then Back shows the menu and
        /// records settings as lastScreen, so a second Back returns to settings.
        /// </summary>
        public void Back() 
        {
            EnableScreen(lastScreen);
        }
    }
}
