/*
 * Drives the government seat from messages in the government queue of
 * LidgrenNetworkManager.LogicQueues. Update handles a VoteToEnd at the head of the queue on any
 * frame, even outside the government turn. StartTurn launches WaitForMessage, which dequeues one
 * message per frame and dispatches it through ReadMessage. ReadMessage removes and adds policies,
 * moves government money to a player, applies CSR funds and records votes. An EndGovTurn message
 * finishes the board turn and stops the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LidgrenServer;

public class GovNetworkInput : BaseGovInput {

	/// <summary>
	/// Shared queue taken once in Start; this class only peeks and dequeues from it.
	/// </summary>
	private Queue<GameDataMessage> messageChannel;

	// Use this for initialization
	void Start () {
		this.messageChannel = LidgrenNetworkManager.instance.LogicQueues[(int)LidgrenServer.PlayerType.Government];
	}
	
	// Update is called once per frame
	void Update () {
		// Debug builds only: holding Q logs the type of every queued message each frame without
		// dequeuing anything.
		if (UnityEngine.Debug.isDebugBuild && Input.GetKey(KeyCode.Q)) {
			UnityEngine.Debug.Log("");
			UnityEngine.Debug.Log("Queue government");
			UnityEngine.Debug.Log("queue count: " + this.messageChannel.Count);
			var e = this.messageChannel.GetEnumerator();
			for (int i = 0; e.MoveNext(); i++) {
				UnityEngine.Debug.Log("Message " + i + ": " + e.Current.Type);
			}
			UnityEngine.Debug.Log("");
		}

		// Only a VoteToEnd at the head is read here. Any other head message holds back votes
		// behind it until WaitForMessage consumes it.
		if (this.messageChannel != null && this.messageChannel.Count > 0) {
			if (this.messageChannel.Peek().Type == LidgrenServer.GameDataMessageType.VoteToEnd) {
				ReadMessage();
			}
		}

	}

	//Event
	public override void StartTurn ()
	{
		base.StartTurn ();
		UnityEngine.Debug.Log("Gov NetworkInput Start");

		// The loop keeps running until an EndGovTurn message calls StopAllCoroutines.
		StartCoroutine(WaitForMessage());
	}

	public override void OnFinishTurn ()
	{
		base.OnFinishTurn ();
	}

	/// <summary>
	/// Waits frame by frame until the head message has the given type, then reads just that one; a
	/// different type at the head stalls it.
	/// </summary>
	private IEnumerator WaitForSpecificMessage(GameDataMessageType type) {
		UnityEngine.Debug.Log("Start waiting for message of type " + type);
		while (this.messageChannel == null || this.messageChannel.Count == 0 || this.messageChannel.Peek().Type != type) {
			yield return null;
		}
		ReadMessage();
		UnityEngine.Debug.Log("End waiting for message of type " + type);
	}

	private IEnumerator WaitForMessage() {
		while (true) {
			// Yielding after each ReadMessage limits handling to one message per frame.
			while (this.messageChannel.Count == 0) {
				yield return 0;
			}
			ReadMessage();
			yield return 0;
		}
	}

	private void ReadMessage() {
		var message = messageChannel.Dequeue();

		switch (message.Type) {
		case GameDataMessageType.StartGovTurn:
			BoardManager.instance.GovermentTakeTurnOverNetwork();
			break;
		case GameDataMessageType.GovAction:
			// First is a policy slot to remove (-1 or out of range removes nothing) and Second a
			// policy to add (null adds nothing); either part may be absent.
			var actionTuple = GameDataMessageUtil.GetMessage<Tuple<int, PolicyData>>(message);
			var actionTupleIndex = actionTuple.First;
			var actionTuplePolicyData = actionTuple.Second;
			// Both lists are cut at the same index to keep them aligned, as GovAIInput does.
			if (actionTupleIndex >= 0 && actionTupleIndex < PolicyManager.Instance.activePolicies.Count) {
				PolicyManager.Instance.activePolicies.RemoveAt(actionTupleIndex);
				PolicyManager.Instance.activePoliciesNew.RemoveAt(actionTupleIndex);
				PolicyManager.Instance.SetDirty();
			}

			if (actionTuplePolicyData != null) {
				// The policy is rebuilt field by field from PolicyData, with the asset type cast
				// to AssetData.AssetType.
				var newPolicy = new GovernmentPolicy();
				newPolicy.assetType = (AssetData.AssetType)actionTuplePolicyData.assetType;
				newPolicy.isAllAsset = actionTuplePolicyData.isAllAsset;
				newPolicy.turnDuration = actionTuplePolicyData.turnDuration;
				newPolicy.isBan = actionTuplePolicyData.isBan;
				newPolicy.banProbability = actionTuplePolicyData.banProbability;
				newPolicy.returnInvest = actionTuplePolicyData.returnInvest;
				newPolicy.buyPrice = actionTuplePolicyData.buyPrice;
				newPolicy.goesToCommunity = actionTuplePolicyData.goesToCommunity;
				newPolicy.buyPrice = actionTuplePolicyData.buyPrice;
				PolicyManager.Instance.AddPolicy(newPolicy);
			}
			break;
		case GameDataMessageType.GovFundMoney:
			// First is the amount and Second the player index. Money moves only when the amount is
			// non-negative, the index is valid and the government wallet reports having that
			// amount.
			var moneyTuple = GameDataMessageUtil.GetMessage<Tuple<int, int>>(message);
			var moneyAmount = moneyTuple.First;
			var playerIndex = moneyTuple.Second;

			if (moneyAmount >= 0 && IsValidPlayerIndex(playerIndex) && BoardManager.instance.government.wallet.IsHasMoney(moneyAmount)) {
				BoardManager.instance.government.wallet.PayToBank(moneyAmount);
				BoardManager.instance.players[playerIndex].wallet.ReceiveFromBank(moneyAmount);
			}
			break;
		case GameDataMessageType.GovMakePay:
			var csrTuple = GameDataMessageUtil.GetMessage<Tuple<int, int>>(message);
			var csrAmount = csrTuple.First;
			var csrPlayerIndex = csrTuple.Second;	
			// Only the player index is checked before ApplyCSRFund.
			if (IsValidPlayerIndex(csrPlayerIndex)) {
				InfluenceManager.ApplyCSRFund(csrAmount, BoardManager.instance.players[csrPlayerIndex]);
			}
			break;
		case GameDataMessageType.EndGovTurn:
			// StopAllCoroutines ends the WaitForMessage loop, so later non-vote messages stay
			// queued until the next StartTurn.
			BoardManager.instance.OnFinishTurn();
			StopAllCoroutines();
			break;
		case GameDataMessageType.VoteToEnd:
			var voteMessageType = GameDataMessageUtil.GetMessage<int>(message);
			// -1 starts a vote, 1 accepts and 0 declines, all on behalf of the government seat.
			if (voteMessageType == -1) {
				BoardManager.instance.moduleVoteToEnd.StartVote((int)PlayerType.Government);
			} else if (voteMessageType == 1) {
				BoardManager.instance.moduleVoteToEnd.VoteAccept((int)PlayerType.Government);
			} else if (voteMessageType == 0) {
				BoardManager.instance.moduleVoteToEnd.VoteDecline((int)PlayerType.Government);
			} else {
				UnityEngine.Debug.LogError("Unknown type of VoteToEnd message (" + voteMessageType + ")");
			}
			break;

		}
	}

	private bool IsValidPlayerIndex(int index) {
		// A null players list makes every index invalid.
		return BoardManager.instance.players != null && index >= 0 && index < BoardManager.instance.players.Count();
	}
}
