/*
 * Tracks the board's environmental totals and places disasters on it. LandscapeData holds one
 * carbon total plus per-patch lists of biodiversity, food and two ranks, and it computes their
 * medians only when they are read. Landscape keeps a baseline (initialData) that is built once
 * after map generation. It also keeps a current copy (data) that RecalculateLandscapeData rebuilds
 * from every patch's asset data. That method then asks DisasterDataManager for a target disaster
 * level and marks or unmarks patches to match, choosing them from a table of 1000 values filled
 * from a seed in Start, which must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Landscape : MonoBehaviour
{
	public const int LANDSCAPE_DATA_COUNT = 3;

#region Landscape Data
	[System.Serializable]
	public class LandscapeData
	{
		[SerializeField] private float _carbonStock = 0f;
		[SerializeField] private float _biodifersity = 0f;
		[SerializeField] private float _foodSecurity = 0f;
		public int biodifersityRank = 0;
		public int foodSecurityRank = 0;

		public int biodifersityScore = 0;
		public int foodSecurityScore = 0;

		[SerializeField] private int _dataCount = 0;
		/// <summary>
		/// Set whenever a list changes; the biodifersity and foodSecurity getters recompute the
		/// medians only while this is true.
		/// </summary>
		private bool _isDataDirty = true;

		[SerializeField] private List<float> _arrBiodiff = new List<float>();
		[SerializeField] private List<float> _arrFood = new List<float>();
		[SerializeField] private List<int> _arrBiodiffRank = new List<int>();
		[SerializeField] private List<int> _arrFoodRank = new List<int>();

		public int dataCount 	{ get { return _dataCount; } }
		public List<float> arrBiodiff 	{ get { return _arrBiodiff; } }
		public List<float> arrFood 		{ get { return _arrFood; } }

		public float carbonStock 	{ get { return _carbonStock; } }
		/// <summary>
		/// Rounded change from the baseline held by BoardManager's landscape: 1200.4 now against
		/// 1000 at the start gives 200.
		/// </summary>
		public float co2Emission  	{ get { return Mathf.Round(_carbonStock - BoardManager.instance.landscape.initialData._carbonStock); } }
		/// <summary>
		/// Scores the absolute carbon total rather than the change: 10 gives 3, -100 gives 2, and
		/// -250 or below gives 1.
		/// </summary>
		public int co2EmissionScore
		{
			get 
			{
				if (_carbonStock > 0)
					return 3;
				else if (_carbonStock > -250f)
					return 2;
				return 1;
			}
		}
		/// <summary>
		/// Reading either value can resize the rank lists and re-sort copies of all four lists
		/// through CalculateMedian.
		/// </summary>
		public float biodifersity 	{ get { if(_isDataDirty) CalculateMedian(); return _biodifersity; } }
		public float foodSecurity 	{ get { if(_isDataDirty) CalculateMedian(); return _foodSecurity; } }
		
		/// <summary>
		/// Uses the stored fields directly and does not trigger a median recalculation.
		/// </summary>
		public float Value 		{ get { return _carbonStock + _biodifersity + _foodSecurity; } }

		public LandscapeData()
		{
			_carbonStock	= 0f;
			_biodifersity	= 0f;
			_foodSecurity	= 0f;
			biodifersityRank= 0;
			foodSecurityRank= 0;
			_isDataDirty	= true;

			biodifersityScore= 0;
			foodSecurityScore= 0;

			_arrBiodiff 	= new List<float>();
			_arrFood		= new List<float>();
			_arrBiodiffRank = new List<int>();
			_arrFoodRank	= new List<int>();
		}

		/// <summary>
		/// Collapses the data to a single entry that holds the current scalar values; through the
		/// five-value SetData this also clears the dirty flag.
		/// </summary>
		public void InitializeData()
		{
			if(_arrBiodiff == null)
				_arrBiodiff = new List<float>();

			if(_arrFood == null)
				_arrFood = new List<float>();

			SetData(_carbonStock, _biodifersity, _foodSecurity, biodifersityRank, foodSecurityRank);
		}

		/// <summary>
		/// Takes the element at index Count/2 of sorted copies, so the stored list order is kept.
		/// With an even count this is the upper middle: [1,2,3,4] gives 3, and [5,1,9] gives 5.
		/// With no entries the scalar fields keep their previous values.
		/// </summary>
		private void CalculateMedian()
		{
			if(_arrBiodiff == null)
				_arrBiodiff = new List<float>();

			if(_arrFood == null)
				_arrFood = new List<float>();

			// Syncs _dataCount to the biodiversity list length and pads or trims the rank lists to
			// match, so all four lists can be indexed together.
			SetAndResetDataCount(_arrBiodiff.Count);

			// Cleared only after the resize, because the resize may set the flag again.
			_isDataDirty = false;
			List<float> newBiodiff 		= new List<float>(_arrBiodiff.ToArray());
			List<float> newFood 		= new List<float>(_arrFood.ToArray());
			List<int> newBiodiffRank 	= new List<int>(_arrBiodiffRank.ToArray());
			List<int> newFoodRank 		= new List<int>(_arrFoodRank.ToArray());

			newBiodiff.Sort();
			newFood.Sort();
			newBiodiffRank.Sort();
			newFoodRank.Sort();
			if(_dataCount > 0)
			{
				int medianIdx = newBiodiff.Count/2;
				_biodifersity = newBiodiff[medianIdx];
				_foodSecurity = newFood[newFood.Count/2];
				biodifersityRank = newBiodiffRank[newBiodiffRank.Count/2];
				foodSecurityRank = newFoodRank[newFoodRank.Count/2];
			}
		}

		/// <summary>
		/// Appends zeros or trims from the end until each list holds exactly count entries; entries
		/// below count keep their values. The float pair and the int pair are resized separately
		/// because their lengths can differ, for example after the list-assigning SetData overload.
		/// </summary>
		public void SetAndResetDataCount(int count)
		{
			if(_arrBiodiff == null)
				_arrBiodiff = new List<float>();

			if(_arrFood == null)
				_arrFood = new List<float>();

			_dataCount = count;
			int diff = _dataCount - _arrBiodiff.Count;
			while(diff > 0)
			{
				_arrBiodiff.Add(0f);
				_arrFood.Add(0f);
				diff --;
				_isDataDirty = true;
			}

			while(diff < 0)
			{
				// Removing at index _dataCount each time drops the first surplus entry; shrinking
				// from 5 entries to a count of 3 removes index 3 twice.
				_arrBiodiff.RemoveAt(_dataCount);
				_arrFood.RemoveAt(_dataCount);
				diff ++;
				_isDataDirty = true;
			}

			diff = _dataCount - _arrBiodiffRank.Count;
			while(diff > 0)
			{
				_arrBiodiffRank.Add(0);
				_arrFoodRank.Add(0);
				diff --;
				_isDataDirty = true;
			}
			
			while(diff < 0)
			{
				_arrBiodiffRank.RemoveAt(_dataCount);
				_arrFoodRank.RemoveAt(_dataCount);
				diff ++;
				_isDataDirty = true;
			}
		}

		
		/// <summary>
		/// Resets to one zeroed entry and marks the medians stale, so the next read yields medians
		/// of 0.
		/// </summary>
		public void SetData()
		{
			SetAndResetDataCount(1);
			_carbonStock	= 0f;
			_biodifersity	= 0f;
			_foodSecurity	= 0f;
			biodifersityRank= 0;
			foodSecurityRank= 0;
			for(int i=0; i < _dataCount; i++)
			{
				this._arrBiodiff[i] = 0f;
				this._arrFood[i] = 0f;
				this._arrBiodiffRank[i] = 0;
				this._arrFoodRank[i] = 0;
			}

			_isDataDirty = true;
		}
		
		/// <summary>
		/// Copies the lists into new instances, so later changes to either object do not affect the
		/// other.
		/// </summary>
		public void SetData(LandscapeData data)
		{
			this._carbonStock	= data._carbonStock;
			this._biodifersity	= data._biodifersity;
			this._foodSecurity	= data._foodSecurity;
			this.biodifersityRank= data.biodifersityRank;
			this.foodSecurityRank= data.foodSecurityRank;
			this._dataCount	= data._dataCount;
			this._arrBiodiff 	= new List<float>(data._arrBiodiff.ToArray());
			this._arrFood		= new List<float>(data._arrFood.ToArray());
			this._arrBiodiffRank = new List<int>(data._arrBiodiffRank.ToArray());
			this._arrFoodRank	= new List<int>(data._arrFoodRank.ToArray());
			this._isDataDirty = true;
		}
		/// <summary>
		/// Stores one entry per list holding the given values; the dirty flag can be cleared
		/// because the median of a single entry equals the value already set.
		/// </summary>
		public void SetData(float carbonStock, float biodifersity, float foodSecurity, int bioRank, int foodRank)
		{
			this._carbonStock 	= carbonStock;
			this._biodifersity 	= biodifersity;
			this._foodSecurity	= foodSecurity;
			this.biodifersityRank = bioRank;
			this.foodSecurityRank = foodRank;
			SetAndResetDataCount(1);
			this._arrBiodiff[0] = this._biodifersity;
			this._arrFood[0] = this._foodSecurity;
			this._arrBiodiffRank[0] = this.biodifersityRank;
			this._arrFoodRank[0] = this.foodSecurityRank;
			this._isDataDirty 	= false;
		}
		/// <summary>
		/// Keeps the caller's lists by reference rather than copying them, so changes made through
		/// either side are shared; _dataCount is reconciled with the list lengths on the next
		/// median calculation.
		/// </summary>
		public void SetData(int dataCount, List<float> arrBiodiff, List<float> arrFood, List<int> arrBiodiffRank, List<int> arrFoodRank)
		{
			this._dataCount 	= dataCount;
			this._arrBiodiff 	= arrBiodiff;
			this._arrFood 		= arrFood;
			this._arrBiodiffRank= arrBiodiffRank;
			this._arrFoodRank	= arrFoodRank;
		}
		
		/// <summary>
		/// Adds the other set's carbon total and then its values patch by patch. On a count
		/// mismatch it logs an error and first resizes this set to the other's count, padding with
		/// zeros or dropping trailing entries.
		/// </summary>
		public void AddDataSet(LandscapeData data)
		{
			if(_dataCount != data._dataCount)
			{
				Debug.LogError("Landscape data count mismatch, use per item SubData instead");
				SetAndResetDataCount(data._dataCount);
			}

			this._carbonStock	+= data.carbonStock;
			for(int i=0; i < _dataCount; i++)
			{
				this._arrBiodiff[i] += data._arrBiodiff[i];
				this._arrFood[i] += data._arrFood[i];
				this._arrBiodiffRank[i] += data._arrBiodiffRank[i];
				this._arrFoodRank[i] += data._arrFoodRank[i];
			}

			_isDataDirty = true;
		}

		/// <summary>
		/// Reading otherData's biodifersity and foodSecurity may first recompute otherData's
		/// medians, and those medians are added to the single entry at patchIdx.
		/// </summary>
		public void AddData(int patchIdx, LandscapeData otherData)
		{
			AddData(patchIdx, otherData.carbonStock, otherData.biodifersity, otherData.foodSecurity, otherData.biodifersityRank, otherData.foodSecurityRank);
		}
		
		/// <summary>
		/// An index past the end grows every list to patchIdx + 1 with zeros: a count of 3 and
		/// patchIdx 5 gives six entries before the values are added there. Carbon always goes into
		/// the single total, whatever the index.
		/// </summary>
		public void AddData(int patchIdx, float carbon, float biodiff, float food, int biodiffRank, int foodRank)
		{
			if(patchIdx >= _dataCount)
			{
				Debug.LogError("Adding landscape data out of its range");
				SetAndResetDataCount(patchIdx + 1);
			}

			_carbonStock 	+= carbon;
			_arrBiodiff[patchIdx] 	+= biodiff;
			_arrFood[patchIdx] 		+= food;
			_arrBiodiffRank[patchIdx]+= biodiffRank;
			_arrFoodRank[patchIdx]	+= foodRank;

			_isDataDirty 	= true;
		}

		/// <summary>
		/// Mirror of AddDataSet that subtracts the other set's carbon and per-patch values.
		/// </summary>
		public void SubDataSet(LandscapeData data)
		{
			if(_dataCount != data._dataCount)
			{
				Debug.LogError("Landscape data count mismatch, use per item SubData instead");
				SetAndResetDataCount(data._dataCount);
			}

			this._carbonStock	-= data.carbonStock;
			for(int i=0; i < _dataCount; i++)
			{
				this._arrBiodiff[i] -= data._arrBiodiff[i];
				this._arrFood[i] 	-= data._arrFood[i];
				this._arrBiodiffRank[i] -= data._arrBiodiffRank[i];
				this._arrFoodRank[i] 	-= data._arrFoodRank[i];
			}
			_isDataDirty = true;
		}
		public void SubData(int patchIdx, LandscapeData otherData)
		{
			SubData(patchIdx, otherData.carbonStock, otherData.biodifersity, otherData.foodSecurity, otherData.biodifersityRank, otherData.foodSecurityRank);
		}
		/// <summary>
		/// Subtracts from one patch entry and grows the lists the same way AddData does when
		/// patchIdx is out of range.
		/// </summary>
		public void SubData(int patchIdx, float carbon, float biodiff, float food, int biodiffRank, int foodRank)
		{
			if(patchIdx >= _dataCount)
			{
				Debug.LogError("Adding landscape data out of its range");
				SetAndResetDataCount(patchIdx + 1);
			}

			_carbonStock 	-= carbon;
			_arrBiodiff[patchIdx] 	-= biodiff;
			_arrFood[patchIdx] 		-= food;
			_arrBiodiffRank[patchIdx]-= biodiffRank;
			_arrFoodRank[patchIdx]	-= foodRank;

			_isDataDirty = true;
		}
	}
#endregion

	/// <summary>
	/// Number of disasters placed by RecalculateLandscapeData; it is raised and lowered together
	/// with disasterPatches.
	/// </summary>
	public int currentDisasterLevel = 0;
	
	/// <summary>
	/// Baseline built from the patches right after map generation; deltaData and co2Emission
	/// compare against it.
	/// </summary>
	public Landscape.LandscapeData initialData = new Landscape.LandscapeData();
	public Landscape.LandscapeData data = new Landscape.LandscapeData();
	
	public Patch[] patches;
	public List<Patch> disasterPatches = new List<Patch>();

	public Board3D board;

	public int randomSeed = 456;
	/// <summary>
	/// Filled with 1000 non-negative values from the seeded generator. randomValuesIdx walks the
	/// table and wraps to 0, so the same seed yields the same sequence of disaster choices.
	/// </summary>
	public int[] randomValues;
	public int randomValuesIdx = 0;

	//------------------------- UNITY FUNCTION -------------------------------
	void Start () 
	{
		// In online play the seed is derived from the room seed, so every instance in that room
		// fills an identical table; offline it comes from the time plus a random offset.
		if(GameManager.instance.isOnlinePlay)
			randomSeed = LidgrenNetworkManager.instance.GetRoomInfo().seed + 123;
		else
			randomSeed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));

		Random.seed = randomSeed;
		randomValues = new int[1000];

		for(int i=0; i < 1000; i++)
			randomValues[i] = Random.Range(0, int.MaxValue);

		// Reseeds the global generator afterwards, so other Random calls no longer follow the
		// table's sequence.
		Random.seed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));

		// Both sets start with 100 zeroed entries; DoneGenerateMap and RecalculateLandscapeData
		// later resize them to the patch count.
		initialData.SetAndResetDataCount(100);
		data.SetAndResetDataCount(100);
		DisasterDataManager.instance.Reset();

		if(board == null)
			board = GetComponent<Board3D>();

		for(int i=0; i < 4; i++)
			BoardManager.instance.players[i].board = board;

		BoardManager.instance.government.board = board;
	}
	
	void Update () 
	{
	}

	public void InitializeLandscape()
	{
		board.initBoard(BoardManager.instance);
		board.generatePatch();
	}

	public bool IsMapGenerated
	{
		get
		{
			return board.mapGenerated;
		}
	}
	/// <summary>
	/// Rebuilds the baseline from each patch's asset data: carbon is summed into one total, while
	/// biodiversity, food and ranks go into the entry at that patch's index.
	/// RecalculateLandscapeData then reads the same patch data, so current data starts equal to the
	/// baseline.
	/// </summary>
	public void DoneGenerateMap()
	{
		initialData.SetData();

		int count = patches.Length;
		this.initialData.SetAndResetDataCount(count);
		for(int i=0; i < count; i++)
		{
			Landscape.LandscapeData patchData = patches[i].asset.landscapeData;
			
			initialData.AddData(i, patchData.carbonStock, patchData.biodifersity, patchData.foodSecurity, patchData.biodifersityRank, patchData.foodSecurityRank);
		}

		RecalculateLandscapeData();
	}

	[ContextMenu("Reset Landscape Data")]
	public void ResetData()
	{
		data.SetData();
	}
	[ContextMenu("Recalculate Landscape Data")]
	public void RecalculateLandscapeData()
	{
		ResetData();
		int count = patches.Length;
		this.data.SetAndResetDataCount(count);
		for(int i=0; i < count; i++)
		{
			Landscape.LandscapeData patchData = patches[i].asset.landscapeData;
			
			data.AddData(i, patchData.carbonStock, patchData.biodifersity, patchData.foodSecurity, patchData.biodifersityRank, patchData.foodSecurityRank);
		}

		int disasterIdx = DisasterDataManager.instance.CalculateDisasterLevel(this.data, this.initialData);
		while(disasterIdx > currentDisasterLevel)
		{
			Patch patch = null;
			// Loops until a land patch of an allowed type is found that is not overridden or
			// cooling down, trying each entry of the shared table once; if none is found, no
			// disaster is added this time.
			for(int tries = 0; patch == null && tries < randomValues.Length; tries++)
			{
				// The table values are non-negative, so the modulo gives 0 to 99 and only the
				// first 100 patches can be picked; 1234567 selects patch 67.
				int landIdx = ((int)randomValues[randomValuesIdx++])%100;
				if(randomValuesIdx >= randomValues.Length) randomValuesIdx = 0;
				patch = patches[landIdx];
				// A candidate is kept only if it is not overridden, not cooling down, has an EMPTY
				// asset and is not already a disaster. Its type must also be one of TILE_NULL
				// (cast), WET_LAND, FOREST_EDGE, FOREST_CORE, PEAT_LAND or HCVF.
				if(patch.isDisasterOverride || patch.isCooldown || patch.asset.type != AssetData.AssetType.EMPTY)
					patch = null;
				else if(patch.type == Patch.PatchType.DISASTER || (patch.type != (Patch.PatchType)LandscapeGenerator.TypeTile.TILE_NULL 
				   && patch.type != Patch.PatchType.WET_LAND
				   && patch.type != Patch.PatchType.FOREST_EDGE
				   && patch.type != Patch.PatchType.FOREST_CORE
				   && patch.type != Patch.PatchType.PEAT_LAND
				   && patch.type != Patch.PatchType.HCVF))
					patch = null;
			}
			// With no usable patch after a full pass over the table, raising stops, and
			// currentDisasterLevel stays below the target until a later call.
			if(patch == null)
				break;

			disasterPatches.Add(patch);
			patch.MarkAsDisaster();
			currentDisasterLevel ++;
		}
		// Lowers the level by unmarking randomly chosen disaster patches, which requires
		// disasterPatches to hold entries while the level is above the target. With 3 disasters, a
		// table value of 1234567 picks index 1.
		while(disasterIdx < currentDisasterLevel)
		{
			int disasterLandIdx = ((int)randomValues[randomValuesIdx++])%disasterPatches.Count;
			if(randomValuesIdx >= randomValues.Length) randomValuesIdx = 0;
			Patch landPatch = disasterPatches[disasterLandIdx];

			disasterPatches.Remove(landPatch);
			landPatch.UnmarkAsDisaster();
			currentDisasterLevel --;
		}
	}

	/// <summary>
	/// Returns a new single-entry set holding current minus baseline; biodiversity, food and ranks
	/// are differences of medians, not of per-patch values. Reading it may recompute the medians of
	/// both sets.
	/// </summary>
	public Landscape.LandscapeData deltaData
	{
		get
		{
			LandscapeData result = new LandscapeData();
			result.SetData(
				data.carbonStock - initialData.carbonStock,
				data.biodifersity - initialData.biodifersity,
				data.foodSecurity - initialData.foodSecurity,
				data.biodifersityRank - initialData.biodifersityRank,
				data.foodSecurityRank - initialData.foodSecurityRank);
			return result;
		}
	}

	/// <summary>
	/// Advances the cooldown of every patch; patches that are cooling down are skipped when
	/// disasters are placed.
	/// </summary>
	public void CooldownPatch()
	{
		int patchCount = patches.Length;
		for(int i=0; i < patchCount; i++)
		patches[i].CoolingDown();
	}
}
