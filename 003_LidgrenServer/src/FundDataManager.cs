/*
 * FundData describes one fund's investment and landscape requirements and its cash reward.
 * FundDataManager is a scene-persistent singleton that keeps regular funds and turn funds, each
 * with parallel taken flags and taker arrays indexed by list position. GetFunds and GetFundTurns
 * list the ones still open to a player or turn. TakeFund and TakeFundTurn claim one at most once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FundData
{
	public string title;
	public string description;
	public string notification;
	public List<AssetData.AssetType> investReq;
	public bool isCollectiveNum;
	public int investReqCollectiveNum;
	/// <summary>
	/// Parallel to investReq and read only when isCollectiveNum is false.
	/// </summary>
	public List<int> investReqNum;

	public Landscape.LandscapeData landscapeDataReq;
	/// <summary>
	/// Entries 0, 1 and 2 gate the carbon, biodiversity and food checks in GetFunds; no other entry
	/// is read here.
	/// </summary>
	public bool[] landscapeDataActive;

	public int rewardCash;

	public FundData()
	{
		title = "New Progressive Fund";
		investReq = new List<AssetData.AssetType>();
		isCollectiveNum = false;
		investReqCollectiveNum = 1;
		investReqNum = new List<int>();
		landscapeDataReq = new Landscape.LandscapeData();
		landscapeDataActive = new bool[10];
	}
}
public class FundDataManager : MonoBehaviour 
{
	public List <FundData> funds;
	public bool[] isTakens;
	public Player[] takers;
	
    //###################
	//Singleton/instance
	static FundDataManager _instance = null;
	public static FundDataManager instance 
	{
		get
		{
			if(_instance == null)
			{
				Debug.LogWarning("FundCardManager not initialized, run initial scene for complete data");
			}
			return _instance;
		}
	}
	//End Singleton/instance

	public List<FundTurnData> fundTurns;
	public bool[] isFundTurnTakens;
	public Player[] fundTurnTakers;

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// The arrays are sized from the list counts at this point, so funds and fundTurns must be
		// filled before Awake and keep their length.
		isTakens = new bool[funds.Count];
		takers = new Player[funds.Count];
		isFundTurnTakens = new bool[fundTurns.Count];
		fundTurnTakers = new Player[fundTurns.Count];
	}
	
	void Start () 
	{
		ResetFundStatus();
		ResetFundTurnStatus();
	}

	public void ResetFundStatus()
	{
		int isTakenCount = isTakens.Length;
		for(int i = 0; i < isTakenCount; i++)
		{
			isTakens[i] = false;
		}
	}
	
	public void ResetFundTurnStatus()
	{
		int isFundTurnTakenCount = isFundTurnTakens.Length;
		for(int i = 0; i < isFundTurnTakenCount; i++)
		{
			isFundTurnTakens[i] = false;
		}
	}

	/// <summary>
	/// Looks the fund up with IndexOf. The call returns false when the fund is not in the list or
	/// has already been taken, and the first taker keeps it.
	/// </summary>
	public bool TakeFund(Player player, FundData fundData)
	{
		int index = funds.IndexOf(fundData);
		if(index >= 0)
		{
			if(!isTakens[index])
			{
				isTakens[index] = true;
				takers[index] = player;
				return true;
			}
		}
		return false;
	}

	public bool TakeFundTurn(Player player, FundTurnData fundTurnData)
	{
		int index = fundTurns.IndexOf(fundTurnData);
		if(index >= 0)
		{
			if(!isFundTurnTakens[index])
			{
				isFundTurnTakens[index] = true;
				fundTurnTakers[index] = player;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns untaken turn funds whose start turn has been reached, in list order.
	/// </summary>
	public List<FundTurnData> GetFundTurns(int turn)
	{
		List<FundTurnData> result = new List<FundTurnData>();
		int count = fundTurns.Count;
		for(int i = 0; i < count; i++)
		{
			if(!isFundTurnTakens[i] && turn >= fundTurns[i].turn)
			{
				result.Add(fundTurns[i]);
			}
		}

		return result;
	}

	public List<FundData> GetFunds(Player player)
	{
		List<FundData> result = new List<FundData>();

		int count = funds.Count;
		for(int i = 0; i < count; i++)
		{
			if(!isTakens[i])
			{
				FundData data = funds[i];
				bool bAdd = true;
				int reqListCount = data.investReq.Count;
				int playerCount = 0;
				for(int j = 0; j < reqListCount; j++)
				{
					if(!data.isCollectiveNum)
					{
						// In per-item mode the count restarts for each requirement. In collective
						// mode it sums across requirements: with requirements A and B and a player
						// owning two A and one B, the total is 3.
						playerCount = 0;
					}

					if(data.investReq[j] == AssetData.AssetType.COUNT)
					{
						// A COUNT entry assigns the player's total patch count rather than adding
						// to it.
						playerCount = player.ownedPatch.Count;
					}
					else
					{
						int playerInvestCount = player.ownedPatch.Count;
						for(int k = 0; k < playerInvestCount; k++)
						{
							if(player.ownedPatch[k].asset.type == data.investReq[j])
							{
								playerCount++;
							}
						}
					}

					if(!data.isCollectiveNum)
					{
						if(playerCount < data.investReqNum[j])
						{
							bAdd = false;
						}
					}
				}

				if(data.isCollectiveNum)
				{
					if(playerCount < data.investReqCollectiveNum)
					{
						bAdd = false;
					}
				}

				// Each active landscape check requires the player's influence to be at least the
				// required value.
				if(data.landscapeDataActive[0] && player.landscapeInfluenceData.carbonStock < data.landscapeDataReq.carbonStock) bAdd = false;
				if(data.landscapeDataActive[1] && player.landscapeInfluenceData.biodifersity < data.landscapeDataReq.biodifersity) bAdd = false;
				if(data.landscapeDataActive[2] && player.landscapeInfluenceData.foodSecurity < data.landscapeDataReq.foodSecurity) bAdd = false;

				if(bAdd)
				{
					result.Add(data);
				}
			}
		}

		return result;
	}
}
