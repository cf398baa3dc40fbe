/*
 * Drives the main menu. Awake wires the buttons to sound, rating, leaderboard, achievements, lucky
 * wheel and the two play modes, and subscribes to lucky wheel and remote config events that
 * OnDestroy removes. Each play button writes the mode flags into Config, then runs one shared
 * coroutine that clears the board, loads the saved state and starts the game. OnScreenShow
 * refreshes the music icon and wheel counter, plays the logo intro on the first show and the loop
 * on later shows, and restarts the falling demo blocks.
 */
using DG.Tweening;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Game2258
{
    public class MenuScreenHandler : InstanceManager<MenuScreenHandler>, IScreenEventsHandler
    {
        public Button btnPlayClassic;
        public Button btnPlaySurvival;
        public Button banner;
        public Button btnRate;
        public Button btnMusic;
        public Button buttonLuckyWheel;

        public Button btnLeaderboard;
        public Button buttonAchievements;

        public TextMeshProUGUI luckyWheelCounter;
        public Image imgMusic;
        public Sprite spriteMusicOn;
        public Sprite spriteMusicOff;

        public Spine.Unity.SkeletonGraphic logoAnimation;
        [Spine.Unity.SpineAnimation] public string animationStart;
        [Spine.Unity.SpineAnimation] public string animationLoop;
        [Spine.Unity.SpineAnimation] public string animationHide;

        [Header("Demo Block")]
        public Transform demoPivot;
        /// <summary>
        /// Only its length is read: an empty array turns the falling demo off, and the animated
        /// objects come from demoBlockImages.
        /// </summary>
        public GameObject[] demoBlocks;
        public Sprite[] demoBlockSprites;
        public Image[] demoBlockImages;

        void Awake()
        {
            base.Awake();
            // The play, lucky wheel and achievement buttons are checked for null. Banner, btnRate,
            // btnMusic, imgMusic and btnLeaderboard are used unchecked, so they must be assigned.
            if (btnPlayClassic)
            {
                btnPlayClassic.onClick.AddListener(OnBtnPlayClassicClicked);
            }
            if (btnPlaySurvival)
            {
                btnPlaySurvival.onClick.AddListener(OnBtnPlaySurvivalClicked);
            }

            banner.gameObject.SetActive(false);

            btnRate.onClick.AddListener(() =>
            {
                OneTracker.Instance.TriggerEvent(FireBaseEvent.EVENT_RATE_CLICK);
                Application.OpenURL("market://details?id=" + Application.identifier);
            }
            );


            // After each toggle the icon is read back from SoundManager rather than flipped
            // locally, so it follows the sound state SoundManager reports.
            imgMusic.sprite = InstanceManager<SoundManager>.Instance.IsOn() ? spriteMusicOn : spriteMusicOff;
            btnMusic.onClick.AddListener(() =>
            {
                InstanceManager<SoundManager>.Instance.ToogleSound();
                imgMusic.sprite = InstanceManager<SoundManager>.Instance.IsOn() ? spriteMusicOn : spriteMusicOff;
            }
            );

            if (luckyWheelCounter)
            {
                luckyWheelCounter.text = InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft().ToString();
            }


            btnLeaderboard.onClick.AddListener(() =>
            {
                SingletonBehaviour<GooglePlayGame>.Instance.ShowLeaderboard(true);
            });

            if (buttonLuckyWheel)
            {
                buttonLuckyWheel.onClick.AddListener(MenuLuckyWheel.Show);
            }
            // Both listeners are removed in OnDestroy.
            EventManager.Instance.AddListener<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated);
            EventManager.Instance.AddListener<OnLuckyWheelTurnChange>(OnLuckyWheelTurnChange);

            if (buttonAchievements)
            {
                buttonAchievements.onClick.AddListener(() =>
                {
                    SingletonBehaviour<AchievementsManager>.Instance.ShowAchievementUI();
                });
            }

        }
        /// <summary>
        /// Any turn change re-reads the stored count instead of applying a delta from the event, so
        /// the label shows the persisted total.
        /// </summary>
        void OnLuckyWheelTurnChange(OnLuckyWheelTurnChange param)
        {
            if (luckyWheelCounter)
            {
                luckyWheelCounter.text = InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft().ToString();
            }
        }
        void OnRemoteConfigUpdated(RemoteConfigUpdatedEvent eventparam)
        {
        }

        void OnDestroy()
        {
            if (btnPlayClassic)
            {
                btnPlayClassic.onClick.RemoveListener(OnBtnPlayClassicClicked);
            }
            if (btnPlaySurvival)
            {
                btnPlaySurvival.onClick.RemoveListener(OnBtnPlaySurvivalClicked);
            }
            EventManager.Instance.RemoveListener<RemoteConfigUpdatedEvent>(OnRemoteConfigUpdated);
            EventManager.Instance.RemoveListener<OnLuckyWheelTurnChange>(OnLuckyWheelTurnChange);
        }

        void OnBtnSettingsClicked()
        {
            InstanceManager<UIManager>.Instance.ShowSetting();
        }

        /// <summary>
        /// Classic and survival differ only in the two Config flags set here, and both then run the
        /// same start coroutine.
        /// </summary>
        void OnBtnPlayClassicClicked()
        {
            InstanceManager<Config>.Instance.ClassicMode = true;
            InstanceManager<Config>.Instance.enableBombSystem = false;
            StartCoroutine(_OnBtnPlayClassicClicked());
        }
        void OnBtnPlaySurvivalClicked()
        {
            InstanceManager<Config>.Instance.ClassicMode = false;
            InstanceManager<Config>.Instance.enableBombSystem = true;
            StartCoroutine(_OnBtnPlayClassicClicked());
        }




        /// <summary>
        /// Clears the board and asks MapManager to load the game state, then calls OnGameStart only
        /// after that frame has ended. Both play buttons use this coroutine.
        /// </summary>
        System.Collections.IEnumerator _OnBtnPlayClassicClicked()
        {

            InstanceManager<MapManager>.Instance.ClearAllBlocks();
            InstanceManager<MapManager>.Instance.LoadGameState();
            yield return new WaitForEndOfFrame();
            InstanceManager<GameManager>.Instance.OnGameStart();

        }

        /// <summary>
        /// ShowLogo sets this once the intro has started, so later shows go straight to the looping
        /// animation.
        /// </summary>
        bool isLogoPlay = false;
        public void OnScreenShow()
        {
            imgMusic.sprite = InstanceManager<SoundManager>.Instance.IsOn() ? spriteMusicOn : spriteMusicOff;
            if (!isLogoPlay)
            {
                StartCoroutine(ShowLogo());
            }
            else
            {
                // Later shows also reveal the banner, which Awake hid, before restarting the loop.
                if (logoAnimation != null && animationLoop != null)
                {
                    banner.gameObject.SetActive(true);
                    SpineGraphicUtils.PlayAnimation(logoAnimation, animationLoop, true);
                }
            }

            if (luckyWheelCounter)
            {
                luckyWheelCounter.text = InstanceManager<PersistentDataManager>.Instance.GetLuckyWheelTurnLeft().ToString();
            }

            if (demoBlocks.Length <= 0) return;
            ShowDemoBlocks();
        }

        public void OnScreenHide()
        {

        }

        /// <summary>
        /// Waits half a second of real time, unaffected by Time.timeScale. It then reveals the
        /// banner and plays the start animation once, chaining into the looping one when that
        /// completes.
        /// </summary>
        System.Collections.IEnumerator ShowLogo()
        {
            yield return new WaitForSecondsRealtime(0.5f);

            banner.gameObject.SetActive(true);
            if (logoAnimation != null && animationStart != null)
            {

                SpineGraphicUtils.PlayAnimation(logoAnimation, animationStart, false, () =>
                {
                    SpineGraphicUtils.PlayAnimation(logoAnimation, animationLoop, true);
                });
            }
            isLogoPlay = true;
        }


        /// <summary>
        /// Staggers the blocks by five seconds each: with three images, they start falling at 0, 5
        /// and 10 seconds.
        /// </summary>
        void ShowDemoBlocks()
        {
            for (int i = 0; i < demoBlockImages.Length; i++)
            {
                // A fall left from an earlier show is killed, so its completion starts no second loop.
                demoBlockImages[i].transform.DOKill();
                StartCoroutine(ShowDemoBlock(demoBlockImages[i], i * 5));

            }
        }

        /// <summary>
        /// Puts the block back at local Y 0 before waiting, so it sits at the top during its delay.
        /// This wait uses scaled time, unlike ShowLogo.
        /// </summary>
        System.Collections.IEnumerator ShowDemoBlock(Image block, float delay = 0)
        {
            block.transform.localPosition = new Vector3(block.transform.localPosition.x, 0, 0);


            yield return new WaitForSeconds(delay);

            block.sprite = demoBlockSprites[Random.Range(0, demoBlockSprites.Length)];
            int[] angles = new int[] { 0, 90, -90, 180 };
            int randomAngle = Random.Range(0, angles.Length);
            // The random quarter turn multiplies the current rotation, so turns build up over the
            // cycles instead of resetting. An angle of 0 leaves the block as it was.
            block.transform.rotation = block.transform.rotation * Quaternion.Euler(0, 0, angles[randomAngle]);

            // The fall distance tracks screen height: with Screen.height 1920 the target is local
            // Y -2520, reached over 20 seconds at a constant 126 units per second.
            float des = Screen.height + 600;
            block.transform.DOLocalMoveY(-des, 20).SetEase(Ease.Linear).OnComplete(() =>
                   {
                       block.transform.localPosition = new Vector3(block.transform.localPosition.x, 0, 0);

                       // Each finished fall resets the block and queues the next one after five
                       // seconds, but only while this object is active, since Unity cannot start a
                       // coroutine on an inactive GameObject.
                       if (gameObject.active)
                           StartCoroutine(ShowDemoBlock(block, 5));
                   });
        }
    }
}
