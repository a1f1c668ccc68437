/*
 * Picks a disaster and its penalty for a player, drawing from a table of 1000 pregenerated random
 * integers. In online play the table is seeded from the room seed, so clients that draw in the
 * same order get the same disasters; offline it is seeded from the clock. init first reweights the
 * five disaster chances by the landscape indicator the player has lowered most. It then draws a
 * value from 0 to 99, walks the cumulative weights to choose a type, adds a scaled extra to the
 * minimum penalty and shows the popup. Pay or Continue hands control back to the board.
 */
using UnityEngine;
using System.Globalization;

public class DisasterModule : MonoBehaviour {
  public enum DisasterType {
    FIRE_AND_HAZE,
    LANDSLIDE,
    SOCIAL_CONFLICT,
    FLOOD,
    TYPHOON
  }

  public Rect uiArea = new Rect();
  public Patch patch;
  public Player player;
  public DisasterType type;
  public int penalty;
  public string disasterName;
  /// <summary>
  /// Percent weights in the order init reads them: fire and haze, flood, social conflict,
  /// landslide, typhoon. This is not the DisasterType order.
  /// </summary>
  public int[] disasterProbabilities = new int[] {20, 20, 20, 20, 20};
  public GUIPopUpDisaster popUpDisaster;
  public int randomSeed = 123;
  public int[] randomValues;
  public int randomValuesIdx = 0;

  /// <summary>
  /// Returns the next table value and wraps to the start after the last entry, so draws repeat
  /// every table-length calls.
  /// </summary>
  private int GetRandom() {
    int res = randomValues[randomValuesIdx++];
    if (randomValuesIdx >= randomValues.Length) {
      randomValuesIdx = 0;
    }
    return res;
  }

  /// <summary>
  /// Maps a draw into [min, max) by remainder. For example, min 2, max 5 and raw 7 give 7 % 3 = 1,
  /// so the result is 3.
  /// </summary>
  private int GetRandom(int min, int max) {
    int res = GetRandom();
    res %= (max - min);
    return res + min;
  }

  /// <summary>
  /// Dividing by int.MaxValue gives a fraction from 0 up to below 1, which is then scaled into
  /// [min, max).
  /// </summary>
  private float GetRandom(float min, float max) {
    float res = (float)GetRandom() / int.MaxValue;
    res *= (max - min);
    return res + min;
  }

  // Use this for initialization
  void Start() {
    if (GameManager.instance.isOnlinePlay) {
      randomSeed = LidgrenNetworkManager.instance.GetRoomInfo().seed + 789;
    } else {
      randomSeed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));
    }
    Random.seed = randomSeed;
    randomValues = new int[1000];
    for (int i = 0; i < randomValues.Length; i++) {
      randomValues[i] = Random.Range(0, int.MaxValue);
    }
    // Reseeding from the clock after the table is filled takes later UnityEngine.Random calls off
    // the shared seed.
    Random.seed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));
  }

  // Update is called once per frame
  void Update() {

  }

  public void init(Patch patch, Player player) {
    this.patch = patch;
    this.player = player;
    RecalcProb();
    // Example with weights {10, 30, 10, 30, 20} and a draw of 45: 45 is not below 10, so 10 is
    // taken away to leave 35; 35 is not below 30, so 30 is taken away to leave 5; 5 is below 10,
    // so the result is social conflict.
    int randomValue = GetRandom() % 100;
    int val;
    if (randomValue < disasterProbabilities[0]) {
      type = DisasterType.FIRE_AND_HAZE;
      // Example with 6 patches, biodiversity 10 and turn 3: 30 - 4 + 3 = 29 extra.
      val = 5 * player.ownedPatch.Count - (int)(player.landscapeInfluenceData.biodifersity / 2.5f) + BoardManager.instance.gameTurn;
    } else  if ((randomValue -= disasterProbabilities[0]) < disasterProbabilities[1]) {
      type = DisasterType.FLOOD;
      val = 3 * player.ownedPatch.Count - (int)(player.landscapeInfluenceData.carbonStock / 10f) + BoardManager.instance.gameTurn;
    } else  if ((randomValue -= disasterProbabilities[1]) < disasterProbabilities[2]) {
      type = DisasterType.SOCIAL_CONFLICT;
      val = 5 * player.ownedPatch.Count - (int)(player.landscapeInfluenceData.biodifersity / 2.5f) + BoardManager.instance.gameTurn;
    } else  if ((randomValue -= disasterProbabilities[2]) < disasterProbabilities[3]) {
      type = DisasterType.LANDSLIDE;
      val = 3 * player.ownedPatch.Count - (int)(player.landscapeInfluenceData.carbonStock / 10f) + BoardManager.instance.gameTurn;
    } else {
      type = DisasterType.TYPHOON;
      val = 3 * player.ownedPatch.Count + BoardManager.instance.gameTurn;
    }
    // Turns the enum name into a display name; FIRE_AND_HAZE becomes "Fire And Haze".
    TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
    disasterName = myTI.ToTitleCase(type.ToString().ToLower().Replace("_", " "));
    penalty = DisasterDataManager.instance.disasterMinimumPenalty[(int)type];
    // The extra applies only from four owned patches upward and only when it is not negative, so
    // the minimum penalty is the floor.
    if (player.ownedPatch.Count >= 4 && val >= 0) {
      penalty += val;
    }
    popUpDisaster.Show(type, penalty);
  }

  /// <summary>
  /// Each delta is the player's influence divided by the landscape's initial value. The lowest
  /// delta, if negative and strictly lowest, picks the weighting; otherwise the even split is used.
  /// </summary>
  private void RecalcProb() {
    float carbonDelta = player.landscapeInfluenceData.carbonStock / BoardManager.instance.landscape.initialData.carbonStock;
    float biodiffDelta = player.landscapeInfluenceData.biodifersity / BoardManager.instance.landscape.initialData.biodifersity;
    float foodDelta = player.landscapeInfluenceData.foodSecurity / BoardManager.instance.landscape.initialData.foodSecurity;

    if (carbonDelta < 0 && carbonDelta < biodiffDelta && carbonDelta < foodDelta) {
      disasterProbabilities = new int[] {10, 30, 10, 30, 20 };
    } else if (biodiffDelta < 0 && biodiffDelta < carbonDelta && biodiffDelta < foodDelta) {
      disasterProbabilities = new int[] {35, 15, 15, 15, 20 };
    } else if (foodDelta < 0 && foodDelta < biodiffDelta && foodDelta < carbonDelta) {
      disasterProbabilities = new int[] {15, 15, 35, 15, 20 };
    } else {
      disasterProbabilities = new int[] {20, 20, 20, 20, 20 };
    }
  }

  public bool Pay() {
    // Control returns to the board only if the payment succeeds; on false the landing stays open.
    if (player.PayDisaster(penalty)) {
      BoardManager.instance.OnLandingDone();
      return true;
    }
    return false;
  }

  public void Continue() {
    BoardManager.instance.OnLandingDone();
  }
}
