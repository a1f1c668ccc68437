/*
 * Stands in for a remote player by replaying that player's actions from a per-player queue of
 * network messages. Each game event starts one or more waiting coroutines. A waiter reads a
 * message only when the one at the front of the queue has the type it expects and the player is
 * connected, then hands it to ReadMessage. ReadMessage applies the action to BoardManager's
 * modules and, for actions that can repeat in a phase, restarts the wait for that type. Events
 * that need no decision, such as rent, pay-on-invest and fund cards, are resolved locally at once.
 * Update also watches the remote player's connection while it is their turn. If they stay
 * disconnected for 30 seconds, they are declared bankrupt and a popup explains it.
 */
using LidgrenServer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NetworkInput : BasePlayerInput
{
    /// <summary>
    /// Set to the player index in Initialize; -1 until then.
    /// </summary>
    public int networkPlayerId = -1;
    private const float MAX_WAIT_DISCONNECTED = 30f;

    private int signalReinvest;
    
    /// <summary>
    /// The queue is owned by LidgrenNetworkManager and filled from the network; only the front
    /// message is ever examined, so a message of a type nobody is waiting for blocks all others
    /// behind it.
    /// </summary>
    private Queue<GameDataMessage> messageChannel;


	public bool onTurn;
    public float disconnectedCountDown;
    void Start()
    {
        // The countdown starts very large so it cannot expire before StartTurn or a connected
        // frame resets it to MAX_WAIT_DISCONNECTED.
        disconnectedCountDown = int.MaxValue;
    }

    void Update()
    {
        // Development builds only: holding Q prints every message type still queued for this
        // player.
        if (Debug.isDebugBuild && player != null && Input.GetKey(KeyCode.Q))
        {
            Debug.Log("");
            Debug.Log("Queue player: " + player.playerName + " (" + player.playerIndex + ")");

            Debug.Log("queue count: " + messageChannel.Count);
            Queue<GameDataMessage>.Enumerator iter = messageChannel.GetEnumerator();
            int i = 0;
            while(iter.MoveNext())
            {
                Debug.Log("Message " + i + ": " + iter.Current.Type);
                i++;
            }
            Debug.Log("");
        }

        // The disconnect countdown runs only during this player's turn. Any connected frame
        // refills it to 30 seconds. Bankrupt players are skipped. It uses unscaled time so a
        // changed time scale does not stretch the wait.
        if (BoardManager.instance.currentPlayer == this.player)
        {
            if(GameManager.instance.IsConnectedPlayers[player.playerColorIndex])
            {
                disconnectedCountDown = MAX_WAIT_DISCONNECTED;
            }
            else if (player.isBankrupt == false)
            {
                disconnectedCountDown -= Time.unscaledDeltaTime;
                if (disconnectedCountDown <= 0)
                {
                    StopAllCoroutines();
                    // Checks whether the disconnected player is the room creator; if so, the game
                    // is flagged to end, and the popup text says the server left rather than a
                    // client.
                    bool isHost = LidgrenNetworkManager.instance.GetUserByColorIdx(player.playerColorIndex).Id == LidgrenNetworkManager.instance.currentRoom.Creator.Id;
                    if (isHost)
                    {
                        BoardManager.instance.forcedEndGame = true;
                    }

                    // The bankruptcy coroutine is started but not awaited, so OnFinishTurn runs in
                    // the same frame.
                    StartCoroutine(BoardManager.instance.DeclareBancrupt(player));
                    BoardManager.instance.OnFinishTurn();

                    string message = string.Empty;
                    if (isHost)
                    {
                        message = Localization.Get("window.popup.disconnect.server");
                    }
                    else
                    {
                        message = Localization.Get("window.popup.disconnect.client");
                    }
                    // The localized text carries a [PLAYER] placeholder that is replaced with the
                    // disconnected player's name.
                    message = message.Replace("[PLAYER]", player.playerName);
                    BoardManager.instance.moduleConfirmation.ShowMessage(Localization.Get("window.popup.disconnect.title"),
                        message, Localization.Get("ui.general.label.ok"), new EventDelegate(DisconnectPopupClosed));
                    BoardManager.instance.moduleConfirmation.SetCountdown(5f);
                }
            }
        }

        // Vote-to-end messages are handled here as soon as they reach the front of the queue,
        // without any waiting coroutine, so a vote can arrive at any point in the game.
        if(messageChannel != null && messageChannel.Count > 0 && messageChannel.Peek().Type == GameDataMessageType.VoteToEnd)
        {
            ReadMessage();
        }
    }

    public void DisconnectPopupClosed()
    {

    }

    public override void Initialize(int playerIndex)
    {
        base.Initialize(playerIndex);
        this.networkPlayerId = playerIndex;
        // The queue is fetched by the same index passed to the base, tying this input to that
        // player's network stream.
        this.messageChannel = LidgrenNetworkManager.instance.LogicQueues[playerIndex];
    }

    /// <summary>
    /// Several of these can wait at once for different types. Each checks the front of the queue
    /// every frame and does nothing until the types match and the player is connected, so while the
    /// player is disconnected their queued actions are held back. It reads exactly one message,
    /// then ends.
    /// </summary>
    IEnumerator WaitForSpecificMessage(GameDataMessageType type)
    {
        Debug.Log("Start waiting for message of type " + type);
        while (messageChannel == null || messageChannel.Count == 0 || messageChannel.Peek().Type != type 
            || GameManager.instance.IsConnectedPlayers[player.playerColorIndex] == false)
        {
            yield return null;
        }
        ReadMessage();
        Debug.Log("End waiting for message of type " + type);
    }

    /// <summary>
    /// Dequeues unconditionally, so it is called only once a message is known to be at the front.
    /// </summary>
    void ReadMessage()
    {
        GameDataMessage message = messageChannel.Dequeue();
        Debug.Log("message read: " + message.Type);
        switch (message.Type)
        {
            case GameDataMessageType.RollDice:
                List<float> forces = GameDataMessageUtil.GetMessage<List<float>>(message);
                // The payload must hold at least 30 floats: nine Vector3 values from indices 0 to
                // 26, then three single values at 27, 28 and 29, replayed into the dice before
                // rolling.
                if (forces == null || forces.Count < 30)
                {
                    Debug.LogError("Malformed RollDice message");
                    break;
                }
                BoardManager.instance.dice.SetDiceTransform(
                    new Vector3(forces[0], forces[1], forces[2]),
                    new Vector3(forces[3], forces[4], forces[5]),

                    new Vector3(forces[6], forces[7], forces[8]),
                    new Vector3(forces[9], forces[10], forces[11]),

                    new Vector3(forces[12], forces[13], forces[14]),
                    new Vector3(forces[15], forces[16], forces[17]),

                    new Vector3(forces[18], forces[19], forces[20]),
                    new Vector3(forces[21], forces[22], forces[23]),

                    new Vector3(forces[24], forces[25], forces[26]),
                    forces[27], forces[28], forces[29]);
                BoardManager.instance.dice.RollDice();
                break;
            case GameDataMessageType.TakeLoan:
                int amount = GameDataMessageUtil.GetMessage<int>(message);
                BoardManager.instance.moduleLoan.TakeLoan(amount);
                // After a loan, the mortgage state is re-entered so the player can take further
                // action if cash is still below zero.
                BoardManager.instance.OnMortaging();
                break;
            case GameDataMessageType.Trade:
                break;
            case GameDataMessageType.BuyLand:
                int patchBoughtIndex = GameDataMessageUtil.GetMessage<int>(message);
                BoardManager.instance.moduleBuy.Buy(patchBoughtIndex);
                break;
            case GameDataMessageType.Reinvest:
                bool yes = GameDataMessageUtil.GetMessage<bool>(message);
                if (yes) BoardManager.instance.moduleInvest.Reinvest();
                else BoardManager.instance.moduleInvest.SkipReinvest();

                // The wait is restarted after each answer, so a further Reinvest message in the
                // same phase is also read.
                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.Reinvest));
                break;
            case GameDataMessageType.EndTurn:
                BoardManager.instance.OnLandingDone();
                BoardManager.instance.OnFinishTurn();
                // Stopping all coroutines afterwards drops any waits still pending from this
                // phase, such as BuyLand.
                StopAllCoroutines();
                break;
            case GameDataMessageType.SynchPlayer:
                List<PlayerData> synchPlayerInfo = GameDataMessageUtil.GetMessage<List<PlayerData>>(message);
                if (synchPlayerInfo == null)
                {
                    Debug.LogError("Malformed SynchPlayer message");
                    break;
                }
                // Only as many players are synced as both the message and the board have, so a
                // longer or shorter list does not index past either one.
                int synchPlayerCount = Mathf.Min(synchPlayerInfo.Count, BoardManager.instance.players.Count());
                for (int i = 0; i < synchPlayerCount; ++i)
                {
                    BoardManager.instance.players[i].SynchInfo(synchPlayerInfo[i]);
                }
                break;
            case GameDataMessageType.AuctionStart:
                Tuple<int, List<int>> auction = GameDataMessageUtil.GetMessage<Tuple<int, List<int>>>(message);
                // First is the selling player's index, and Second lists indices into that player's
                // ownedPatch; both are range-checked before any patch is looked up.
                if (auction == null || auction.Second == null
                    || auction.First < 0 || auction.First >= BoardManager.instance.players.Count())
                {
                    Debug.LogError("Malformed AuctionStart message");
                    break;
                }
                int[] sell = auction.Second.ToArray();
                Patch[] patches = new Patch[sell.Length];

                Player pl = BoardManager.instance.players[auction.First];
                bool validSell = true;
                for (int i = 0; i < sell.Length; ++i)
                {
                    if (sell[i] < 0 || sell[i] >= pl.ownedPatch.Count)
                    {
                        validSell = false;
                        break;
                    }
                    patches[i] = pl.ownedPatch[sell[i]];
                }
                if (!validSell)
                {
                    Debug.LogError("Malformed AuctionStart message");
                    break;
                }

                BoardManager.instance.moduleSellInvestment.guiAuction.Initialize(pl, patches);
                // Raise, update and skip messages can then arrive in any order, and each handler
                // rearms its own wait.
                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionRaise));
                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionUpdate));
                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionSkip));
                break;
            case GameDataMessageType.AuctionRaise:
                // Only the host applies a raise. Other clients drop the message but still rearm
                // the wait, so the queue keeps moving.
                if (LidgrenNetworkManager.instance.IsHost() == true)
                {
                    Tuple<int, float> raisebid = GameDataMessageUtil.GetMessage<Tuple<int, float>>(message);
                    Debug.Log("TryRaise! " + raisebid.First + ", " + raisebid.Second);
                    BoardManager.instance.moduleSellInvestment.guiAuction.RaisePlayer(raisebid.First, raisebid.Second);
                }
                else
                {
                    //this object doesn't need to read other player action. The action will be delivered from the host.
                }

                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionRaise));
                break;
            case GameDataMessageType.AuctionUpdate:
                int updateSelectedPlayer = GameDataMessageUtil.GetMessage<int>(message);
                BoardManager.instance.moduleSellInvestment.guiAuction.UpdateProcessByNetwork(updateSelectedPlayer);

                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionUpdate));
                break;
            case GameDataMessageType.AuctionSkip:
                int skipPlayerIndex = GameDataMessageUtil.GetMessage<int>(message);
                BoardManager.instance.moduleSellInvestment.guiAuction.SkipPlayer(skipPlayerIndex);

                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionSkip));
                break;
            case GameDataMessageType.SuggestPolicy:
                List<int> suggestion = GameDataMessageUtil.GetMessage<List<int>>(message);
                // A payload of -1 withdraws this player's request and needs no more values. Any
                // other request needs at least three values: the policy kind at 0, where 0 is
                // subsidy, 1 income tax, 2 ban and 3 none of these; the asset type at 1; and the
                // patch type at 2.
                if (suggestion == null || suggestion.Count == 0 || (suggestion[0] != -1 && suggestion.Count < 3))
                {
                    Debug.LogError("Malformed SuggestPolicy message");
                }
                else if(suggestion[0] == -1)
                {
                    BoardManager.instance.moduleWhiteboard.playerRequests[player.playerIndex] = null;
                }
                else
                {
                    WhiteboardModule.WhiteboardData newRequest = new WhiteboardModule.WhiteboardData();

                    switch(suggestion[0])
                    {
                        case 0:
                            newRequest.isSubsidy = true;
                            newRequest.isIncomeTax = false;
                            newRequest.isBan = false;
                            break;
                        case 1:
                            newRequest.isSubsidy = false;
                            newRequest.isIncomeTax = true;
                            newRequest.isBan = false;
                            break;
                        case 2:
                            newRequest.isSubsidy = false;
                            newRequest.isIncomeTax = false;
                            newRequest.isBan = true;
                            break;
                        case 3:
                            newRequest.isSubsidy = false;
                            newRequest.isIncomeTax = false;
                            newRequest.isBan = false;
                            break;
                    }

                    newRequest.data = new AssetData();

                    // Patch.PatchType.COUNT marks a request about land without a specific patch
                    // type, so the lookup by asset type alone is used.
                    Patch.PatchType patchType = (Patch.PatchType)suggestion[2];
                    AssetData data;

                    //for Patch.PatchType.COUNT, use getAsset(type) for getting land data
                    if (patchType == Patch.PatchType.COUNT)
                    {
                        data = AssetDataManager.instance.getAsset((AssetData.AssetType)suggestion[1]);
                    }
                    else
                    {
                        data = AssetDataManager.instance.getAsset((AssetData.AssetType)suggestion[1], patchType);
                    }

                    newRequest.data.SetData(data);
                    newRequest.data.patchType = patchType;

                    BoardManager.instance.moduleWhiteboard.playerRequests[player.playerIndex] = newRequest;
                }

                StartCoroutine(WaitForSpecificMessage(GameDataMessageType.SuggestPolicy));
                break;
			case GameDataMessageType.VoteToEnd:
                Debug.Log("Read vote to end message");
                int vote = GameDataMessageUtil.GetMessage<int>(message);
                // -1 opens a vote started by this player, 1 records acceptance, 0 a decline, and
                // any other value is only logged.
                if(vote == -1)
                {
                    BoardManager.instance.moduleVoteToEnd.StartVote(player.playerIndex);
                }
                else if(vote == 1) //sender accept
                {
                    BoardManager.instance.moduleVoteToEnd.VoteAccept(player.playerIndex);
                }
                else if(vote == 0)
                {
                    BoardManager.instance.moduleVoteToEnd.VoteDecline(player.playerIndex);
                }
                else
                {
                    Debug.LogError("Unknown type of VoteToEnd message (" + vote + ")");
                }
                break;
        }
    }

    public override void OnRandomizePosition()
    {
        
    }

    public override void StartTurn() 
    {
        // At turn start the remote player may either post a policy suggestion or roll, so both
        // waits run side by side; the disconnect countdown is also refilled.
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.SuggestPolicy));
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.RollDice));
        disconnectedCountDown = MAX_WAIT_DISCONNECTED;
        
    }

    public override void EndTurn()
    {
        
    }

    public override void OnMortaging()
    {
        base.OnMortaging();
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.TakeLoan));
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.AuctionStart));

    }

    public override void OnLanding()
    {
        // Stopping everything first cancels the waits from earlier in the turn, such as dice and
        // policy, before waiting for either a land purchase or the end of the turn.
        StopAllCoroutines();
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.BuyLand));
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.EndTurn));
    }

    public override void OnPayOnInvest()
    {
        // Payments that need no choice are settled at once on this machine instead of waiting for
        // a message.
        BoardManager.instance.modulePayOnInvest.Pay();
    }

    public override void OnStartRent()
    {
        BoardManager.instance.moduleRent.Pay();
    }

    public override void OnStartReinvest()
    {
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.Reinvest));
    }

    public override void OnDisaster()
    {
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.EndTurn));
    }

    public override void OnFundCard()
    {
        BoardManager.instance.moduleFundCard.Continue();
    }

    public override void OnFinishTurn()
    {
        // After the turn ends, the next message expected from this player is the sync of player
        // data, and the disconnect countdown is refilled.
        StartCoroutine(WaitForSpecificMessage(GameDataMessageType.SynchPlayer));
		disconnectedCountDown = MAX_WAIT_DISCONNECTED;
	}
}
