/*
 * Runs a vote to end the game early among five seats: four player seats indexed by playerIndex and
 * the government at index 4. Initialize enables one seat for each joined non-AI player and, if not
 * AI, for the government, and shows one slot per voter. The parameterless actions map the local
 * user's color to a seat, apply the vote locally and send it. The indexed overloads apply a vote
 * from any seat. Starting a vote nearly freezes time. Every vote starts a check that, once all
 * enabled seats have voted, needs two thirds yes to end the game and then restores time.
 */
using UnityEngine;
using System.Collections;

public class GUIVoteToEnd : MonoBehaviour {

	/// <summary>
	/// All three arrays hold five entries indexed by seat: enabled, has voted, and voted yes.
	/// </summary>
	public bool[] configEnables;
	public bool[] voted;
	public bool[] voteStatus;
	public UIWidget voteWidget;
	public UIWidget voteBaseWidget;

	public UISprite[] voteBase;
	public UISprite[] voteYesSprites;
	public UISprite[] voteNoSprites;

	public UIWidget buttonYes;
	public UIWidget buttonNo;

	/// <summary>
	/// Votes fill the sprite slots in the order they arrive, not by seat.
	/// </summary>
	private int voteCount;
	private int totalVoter;

	void Awake() {
		configEnables = new bool[5];
		voted = new bool[5];
		voteStatus = new bool[5];
	}

	void Start () {
        BoardManager.instance.moduleVoteToEnd = this;
	}

	public void Initialize() {
		configEnables = new bool[5];
		voted = new bool[5];
		voteStatus = new bool[5];

		totalVoter = 0;

		BoardManager man = BoardManager.instance;

		for (int i = 0; i < 5; ++i) {
			voteBase[i].gameObject.SetActive(false);
			configEnables[i] = false;
			voteStatus[i] = false;
		}

		// Only the first four players are checked.
		for (int i = 0; i < 4; ++i) {
			if (man.players[i].isJoinGame && !man.players[i].isAI) {
				int colorIndex = man.players[i].playerIndex;

				// Enabled flags are indexed by player (turn) index, as the votes are, while the shown slots are filled in order,
				// one per voter.
				configEnables[colorIndex] = true;
				voteStatus[colorIndex] = false;

				if (configEnables[colorIndex]) {
					if (totalVoter < voteBase.Length) {
						voteBase[totalVoter].gameObject.SetActive(true);
					}
					totalVoter++;
				}
			}
		}

		configEnables[4] = !man.government.isAI;
		voteStatus[4] = false;
		if (configEnables[4]) {
			if (totalVoter < voteBase.Length) {
				voteBase[totalVoter].gameObject.SetActive(true);
			}
			totalVoter++;
		}

		voteCount = 0;

		// Moves the row right by 30 units for each unused seat. For example, 3 voters shift it 60.
		// The shift is added to the current position.
		voteBaseWidget.gameObject.transform.localPosition += Vector3.right * 30f * (5-totalVoter);	
	}

	public void StartVote() {
		Debug.Log("Action Start Vote");

		if (GameManager.instance.isOnlinePlay) {
			// A color below 4 maps through colorIndexToIndex to a player whose playerIndex is the
			// seat. A color of 4 or above is the government seat, sent with a null player.
			int idx = LidgrenNetworkManager.instance.currentUser.colorIndex;
			int enumeratedIndex = 4;
			Player player = null;

			if (idx < 4) {
				player = BoardManager.instance.players[BoardManager.instance.colorIndexToIndex[idx]];
				enumeratedIndex = player.playerIndex;
			}

			StartVote(enumeratedIndex);
			LidgrenNetworkManager.instance.SendVoteToEndStart(player);

			// The starter's own buttons are hidden because StartVote already records that seat as
			// yes.
			buttonYes.gameObject.SetActive(false);
			buttonNo.gameObject.SetActive(false);
		}
	}

	public void VoteAccept() {
		Debug.Log("Action Vote Accept");

		if (GameManager.instance.isOnlinePlay) {
			int idx = LidgrenNetworkManager.instance.currentUser.colorIndex;
			int enumeratedIndex = 4;
			Player player = null;

			if (idx < 4) {
				player = BoardManager.instance.players[BoardManager.instance.colorIndexToIndex[idx]];
				enumeratedIndex = player.playerIndex;
			}

			VoteAccept(enumeratedIndex);
			LidgrenNetworkManager.instance.SendVoteToEndAccept(player);
		}
	}

	public void VoteDecline() {
		Debug.Log("Action Vote Decline");

		if (GameManager.instance.isOnlinePlay) {
			int idx = LidgrenNetworkManager.instance.currentUser.colorIndex;
			int enumeratedIndex = 4;
			Player player = null;

			if (idx < 4) {
				player = BoardManager.instance.players[BoardManager.instance.colorIndexToIndex[idx]];
				enumeratedIndex = player.playerIndex;
			}

			VoteDecline(enumeratedIndex);
			LidgrenNetworkManager.instance.SendVoteToEndDecline(player);
		}
	}

	/// <summary>
	/// Resets every seat's voted flag and both sprite rows. It then records the starter's yes and
	/// sets timeScale to 0.0001. CheckFinalize waits with yield return null, which still advances
	/// every frame at that scale.
	/// </summary>
	public void StartVote(int index) {

		Debug.Log("Do Start Vote " + index);
		voteCount = 0;
		if (configEnables[index]) {
			for (int i = 0; i < 5; ++i) {
				voteYesSprites[i].gameObject.SetActive(false);
				voteNoSprites[i].gameObject.SetActive(false);
			}

			buttonYes.gameObject.SetActive(true);
			buttonNo.gameObject.SetActive(true);

			for (int i = 0; i < 5; ++i) {
				voted[i] = false;
			}

			if (voteWidget != null) {
				voteWidget.gameObject.SetActive(true);
			}

			VoteAccept(index);
			Time.timeScale = 0.0001f;
		} else {
			Debug.LogWarning("receive StartVote with invalid index (" + index + ")");
		}
	}

	public void VoteAccept(int index) {
		Debug.Log("Do Vote Accept " + index);
		// A seat counts only when it is enabled and has not yet voted in this round. Any other
		// vote is only logged.
		if (configEnables[index] && !voted[index]) {
			voted[index] = true;
			voteStatus[index] = true;

			if (voteCount < voteYesSprites.Length) {
				voteYesSprites[voteCount].gameObject.SetActive(true);
			}

			// A check is started after every vote, but only a check that finds all enabled seats
			// voted shows a result.
			StartCoroutine(CheckFinalize());

			voteCount++;
		} else {
			Debug.LogWarning("receive VoteAccept with invalid index (" + index + ") [" + configEnables[index] + "," + voted[index] + "]");
		}
	}

	public void VoteDecline(int index) {
		Debug.Log("Do Vote Decline " + index);
		if (configEnables[index] && !voted[index]) {
			voted[index] = true;
			voteStatus[index] = false;

			if (voteCount < voteNoSprites.Length) {
				voteNoSprites[voteCount].gameObject.SetActive(true);
			}

			StartCoroutine(CheckFinalize());

			voteCount++;
		} else {
			Debug.LogWarning("receive VoteDecline with invalid index (" + index + ") [" + configEnables[index] + "," + voted[index] + "]");
		}
	}

	private IEnumerator CheckFinalize() {
		bool allVoted = true;
		int acceptedVote = 0;

		for (int i = 0; i < 5; ++i) {
			if (configEnables[i]) {
				if (voteStatus[i]) {
					acceptedVote++;
				}

				if (!voted[i]) {
					allVoted = false;
				}
			}
		}

		if (allVoted) {
			// Two thirds of the voters, rounded up. For example, 5 voters need Ceil(3.33) = 4 yes
			// votes, 3 voters need 2 and 1 voter needs 1.
			int voteNeeded = (int)Mathf.Ceil((2.0f * totalVoter) / 3f);

			if (acceptedVote >= voteNeeded) {
				int moduleID = BoardManager.instance.moduleConfirmation.ShowMessage(Localization.Get("window.popup.voteendsuccess.title"), Localization.Get("window.popup.voteendsuccess.message"));
				while (!BoardManager.instance.moduleConfirmation.IsDone(moduleID)) {
					yield return null;
				}

                // forcedEndGame is set before OnFinishTurn, and the turn label also checks it to
                // show the last-turn text.
                BoardManager.instance.forcedEndGame = true;
                BoardManager.instance.OnFinishTurn();
			} else {
				int moduleID = BoardManager.instance.moduleConfirmation.ShowMessage(Localization.Get("window.popup.voteendfail.title"), Localization.Get("window.popup.voteendfail.message"));
				while (!BoardManager.instance.moduleConfirmation.IsDone(moduleID)) {
					yield return null;
				}
			}

			if (voteWidget != null) {
				voteWidget.gameObject.SetActive(false);
			}

			// Time is restored after the result message closes, whether the vote passed or failed.
			Time.timeScale = 1.0f;
		}
	}
}
