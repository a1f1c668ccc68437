/*
 * Runs a rule-driven government that sets or withdraws policies in PolicyManager from board
 * measurements on each turn. StartTurn first totals income, the ratio of the government's CSRfund
 * to total cash, and asset investment across joined players and the government. It then gives each
 * rule a random roll against a chance set by govType before calling it. Each rule keeps the policy
 * object it added: while its condition holds, it re-adds the policy when that reference is null or
 * no longer in activePolicies. Once the condition lapses, it removes the policy from
 * activePolicies and activePoliciesNew at the same index. Online, each add and each successful
 * removal is sent with SendGovAction, and StartTurn ends with moduleGovInf.Done and
 * SendEndGovTurn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LidgrenServer;
using System.Linq;

public class GovAIInput : BaseGovInput {

	/// <summary>
	/// Bounds for every policy's turnDuration; Unity's integer Random.Range excludes the upper
	/// bound, so durations come out as 3, 4 or 5 turns.
	/// </summary>
	public const int MIN_POLICY_CYCLE = 3;
	public const int MAX_POLICY_CYCLE = 6;

	/// <summary>
	/// Each field holds the object returned by AddPolicy for one rule, so later turns can find it
	/// again with IndexOf; null means nothing is tracked. rule4PolicyB1-B3 and rule5PolicyA1-A5
	/// unlock one by one as rule4Count and rule5Count grow.
	/// </summary>
	public GovernmentPolicy rule1Policy = null;
	public GovernmentPolicy rule2Policy = null;
	public GovernmentPolicy rule3PolicyA = null;
	public GovernmentPolicy rule3PolicyB = null;
	public GovernmentPolicy rule4PolicyA1 = null;
	public GovernmentPolicy rule4PolicyA2 = null;
	public GovernmentPolicy rule4PolicyB1 = null;
	public GovernmentPolicy rule4PolicyB2 = null;
	public GovernmentPolicy rule4PolicyB3 = null;
	public GovernmentPolicy rule5PolicyA1 = null;
	public GovernmentPolicy rule5PolicyA2 = null;
	public GovernmentPolicy rule5PolicyA3 = null;
	public GovernmentPolicy rule5PolicyA4 = null;
	public GovernmentPolicy rule5PolicyA5 = null;

	/// <summary>
	/// Recomputed at each StartTurn. income is cash plus assetValue of joined players, plus
	/// government cash. communityWelfare ends as CSRfund divided by total cash. actorTotalIncome
	/// sums the investation of assets on joined players' owned patches.
	/// </summary>
	public int income = 0;
	public float communityWelfare = 0;
	public int actorTotalIncome = 0;


	public int giveInfluenceChance = 20;
	public int giveTaxChance = 50;

	/// <summary>
	/// Escalation counters for rules 4 and 5. They start at 1, rise by one each time the first
	/// policy of the chain is added, and fall back to 1 when the rule's condition lapses.
	/// </summary>
	public int rule4Count = 1;
	public int rule5Count = 1;

	public int govType = 1;

	// Use this for initialization
	void Start () {
		// Clears every tracked policy reference and resets both counters, so rules start with
		// nothing to remove and chains start at their first policy.
		rule1Policy = rule2Policy = rule3PolicyA = rule3PolicyB =
		rule4PolicyA1 = rule4PolicyA1 = rule4PolicyA2 = rule4PolicyB1 = rule4PolicyB2 = rule4PolicyB3 =
		rule5PolicyA1 = rule5PolicyA2 = rule5PolicyA3 = rule5PolicyA4 = rule5PolicyA5 = null;

		rule4Count = 1;
		rule5Count = 1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//Event
	public override void StartTurn ()
	{
		base.StartTurn ();



		// These fields are accumulated with +=, so without this reset each turn would add onto the
		// previous turn's sums.
		this.income = 0;
		this.communityWelfare = 0;
		this.actorTotalIncome = 0;
		foreach (Player p in BoardManager.instance.players) {
			if (p.isJoinGame) {
				this.income += p.wallet.cash;
				this.income += p.assetValue;

				// Here communityWelfare holds only total cash, players' and government's. After the
				// loop, dividing CSRfund by it turns it into a ratio.
				this.communityWelfare += p.wallet.cash;
				// Each owned patch adds its asset's investation; two patches worth 40 and 60 add
				// 100.
				int for_i_Control = p.ownedPatch.Count;
				for (int i = 0; i < for_i_Control; i++) {
					this.actorTotalIncome += p.ownedPatch [i].asset.investation;
				}
			}
		
		}

		// The government counts toward income and total cash but not toward actorTotalIncome.
		this.income += this.gov.wallet.cash;
		this.communityWelfare += this.gov.wallet.cash;
		// E.g. a CSRfund of 50 over total cash of 1000 leaves communityWelfare at 0.05.
		this.communityWelfare = this.gov.CSRfund / this.communityWelfare;

		// Random.Range(0, 100) yields 0 to 99, so a chance of 100 always passes, 70 passes for 70
		// of the 100 values and 30 for 30. Each rule rolls on its own. A type-2 or other
		// government may run some rules and skip others in one turn, and a skipped rule leaves its
		// policies untouched.
		int chance = this.govType == 1 ? 100 : this.govType == 2 ? 70 : 30;
		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule1 ();

		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule2 ();

		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule3 ();
		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule4 ();
		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule5 ();
		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule6 ();
		if (UnityEngine.Random.Range (0, 100) < chance)
			CalculateRule7 ();

		
		// Called only after every rule has run, so this turn's policy changes are already in
		// PolicyManager when the module is told the turn is done.
		BoardManager.instance.moduleGovInf.Done ();
		if (GameManager.instance.isOnlinePlay) {
			LidgrenNetworkManager.instance.SendEndGovTurn();
		}
	}

	/// <summary>
	/// Keeps one policy while total income is below playerNumber * 100 + 200 (with 4 players, under
	/// 600) and withdraws it once income reaches that level.
	/// </summary>
	private void CalculateRule1(){
		if (this.income < (GameManager.instance.playerNumber * 100) + 200) {
			// A tracked policy that is no longer found in activePolicies counts as absent, so a
			// fresh one is built.
			if (this.rule1Policy == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule1Policy) == -1) {
				this.rule1Policy = null;
				// Draws up to 10 random asset entries and keeps the first that is not EMPTY, is a
				// development asset and has a patch type present on the board. If all 10 fail, no
				// policy is added and the rule tries again on a later turn.
				int iter = 10;
				AssetData targetAsset;
				do {
					targetAsset = AssetDataManager.instance.assetDatas[UnityEngine.Random.Range(0, AssetDataManager.instance.assetDatas.Length)];
					if (targetAsset.type == AssetData.AssetType.EMPTY || !targetAsset.isDevelopmentAsset || BoardManager.instance.existPatchTypes.Contains(targetAsset.patchType)==false ) {
						targetAsset = null;
					}
					iter--;
				}while(iter>0 && targetAsset == null);

				if (targetAsset != null) {
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = targetAsset.type;
					data.patchTypeConstraint = new List<Patch.PatchType> ();
					data.isAllAsset = false;
					// buyPrice -10 with isPercentage set, aimed at the chosen asset type only
					// (isAllAsset false, empty patchTypeConstraint).
					data.buyPrice = -10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = false;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
					
					// AddPolicy returns a collection whose first item is the instance kept for
					// later IndexOf lookups. Online, index -1 fits GovNetworkInput.ReadMessage,
					// where only an in-range index removes and only a non-null policy adds.
					this.rule1Policy = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
			}
		} else if (this.rule1Policy != null) {
			// Removing at the same index from both lists keeps activePolicies and
			// activePoliciesNew aligned position by position. The index sent with a null policy
			// makes peers remove that same slot.
			int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule1Policy);
			if (index != -1) {
				PolicyManager.Instance.activePolicies.RemoveAt(index);
				PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(index, null);
				}
				PolicyManager.Instance.SetDirty();
			}
			// Cleared even when IndexOf found nothing, so the rule starts fresh if its condition
			// returns.
			this.rule1Policy = null;
		}
	}

	/// <summary>
	/// Same pattern as rule 1, but triggered while communityWelfare (the CSRfund-to-cash ratio) is
	/// below 20% of actorTotalIncome; with actorTotalIncome 500, the ratio must be under 100. The
	/// policy uses buyPrice +10 with goesToCommunity set.
	/// </summary>
	private void CalculateRule2(){
		if (this.communityWelfare < (0.2f * this.actorTotalIncome)) {
			if (this.rule2Policy == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule2Policy) == -1) {
				this.rule2Policy = null;
				int iter = 10;
				AssetData targetAsset;
				do {
					targetAsset = AssetDataManager.instance.assetDatas[UnityEngine.Random.Range(0, AssetDataManager.instance.assetDatas.Length)];
					if (targetAsset.type == AssetData.AssetType.EMPTY || !targetAsset.isDevelopmentAsset || BoardManager.instance.existPatchTypes.Contains(targetAsset.patchType)==false ) {
						targetAsset = null;
					}
					iter--;
				}while(iter>0 && targetAsset == null);
				
				if (targetAsset != null) {
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = targetAsset.type;
					data.patchTypeConstraint = new List<Patch.PatchType> ();
					data.isAllAsset = false;
					data.buyPrice = 10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = true;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
					
					this.rule2Policy = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
			}
		} else if (this.rule2Policy != null) {
			int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule2Policy);
			if (index != -1) {
				PolicyManager.Instance.activePolicies.RemoveAt(index);
				PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(index, null);
				}
				PolicyManager.Instance.SetDirty();
			}
			this.rule2Policy = null;
		}
	}

	/// <summary>
	/// Two independent carbonStock thresholds: below 300 adds a CARBON policy, below 800 a LOGGING
	/// ban with banProbability 100. At 250 both are kept, at 500 only the logging ban (the CARBON
	/// policy is withdrawn), and at 900 neither.
	/// </summary>
	private void CalculateRule3(){
		if (BoardManager.instance.landscape.data.carbonStock < 300) {
			if (this.rule3PolicyA == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule3PolicyA) == -1) {

				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.CARBON;
				data.patchTypeConstraint = new List<Patch.PatchType> ();
				data.isAllAsset = false;
				data.buyPrice = -10; //10%
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = false;
				data.banProbability = 0;
				data.turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);

				this.rule3PolicyA = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}
		} else if (this.rule3PolicyA != null) {
			int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule3PolicyA);
			if (index != -1) {
				PolicyManager.Instance.activePolicies.RemoveAt(index);
				PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(index, null);
				}
				PolicyManager.Instance.SetDirty();
			}
			this.rule3PolicyA = null;
		}

		if (BoardManager.instance.landscape.data.carbonStock < 800) {
			if (this.rule3PolicyB == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule3PolicyB) == -1) {
				
				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.LOGGING;
				data.patchTypeConstraint = new List<Patch.PatchType> ();
				data.isAllAsset = false;
				data.buyPrice = -10; //10%
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = true;
				data.banProbability = 100;
				data.turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
				
				this.rule3PolicyB = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}
		} else if (this.rule3PolicyB != null) {
			int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule3PolicyB);
			if (index != -1) {
				PolicyManager.Instance.activePolicies.RemoveAt(index);
				PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(index, null);
				}
				PolicyManager.Instance.SetDirty();
			}
			this.rule3PolicyB = null;
		}
	}


	/// <summary>
	/// Biodiversity bands. In (20, 40] the rule keeps RUBBER_AGROFORREST and CDM policies. At 20 or
	/// below it bans PADDY, then MAIZE, then SOYBEAN in escalating steps. Outside each band that
	/// band's policies are withdrawn, so crossing 20 swaps one set for the other.
	/// </summary>
	private void CalculateRule4(){
		if (BoardManager.instance.landscape.data.biodifersity > 20 && BoardManager.instance.landscape.data.biodifersity <= 40 ) {
			// Any value above 20 resets the escalation (the later else does it too), so a later
			// drop to 20 or below starts again with PADDY only.
			this.rule4Count = 1;

			if (this.rule4PolicyA1 == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule4PolicyA1) == -1) {
				
				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.RUBBER_AGROFORREST;
				data.patchTypeConstraint = new List<Patch.PatchType> (); 
				data.isAllAsset = false;
				data.buyPrice = -10; //10%
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = false;
				data.banProbability = 0;
				data.turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
				
				this.rule4PolicyA1 = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}

			if (this.rule4PolicyA2 == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule4PolicyA2) == -1) {
				
				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.CDM;
				data.patchTypeConstraint = new List<Patch.PatchType> (); 
				data.isAllAsset = false;
				data.buyPrice = -10; //10%
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = false;
				data.banProbability = 0;
				data.turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
				
				this.rule4PolicyA2 = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}

		}else {
			if (this.rule4PolicyA1 != null) {
				int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyA1);
				if (index != -1) {
					PolicyManager.Instance.activePolicies.RemoveAt(index);
					PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(index, null);
					}
					PolicyManager.Instance.SetDirty();
				}
				this.rule4PolicyA1 = null;
			}

			if (this.rule4PolicyA2 != null) {
				int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyA2);
				if (index != -1) {
					PolicyManager.Instance.activePolicies.RemoveAt(index);
					PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(index, null);
					}
					PolicyManager.Instance.SetDirty();
				}
				this.rule4PolicyA2 = null;
			}


		}

		if (BoardManager.instance.landscape.data.biodifersity <= 20) {
			// One duration is drawn per pass and shared by every ban added in it.
			int turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
			// count is read before rule4Count is bumped, so a newly unlocked ban appears only on a
			// later pass. From 1: the first pass adds PADDY and sets the counter to 2. The next
			// pass reads 2 and adds MAIZE. The counter reaches 3, unlocking SOYBEAN, only on a
			// pass where PADDY had to be re-added.
			int count = this.rule4Count;

			// Runs whenever rule4PolicyB1 is null or not in activePolicies, since count is never
			// below 1. This is the only place rule4Count grows.
			if(count>=1 && this.rule4PolicyB1 == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule4PolicyB1) == -1)
			{
				this.rule4Count++;
				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.PADDY;
				data.patchTypeConstraint = new List<Patch.PatchType> ();
				data.isAllAsset = false;
				data.buyPrice = -10; 
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = true;
				data.banProbability = 100;
				data.turnDuration = turnDuration;
				
				this.rule4PolicyB1 = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}

			if (count >= 2 && (this.rule4PolicyB2 == null || PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyB2) == -1)) {
				
				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.MAIZE;
				data.patchTypeConstraint = new List<Patch.PatchType> ();
				data.isAllAsset = false;
				data.buyPrice = -10; 
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = true;
				data.banProbability = 100;
				data.turnDuration = turnDuration;
				
				this.rule4PolicyB2 = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}

			if (count >= 3 && (this.rule4PolicyB3 == null || PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyB3) == -1)) {
				
				GovernmentPolicy data = new GovernmentPolicy ();
				data.assetType = AssetData.AssetType.SOYBEAN;
				data.patchTypeConstraint = new List<Patch.PatchType> ();
				data.isAllAsset = false;
				data.buyPrice = -10; 
				data.returnInvest = 0;
				data.isPercentage = true;
				data.goesToCommunity = false;
				data.isBan = true;
				data.banProbability = 100;
				data.turnDuration = turnDuration;
				
				this.rule4PolicyB3 = PolicyManager.Instance.AddPolicy (data) [0];
				if (GameManager.instance.isOnlinePlay) {
					LidgrenNetworkManager.instance.SendGovAction(-1, data);
				}
			}
		}else {
			// Above 20 the chain restarts at 1 and all three bans are withdrawn.
			this.rule4Count = 1;
			if (this.rule4PolicyB1 != null) {
				int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyB1);
				if (index != -1) {
					PolicyManager.Instance.activePolicies.RemoveAt(index);
					PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(index, null);
					}
					PolicyManager.Instance.SetDirty();
				}
				this.rule4PolicyB1 = null;
			}
			
			if (this.rule4PolicyB2 != null) {
				int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyB2);
				if (index != -1) {
					PolicyManager.Instance.activePolicies.RemoveAt(index);
					PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(index, null);
					}
					PolicyManager.Instance.SetDirty();
				}
				this.rule4PolicyB2 = null;
			}

			if (this.rule4PolicyB3 != null) {
				int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule4PolicyB3);
				if (index != -1) {
					PolicyManager.Instance.activePolicies.RemoveAt(index);
					PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(index, null);
					}
					PolicyManager.Instance.SetDirty();
				}
				this.rule4PolicyB3 = null;
			}
		}
	}

	/// <summary>
	/// Acts only while biodiversity is above 20; at 20 or below it changes nothing, leaving rule 5
	/// policies and rule5Count as they were. foodSecurity under 20 builds the same kind of
	/// escalating chain as rule 4 (PADDY, MAIZE, SOYBEAN, CATTLE, POULTRY), but as non-ban
	/// policies. foodSecurity of 20 or more resets rule5Count and withdraws all five.
	/// </summary>
	private void CalculateRule5(){
		if (BoardManager.instance.landscape.data.biodifersity > 20) {
			if (BoardManager.instance.landscape.data.foodSecurity < 20) {
				int turnDuration = UnityEngine.Random.Range (MIN_POLICY_CYCLE, MAX_POLICY_CYCLE);
				// Same snapshot-then-bump scheme as rule 4. With rule5Count at 4, a pass can add
				// up to CATTLE. POULTRY waits until PADDY is re-added at count 4 and a further
				// pass reads 5.
				int count = this.rule5Count;
				
				// Fires whenever rule5PolicyA1 is null or missing from activePolicies, and is the
				// only place rule5Count increases.
				if(count>=1 && this.rule5PolicyA1 == null || PolicyManager.Instance.activePolicies.IndexOf(this.rule5PolicyA1) == -1)
				{
					this.rule5Count++;
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = AssetData.AssetType.PADDY;
					data.patchTypeConstraint = new List<Patch.PatchType> (); 
					data.isAllAsset = false;
					data.buyPrice = -10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = false;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = turnDuration;
					
					this.rule5PolicyA1 = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
				
				if (count >= 2 && (this.rule5PolicyA2 == null || PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA2) == -1)) {
					
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = AssetData.AssetType.MAIZE;
					data.patchTypeConstraint = new List<Patch.PatchType> (); 
					data.isAllAsset = false;
					data.buyPrice = -10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = false;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = turnDuration;
					
					this.rule5PolicyA2 = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
				
				if (count >= 3 && (this.rule5PolicyA3 == null || PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA3) == -1)) {
					
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = AssetData.AssetType.SOYBEAN;
					data.patchTypeConstraint = new List<Patch.PatchType> (); 
					data.isAllAsset = false;
					data.buyPrice = -10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = false;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = turnDuration;
					
					this.rule5PolicyA3 = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
				
				if (count >= 4 && (this.rule5PolicyA4 == null || PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA4) == -1)) {
					
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = AssetData.AssetType.CATTLE;
					data.patchTypeConstraint = new List<Patch.PatchType> (); 
					data.isAllAsset = false;
					data.buyPrice = -10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = false;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = turnDuration;
					
					this.rule5PolicyA4 = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
				
				if (count >= 5 && (this.rule5PolicyA5 == null || PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA5) == -1)) {
					
					GovernmentPolicy data = new GovernmentPolicy ();
					data.assetType = AssetData.AssetType.POULTRY;
					data.patchTypeConstraint = new List<Patch.PatchType> (); 
					data.isAllAsset = false;
					data.buyPrice = -10; //10%
					data.returnInvest = 0;
					data.isPercentage = true;
					data.goesToCommunity = false;
					data.isBan = false;
					data.banProbability = 0;
					data.turnDuration = turnDuration;
					
					this.rule5PolicyA5 = PolicyManager.Instance.AddPolicy (data) [0];
					if (GameManager.instance.isOnlinePlay) {
						LidgrenNetworkManager.instance.SendGovAction(-1, data);
					}
				}
			}else {
				this.rule5Count = 1;
				if (this.rule5PolicyA1 != null) {
					int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA1);
					if (index != -1) {
						PolicyManager.Instance.activePolicies.RemoveAt(index);
						PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
						if (GameManager.instance.isOnlinePlay) {
							LidgrenNetworkManager.instance.SendGovAction(index, null);
						}
						PolicyManager.Instance.SetDirty();
					}
					this.rule5PolicyA1 = null;
				}
				
				if (this.rule5PolicyA2 != null) {
					int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA2);
					if (index != -1) {
						PolicyManager.Instance.activePolicies.RemoveAt(index);
						PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
						if (GameManager.instance.isOnlinePlay) {
							LidgrenNetworkManager.instance.SendGovAction(index, null);
						}
						PolicyManager.Instance.SetDirty();
					}
					this.rule5PolicyA2 = null;
				}

				if (this.rule5PolicyA3 != null) {
					int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA3);
					if (index != -1) {
						PolicyManager.Instance.activePolicies.RemoveAt(index);
						PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
						if (GameManager.instance.isOnlinePlay) {
							LidgrenNetworkManager.instance.SendGovAction(index, null);
						}
						PolicyManager.Instance.SetDirty();
					}
					this.rule5PolicyA3 = null;
				}

				if (this.rule5PolicyA4 != null) {
					int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA4);
					if (index != -1) {
						PolicyManager.Instance.activePolicies.RemoveAt(index);
						PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
						if (GameManager.instance.isOnlinePlay) {
							LidgrenNetworkManager.instance.SendGovAction(index, null);
						}
						PolicyManager.Instance.SetDirty();
					}
					this.rule5PolicyA4 = null;
				}

				if (this.rule5PolicyA5 != null) {
					int index = PolicyManager.Instance.activePolicies.IndexOf (this.rule5PolicyA5);
					if (index != -1) {
						PolicyManager.Instance.activePolicies.RemoveAt(index);
						PolicyManager.Instance.activePoliciesNew.RemoveAt(index);
						if (GameManager.instance.isOnlinePlay) {
							LidgrenNetworkManager.instance.SendGovAction(index, null);
						}
						PolicyManager.Instance.SetDirty();
					}
					this.rule5PolicyA5 = null;
				}
			}
		}
	}
	private void CalculateRule6(){
	}
	
	private void CalculateRule7(){
	}


	public override void CheckWillTakeTurn ()
	{
		
	}
}
