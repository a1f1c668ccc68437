using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AIInput : BasePlayerInput
{
	// Rules decision for academic purpose
	public List<float> ruleWeight;

	public int[] rankRule1;
	public int[] rankRule2;
	public int[] rankRule3;
	public int[] rankRule4;
	public int[] rankRule5;
	public int[] rankRule6;
	public int[] rankRule7;
	public int[] rankRule8;
	public int[] rankRule9;
	public int[] rankRule10;

	// AI difficulty
	public int difficulty = 1;
	
	public AIInput()
	{
		
	}

	void Start()
	{
		difficulty = GameManager.instance.aiDifficulty;
	}

	void Update()
	{

	}

	public override void OnRandomizePosition()
	{
		base.OnRandomizePosition();
	}

	public override void StartTurn()
	{
		base.StartTurn();
		
		// Show UI
		BoardManager.instance.dice.ShowUI();

		// AI behaviour trying to unmortage first property if it has money
		if(player.wallet.IsHasMoney(100) && player.mortagedPatch.Length > 0)
			player.UnmortagePatch(player.mortagedPatch[0]);

		StartCoroutine(_StartTurn());
	}

	IEnumerator _StartTurn()
	{
		// Random.Range with two ints excludes the upper bound, so Random.Range(1, 2) always
		// returns 1 and this wait is always one second.
		yield return new WaitForSeconds((float)Random.Range(1, 2));

		// Roll the dice
		BoardManager.instance.dice.RollDice();
	}

	public override void EndTurn()
	{
		base.EndTurn();
	}

	public override void OnMortaging()
	{
		StartCoroutine(_OnMortaging());
	}

	IEnumerator _OnMortaging()
	{
		base.OnMortaging();

		yield return null;

		// Logic for AI behaviour on mortaging

		// if loan is higher than 100 and no more asset to sell: actor declare bancrupt
		if(player.wallet.loanTaken >= LoanModule.MAX_LOAN && player.ownedPatch.Count == 0) {
			yield return BoardManager.instance.DeclareBancrupt(player);

			yield return null;

			// Notify GameManager for ending the turn
			BoardManager.instance.OnFinishTurn();
		}

		// Try to loan the missing cash
		else if(player.wallet.loanTaken < LoanModule.MAX_LOAN && player.wallet.cash < 0) {
			BoardManager.instance.moduleLoan.TakeLoan(-player.wallet.cash);

			// Going through BoardManager re-enters the mortgage flow after the loan, so the next
			// pass can check the new cash.
			BoardManager.instance.OnMortaging();
		}

		// Select asset before mortaging
		else {
			// Select in order

			int target = -player.wallet.cash;
			List<int> selectedAssets = new List<int>();
			int i = 0;
			int len = player.ownedPatch.Count;
			// Assets are taken in owned order until their mortgage values would cover the debt.
			// The loop stops once target goes below zero or every owned patch is chosen. With cash
			// -150 and mortgages 100 and 80, target goes 150, 50, -30, so both get picked.
			while(selectedAssets.Count != len && target >= 0) {
				selectedAssets.Add(i);
				target -= player.ownedPatch[i].asset.mortage;
				i ++;
			}

			int patchLen = selectedAssets.Count;
			i = 0;
			while(i < patchLen) {
				BoardManager.instance.moduleSellInvestment.SetFocus(selectedAssets[i], true);
				i ++;
			}

			BoardManager.instance.moduleSellInvestment.Auction();
		}
	}

	public override void OnLanding()
	{
		base.OnLanding();
		StartCoroutine(_OnLanding());
	}

	IEnumerator _OnLanding()
	{
		yield return new WaitForSeconds(Random.Range(1f, 2f));

		// For now, if current patch is investable, AI chose to buy
		Patch patch = BoardManager.instance.landscape.patches[player.currentPatch];
		if(patch.asset.type == AssetData.AssetType.EMPTY) {
			if(patch.isInvestable) {
				int maxCost = 0;
				int maxIdx = -1;
				AssetData[] assets = BoardManager.instance.moduleBuy.availableAssets;
				int len = assets.Length;
				List<AssetData> buyableAssets = new List<AssetData>();
				List<int> buyableAssetsIdx = new List<int>();
				int i = 0;
				while(i < len) {
					AssetOnPolicy assetOnPolicy = AssetOnPolicy.Calculate(assets[i], player);
					if(player.wallet.IsHasMoney(assetOnPolicy.finalCost) && 
						assets[i].isCardStilAvail &&
						!assetOnPolicy.isBanned)
					{
						// buyableAssets holds policy-adjusted copies, while buyableAssetsIdx keeps
						// each copy's index in availableAssets. DoBuy has to receive the index
						// from this second list.
						buyableAssets.Add(assetOnPolicy.CreateFinalAsset());
						buyableAssetsIdx.Add(i);
					}
					i ++;
				}

				if(buyableAssets.Count > 0) {
					if(buyableAssets.Count == 1) {
						maxIdx = 0;
					}
					else if(difficulty == 1) {
						Debug.Log("Calculate easy actor AI");
						// Random.Range(0, 100) returns 0..99, so "<= 50" picks at random 51 times
						// in 100. At medium, "<= 30" does so 31 times in 100.
						int easyDecision = Random.Range(0, 100);
						if(easyDecision <= 50) {
							maxIdx = Random.Range(0, buyableAssets.Count);
							Debug.Log("Random choise: "+buyableAssets[maxIdx].name+" ("+maxIdx+")");
						}
					}
					else if(difficulty == 2) {
						Debug.Log("Calculate med actor AI");
						int midDecision = Random.Range(0, 100);
						if(midDecision <= 30) {
							maxIdx = Random.Range(0, buyableAssets.Count);
							Debug.Log("Random choise: "+buyableAssets[maxIdx].name+" ("+maxIdx+")");
						}
					}
					else {
						Debug.Log("Calculate hard actor AI");
					}

					// maxIdx is still -1 when the random roll fails and always on hard difficulty,
					// so the weighted rules choose instead. With one buyable asset, maxIdx is
					// already 0 and the rules are skipped.
					if(maxIdx == -1) {
						yield return StartCoroutine(CalculateSelectionRule(buyableAssets.ToArray()));
						maxIdx = GetBestDecision();
						Debug.Log("Calculated choise: "+buyableAssets[maxIdx].name+" ("+maxIdx+")");
					}

					if(maxIdx >= 0) {
						
						// Do buy
						BoardManager.instance.moduleBuy.player = player;
						BoardManager.instance.moduleBuy.activeIdx = buyableAssetsIdx[maxIdx];
						BoardManager.instance.moduleBuy.DoBuy();
					}
				}
			}
		}
		yield return new WaitForSeconds(1.5f);
		// The turn ends only once the board is no longer busy, so a purchase still playing out is
		// not cut short.
		while(BoardManager.instance.isBusy)
			yield return null;
		BoardManager.instance.OnFinishTurn();
	}

	IEnumerator CalculateSelectionRule(AssetData[] assets)
	{
		rankRule1 = new int[assets.Length];
		rankRule2 = new int[assets.Length];
		rankRule3 = new int[assets.Length];
		rankRule4 = new int[assets.Length];
		rankRule5 = new int[assets.Length];
		rankRule6 = new int[assets.Length];
		rankRule7 = new int[assets.Length];
		rankRule8 = new int[assets.Length];
		rankRule9 = new int[assets.Length];
		rankRule10 = new int[assets.Length];

		yield return StartCoroutine(CalculateRule1(assets));
		yield return StartCoroutine(CalculateRule2(assets));
		yield return StartCoroutine(CalculateRule3(assets));
		yield return StartCoroutine(CalculateRule4(assets));
		yield return StartCoroutine(CalculateRule5(assets));
		yield return StartCoroutine(CalculateRule6(assets));
		yield return StartCoroutine(CalculateRule7(assets));
		yield return StartCoroutine(CalculateRule8(assets));
        yield return StartCoroutine(CalculateRule9(assets));
        yield return StartCoroutine(CalculateRule10(assets));

		yield return null;
	}

	/*
		1. Prioritize the asset which gives the highest return on investment in percentage (%) and yield high revenue annually (highest "Returns per annum).
		Rent assets = (Investment period/Investation Duration * 100%) / Investation duration
		When there is a condition, where there are more than one asset which offers the rent price, then asset with the highest Investation Duration have the highest priority.
		For example : PETANI RAKYAT & SAWIT KECIL
		Daily Rent = Rp 2.000,-    						 Cost = Rp 80,000
		Investation Duration = 5 (minutes) 				 Investment Period = 40
		Formula for RENT Price: (40 / 5 * 100%) / 5 = 160%
		
		Daily Rent = Rp 250,-							 Cost = Rp 10,000
		Investation Duration = 5 (minutes) 				 Investment Period = 40
		Formula for RENT Price: (40 / 5 * 100%) / 5 = 160%

		Then we compare the Investation Duration of both assets, which gives higher yield of return annually.
		Result: PETANI RAKYAT & SAWIT KECIL is more prioritized than EMPLOYEE HIRING.
		While buying PETANI RAKYAT, it also negate the Rent Price of other similar assets (in case of cheaters).

		For assets except RENTING/PAY-ON-INVEST, Returns per annum are calculated based on Investation Duration.
		Returns per annum for 15,18,19,25,26,27,28: (Investation - Cost) / Investation Duration
		Returns per annum for 38: ((Investation - Cost)-1)/ Investation Duration
	*/
	IEnumerator CalculateRule1(AssetData[] assets)
	{
		List<float> values = new List<float>(); // In descending order
		List<int> assetIdx = new List<int>();

		{
			int i = 0;
			while(i < assets.Length) {
				AssetData asset = assets[i];
				float val = 0;
				if(asset.isRent) {
					// The rent value grows with the number of other players. With 4 players and
					// investation 200, it is 3*200/100 = 6.
					val = (float)(GameManager.instance.playerNumber - 1)*(float)asset.investation/100f;
				}
				else if(asset.isPayOnInvest) {
					val = 1;
				}
				else {
					int investationVal = asset.investation;
					// A reinvest count above 1 multiplies the investation before the cost is
					// subtracted. With investation 50, count 3, cost 100 and duration 5, the value
					// is (150-100)/5 = 10.
					if(asset.reinvestCount > 1) {
						investationVal *= asset.reinvestCount;
					}
					val = (float)(investationVal - asset.cost)/(float)asset.investationDuration;
				}

				int len = values.Count;
				int j = 0;
				// This is an insertion sort in descending order. Equal values go after earlier
				// ones, so ties keep their input order and the first of them gets the higher rank.
				while(j < len && val <= values[j]) {
					j++;
				}
				values.Insert(j, val);
				assetIdx.Insert(j, i);
				i++;
			}
		}

		int assetLen = assetIdx.Count;
		{
		int i = 0;
			while(i < assetLen) {
				// The rank is assets.Length minus the position, so the best value scores Length
				// and the worst scores 1. With three assets valued 5, 9 and 1, the ranks are 2, 3
				// and 1.
				rankRule1[assetIdx[i]] = assets.Length - i;
				i++;
			}
		}

		yield return null;
	}
	
	/*
		2. Average of CO2 Emission, Biodiversity, Food Sufficiency scores. The higher the better.
		CO2 Emission 	- 	score 4 		- 	worst
		Biodiversity: 	- 	score 4 		- 	worst
		Food 			- 	score 4 		- 	worst
	*/
	IEnumerator CalculateRule2(AssetData[] assets)
	{
		List<int> values = new List<int>();
		List<int> assetIdx = new List<int>();

		{
			int i = 0;
			while(i < assets.Length) {
				AssetData asset = assets[i];
				int val = 0;
				// When any two of the three scores match, the shared score is used. When all three
				// differ, the value is 2.
				if(asset.landscapeData.co2EmissionScore == asset.landscapeData.biodifersityScore ||
					asset.landscapeData.co2EmissionScore == asset.landscapeData.foodSecurityScore) 
				{
					val = asset.landscapeData.co2EmissionScore;
				}
				else if(asset.landscapeData.biodifersityScore == asset.landscapeData.foodSecurityScore) {
					val = asset.landscapeData.biodifersityScore;
				}
				else {
					val = 2;
				}

				int len = values.Count;
				int j = 0;
				while(j < len && val <= values[j]) {
					j ++;
				}
				values.Insert(j, val);
				assetIdx.Insert(j, i);
				i++;
			}
		}

		int assetLen = assetIdx.Count;
		{
			int i = 0;
			while(i < assetLen) {
				rankRule2[assetIdx[i]] = assets.Length - i;
				i++;
			}
		}

		yield return null;
	}

	/*
		3. The return on investment in percentage (Returns per annum based on Investment Price). The higher the better. 
		Investment price 	- 	1000,000 	- 	(1000,000/150,000) X 100% = 666.67% 	CHOSEN
		Investment price 	- 	150,000 	- 	(150,000/125,000) X 100% = 120% 
	*/
	IEnumerator CalculateRule3(AssetData[] assets)
	{
		List<float> values = new List<float>();
		List<int> assetIdx = new List<int>();

		{
			int i = 0;
			while(i < assets.Length) {
				AssetData asset = assets[i];
				float val = 0;
				if(asset.isPayOnInvest) {
					val = 0;
				}
				else {
					val = (float)asset.investation/(float)asset.cost;
				}

				int len = values.Count;
				int j = 0;
				while(j < len && val <= values[j]) {
					j ++;
				}
				values.Insert(j, val);
				assetIdx.Insert(j, i);
				i++;
			}
		}

		int assetLen = assetIdx.Count;
		{
			int i = 0;
			while(i < assetLen) {
				rankRule3[assetIdx[i]] = assets.Length - i;
				i++;
			}
		}

		yield return null;
	}

	/*
		4. Do not buy Logging if there are already 5 Logging allocated
		Logging 	- 	5 already allocated by AI
	*/
	IEnumerator CalculateRule4(AssetData[] assets)
	{
		int loggingIndex = -1;

		{
			int i = 0;
			while(i < assets.Length) {
				// Only the last logging asset in the list is tracked. Any earlier duplicate keeps
				// its rank of 0.
				if(assets[i].type == AssetData.AssetType.LOGGING) {
					loggingIndex = i;
				}
				i++;
			}
		}

		if(loggingIndex >= 0) {
			Patch[] patches = BoardManager.instance.landscape.patches;
			int loggingCount = 0;
			int i = 0;
			while(i < patches.Length) {
				// This counts logging patches anywhere on the board, not just ones this player
				// owns.
				if(patches[i].asset.type == AssetData.AssetType.LOGGING) {
					loggingCount ++;
				}
				i++;
			}

			if(loggingCount >= 5) {
				rankRule4[loggingIndex] = 1;
			}
		}

		yield return null;
	}

	/*
		5. Do not buy Acacia, Palm Oil (PO) or Rubber if there are 5 Acacia, PO, and Rubber trees are already planted and allocated in the Sumatra land.
		If the investor buys 1 Acacia, PO, or Rubber tree, and some other investors left those kind of trees, he will also get credited with his investation.
	*/
	IEnumerator CalculateRule5(AssetData[] assets)
	{
		int acaciaIndex = -1;

		{
			int i = 0;
			while(i < assets.Length) {
				if(assets[i].type == AssetData.AssetType.ACACIA) {
					acaciaIndex = i;
				}
				i++;
			}
		}

		if(acaciaIndex >= 0) {
			Patch[] patches = BoardManager.instance.landscape.patches;
			int acaciaCount = 0;
			int i = 0;
			while(i < patches.Length) {
				if(patches[i].asset.type == AssetData.AssetType.ACACIA) {
					acaciaCount ++;
				}
				i++;
			}

			if(acaciaCount >= 5) {
				rankRule5[acaciaIndex] = 1;
			}
		}

		int palmOilIndex = -1;

		{
			int i = 0;
			while(i < assets.Length) {
				if(assets[i].type == AssetData.AssetType.PALM_TREE) {
					palmOilIndex = i;
				}
				i++;
			}
		}

		if(palmOilIndex >= 0) {
			Patch[] patches = BoardManager.instance.landscape.patches;
			int palmOilCount = 0;
			int i = 0;
			while(i < patches.Length) {
				if(patches[i].asset.type == AssetData.AssetType.PALM_TREE) {
					palmOilCount ++;
				}
				i++;
			}

			if(palmOilCount >= 5) {
				rankRule5[palmOilIndex] = 1;
			}
		}

		yield return null;
	}

	/*
		6. Avoid investing any bad properties with CO2, Biodiversity & Food level low (score 1)
	*/
	IEnumerator CalculateRule6(AssetData[] assets)
	{
		int i = 0;
		while(i < assets.Length) {
			AssetData asset = assets[i];
			int val = 0;
			int badCount = 0;
			if(asset.landscapeData.co2EmissionScore == 1) {
				badCount ++;
			}
			if(asset.landscapeData.biodifersityScore == 1) {
				badCount ++;
			}
			if(asset.landscapeData.foodSecurityScore == 1) {
				badCount ++;
			}

			// The flag is set only when at least two of the three scores equal 1.
			if(badCount > 1) {
				rankRule6[i] = 1;
			}
			i++;
		}

		yield return null;
	}

	/*
		7. Follow the richest players.
		The logic here is the other players might have the same ideology like me. The aim here is to even the scores. So I have a chance to win as well.
	*/
	IEnumerator CalculateRule7(AssetData[] assets)
	{
		// GetRichestPlayer returns null when no other joined, non-bankrupt player exists, and the
		// next access would then throw.
		Player richestPlayer = GetRichestPlayer();

		List<float> values = new List<float>(); // In descending order
		List<int> assetIdx = new List<int>();

		int len = richestPlayer.ownedPatch.Count;
		{
			int i = 0;
			while(i < len) {
				// Matching is by reference to the original asset data. An index already in
				// assetIdx is skipped, so each asset is ranked once. Unmatched assets keep a rank
				// of 0.
				AssetData asset = richestPlayer.ownedPatch[i].asset.original;
				int idx = 0;
				while(idx < assets.Length && assets[idx] != asset) {
					idx ++;
				}
				if(idx < assets.Length) { // Found
					int arrayIdx = assetIdx.IndexOf(idx);
					if(arrayIdx == -1) {
						float val = 0;
						if(asset.isPayOnInvest) {
							val = 0;
						}
						else {
							// This is integer division, so the ratio is truncated before it
							// becomes a float. For example, 150/100 gives 1.
							val = asset.investation/asset.cost;
						}

						int valLen = values.Count;
						int j = 0;
						while(j < valLen && val <= values[j]) {
							j++;
						}
						values.Insert(j, val);
						assetIdx.Insert(j, idx);
					}
				}
				i ++;
			}
		}

		int assetLen = assetIdx.Count;
		{
			int i = 0;
			while(i < assetLen) {
				rankRule7[assetIdx[i]] = assets.Length - i;
				i++;
			}
		}

		yield return null;
	}

	/*
		8.	Follow the decision from the previous player "IF" there is an event. In this case, the stock falls or rises & more or less affect us.
		
		The opponent logic here is thinking someone else need help.
		Will think again in case of the opponent is rich.
	*/
	IEnumerator CalculateRule8(AssetData[] assets)
	{
		yield return null;
	}

	/*
		9.	Buys smart assets (based on the rules) which affected by other players.
		For example: Recently acquired (you buy) by someone else, which cause the prices increases, & the other assets prices decreases.
		Target:
		Give high affect asset the high rank.
		SHADOW BANNING PENGRUSAKKAN SUMBERDAYA
		SHADOW BANNING KERUSAKAN EKOSISTEM
		PEMBANGUNAN KOMUNITAS
		PEMBERDAYAAN KOMUNITAS
		PELATIHAN KOMUNITAS
		PENDIDIKAN LINGKUNGAN

		Lower part for non affect asset:
		Isn't generally follow cyclical event that assumed to be expired after X landing
	*/
	IEnumerator CalculateRule9(AssetData[] assets)
	{
		// The array is indexed by dataIndex across all asset data, not by the index into the
		// buyable list.
		int[] assetImportance = new int[AssetDataManager.instance.assetDatas.Length];

		int len = player.ownedPatch.Count;
		{
			int i = 0;
			while(i < len) {
				MarketData market = player.ownedPatch[i].asset.marketDataReference;
				if(market.investInc.isOnInvestment && !market.investInc.isAnyAsset) {
					int assetCount = market.investInc.assetTypes.Count;
					int j = 0;
					while(j < assetCount) {
						AssetData[] investment = AssetDataManager.instance.getAssets(market.investInc.assetTypes[j]);
						int k = 0;
						while(k < investment.Length) {
							assetImportance[investment[k].dataIndex] += 2; // Higher
							k ++;
						}
						j ++;
					}
				}
				else if(market.investDec.isOnInvestment && !market.investInc.isAnyAsset) { // Avoid invest on price decline
					int assetCount = market.investDec.assetTypes.Count;
					int j = 0;
					while(j < assetCount) {
						AssetData[] investment = AssetDataManager.instance.getAssets(market.investDec.assetTypes[j]);
						int k = 0;
						while(k < investment.Length) {
							assetImportance[investment[k].dataIndex] -= 1; // Lower
							k ++;
						}
						j ++;
					}
				}
				i ++;
			}
		}

		List<float> values = new List<float>();
		List<int> assetIdx = new List<int>();

		bool allZero = true;
		{
			int i = 0;
			while(i < assets.Length) {
				AssetData asset = assets[i];
				float val = assetImportance[asset.dataIndex];
				if(val != 0) {
					allZero = false;
				}

				len = values.Count;
				int j = 0;
				while(j < len && val <= values[j]) {
					j ++;
				}
				values.Insert(j, val);
				assetIdx.Insert(j, i);
				i++;
			}
		}

		// The ranks are written only when some asset has a nonzero score, so a neutral board
		// leaves this rule at 0 for every asset.
		if(!allZero) {
			int assetLen = assetIdx.Count;
			int i = 0;
			while(i < assetLen) {
				rankRule9[assetIdx[i]] = assets.Length - i;
				i++;
			}
		}

		yield return null;
	}

	/*
		10.	Buys smart assets, which affected to other players.
		For example: This asset can buy and to have affect on someone else’s prices. E.g. Reforestation, Recognition… (Opposite of rule 9)
	*/
	IEnumerator CalculateRule10(AssetData[] assets)
	{
		Player richestPlayer = GetRichestPlayer();
		int[] assetImportance = new int[AssetDataManager.instance.assetDatas.Length];

		int len = richestPlayer.ownedPatch.Count;
		{
			int i = 0;
			while(i < len) {
				MarketData market = richestPlayer.ownedPatch[i].asset.marketDataReference;
				if(market.investInc.isOnInvestment && !market.investInc.isAnyAsset) {
					int assetCount = market.investInc.assetTypes.Count;
					int j = 0;
					while(j < assetCount) {
						AssetData[] investment = AssetDataManager.instance.getAssets(market.investInc.assetTypes[j]);
						int k = 0;
						while(k < investment.Length) {
							// This rule reverses rule 9. Assets pushed up by the richest player's
							// holdings score lower here, and assets pushed down score higher.
							assetImportance[investment[k].dataIndex] -= 1; // Lower
							k ++;
						}
						j ++;
					}
				}
				else if(market.investDec.isOnInvestment && !market.investInc.isAnyAsset) {
					int assetCount = market.investDec.assetTypes.Count;
					int j = 0;
					while(j < assetCount) {
						AssetData[] investment = AssetDataManager.instance.getAssets(market.investDec.assetTypes[j]);
						int k = 0;
						while(k < investment.Length) {
							assetImportance[investment[k].dataIndex] += 2; // Higher
							k ++;
						}
						j ++;
					}
				}
				i ++;
			}
		}
		
		List<float> values = new List<float>();
		List<int> assetIdx = new List<int>();

		bool allZero = true;
		{
			int i = 0;
			while(i < assets.Length) {
				AssetData asset = assets[i];
				float val = assetImportance[asset.dataIndex];
				if(val != 0) {
					allZero = false;
				}

				len = values.Count;
				int j = 0;
				while(j < len && val <= values[j]) {
					j ++;
				}
				values.Insert(j, val);
				assetIdx.Insert(j, i);
				i++;
			}
		}

		if(!allZero) {
			int assetLen = assetIdx.Count;
			int i = 0;
			while(i < assetLen) {
				rankRule10[assetIdx[i]] = assets.Length - i;
				i++;
			}
		}

		yield return null;
	}

	int GetBestDecision()
	{
		List<int[]> rulesImp = new List<int[]>();
		rulesImp.Add(rankRule1);
		rulesImp.Add(rankRule2);
		rulesImp.Add(rankRule3);
		rulesImp.Add(rankRule4);
		rulesImp.Add(rankRule5);
		rulesImp.Add(rankRule6);
		rulesImp.Add(rankRule7);
		// rankRule8 is not in this list, so ruleWeight[7] weights rule 9 and ruleWeight[8] weights
		// rule 10.
		rulesImp.Add(rankRule9);
		rulesImp.Add(rankRule10);

		int len = rulesImp.Count;
		// Weights pair with rulesImp by position. The defaults are filled only when fewer than
		// nine weights are set, and the third default depends on the cash held on the first call
		// that fills them.
		if(ruleWeight.Count < len) {
			ruleWeight = new List<float>();
			ruleWeight.Add(4);
			ruleWeight.Add(2);
			ruleWeight.Add((player.wallet.cash <= 40)? 4 : 2);
			// Negative weights make a marked rank count against an asset. Rules 4, 5 and 6 store 1
			// for a marked asset, and every other entry stays 0.
			ruleWeight.Add(-5);
			ruleWeight.Add(-5);
			ruleWeight.Add(-6);
			ruleWeight.Add(3);
			ruleWeight.Add(3);
			ruleWeight.Add(3);
		}

		float[] total = new float[rankRule1.Length];
		for(int i = 0;i < total.Length;i ++) {
			total[i] = 0;
		}

		int maxTotal = 0;
		int j = 0;
		while(j < len) {
			int i = 0;
			while(i < total.Length) {
				// Every rank array must be as long as rankRule1. CalculateSelectionRule
				// reallocates all ten with the same length before this runs.
				total[i] += rulesImp[j][i] * ruleWeight[j];
				// The best index is only tracked on the last rule pass, once every weighted rank
				// is summed. It starts at 0 and moves only on a strictly greater total, so ties go
				// to the lowest index and an all-zero total returns 0.
				if(j == len - 1 && total[i] > total[maxTotal]) {
					maxTotal = i;
				}
				i ++;
			}
			j ++;
		}

		return maxTotal;
	}

	Player GetRichestPlayer()
	{
		Player richestPlayer = null;
		int highestAsset = int.MinValue;
		Player[] players = BoardManager.instance.players;
		for(int i = 0;i < players.Length;i ++) {
			if(players[i].isJoinGame && players[i] != player && !players[i].isBankrupt) {
				// Net worth is cash plus asset value minus loan. Starting from int.MinValue with a
				// null check means the first eligible player is always taken.
				int totalAsset = players[i].wallet.cash + players[i].assetValue - players[i].wallet.loanTaken;
				if(richestPlayer == null || totalAsset > highestAsset) {
					richestPlayer = players[i];
					highestAsset = totalAsset;
				}
			}
		}

		return richestPlayer;
	}

	public override void OnPayOnInvest()
	{
		base.OnPayOnInvest();
		// Payment is retried, mortgaging one patch at a time, until it succeeds or nothing is left
		// to mortgage.
		while(!BoardManager.instance.modulePayOnInvest.Pay() && TryMortage()) {
		}
	}

	public override void OnStartRent()
	{
		base.OnStartRent();
		while(!BoardManager.instance.moduleRent.Pay() && TryMortage()) {
		}
	}

	public bool TryMortage()
	{
		if(player.ownedPatch.Count > 0) {
			int longestDist = 0;
			Patch longestPatch = null;
			int i = 0;
			int len = player.ownedPatch.Count;
			while(i < len) {
				// The distance is measured forward from the current tile and wraps around the
				// board. The patch farthest ahead is mortgaged first. A patch at distance 0 is
				// never chosen, so owning only the current tile returns false.
				int dist = player.ownedPatch[i].index - player.currentPatch;
				if(dist < 0)
					dist += BoardManager.instance.tileNum;

				if(longestDist < dist) {
					longestDist = dist;
					longestPatch = player.ownedPatch[i];
				}
				i ++;
			}

			if(longestPatch != null) {
				player.MortagePatch(longestPatch);
				return true;
			}
			
			return false;
		}

		Debug.Log("PLAYER GO BANKRUPT: " + player.name);
		return false;
	}

	public override void OnStartReinvest()
	{
		base.OnStartReinvest();
		
		// AI will reinvest if has enough money
		Patch patch = BoardManager.instance.moduleInvest.patch;
		AssetOnPolicy assetPrice = AssetOnPolicy.Calculate(patch.asset);
		
		// The player reinvests only when they can pay the cost and the asset's value is at least
		// that cost.
		if(player.wallet.IsHasMoney(assetPrice.finalCost) && patch.asset.assetValue >= assetPrice.finalCost) {
			BoardManager.instance.moduleInvest.Reinvest();
		}
		else {
			BoardManager.instance.moduleInvest.SkipReinvest();
		}
	}

	public override void OnDisaster()
	{
		base.OnDisaster();
		StartCoroutine(_OnDisaster());
	}

	IEnumerator _OnDisaster()
	{
		yield return new WaitForSeconds(Random.Range(1f, 2f));

		if(!BoardManager.instance.moduleDisaster.Pay()) {
			Debug.Log("Actor AI failed to pay disaster");
		}

		BoardManager.instance.OnFinishTurn();
	}

	public override void OnFundCard()
	{
		base.OnFundCard();
		BoardManager.instance.moduleFundCard.Continue();
	}

	public override void OnAuctionStartBidding()
	{
		base.OnAuctionStartBidding();
		player.guiAuction.SkipPlayer(player.playerIndex);
	}

	public override void OnFinishTurn()
	{
		// End of turn is sent only for a locally controlled player during online play, so remote
		// copies do not echo it back.
		if(GameManager.instance.isOnlinePlay && !player.isNetwork) {
			LidgrenNetworkManager.instance.SendEndTurn(player);
			LidgrenNetworkManager.instance.SendPlayerData(player);
		}
	}
}
