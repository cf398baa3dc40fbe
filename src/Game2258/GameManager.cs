/*
 * Drives the game's lifecycle by calling the other managers' init, start and game-over hooks in a
 * fixed order. Start takes one of two paths: on first play it grants two lucky-wheel turns and
 * hands the first game to the tutorial, and otherwise it goes through OnGameInit and destroys the
 * tutorial object. Starting, replaying and ending a game reset the same persisted score, saved map
 * and block counters. Game over may wait behind an interstitial ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PeldaTro;
using Firebase.Analytics;

namespace Game2258
{
		public class GameManager : AbstractGameEventsHandler<GameManager>
		{

				void Start ()
				{
						// The first-play path calls the init hooks itself and skips
						// MapManager.OnGameInit. It clears the flag before the tutorial starts, so
						// later launches take the normal path.
						if (PersistentDataManager.Instance.IsFirstTimePlaying) {
								PersistentDataManager.Instance.AddLuckyWheelTurn (2);

								UIManager.Instance.OnGameInit ();
								HelpsManager.Instance.OnGameInit ();
								MoneyManager.Instance.OnGameInit ();

								TutManager.Instance.OnGameInit ();
								PersistentDataManager.Instance.IsFirstTimePlaying = false;
								TutManager.Instance.OnGameStart ();
						} else {
								OnGameInit ();
								Destroy (TutManager.Instance.gameObject);
						}
				}


				/// <summary>
				/// With skipMenuScreen off, this only prepares the managers, and the game starts
				/// later through OnGameStart.
				/// </summary>
				public override void OnGameInit ()
				{
						UIManager.Instance.OnGameInit ();
						HelpsManager.Instance.OnGameInit ();
						MapManager.Instance.OnGameInit ();
						MoneyManager.Instance.OnGameInit ();

						if (Config.Instance.skipMenuScreen) {
								if (PersistentDataManager.Instance.IsFirstTimePlaying) {
										PersistentDataManager.Instance.IsFirstTimePlaying = false;
										TutManager.Instance.OnGameStart ();
								} else {
										OnGameStart ();
								}
						}

				}


				/// <summary>
				/// OnGameStart returns once the coroutine reaches its first yield. RefeshQuest
				/// therefore runs after UIManager.OnGameStart but before the map is cleared and
				/// RandomStartQuest runs.
				/// </summary>
				public void OnGameReplay ()
				{					
						MapManager.Instance.OnGameOver ();
						HelpsManager.Instance.OnGameReplay ();
						PersistentDataManager.Instance.IsFinishedGame = true;
						PersistentDataManager.Instance.LastMapState = null;
						PersistentDataManager.Instance.CurrentScore = 0;
						OnGameStart ();

						QuestController.Instance.RefeshQuest ();
				}

				public override void OnGameStart ()
				{
						StartCoroutine (_OnGameStart ());
				}

				IEnumerator _OnGameStart ()
				{
						if (GiftBox.Instance != null) {
								GiftBox.Instance.Hide ();
						}

						UIManager.Instance.OnGameStart ();
						// Lets the current frame finish after the UI switch, before the board is
						// cleared and rebuilt.
						yield return new WaitForEndOfFrame ();
						MapManager.Instance.ClearAllBlocks ();
						MapManager.Instance.OnGameStart ();
						TouchManager.Instance.IsEnabled = true;
						MoneyManager.Instance.OnGameStart ();
						HelpsManager.Instance.OnGameStart ();
						GamePlaySceenHandler.Instance.OnGameStart ();
						// These counters are zeroed after MapManager.OnGameStart, so the new game
						// begins with them at zero.
						MapManager.Instance.SingleBlocksGetFromLastCoin = 0;
						MapManager.Instance.SingleBlocksSetFromLastCoin = 0;
						MapManager.Instance.BlocksSetFromLastBomb = 0;

						// Counters are raised before the events, so each event carries the new
						// count: a PlayTime of 4 becomes 5, and 5 is sent.
						PersistentDataManager.Instance.PlayTime += 1;

						if (Config.Instance.enableQuestSystem)
								QuestController.Instance.RandomStartQuest ();

						OneTracker.Instance.TriggerEvent ("GAME_START",
								"play_time", PersistentDataManager.Instance.PlayTime);
						if (Config.Instance.ClassicMode) {
								PersistentDataManager.Instance.ClassicModePlayTime += 1;

								OneTracker.Instance.TriggerEvent ("CLASSIC_MODE",
										"play_time", PersistentDataManager.Instance.ClassicModePlayTime);
						} else {
								Toaster.Instance.Play (ToastType.SURVIVAL_MODE);
								PersistentDataManager.Instance.SurvivalModePlayTime += 1;
								OneTracker.Instance.TriggerEvent ("SURVIVAL_MODE",
										"play_time", PersistentDataManager.Instance.SurvivalModePlayTime);
						}
						OneTracker.Instance.TrackingScreen (Config.Instance.ClassicMode ? "CLASSIC_MODE" : "SURVIVAL_MODE");
				}

				/// <summary>
				/// Pausing shows the setting screen, and resuming returns to the game-play screen.
				/// </summary>
				public override void OnGamePause (bool isPause)
				{
						UIManager.Instance.EnableScreen (isPause ? UIManager.Instance.settingScreen : UIManager.Instance.gamePlayScreen);
				}

				public override void OnGameOver ()
				{
						if (GiftBox.Instance != null) {
								GiftBox.Instance.Hide ();
						}
						PersistentDataManager.Instance.IsFinishedGame = true;
						HelpsManager.Instance.OnGameOver ();
						
						// The game-over count persists across sessions, and both branches store it
						// plus one.
						int gameOverCount = PlayerPrefs.GetInt ("game_over", 0);

						// With an interval of 3, counts 3, 6 and 9 show an ad, while 0, 1, 2 and 4
						// go straight to the result screen.
						if (RemoteSettingsConfig.GameOverAdsShow && gameOverCount > 1 && gameOverCount % RemoteSettingsConfig.GameOverAdsInterval == 0) {
								PlayerPrefs.SetInt ("game_over", gameOverCount + 1);
								AdListenerContainer container = new AdListenerContainer ();
								// On the ad path the result screen appears only from these
								// callbacks, after this method has already reset the score and map
								// state. A completed ad also loads the next one.
								container.OnAdCompleted = (network, placement, arg3) => {
										ShowGameOver ();
										if (RemoteSettingsConfig.GameOverAdsShow)
												AdsController.Instance.Load (AdPlacement.GameOver);
								};
								container.OnAdFailedToLoad = (network, placement) => {
										ShowGameOver ();
								};
								AdsController.Instance.ShowAd (AdPlacement.GameOver, container);
						} else {
								PlayerPrefs.SetInt ("game_over", ++gameOverCount);
								ShowGameOver ();
						}
						PlayerPrefs.SetInt ("first_game_over" + Config.Instance.PlayMode (), 1);
						
						PersistentDataManager.Instance.LastMapState = null;
						PersistentDataManager.Instance.CurrentScore = 0;
						MapManager.Instance.SingleBlocksGetFromLastCoin = 0;
						MapManager.Instance.SingleBlocksSetFromLastCoin = 0;
						MapManager.Instance.BlocksSetFromLastBomb = 0;
						
						
						OneTracker.Instance.TriggerEvent ("GAME_OVER", new Parameter[] {
								new Parameter ("score", (double)ScoreManager.Instance.Score),
								new Parameter ("best_score", (double)PersistentDataManager.Instance.BestScore),
								new Parameter ("play_time", (long)PersistentDataManager.Instance.PlayTime)
						});
				}

				void ShowGameOver ()
				{
						ScoreManager.Instance.OnGameOver ();
						SoundManager.Instance.PlayCompletedSound ();
						UIManager.Instance.OnGameOver ();
						MapManager.Instance.ClearAllBlocks ();
						if (PlayerPrefs.GetInt ("gps_logged", 0) == 1)
								return;
						GooglePlayGame.Instance.ShowLeaderboard ();
				}
		}
}
