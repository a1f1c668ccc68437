/*
 * Holds an integer cash balance and moves amounts between wallets, the government's CSR fund and
 * the bank.
 */
using UnityEngine;

public class Wallet : MonoBehaviour {
	public const int INITIAL_PLAYER_CASH = 100;
	public const int INITIAL_GOV_CASH = 200;

	public int _cash = 0;
	public int loanTaken = 0;
		
	public int cash {
		get { return _cash; }
		set { _cash = value; }
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetAmmount(int ammount) {
		cash = ammount;
	}

	public bool IsHasMoney(int ammount) {
		return cash >= ammount;
	}

	public bool Transfer(Wallet target, int ammount) {
		return Transfer (target, ammount, false);
	}

	/// <summary>
	/// Only the unforced path checks the balance; forced skips it, so 30 cash paying 50 leaves -20.
	/// </summary>
	public bool Transfer(Wallet target, int ammount, bool forced) {
		if (forced || IsHasMoney (ammount)) {
			cash -= ammount;
			target.cash += ammount;
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// No balance check here, and the result is always true, so cash can go negative.
	/// </summary>
	public bool PayToCommunity(int ammount) {
		cash -= ammount;
		BoardManager.instance.government.CSRfund += ammount;
		return true;
	}

	public bool PayToBank(int ammount) {
		cash -= ammount;
		return true;
	}

	public void ReceiveFromBank(int ammount) {
		cash += ammount;
	}
}
