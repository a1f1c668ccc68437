/*
 * Holds the market event state. Cost and investment effects each have a status (1 increase, -1
 * decrease, 0 none) and a remaining-turn counter, driven by four MarketCondition rules. Random
 * draws come from a 1000-entry table built on first use. Online, the table is seeded from the room
 * seed, so peers with the same seed get the same table. ActivateRandom may start an effect by
 * chance. Each Calculate call counts effects down, ends them, and starts condition-triggered ones.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MarketData
{
	public bool isActivated;
	public int costStatus;
	public int investStatus;
	/// <summary>
	/// Calls left for the cost effect; a value above int.MaxValue / 2 marks a condition-triggered
	/// effect.
	/// </summary>
	public int costTurn;
	public int investTurn;
	public int[] randomValues;
	public int randomValuesIdx;
	private bool _initialized;

	public MarketCondition costInc = new MarketCondition();
	public MarketCondition costDec = new MarketCondition();
	public MarketCondition investInc = new MarketCondition();
	public MarketCondition investDec = new MarketCondition();

	public int randomSeed = 123;

	/// <summary>
	/// Draws the next table entry and wraps at the end, so the sequence repeats every 1000 draws.
	/// </summary>
	private int GetRandom()
	{
		Init();
		int value = randomValues[randomValuesIdx++];
		if(randomValuesIdx >= randomValues.Length)
		{
			randomValuesIdx = 0;
		}
		return value;
	}

	/// <summary>
	/// Table entries are non-negative, so the result lies in [min, max) and needs max &gt; min.
	/// Example: GetRandom(4, 10) with entry 1234 gives 1234 % 6 = 4, then 8.
	/// </summary>
	private int GetRandom(int min, int max)
	{
		Init();
		int value = GetRandom();
		value %= max - min;
		return value + min;
	}

	/// <summary>
	/// The entry divided by int.MaxValue lies in [0, 1), then it is scaled into [min, max).
	/// </summary>
	private float GetRandom(float min, float max)
	{
		Init();
		float value = GetRandom() / (float)int.MaxValue;
		value *= max - min;
		return value + min;
	}

	/// <summary>
	/// Runs once. After filling the table it reseeds UnityEngine.Random from time, so other users
	/// of that generator do not follow the fixed seed.
	/// </summary>
	private void Init()
	{
		if(!_initialized)
		{
			_initialized = true;

			if(GameManager.instance.isOnlinePlay)
			{
				randomSeed = LidgrenNetworkManager.instance.GetRoomInfo().seed + 101112;
			}
			else
			{
				randomSeed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));
			}

			Random.seed = randomSeed;
			randomValues = new int[1000];
			for(int i = 0; i < 1000; i++)
			{
				randomValues[i] = Random.Range(0, int.MaxValue);
			}

			Random.seed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));
		}
	}

	/// <summary>
	/// Copies only the four condition rules; status, turn counters and the random table stay as
	/// they are.
	/// </summary>
	public void SetData(MarketData data)
	{
		costInc.SetData(data.costInc);
		costDec.SetData(data.costDec);
		investInc.SetData(data.investInc);
		investDec.SetData(data.investDec);
	}

	/// <summary>
	/// A coin flip picks the cost or investment branch. If that branch is already active the call
	/// returns false without trying the other branch. A second flip picks increase or decrease,
	/// which starts only if that rule allows random activation.
	/// </summary>
	public bool ActivateRandom()
	{
		if(GetRandom(0, 100) >= 50)
		{
			if(costStatus == 0)
			{
				if(GetRandom(0, 100) >= 50)
				{
					if(costInc.isRandom)
					{
						costStatus = 1;
						costInc.GenerateActiveValue(GetRandom(0f, 1f));
						// Cost lasts 4 to 9 rounds of all turn-takers: with 3 players plus
						// government and a draw of 6, costTurn is 24.
						int turnPlayers = GameManager.instance.playerNumber + (GameManager.instance.isGovInPlay ? 1 : 0);
						costTurn = GetRandom(4, 10) * turnPlayers;
						isActivated = true;
						return true;
					}
					return false;
				}

				if(costDec.isRandom)
				{
					costStatus = -1;
					costDec.GenerateActiveValue(GetRandom(0f, 1f));
					int turnPlayers = GameManager.instance.playerNumber + (GameManager.instance.isGovInPlay ? 1 : 0);
					costTurn = GetRandom(4, 10) * turnPlayers;
					isActivated = true;
					return true;
				}
				return false;
			}
			return false;
		}

		if(investStatus == 0)
		{
			if(GetRandom(0, 100) >= 50)
			{
				if(investInc.isRandom)
				{
					investStatus = 1;
					investInc.GenerateActiveValue(GetRandom(0f, 1f));
					// GetRandom(2, 4) yields 2 or 3 calls.
					investTurn = GetRandom(2, 4);
					isActivated = true;
					return true;
				}
				return false;
			}

			if(investDec.isRandom)
			{
				investStatus = -1;
				investDec.GenerateActiveValue(GetRandom(0f, 1f));
				investTurn = GetRandom(2, 4);
				isActivated = true;
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Counting down comes first, so an effect that expires can be replaced by a triggered one in
	/// the same call. Triggered effects start at int.MaxValue and stay above int.MaxValue / 2 after
	/// each decrement. That is how the branches below tell them apart from random ones.
	/// </summary>
	public void Calculate()
	{
		if(costStatus != 0)
		{
			costTurn--;
			if(costTurn <= 0)
			{
				costStatus = 0;
			}
		}

		if(costStatus == 0)
		{
			// Increase is checked before decrease, so when both conditions hold the increase wins.
			if(costInc.IsTriggered())
			{
				costStatus = 1;
				costInc.GenerateActiveValue(GetRandom(0f, 1f));
				costTurn = int.MaxValue;
			}
			else if(costDec.IsTriggered())
			{
				costStatus = -1;
				costDec.GenerateActiveValue(GetRandom(0f, 1f));
				costTurn = int.MaxValue;
			}
		}
		else if(costStatus == 1)
		{
			// A random-started effect ignores the condition and ends only by its timer. A triggered
			// effect, whose timer started at int.MaxValue, ends as soon as the condition turns false.
			if(costTurn > int.MaxValue / 2 && !costInc.IsTriggered())
			{
				costStatus = 0;
			}
		}
		else if(costTurn > int.MaxValue / 2 && !costDec.IsTriggered())
		{
			costStatus = 0;
		}

		if(investStatus != 0)
		{
			investTurn--;
			if(investTurn <= 0)
			{
				investStatus = 0;
			}
		}

		if(investStatus == 0)
		{
			if(investInc.IsTriggered())
			{
				investStatus = 1;
				investInc.GenerateActiveValue(GetRandom(0f, 1f));
				investTurn = int.MaxValue;
			}
			else if(investDec.IsTriggered())
			{
				investStatus = -1;
				investDec.GenerateActiveValue(GetRandom(0f, 1f));
				investTurn = int.MaxValue;
			}
		}
		else if(investStatus == 1)
		{
			if(investTurn > int.MaxValue / 2 && !investInc.IsTriggered())
			{
				investStatus = 0;
			}
		}
		else if(investTurn > int.MaxValue / 2 && !investDec.IsTriggered())
		{
			investStatus = 0;
		}

		// Recomputed from both statuses so it is true while either effect runs.
		isActivated = (costStatus != 0 || investStatus != 0);
	}

	public void DeactivateCost()
	{
		costStatus = 0;
		isActivated = (costStatus != 0 || investStatus != 0);
	}

	public void DeactivateInvest()
	{
		investStatus = 0;
		isActivated = (costStatus != 0 || investStatus != 0);
	}

	/// <summary>
	/// One rule for starting a market effect, tested either on investments or on landscape values,
	/// plus the range its effect value is drawn from.
	/// </summary>
	[System.Serializable]
	public class MarketCondition
	{
		public bool isActive;
		public bool isRandom;
		public bool isOnLandscape;
		public bool isDelta;
		public Landscape.LandscapeData landscapeCondition;
		public bool isOnInvestment;
		public bool isAnyAsset;
		public int anyAssetCount;
		public List<AssetData.AssetType> assetTypes;
		public List<Patch.PatchType> patchTypes;
		public List<int> assetCounts;
		
		public float valueMin;
		public float valueMax;
		public bool valueRange;
		public float valueActive;

		public bool[] isLandscapeAffected = new bool[] {true, true, true}; // In this order {cs, bi, fs}
		public bool[] isLandscapeIncValue = new bool[3]; //In this order {cs, bi, fs} True = Inc
		
		public MarketCondition() 
		{ 
			isActive = false;
			isRandom = true;
			isOnLandscape = false;
			isDelta = false;
			landscapeCondition = new Landscape.LandscapeData();
			isOnInvestment = false;
			isAnyAsset = false;
			anyAssetCount = 0;
			assetTypes = new List<AssetData.AssetType>();
			patchTypes = new List<Patch.PatchType>();
			assetCounts = new List<int>();
			
			valueMin = 10f;
			valueMax = 10f;
			valueRange = false;

			
			isLandscapeAffected = new bool[] {true, true, true};
			isLandscapeIncValue = new bool[3];

		}
		
		/// <summary>
		/// Falls back to valueMin unless a range is enabled with max above min. Otherwise the
		/// scaled part is truncated: min 5, max 15 and ratio 0.37 give 3.7, then 3, then 8.
		/// </summary>
		public void GenerateActiveValue(float ratio)
		{
			if(!valueRange || valueMin == valueMax || valueMax < valueMin)
			{
				valueActive = valueMin;
			}
			else
			{
				valueActive = ((int) (ratio * (valueMax - valueMin))) + valueMin;
			}
		}
		
		/// <summary>
		/// The lists are rebuilt rather than shared. patchTypes and assetCounts in the source need
		/// at least as many entries as assetTypes.
		/// </summary>
		public void SetData(MarketCondition condition)
		{
			isActive = condition.isActive;
			isRandom = condition.isRandom;
			isOnLandscape = condition.isOnLandscape;
			isDelta = condition.isDelta;
			landscapeCondition.SetData(condition.landscapeCondition);
			isOnInvestment = condition.isOnInvestment;
			isAnyAsset = condition.isAnyAsset;
			anyAssetCount = condition.anyAssetCount;
			
			assetTypes = new List<AssetData.AssetType>();
			
			patchTypes = new List<Patch.PatchType>();
			
			assetCounts = new List<int>();
			
			int assetTypesCount = condition.assetTypes.Count;
			for(int i = 0; i < assetTypesCount; i++)
			{
				assetTypes.Add(condition.assetTypes[i]);
				patchTypes.Add(condition.patchTypes[i]);
				assetCounts.Add(condition.assetCounts[i]);
			}
			
			valueMin = condition.valueMin;
			valueMax = condition.valueMax;
			valueRange = condition.valueRange;

			for(int i = 0; i < 3; i++)
			{
				isLandscapeAffected[i] = condition.isLandscapeAffected[i];
				isLandscapeIncValue[i] = condition.isLandscapeIncValue[i];
			}
		}
		
		/// <summary>
		/// Investment mode is tested first; with neither mode set the rule never triggers.
		/// </summary>
		public bool IsTriggered()
		{
			if(isOnInvestment)
			{
				if(isAnyAsset)
				{
					int count = 0;
					
					// Sums patches owned by the first four entries of BoardManager's player array,
					// so that array needs at least four players.
					for(int i = 0; i < 4; i++)
					{
						count += BoardManager.instance.players[i].ownedPatch.Count;
					}
					
					return count >= anyAssetCount;
				}
				else
				{
					// Each patch counts down every requirement it matches, and COUNT acts as a
					// wildcard for asset or patch type. The rule triggers once every remaining
					// count is zero or less.
					int[] countLeft = assetCounts.ToArray();
					Landscape landscape = BoardManager.instance.landscape;
					int patchCount = landscape.patches.Length;
					
					for(int i = 0; i < patchCount; i++)
					{
						for(int j = 0; j < countLeft.Length; j++)
						{
							if(assetTypes[j] == AssetData.AssetType.COUNT || landscape.patches[i].asset.type == assetTypes[j])
							{
								if(patchTypes[j] == Patch.PatchType.COUNT || landscape.patches[i].type == patchTypes[j])
								{
									countLeft[j]--;
								}
							}
						}
					}
					
					bool result = true;
					for(int i = 0; i < countLeft.Length; i++)
					{
						if(countLeft[i] > 0)
						{
							result = false;
						}
					}
					
					return result;
				}
			}
			else if(isOnLandscape)
			{
				#region Landscape Variable
				Landscape.LandscapeData landscape;
				Landscape.LandscapeData condition;
				
				if(isDelta)
				{
					// In delta mode the condition is a percent of the current landscape value. For
					// example, 5 against a carbon stock of 200 gives a threshold of 10. The
					// thresholds go into a new condition, so the stored percentages stay.
					landscape = BoardManager.instance.landscape.deltaData;
					condition = new Landscape.LandscapeData();

					float cs = landscapeCondition.carbonStock * (BoardManager.instance.landscape.data.carbonStock / 100.0f);
					float bi = landscapeCondition.biodifersity * (BoardManager.instance.landscape.data.biodifersity / 100.0f);
					float fs = landscapeCondition.foodSecurity * (BoardManager.instance.landscape.data.foodSecurity / 100.0f);
					condition.SetData(cs, bi, fs, landscapeCondition.biodifersityRank, landscapeCondition.foodSecurityRank);
				}
				else
				{
					landscape = BoardManager.instance.landscape.data;
					condition = landscapeCondition;
				}
				#endregion
				
				// Every enabled dimension must pass its strict comparison; with none enabled the
				// result stays true.
				bool result = true;
				
				if(result && isLandscapeAffected[0]) 
				{	
					result = false;
					
					if(isLandscapeIncValue[0] && landscape.carbonStock > condition.carbonStock)
					{
						result = true;
					}
					else if(!isLandscapeIncValue[0] && landscape.carbonStock < condition.carbonStock)
					{
						result = true;
					}
				}
				
				if(result && isLandscapeAffected[1]) 
				{	
					result = false;
					
					if(isLandscapeIncValue[1] && landscape.biodifersity > condition.biodifersity)
					{
						result = true;
					}
					else if(!isLandscapeIncValue[1] && landscape.biodifersity < condition.biodifersity)
					{
						result = true;
					}
				}
				
				if(result && isLandscapeAffected[2]) 
				{	
					result = false;
					
					if(isLandscapeIncValue[2] && landscape.foodSecurity > condition.foodSecurity)
					{
						result = true;
					}
					else if(!isLandscapeIncValue[2] && landscape.foodSecurity < condition.foodSecurity)
					{
						result = true;
					}
				}
				
				return result;
			}
			return false;
		}
	}
}
