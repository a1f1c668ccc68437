/*
 * Serializable record for a fund that FundDataManager offers once the current turn reaches `turn`.
 * It pairs a fund type and asset type with reward multipliers and cash. Defaults give a carbon
 * fund from turn 10 paying 10.
 */
using UnityEngine;

[System.Serializable]
public class FundTurnData 
{
	public enum FundTurnType 
	{ 
		Investment, 
		Carbon, 
		Biodiffersity, 
		Food 
	};

	public string title;
	public string description;
	public string notification;
	public FundTurnType type;
	public AssetData.AssetType assetType;
	public int turn;

	public float rewardMulCarbon;
	public float rewardMulBiodiff;
	public float rewardMulFood;
	public int rewardCash;

	public FundTurnData()
	{
		title = "New Turn Progressive Fund";
		description = string.Empty;
		notification = string.Empty;
		type = FundTurnType.Carbon;
		turn = 10;
		rewardCash = 10;
	}
}
