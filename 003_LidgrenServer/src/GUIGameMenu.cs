using UnityEngine;

public class GUIGameMenu : MonoBehaviour {
    [Header("UIUtility")]
    public UIUtility utilMe;
    public UIUtility utilOption;
    public UIUtility utilHelper;
    
    [Header("UI Button")]
    public UIButton btnClose;
    public UIButton btnOption;
    public UIButton btnHelper;
	public UIButton btnVoteToEnd;
	public UIButton btnQuit;

	void OnEnable() {
		// Vote and quit appear only in the Demo scene: vote for online play, quit otherwise.
		if(Application.loadedLevelName == "Demo") {
			btnVoteToEnd.gameObject.SetActive(GameManager.instance.isOnlinePlay);
			btnQuit.gameObject.SetActive(!GameManager.instance.isOnlinePlay);
		} else {
			btnVoteToEnd.gameObject.SetActive(false);
			btnQuit.gameObject.SetActive(false);
		}
	}

    public void BtnCloseClick() {
		utilMe.Disable();
		// Calls Pause on the BoardManager when the menu closes.
		BoardManager.instance.Pause();
	}
	
	public void BtnOptionClick() {
		utilMe.Disable();
		utilOption.Enable();
	}
	
	public void BtnHelperClick() {
		
	}
	
	public void BtnVoteClick() {
		utilMe.Disable();
		BoardManager.instance.moduleVoteToEnd.StartVote();
	}
	
	public void BtnQuitClick() {
		utilMe.Disable();
		BoardManager.instance.Pause();
		// Calls Pause before leaving for the main menu; BackToMainMenu restores a scale of 1, as a
		// message or hint showing under the pause menu would leave the game slowed or stopped.
		BoardManager.instance.BackToMainMenu();
	}
}
