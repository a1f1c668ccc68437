/*
 * Owns the asset templates, their market data and the map list, all filled in the inspector, and
 * serves them through a static instance that survives scene loads. Awake prepares every template
 * once: it assigns indices and defaults, links each non-empty asset to the market entry at the
 * same array position, ranks all assets by biodiversity and food security, and repairs mismatched
 * market rule lists. The lookup methods search the templates linearly, ResetBuildCount clears
 * their build counters, and SetMapType switches each template's active mesh list to the chosen map
 * region.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetDataManager : MonoBehaviour {

    private static AssetDataManager _instance = null;
    public static AssetDataManager instance
    { 
        get {
            // If there is no instance yet, the getter asks Unity to load the Data scene additively
            // and then returns the field as it stands at that moment.
            if (_instance == null)
            {
                Debug.LogWarning("AssetDataManager not initialized, run initial scene for complete data");
                Application.LoadLevelAdditive("Data");
            }
            return _instance; 
        }   
    }

    public UIAtlas atlas;
    /// <summary>
    /// Before Awake runs, marketDatas must run parallel to assetDatas and be at least as long.
    /// Awake then replaces it with only the entries that belong to non-empty assets, so afterwards
    /// its indices no longer match assetDatas.
    /// </summary>
    public AssetData[] assetDatas;
    public MarketData[] marketDatas;
    public MapData[] mapDatas;

	// Use this for initialization
	void Awake ()
    {
        // Assigned in Awake so that other scripts can use the lookups from their Start onward.
        _instance = this;
		GameObject.DontDestroyOnLoad (this.gameObject);

        List<MarketData> createdMarketData = new List<MarketData>();
        List<int> landscapeOrderByBio = new List<int>();
        List<int> landscapeOrderByFood = new List<int>();

        for (int i = 0; i < assetDatas.Length; i++)
        {
            assetDatas[i].dataIndex = i;
            assetDatas[i].landscapeData.InitializeData();
            assetDatas[i].currentInvestationDuration = assetDatas[i].investationDuration;
            assetDatas[i].buildCount = 0;

            // An asset without a market name uses its own name as the market name.
            if (assetDatas[i].marketName == null || assetDatas[i].marketName.Length == 0)
            {
                assetDatas[i].marketName = assetDatas[i].name;
            }

            // After this step no template keeps a reinvestCount of 0; a stored 0 becomes -1.
            if (assetDatas[i].reinvestCount == 0)
            {
                assetDatas[i].reinvestCount = -1;
            }

            if (assetDatas[i].type != AssetData.AssetType.EMPTY)
            {
                // Empty assets get no market link, so AssetOnPolicy.Calculate must not be given
                // one.
                assetDatas[i].marketDataReference = marketDatas[i];
                createdMarketData.Add(marketDatas[i]);
            }

            // Sort Ranking
            int j = 0;
            // This is an insertion into descending order: the scan skips every earlier asset whose
            // value is greater than or equal to this one, so ties keep their array order. For
            // example, values 4, 7, 4 produce the order 1, 0, 2.
            int size = landscapeOrderByBio.Count;
            while (j < size && assetDatas[i].landscapeData.biodifersity <= assetDatas[landscapeOrderByBio[j]].landscapeData.biodifersity)
            {
                j++;
            }

            landscapeOrderByBio.Insert(j, i);

            j = 0;
            size = landscapeOrderByFood.Count;
            while (j < size && assetDatas[i].landscapeData.foodSecurity <= assetDatas[landscapeOrderByFood[j]].landscapeData.foodSecurity)
            {
                j++;
            }

            landscapeOrderByFood.Insert(j, i);

            // Create new market data if the data is not initialized
            if (marketDatas[i].costDec.assetTypes.Count != marketDatas[i].costDec.patchTypes.Count)
            {
                // When a rule's patch list and asset list differ in length, the patch list is
                // rebuilt from scratch with one PatchType.COUNT per asset type, dropping any patch
                // types it held. The same repair follows for the other three rule lists.
                marketDatas[i].costDec.patchTypes = new List<Patch.PatchType>();
                while (marketDatas[i].costDec.assetTypes.Count > marketDatas[i].costDec.patchTypes.Count)
                {
                    marketDatas[i].costDec.patchTypes.Add(Patch.PatchType.COUNT);
                }
            }

            if (marketDatas[i].costInc.assetTypes.Count != marketDatas[i].costInc.patchTypes.Count)
            {
                marketDatas[i].costInc.patchTypes = new List<Patch.PatchType>();
                while (marketDatas[i].costInc.assetTypes.Count > marketDatas[i].costInc.patchTypes.Count)
                {
                    marketDatas[i].costInc.patchTypes.Add(Patch.PatchType.COUNT);
                }
            }

            if (marketDatas[i].investDec.assetTypes.Count != marketDatas[i].investDec.patchTypes.Count)
            {
                marketDatas[i].investDec.patchTypes = new List<Patch.PatchType>();
                while (marketDatas[i].investDec.assetTypes.Count > marketDatas[i].investDec.patchTypes.Count)
                {
                    marketDatas[i].investDec.patchTypes.Add(Patch.PatchType.COUNT);
                }
            }

            if (marketDatas[i].investInc.assetTypes.Count != marketDatas[i].investInc.patchTypes.Count)
            {
                marketDatas[i].investInc.patchTypes = new List<Patch.PatchType>();
                while (marketDatas[i].investInc.assetTypes.Count > marketDatas[i].investInc.patchTypes.Count)
                {
                    marketDatas[i].investInc.patchTypes.Add(Patch.PatchType.COUNT);
                }
            }
        }

        // Rank Building
        int maxRank = 5;
        // Rank counts down from 5, and score from 3, by position in the sorted order, using
        // integer division. With 10 assets, positions 0 and 1 get rank 5, positions 2 and 3 get
        // rank 4, and so on down to rank 1 for positions 8 and 9. Scores are 3 for positions 0 to
        // 3, 2 for positions 4 to 6 and 1 for positions 7 to 9. An empty array skips the loop, so
        // no division by zero occurs.
        int maxScore = 3;
        int landscapeOrderSize = landscapeOrderByBio.Count;
        for (int i = 0; i < landscapeOrderSize; i++)
        {
            assetDatas[landscapeOrderByBio[i]].landscapeData.biodifersityRank = maxRank - (i * maxRank / landscapeOrderSize);
            assetDatas[landscapeOrderByFood[i]].landscapeData.foodSecurityRank = maxRank - (i * maxRank / landscapeOrderSize);
            assetDatas[landscapeOrderByBio[i]].landscapeData.biodifersityScore = maxScore - (i * maxScore / landscapeOrderSize);
            assetDatas[landscapeOrderByFood[i]].landscapeData.foodSecurityScore = maxScore - (i * maxScore / landscapeOrderSize);
        }

        // A second InitializeData pass sets up each asset's landscape data again now that its
        // ranks and scores are known.
        for (int i = 0; i < assetDatas.Length; i++)
        {
            // Init after order data
            assetDatas[i].landscapeData.InitializeData();
        }


        // From here on, marketDatas holds only the linked entries, in asset order.
        marketDatas = createdMarketData.ToArray();
	}

    /// <summary>
    /// Clears the build counters on the templates themselves, not on copies made from them.
    /// </summary>
    public void ResetBuildCount()
    {
        int assetSize = assetDatas.Length;
        for (int i = 0; i < assetSize; i++)
        {
            assetDatas[i].buildCount = 0;
        }
    }

    /// <summary>
    /// Get assets data with specified type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public AssetData[] getAssets(AssetData.AssetType type)
    {
        List<AssetData> returnedAsset = new List<AssetData>();
        int assetSize = assetDatas.Length;
        for (int i = 0; i < assetSize; i++)
        {
            if (assetDatas[i].type == type)
            {
                returnedAsset.Add(assetDatas[i]);
            }
        }

        return returnedAsset.ToArray();
    }

    /// <summary>
    /// Get assets data with specified patch type
    /// </summary>
    /// <param name="patchType"></param>
    /// <returns></returns>
    public AssetData[] getAssets(Patch.PatchType patchType)
    {
        List<AssetData> returnedAsset = new List<AssetData>();
        int assetSize = assetDatas.Length;
        for (int i = 0; i < assetSize; i++)
        {
            if (assetDatas[i].patchType == patchType)
            {
                returnedAsset.Add(assetDatas[i]);
            }
        }

        return returnedAsset.ToArray();
    }

    /// <summary>
    /// Returns the first template of that type, whatever its patch type, or logs an error and
    /// returns null when none matches.
    /// </summary>
    public AssetData getAsset(AssetData.AssetType type)
    {
        bool found = false;
        int i = 0;
        int assetSize = assetDatas.Length;
        while (!found && i < assetSize)
        {
            if (assetDatas[i].type == type)
            {
                found = true;
            }
            else
            {
                i++;
            }
        }

        if (i < assetDatas.Length)
        {
            return assetDatas[i];
        }

        Debug.LogError("Failed to fetch asset data with asset type of " + type);
        return null;
    }

    /// <summary>
    /// Returns the first template matching both types; otherwise logs an error and returns null.
    /// </summary>
    public AssetData getAsset(AssetData.AssetType type, Patch.PatchType patchType)
    {
        bool found = false;
        int i = 0;
        int assetSize = assetDatas.Length;
        while (!found && i < assetSize)
        {
            if (assetDatas[i].type == type && assetDatas[i].patchType == patchType)
            {
                found = true;
            }
            else
            {
                i++;
            }
        }

        if (i < assetDatas.Length)
        {
            return assetDatas[i];
        }

        Debug.LogError("Failed to fetch asset data with asset type of " + type + " and patch type of " + patchType);
        return null;
    }

    /// <summary>
    /// Uses an exact, case-sensitive match on the name. An unknown name returns EMPTY without
    /// logging anything, which is the same value a template of type EMPTY would produce.
    /// </summary>
    public AssetData.AssetType GetTypesByName(string assetName)
    {
        bool found = false;
        int i = 0;
        int assetSize = assetDatas.Length;
        while (!found && i < assetSize)
        {
            if (assetDatas[i].name == assetName)
            {
                found = true;
            }
            else
            {
                i++;
            }
        }

        if (i < assetDatas.Length)
        {
            return assetDatas[i].type;
        }

        return AssetData.AssetType.EMPTY;
    }
    /// <summary>
    /// Each template's meshPrefabs becomes a new list copied from the region's prefab list, or from
    /// the default list when the region has none; the DEFAULT map always uses the default list.
    /// Copying keeps later edits to meshPrefabs from reaching the region lists.
    /// </summary>
    public void SetMapType(MapData.MapType type)
    {
        switch (type)
        {
            case MapData.MapType.DEFAULT:
                    for (int i = 0; i < assetDatas.Length; i++)
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                break;
            case MapData.MapType.JAVA:
                for (int i = 0; i < assetDatas.Length; i++)
                {
                    if (assetDatas[i].meshJavaPrefabs.Count > 0)
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshJavaPrefabs.ToArray());
                    }
                    else
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                }
                break;
            case MapData.MapType.CONGO:
                for (int i = 0; i < assetDatas.Length; i++)
                {
                    if (assetDatas[i].meshCongoPrefabs.Count > 0)
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshCongoPrefabs.ToArray());
                    }
                    else
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                }
                break;
            case MapData.MapType.BORNEO:
                for (int i = 0; i < assetDatas.Length; i++)
                {
                    if (assetDatas[i].meshBorneoPrefabs.Count > 0)
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshBorneoPrefabs.ToArray());
                    }
                    else
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                }
                break;
            case MapData.MapType.AMAZON:
                for (int i = 0; i < assetDatas.Length; i++)
                {
                    if (assetDatas[i].meshAmazonPrefabs.Count > 0)
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshAmazonPrefabs.ToArray());
                    }
                    else
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                }
                break;
            // Any other map type ends up with the default list.
            default:
                for (int i = 0; i < assetDatas.Length; i++)
                {
                    if (assetDatas[i].meshJavaPrefabs.Count > 0)
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                    else
                    {
                        assetDatas[i].meshPrefabs = new List<GameObject>(assetDatas[i].meshDefaultPrefabs.ToArray());
                    }
                }
                break;
        }
    }
}
