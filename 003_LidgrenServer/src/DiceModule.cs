/*
 * Runs a three-dice roll. RollDice throws each die, counts the roll and fires onDiceRolling, then
 * a coroutine waits for every die to stop before it takes the faces. The faces come from the
 * physics dice, or from preset values stored by SetValue or SetDiceTransform, so a roll received
 * from another client shows the sender's outcome. After the total and tweens are shown, a local
 * player's throw settings and faces are sent to the other clients in online play. The dice are
 * then reset, and onDiceRolled and the board's OnDiceRolled run. Rolling is blocked until Reset
 * sets canRoll, because it starts false and each roll clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DiceModule : MonoBehaviour {
  /// <summary>
  /// Gate checked by RollDice; it starts false, so Reset must run before the first roll.
  /// </summary>
  public bool canRoll = false;
  public RollableDice[] dices;
  public UILabel totalLabel;
  public UITweener[] tweenerTotal;
  public UITweener[] tweenerTriple;
  public int diceFace1 = 1;
  public int diceFace2 = 2;
  public int diceFace3 = 3;
  public int rollCount = 0;
  /// <summary>
  /// A value of -1 in all three presets means no preset, and WaitForReady then reads the physics
  /// dice instead.
  /// </summary>
  private int preV1 = 0;
  private int preV2 = 0;
  private int preV3 = 0;

  public List<EventDelegate> onDiceRolling = new List<EventDelegate>();
  public List<EventDelegate> onDiceRolled = new List<EventDelegate>();

  public int diceResult {
    get {
      return diceFace1 + diceFace2 + diceFace3;
    }
  }

  /// <summary>
  /// True on a triple such as 4, 4, 4, but only while fewer than two rolls have been made; Reset
  /// sets rollCount back to zero.
  /// </summary>
  public bool isRollAgain {
    get {
      if (rollCount >= 2) return false;
      return (diceFace1 == diceFace2 && diceFace2 == diceFace3);
    }
  }

  // Use this for initialization
  void Start() {
    diceFace1 = -1;
    preV1 = -1;
    preV2 = -1;
    preV3 = -1;
    HideUI();
  }

  // Update is called once per frame
  void Update() {

  }

  /// <summary>
  /// Re-arms the module for a new turn by clearing the roll counter and the presets and setting
  /// canRoll, so RollDice accepts the next call.
  /// </summary>
  public void Reset() {
    rollCount = 0;
    for (int i = 0; i < dices.Length; i++) {
      dices[i].ResetPosition();
    }
    totalLabel.text = string.Empty;
    preV1 = -1;
    preV2 = -1;
    preV3 = -1;
    canRoll = true;
  }

  public void ShowUI() {
  }

  public void HideUI() {
  }

  public void RollDice() {
    if (canRoll) {
      // Clearing the gate first makes repeated calls do nothing until Reset runs.
      canRoll = false;
      for (int i = 0; i < dices.Length; i++) {
        dices[i].Throw();
      }
      rollCount++;
      EventDelegate.Execute(onDiceRolling);
      StartCoroutine(WaitForReady());
    }
  }

  public void SetValue(int v1, int v2, int v3) {
    preV1 = v1;
    preV2 = v2;
    preV3 = v3;
  }

  /// <summary>
  /// Replays a throw: each die is reset and then given the sent rotation and force, and the faces
  /// are stored as presets so the shown result matches the sender however the physics settles.
  /// Indices 0 to 2 are used, so dices needs at least three entries.
  /// </summary>
  public void SetDiceTransform(
    Vector3 dice0Rot, Vector3 dice0ForcePos, Vector3 dice0ForcePow,
    Vector3 dice1Rot, Vector3 dice1ForcePos, Vector3 dice1ForcePow,
    Vector3 dice2Rot, Vector3 dice2ForcePos, Vector3 dice2ForcePow,
    float val1, float val2, float val3) {
    dices[0].ResetPosition();
    dices[0].transform.eulerAngles = dice0Rot;
    dices[0].forceLocation = dice0ForcePos;
    dices[0].forcePower = dice0ForcePow;

    dices[1].ResetPosition();
    dices[1].transform.eulerAngles = dice1Rot;
    dices[1].forceLocation = dice1ForcePos;
    dices[1].forcePower = dice1ForcePow;

    dices[2].ResetPosition();
    dices[2].transform.eulerAngles = dice2Rot;
    dices[2].forceLocation = dice2ForcePos;
    dices[2].forcePower = dice2ForcePow;

    SetValue((int)val1, (int)val2, (int)val3);
  }

  private IEnumerator WaitForReady() {
    // The one-second wait gives the dice time to start moving before their rolling flags are
    // polled.
    yield return new WaitForSeconds(1f);

    bool done = false;

    // Polls once per frame until no die reports rolling.
    while (!done) {
      yield return null;
      done = true;
      for (int i = 0; i < dices.Length; i++) {
        done = done && !dices[i].rolling;
      }
    }

    if (preV1 == -1 && preV2 == -1 && preV3 == -1) {
      diceFace1 = dices[0].value;
      diceFace2 = dices[1].value;
      diceFace3 = dices[2].value;
    } else {
      diceFace1 = preV1;
      diceFace2 = preV2;
      diceFace3 = preV3;
    }

    totalLabel.text = string.Empty + diceResult;
    for (int i = 0; i < tweenerTotal.Length; i++) {
      tweenerTotal[i].PlayForward();
    }

    if (isRollAgain) {
      for (int i = 0; i < tweenerTriple.Length; i++) {
        tweenerTriple[i].PlayForward();
      }
    }

    // Only a roll made on this machine is broadcast, so a roll replayed from the network is not
    // sent back out.
    if (GameManager.instance.isOnlinePlay && !BoardManager.instance.currentPlayer.isNetwork) {
      LidgrenNetworkManager.instance.SendDiceAnimation(
        BoardManager.instance.currentPlayer,
        dices[0].initialRotation, dices[0].forceLocation, dices[0].forcePower,
        dices[1].initialRotation, dices[1].forceLocation, dices[1].forcePower,
        dices[2].initialRotation, dices[2].forceLocation, dices[2].forcePower,
        diceFace1, diceFace2, diceFace3
      );
    }

    // The short pause leaves the total visible before the dice are cleared and the callbacks run.
    yield return new WaitForSeconds(0.3f);

    for (int i = 0; i < dices.Length; i++) {
      dices[i].ResetPosition();
    }

    EventDelegate.Execute(onDiceRolled);
    BoardManager.instance.OnDiceRolled();
  }

}
