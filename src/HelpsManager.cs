/*
 * Tracks a charge bar for each help type and turns amounts fed by the game into charge. Help holds
 * one type's progress from 0 to 1 and calls its charged handler on reaching 1. HelpsManager
 * registers each type once, seeding its Help with saved progress, config and handler. Its
 * AddAmount feeds every uncharged Help, then pushes progress to the gameplay screen and saved
 * data. A full charge enables that help's button and restarts the bar at 0.
 */
using DG.Tweening;
using Game2258;
using System;
using System.Collections.Generic;
using UnityEngine;


public class Help {
	//--------
	//MARK:- Properties
	//--------
	public HELPS help;

	//progress : 0 - 1
	[HideInInspector]
	public float progress;

	//Action
	System.Action<Help> _onFullCharged;

	//--------
	//MARK:- Properties
	//--------
	public Help (HELPS help, float progress) {
		this.help = help;
		this.progress = progress;
	}

	/// <summary>
	/// Must be set before AddAmount, which divides by its cost.
	/// </summary>
	public HelpConfig Config { get; set; }

	//--------
	//MARK:- Methods
	//--------
	public void SetProgress (float progress) {
		this.progress = progress;
		// Only exactly 1 fires the handler, so 0.99 does not.
		if (progress == 1f) {
			if (OnFullCharged != null) {
				OnFullCharged (this);
			}
		}
	}

	public System.Action<Help> OnFullCharged {
		get {
			return _onFullCharged;
		}
		set {
			_onFullCharged = value;
		}
	}

	public float AddAmount (float amount) {
		// Once full, further amounts are ignored.
		if (progress >= 1f) {
			return progress;
		}
		//"amount" progress bar costs "cost" percent.
		float percent = (amount / Config.cost);
		// With cost 20, amount 5 adds 0.25; from 0.9 that gives 1.15, which is clamped to 1 below.
		progress += percent;

		if (progress >= 1) {
			progress = 1;
			if (OnFullCharged != null) {
				OnFullCharged (this);
			}
		}

		// The handler has already run here, so with the manager's handler a full charge returns 0.
		return progress;
	}
}


//----------------------------------------------
//HELPS MANAGER
//----------------------------------------------
public class HelpsManager : AbstractGameEventsHandler<HelpsManager> {
	//-------
	//MARK:- Variables
	//-------
	HELPS _currentHelps;
	/// <summary>
	/// Holds one entry per type, in the same order as currentHelps, and is saved as int indexes.
	/// </summary>
	List<HELPS> _availableHelps = new List<HELPS> ();

    [SerializeField]
    public HelpConfigDictionary helpConfigDict;

	//MARK: Public
	[HideInInspector]
	public List<Help> currentHelps = new List<Help> ();

	public GameObject helpPanel;
	public Vector2[] dragonPowerRange;
	public Vector2[] lineRange;
	public Vector2[] columnRange;
	public GameObject dragonTargetSegment;

	//--------
	//MARK:- Properties
	//--------
	public HELPS CurrentHelp {
		get {
			return _currentHelps;
		}
		set {
			_currentHelps = value;
		}
	}

	public List<HELPS> AvailableHelps {
		get {
			return _availableHelps;
		}
		set {
			_availableHelps = value;
		}
	}

	public void SetEnabledHelpPanel (bool isEnabled) {
		helpPanel.SetActive (isEnabled);
		if (!isEnabled) {
			InstanceManager<HelpHandler>.Instance.OnScreenHide ();
		}

	}

	//-----------
	//MARK:- Game evetns listener
	//-----------
	public override void OnGameInit () {
		base.OnGameInit ();
		// With helps disabled nothing is registered, so AddAmount has nothing to charge.
		if (!InstanceManager<Config>.Instance.enableHelpSystem) {
			return;
		}
		foreach (int helps in new int[] {
				(int) HELPS.HELPS1,
					(int) HELPS.HELPS2,
					(int) HELPS.HELPS3,
					(int) HELPS.HELPS4
			}) {
			AddAvailableHelp (
				(HELPS) helps
			);
		}
	}

	public void OnGameReplay () {
		if (!InstanceManager<Config>.Instance.enableHelpSystem) {
			return;
		}
	}

	public override void OnGameStart () {
		base.OnGameStart ();
	}

	public override void OnGameOver () {
		base.OnGameOver ();
		if (!InstanceManager<Config>.Instance.enableHelpSystem) {
			return;
		}
		OnGameReplay ();
	}

	public void AddAvailableHelp (HELPS helpType) {
		// A type already available is not added again.
		if (AvailableHelps.Contains (helpType)) {
			return;
		}
		AvailableHelps.Add (helpType);
		//Init
		Help help = new Help (helpType, InstanceManager<PersistentDataManager>.Instance.GetHelpProgress (helpType));
		help.Config = helpConfigDict[helpType];
		help.OnFullCharged = OnFullCharged;
		currentHelps.Add (help);
		Debug.Log ("Available help=" + help.help + ", progress=" + help.progress);
		//Persistent it
		List<int> helpIndexes = new List<int> ();
		// The whole saved list is rewritten on each addition.
		foreach (HELPS helps in AvailableHelps) {
			helpIndexes.Add ((int) helps);
		}
		InstanceManager<PersistentDataManager>.Instance.HelpIndexes = helpIndexes;
	}

	/// <summary>
	/// Runs inside Help.AddAmount or SetProgress; the reset to 0 does not fire again because it is
	/// not 1.
	/// </summary>
	void OnFullCharged (Help help) {
		InstanceManager<GamePlaySceenHandler>.Instance.SetEnabledHelpButton (
			help.help, true
		);
		help.SetProgress (0);
	}

	public void UpdateHelps (HELPS help, float progress) {
		// Only the first match is updated; AddAvailableHelp keeps one Help per type.
		foreach (Help help1 in currentHelps) {
			if (help.Equals (help1.help)) {
				help1.SetProgress (progress);
				break;
			}
		}
	}

	public float GetPrice (HELPS help) {
		return helpConfigDict[help].moneyCost;
	}

	//---------
	//MARK:- Public
	//---------
	public void AddAmount (int amount) {
		foreach (Help help in currentHelps) {
			if (help.progress >= 1) {
				continue;
			}
			help.AddAmount (amount);
			// After a full charge this reports 0, since the handler has already reset the bar.
			InstanceManager<GamePlaySceenHandler>.Instance.UpdateHelpButtonUI (help.help, help.progress);
			InstanceManager<PersistentDataManager>.Instance.SetHelpProgress (help.help, help.progress);
		}
	}

}
