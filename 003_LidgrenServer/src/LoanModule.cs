/*
 * Offers a loan through the player-action dialog. ShowUI starts both options at the cash shortfall
 * and may raise option one to 100 or 50 if the player has enough loan room. Equal options show one
 * button and different options show two, with a 30-second countdown in online play. Any choice, or
 * a cancel, ends in the board's OnMortaging.
 */
using UnityEngine;

public class LoanModule : MonoBehaviour {
	public const int MAX_LOAN = 100;

	public Rect uiArea = new Rect();
	public Player player;
	public int loanOption1;
	public int loanOption2;

	// Use this for initialization
	void Start () {
		HideUI();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void init(Player player) {
		this.player = player;
	}
	
	public void ShowUI() {
		// Negating cash turns a negative balance into the amount needed to reach zero.
		loanOption1 = -player.wallet.cash;
		loanOption2 = -player.wallet.cash;
		
		// Example with cash -30 and no loan taken: both options start at 30; 30 < 100 makes option
		// one 100, then 30 < 50 makes it 50. The dialog shows 50 and 30.
		if (loanOption2 < MAX_LOAN && MAX_LOAN - player.wallet.loanTaken >= MAX_LOAN) {
			loanOption1 = MAX_LOAN;
		}
		if (loanOption2 < 50 && MAX_LOAN - player.wallet.loanTaken >= 50) {
			loanOption1 = 50;
		}
		
		if (loanOption1 == loanOption2) {
			BoardManager.instance.modulePlayerAction.ShowUI(
				"Choose your loan option",
				new EventDelegate(Cancel), 
				string.Empty + loanOption1 + "Þ",
				new EventDelegate(SelectOption1),
				true
			);

			if(GameManager.instance.isOnlinePlay) {
				BoardManager.instance.modulePlayerAction.ActivateCountdownLeftButton(30f);
			}
		} else {
			BoardManager.instance.modulePlayerAction.ShowUI(
				"Choose your loan option",
				new EventDelegate(Cancel), 
				string.Empty + loanOption1 + "Þ",
				string.Empty + loanOption2 + "Þ",
				new EventDelegate(SelectOption1),
				new EventDelegate(SelectOption2),
				true,
				true
			);

			if(GameManager.instance.isOnlinePlay) {
				BoardManager.instance.modulePlayerAction.ActivateCountdownRightButton(30f);
			}
		}
	}
	
	public void HideUI() {
	}

	public void SelectOption1() {
		GameManager.instance.SendAnalytics("In Game:Actor:Loan:Option1", loanOption1);
		TakeLoan(loanOption1);
		BoardManager.instance.OnMortaging();
	}

	public void SelectOption2() {
		GameManager.instance.SendAnalytics("In Game:Actor:Loan:Option2", loanOption2);
		TakeLoan(loanOption2);
		BoardManager.instance.OnMortaging();
	}

	public void Cancel() {
		BoardManager.instance.OnMortaging();
	}

	/// <summary>
	/// Cash rises by the amount while the debt rises by 110 percent of it; borrowing 50 adds 55.
	/// The method always returns true.
	/// </summary>
	public bool TakeLoan(int ammount) {
		player.wallet.cash += ammount;
		player.wallet.loanTaken += (int)(ammount * 1.1f);
		BoardManager.instance.UpdateUI();

    // Only a loan taken on this machine is sent, so a loan received from the network is not
    // rebroadcast.
    if (GameManager.instance.isOnlinePlay && !player.isNetwork) {
      LidgrenNetworkManager.instance.SendTakeLoan(player, ammount);
    }

		return true;
	}
}
