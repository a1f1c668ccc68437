/*
 * Settings panel for game length, action time, AI difficulty and the tutorial, shared by single,
 * multi and online play. A ShowFrom method records which mode opened the panel and swaps the map
 * panel for this one. OnEnable loads saved PlayerPrefs into GameManager once, then a frame later
 * sets the toggles from GameManager for that mode. Confirm copies the toggles back into
 * GameManager, also into the online room for online play, and into PlayerPrefs otherwise. Both
 * confirm and back return to the map panel the player came from.
 */
using UnityEngine;
using System.Collections;

public class GUIGameConfig : MonoBehaviour {
	/// <summary>
	/// Chooses which toggles are enabled and which map panel the back and confirm buttons return
	/// to.
	/// </summary>
	private enum GameType {
		SINGLE, 	MULTI, 	ONLINE
	}
	
	/// <summary>
	/// PlayerPrefs keys; only single and multi play write them.
	/// </summary>
	const string KEY_GAME_DURATION = "key_game_duration";
	const string KEY_ACTION_TIME = "key_action_time";
	const string KEY_AI_DIFFICULTY = "key_ai_difficulty";
    const string KEY_TUTORIAL = "key_tutorial";

    [Header("UI Utility")]
    public UIUtility uiUtilMe;
    public UIUtility uiUtilMapSingle;
    public UIUtility uiUtilMapMulti;
    public UIUtility uiUtilMapOnline;

	public UIUtility uiUtilAvaSingle;
	public UIUtility uiUtilAvaMulti;
	public UIUtility uiUtilAvaOnline;
	
    [Header("UI Button General")]
    public UIButton btnBack;
    public UIButton btnNext;
	
	[Header("UI Button Game Duration")]
	public UIToggle btnTogTurn_25;
	public UIToggle btnTogTurn_35;
	public UIToggle btnTogTurn_45;
	public UIToggle btnTogTurn_55;
	
	[Header("UI Button Action Time")]
	public UIButton btnTime_00;
	public UIButton btnTime_30;
	public UIButton btnTime_40;
	public UIButton btnTime_50;
	
	public UIToggle btnTogTime_00;
	public UIToggle btnTogTime_30;
	public UIToggle btnTogTime_40;
	public UIToggle btnTogTime_50;
	
	[Header("UI AI Difficulty")]
	public UIToggle btnTogEasy;
	public UIToggle btnTogMed;
	public UIToggle btnTogHard;

    [Header("UI Button Helper")]
    public UIButton btnTutorOn;
    public UIButton btnTutorOff;

    public UIToggle btnTogTutorOn;
    public UIToggle btnTogTutorOff;

    public UILabel lblTitleTutor;

	private GameType gameType;
	/// <summary>
	/// Set on the first LoadData, so saved settings are read into GameManager once per component.
	/// </summary>
	private bool isDataLoaded;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		if(!isDataLoaded) {
			LoadData();
		}
		// Toggles are set one frame later, from gameType and the GameManager values at that point.
		StartCoroutine(IEOnEnableLate());
	}
	
	IEnumerator IEOnEnableLate() {
		yield return null;

        // Defaults to 1 (on) when no choice has been saved.
        bool isTutorOn = PlayerPrefs.GetInt(KEY_TUTORIAL, 1) == 1;

		// All three cases set the turn and difficulty toggles the same way; they differ in action
		// time and tutorial visibility.
		switch(gameType) {
			case GameType.SINGLE:
				// Turn toggles map to counts: _25 to 15, _35 to 25, _45 to 30, _55 to 40. Any
				// other count leaves all four off.
				btnTogTurn_25.value = GameManager.instance.gameTurn == 15;
				btnTogTurn_35.value = GameManager.instance.gameTurn == 25;
				btnTogTurn_45.value = GameManager.instance.gameTurn == 30;
				btnTogTurn_55.value = GameManager.instance.gameTurn == 40;
				
				// Single and multi play have no action time limit: only the _00 toggle is on, and
				// its button alone stays enabled.
				btnTogTime_00.value = true;
				btnTogTime_30.value = false;
				btnTogTime_40.value = false;
				btnTogTime_50.value = false;
				
				btnTogEasy.value = GameManager.instance.aiDifficulty == 1;
				btnTogMed.value = GameManager.instance.aiDifficulty == 2;
				btnTogHard.value = GameManager.instance.aiDifficulty == 3;

                btnTogTutorOff.value = !isTutorOn;
                btnTogTutorOn.value = isTutorOn;
				
				btnTime_00.isEnabled = true;
				btnTime_30.isEnabled = false;
				btnTime_40.isEnabled = false;
				btnTime_50.isEnabled = false;

                btnTogTutorOff.gameObject.SetActive(true);
                btnTogTutorOn.gameObject.SetActive(true);
                lblTitleTutor.gameObject.SetActive(true);
				break;
			
			case GameType.MULTI:
				btnTogTurn_25.value = GameManager.instance.gameTurn == 15;
				btnTogTurn_35.value = GameManager.instance.gameTurn == 25;
				btnTogTurn_45.value = GameManager.instance.gameTurn == 30;
				btnTogTurn_55.value = GameManager.instance.gameTurn == 40;
				
				btnTogTime_00.value = true;
				btnTogTime_30.value = false;
				btnTogTime_40.value = false;
				btnTogTime_50.value = false;
				
				btnTogEasy.value = GameManager.instance.aiDifficulty == 1;
				btnTogMed.value = GameManager.instance.aiDifficulty == 2;
				btnTogHard.value = GameManager.instance.aiDifficulty == 3;

                btnTogTutorOff.value = !isTutorOn;
                btnTogTutorOn.value = isTutorOn;
				
				btnTime_00.isEnabled = true;
				btnTime_30.isEnabled = false;
				btnTime_40.isEnabled = false;
				btnTime_50.isEnabled = false;

                btnTogTutorOff.gameObject.SetActive(true);
                btnTogTutorOn.gameObject.SetActive(true);
                lblTitleTutor.gameObject.SetActive(true);
				break;
			
			case GameType.ONLINE:
				btnTogTurn_25.value = GameManager.instance.gameTurn == 15;
				btnTogTurn_35.value = GameManager.instance.gameTurn == 25;
				btnTogTurn_45.value = GameManager.instance.gameTurn == 30;
				btnTogTurn_55.value = GameManager.instance.gameTurn == 40;
				
				btnTogTime_00.value = false;
				// Online needs a time limit: 30 and 40 pick their own toggles, and any other
				// duration selects _50, including int.MaxValue from offline play.
				btnTogTime_30.value = GameManager.instance.gameTurnDuration == 30;
				btnTogTime_40.value = GameManager.instance.gameTurnDuration == 40;
				btnTogTime_50.value = GameManager.instance.gameTurnDuration != 30 && GameManager.instance.gameTurnDuration != 40;
				
				btnTogEasy.value = GameManager.instance.aiDifficulty == 1;
				btnTogMed.value = GameManager.instance.aiDifficulty == 2;
				btnTogHard.value = GameManager.instance.aiDifficulty == 3;

                btnTogTutorOff.value = !isTutorOn;
                btnTogTutorOn.value = isTutorOn;
				
				btnTime_00.isEnabled = false;
				btnTime_30.isEnabled = true;
				btnTime_40.isEnabled = true;
				btnTime_50.isEnabled = true;

                // The tutorial choice is hidden online; ConfirmConfig checks the label's
                // visibility to decide what to pass.
                btnTogTutorOff.gameObject.SetActive(false);
                btnTogTutorOn.gameObject.SetActive(false);
                lblTitleTutor.gameObject.SetActive(false);

				break;
		}
	}
	
	#region Open Previous Window
    /// <summary>
    /// Shows the this panel from SinglePlayer button in MapSingle panel.
    /// </summary>
    public void ShowFromSingle() {
		// Recorded before enabling, so IEOnEnableLate and the back and confirm buttons use this
		// mode.
		gameType = GameType.SINGLE;
        uiUtilMapSingle.Disable();
        uiUtilMe.Enable();
    }

    /// <summary>
    /// Shows the this panel from MultiPlayer button in MapMulti panel.
    /// </summary>
    public void ShowFromMulti() {
		gameType = GameType.MULTI;
        uiUtilMapMulti.Disable();
        uiUtilMe.Enable();
    }

    /// <summary>
    /// Shows the this panel from OnlinePlayer button in MapOnline panel.
    /// </summary>
    public void ShowFromOnline() {
		gameType = GameType.ONLINE;
		uiUtilMapOnline.Disable();
		uiUtilMe.Enable();
	}
    #endregion

    #region Buttons Click
    /// <summary>
    /// Buttons the back click. Disable this panel and enable previous panel.
    /// </summary>
    public void ButtonBackClick() {
        // Leaves without ConfirmConfig, so toggle changes are dropped and GameManager keeps its
        // values.
        uiUtilMe.Disable();
		
		switch(gameType) {
			case GameType.SINGLE:
				uiUtilMapSingle.Enable();
				break;
			
			case GameType.MULTI:
				uiUtilMapMulti.Enable();
				break;
			
			case GameType.ONLINE:
				uiUtilMapOnline.Enable();
				break;
		}
    }

    /// <summary>
    /// Buttons the confirm click. Saves the config, disables this panel and enables the map panel.
    /// </summary>
    public void ButtonConfirmClick() {
		ConfirmConfig();
	    uiUtilMe.Disable();
		
		switch(gameType) {
			case GameType.SINGLE:
				uiUtilMapSingle.Enable();
				break;
			
			case GameType.MULTI:
				uiUtilMapMulti.Enable();
				break;
			
			case GameType.ONLINE:
				uiUtilMapOnline.Enable();
				break;
		}
	}
	#endregion

	private void ConfirmConfig() {
		// In each group the first toggle found on wins; if none is on, the GameManager value stays
		// as it was.
		if(btnTogTurn_25.value) {
			GameManager.instance.gameTurn = 15;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurn = 15;
			}
		} else if(btnTogTurn_35.value) {
			GameManager.instance.gameTurn = 25;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurn = 25;
			}
		} else if(btnTogTurn_45.value) {
			GameManager.instance.gameTurn = 30;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurn = 30;
			}
		} else if(btnTogTurn_55.value) {
			GameManager.instance.gameTurn = 40;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurn = 40;
			}
		}
		
		if(btnTogTime_00.value) {
			// int.MaxValue is the duration used when there is no limit; this branch leaves the
			// online room unchanged.
			GameManager.instance.gameTurnDuration = int.MaxValue;
		} else if(btnTogTime_30.value) {
			GameManager.instance.gameTurnDuration = 30;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurnDuration = 30;
			}
		} else if(btnTogTime_40.value) {
			GameManager.instance.gameTurnDuration = 40;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurnDuration = 40;
			}
		} else if(btnTogTime_50.value) {
			GameManager.instance.gameTurnDuration = 50;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.gameTurnDuration = 50;
			}
		}
		
		// Online play also sets the room's govgoal from the chosen difficulty.
		if(btnTogEasy.value) {
			GameManager.instance.aiDifficulty = 1;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.govgoal = LidgrenServer.GovGoal.easy;
			}
		} else if(btnTogMed.value) {
			GameManager.instance.aiDifficulty = 2;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.govgoal = LidgrenServer.GovGoal.hard;
			}
		} else if(btnTogHard.value) {
			GameManager.instance.aiDifficulty = 3;
			if(gameType == GameType.ONLINE) {
				LidgrenNetworkManager.instance.currentRoom.govgoal = LidgrenServer.GovGoal.hard;
			}
		}

        // The label is active only in single and multi play, so online play always turns the
        // tutorial trigger off.
        if (lblTitleTutor.gameObject.activeInHierarchy)
        {
            TutorialManager.Instance.SetTriggerTutorial(btnTogTutorOn.value);
        }
        else
        {
            TutorialManager.Instance.SetTriggerTutorial(false);
        }
        
		// Online settings are not saved, so they never replace the stored single and multi
		// choices.
		if(gameType != GameType.ONLINE) {
			PlayerPrefs.SetInt(KEY_GAME_DURATION, GameManager.instance.gameTurn);
			PlayerPrefs.SetInt(KEY_ACTION_TIME, GameManager.instance.gameTurnDuration);
			PlayerPrefs.SetInt(KEY_AI_DIFFICULTY, GameManager.instance.aiDifficulty);

            // Stored as 1 or 0 and read back by IEOnEnableLate, with 1 as the default.
            PlayerPrefs.SetInt(KEY_TUTORIAL, btnTogTutorOn.value ? 1 : 0);
		}
	}
	
	private void LoadData() {
		isDataLoaded = true;
		
		// Defaults: 15 turns (the _25 toggle) and difficulty 1 (Easy).
		GameManager.instance.gameTurn = PlayerPrefs.GetInt(KEY_GAME_DURATION, 15);
		
		// The default action time depends on the mode at this first load: 50 online, int.MaxValue
		// (no limit) otherwise. A saved value overrides either.
		if(gameType == GameType.ONLINE) {
			GameManager.instance.gameTurnDuration = PlayerPrefs.GetInt(KEY_ACTION_TIME, 50);
		} else {
			GameManager.instance.gameTurnDuration = PlayerPrefs.GetInt(KEY_ACTION_TIME, int.MaxValue);
		}
		
		GameManager.instance.aiDifficulty = PlayerPrefs.GetInt(KEY_AI_DIFFICULTY, 1);
	}
}
