/*
 * Singleton, kept across scene loads, that holds inspector-set disaster thresholds and penalty
 * tables. CalculateDisasterLevel turns the current landscape into percentages of the initial one
 * and keeps a per-category disaster level between calls. Those levels can rise from threshold hits
 * and fall when values recover past 100%.
 */
using UnityEngine;

public class DisasterDataManager : MonoBehaviour 
{
	//###################
	//Singleton/instance
	static DisasterDataManager _instance = null;
	public static DisasterDataManager instance 
	{
		get
		{
			if(_instance == null)
			{
				Debug.LogWarning("DisasterDataManager not initialized, run initial scene for complete data");
			}
			return _instance;
		}
	}
	//End Singleton/instance

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public Landscape.LandscapeData[] disasterBoundData;
	/// <summary>
	/// Row counts of disasterBoundData used for carbon, biodiversity and food, in that order; none
	/// may exceed disasterBoundData.Length.
	/// </summary>
	public int[] dataNum = new int[3];
	public int[] disasterInitialPenalty = new int[]{10,10,10,10,10};
	public int[] disasterMinimumPenalty = new int[]{10,7,5,7,10};
	public PatchToSpawnList[] patchToSpawn;

	/// <summary>
	/// These persist between calls, and Reset does not clear them.
	/// </summary>
	private int disasterLevelCarbon;
	private int disasterLevelBiodif;
	private int disasterLevelFood;


	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Reset()
	{

	}

	/// <summary>
	/// Example: carbon bounds 90, 70, 50 and carbon at 60% give 2, because the last row whose bound
	/// exceeds the percentage wins. The result is the sum of the three clamped levels.
	/// </summary>
	public int CalculateDisasterLevel(Landscape.LandscapeData current, Landscape.LandscapeData initial)
	{
		float carbonPercent = ( 100.0f * current.carbonStock / initial.carbonStock );
		float biodifPercent = ( 100.0f * current.biodifersity / initial.biodifersity );
		float foodPercent = ( 100.0f * current.foodSecurity / initial.foodSecurity );

		int tempDisasterCarbon = 0;
		int tempDisasterBiodif = 0;
		int tempDisasterFood = 0;
		
		for(int i=0; i < dataNum[0];i++)
		{
			if(carbonPercent < disasterBoundData[i].carbonStock)
			{
				tempDisasterCarbon = i+1;
			}
		}
		
		for(int i=0; i < dataNum[1];i++)
		{
			if(biodifPercent < disasterBoundData[i].biodifersity)
			{
				tempDisasterBiodif = i+1;
			}
		}
		
		for(int i=0; i < dataNum[2];i++)
		{
			if(foodPercent < disasterBoundData[i].foodSecurity)
			{
				tempDisasterFood = i+1;
			}
		}

		// A level only rises here, so a drop back above the thresholds does not lower it by
		// itself.
		disasterLevelCarbon = (tempDisasterCarbon > disasterLevelCarbon ? tempDisasterCarbon : disasterLevelCarbon);
		disasterLevelBiodif = (tempDisasterBiodif > disasterLevelBiodif ? tempDisasterBiodif : disasterLevelBiodif);
		disasterLevelFood = (tempDisasterFood > disasterLevelFood ? tempDisasterFood : disasterLevelFood);

		// Recovery: 100% removes one level, 104% two, 108% three, up to dataNum entries.
		for(int i=0; i < dataNum[0];i++)
		{
			if(carbonPercent >= 100 + 4*i)
			{
				disasterLevelCarbon --;
			}
		}
		for(int i=0; i < dataNum[1];i++)
		{
			if(biodifPercent >= 100 + 4*i)
			{
				disasterLevelBiodif --;
			}
		}
		for(int i=0; i < dataNum[2];i++)
		{
			if(foodPercent >= 100 + 4*i)
			{
				disasterLevelFood --;
			}
		}

		// Clamp so strong recovery cannot leave a negative level.
		if(disasterLevelCarbon < 0)disasterLevelCarbon = 0;
		if(disasterLevelBiodif < 0)disasterLevelBiodif = 0;
		if(disasterLevelFood < 0)disasterLevelFood = 0;



		return disasterLevelCarbon + disasterLevelBiodif + disasterLevelFood;
		
	}
	[System.Serializable]
	public class PatchToSpawnList
	{
		public int[] array;
		public PatchToSpawnList(int dataLen)
		{
			array = new int[dataLen];
		}
	}
	
}
