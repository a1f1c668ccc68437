/*
 * Lets a local human play the government: StartTurn opens the government UI unless the network has
 * taken over that seat, CheckWillTakeTurn shows the turn button, and finishing sends EndGovTurn
 * when online.
 */
using UnityEngine;
using LidgrenServer;

public class GovHumanInput : BaseGovInput {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//Event
	public override void StartTurn ()
	{
		base.StartTurn();

		if (!BoardManager.instance.isGovernmentTakeOverByNetwork) {
			BoardManager.instance.moduleGovInf.ShowUI ();
		}

	}


	public override void CheckWillTakeTurn ()
	{
		if(BoardManager.instance.buttonGovTurn!=null)
			BoardManager.instance.buttonGovTurn.SetActive(true);
	}

	public override void OnFinishTurn ()
	{
		base.OnFinishTurn ();

		if (GameManager.instance.isOnlinePlay) {
			LidgrenNetworkManager.instance.SendEndGovTurn();
		}
	}
}
