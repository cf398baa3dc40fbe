/*
 * Wires the pause screen's buttons to the game manager, the UI manager and the leaderboard once at
 * start. Resume goes through OnGamePause(false), which returns to the game-play screen, and
 * showing or hiding the screen needs no work.
 */
using UnityEngine;
using UnityEngine.UI;
using Game2258;

public class GamePauseSceenHandler : InstanceManager<GamePauseSceenHandler>,IScreenEventsHandler
{
	public Button btnResume;
	public Button btnReplay;
	public Button btnSetting;
	public Button btnHome;
	public Button btnLeaderboard;

	void Start ()
	{
		btnResume.onClick.AddListener (() => {
			GameManager.Instance.OnGamePause (false);
		});
		btnReplay.onClick.AddListener (() => {
			GameManager.Instance.OnGameReplay ();
		});	
		btnSetting.onClick.AddListener (() => {
			UIManager.Instance.ShowSetting ();
		});	
		btnHome.onClick.AddListener (() => {
			UIManager.Instance.ShowHome ();
		});
		btnLeaderboard.onClick.AddListener (() => GooglePlayGame.Instance.ShowLeaderboard ());
	}

	public void OnScreenShow ()
	{
	}

	public void OnScreenHide ()
	{
	}
}
