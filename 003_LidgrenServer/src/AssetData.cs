/*
 * Describes one investable asset, either as a template held by the asset manager or as a working
 * copy made from one. SetData copies a template field by field, giving the copy its own mesh
 * lists, a fresh investment duration and a link back to the root template; a null source produces
 * an empty placeholder instead. setType looks up a template by asset and patch type and passes it
 * to SetData. Static helpers turn an asset type into a localized display name and derive a
 * reinvest price.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AssetData
{
    /// <summary>
    /// COUNT is not an asset; it sizes the name cache. A new type must therefore go before COUNT
    /// and get an entry in InitNameCache, or its name will be null.
    /// </summary>
    public enum AssetType
    {
        EMPTY,
        PALM_TREE,
        CARBON,
        LOGGING,
        ECOTOURISM,
        HCVF_ECOTOURISM,
        WATER_COMPANY,
        ACACIA,
        FISHERY,
        TOWN_PARK,
        JATROPHA,
        ALBIZIA,
        TEAK,
        RUBBER_AGROFORREST,
        RUBBER_MONOCULTURE,
        CDM,
        PADDY,
        MAIZE,
        SOYBEAN,
        CATTLE,
        POULTRY,
        COAL_MINE,
        COFFEE,
        COCONUT,
        COUNT
    }

    /// <summary>
    /// The cache is filled once, on the first name request, with the localized strings of that
    /// moment; later language changes are not picked up.
    /// </summary>
    private static bool nameCacheInited = false;
    private static string[] nameCache = null;

    public static string GetAssetTypeName(AssetType type)
    {
        InitNameCache();
        return nameCache[(int)type];
    }

    private static void InitNameCache()
    {
        if (!nameCacheInited)
        {
            nameCacheInited = true;
            nameCache = new string[(int)AssetType.COUNT];

            nameCache[(int)AssetType.EMPTY] = string.Empty;
            nameCache[(int)AssetType.PALM_TREE] = Localization.Get("encyclopedia.title.investment.oil-palm");
            nameCache[(int)AssetType.CARBON] = Localization.Get("encyclopedia.title.investment.redd-plus");
            nameCache[(int)AssetType.LOGGING] = Localization.Get("encyclopedia.title.investment.logging");
            nameCache[(int)AssetType.ECOTOURISM] = Localization.Get("encyclopedia.title.investment.ecotourism");
            // Both ecotourism variants share one display name.
            nameCache[(int)AssetType.HCVF_ECOTOURISM] = Localization.Get("encyclopedia.title.investment.ecotourism");
            nameCache[(int)AssetType.WATER_COMPANY] = Localization.Get("encyclopedia.title.investment.drinking-water");
            nameCache[(int)AssetType.ACACIA] = Localization.Get("encyclopedia.title.investment.acacia");
            nameCache[(int)AssetType.FISHERY] = Localization.Get("encyclopedia.title.investment.fishery");
            nameCache[(int)AssetType.TOWN_PARK] = Localization.Get("encyclopedia.title.investment.town-park");
            nameCache[(int)AssetType.JATROPHA] = Localization.Get("encyclopedia.title.investment.jatropha");
            nameCache[(int)AssetType.ALBIZIA] = Localization.Get("encyclopedia.title.tree.sengon");
            nameCache[(int)AssetType.TEAK] = Localization.Get("encyclopedia.title.tree.jati");
            nameCache[(int)AssetType.RUBBER_AGROFORREST] = Localization.Get("encyclopedia.title.investment.rubber-agroforest");
            nameCache[(int)AssetType.RUBBER_MONOCULTURE] = Localization.Get("encyclopedia.title.investment.rubber-monoculture");
            nameCache[(int)AssetType.CDM] = Localization.Get("encyclopedia.title.investment.cdm");
            nameCache[(int)AssetType.PADDY] = Localization.Get("encyclopedia.title.investment.paddy");
            nameCache[(int)AssetType.MAIZE] = Localization.Get("encyclopedia.title.investment.maize");
            nameCache[(int)AssetType.SOYBEAN] = Localization.Get("encyclopedia.title.investment.soybean");
            nameCache[(int)AssetType.CATTLE] = Localization.Get("encyclopedia.title.investment.cattle-livestock ");
            nameCache[(int)AssetType.POULTRY] = Localization.Get("encyclopedia.title.investment.poultry-livestock ");
            nameCache[(int)AssetType.COAL_MINE] = Localization.Get("encyclopedia.title.investment.coal-mining");
            nameCache[(int)AssetType.COFFEE] = Localization.Get("encyclopedia.title.investment.coffee-based-agroforest");
            nameCache[(int)AssetType.COCONUT] = Localization.Get("encyclopedia.title.investment.coconut-betel-nut-agroforest");
        }
    }

    /// <summary>
    /// Returns two-thirds of the cost, rounded down, but never less than 1. A cost of 10 gives 20/3
    /// = 6, while a cost of 1 gives 0 and is raised to 1, as is any zero or negative cost.
    /// </summary>
    public static int CalculateReinvestCost(int cost)
    {
        int result = (cost * 2) / 3;
        if (result <= 0) result = 1;
        return result;
    }

    public AssetType type;
    public Patch.PatchType patchType;
    public string name;
    public string latinName;
    public string marketName;
    public string description;
    public string spriteName;
    public int cost;
    public int investation;
    public int mortage;
    public int assetValue;
    public int investationDuration;
    /// <summary>
    /// Copies and freshly started templates set this to investationDuration; it is never copied
    /// from the source's current value.
    /// </summary>
    public int currentInvestationDuration;
    /// <summary>
    /// The manager's Awake replaces a stored 0 here with -1.
    /// </summary>
    public int reinvestCount;
    public int cooldownTurn;
    public bool isRent;
    public bool isPayOnInvest;
    public bool isDevelopmentAsset;
    public Landscape.LandscapeData landscapeData = new Landscape.LandscapeData();
    public List<GameObject> meshPrefabs = new List<GameObject>();
    public List<GameObject> meshDefaultPrefabs = new List<GameObject>();
    public List<GameObject> meshJavaPrefabs = new List<GameObject>();
    public List<GameObject> meshCongoPrefabs = new List<GameObject>();
    public List<GameObject> meshBorneoPrefabs = new List<GameObject>();
    public List<GameObject> meshAmazonPrefabs = new List<GameObject>();
    public List<GameObject> meshCornerPrefabs = new List<GameObject>();
    public GameObject meshCooldown;
    public int maxBuildCount;
    public int buildCount;

    /// <summary>
    /// Refers to the template this object was copied from. The empty placeholder sets it to null.
    /// </summary>
    public AssetData original = null;
    public MarketData marketDataReference = null;
    /// <summary>
    /// Holds the index in the manager's assetDatas array, assigned in the manager's Awake; the
    /// empty placeholder uses -1.
    /// </summary>
    public int dataIndex;

    /// <summary>
    /// The empty placeholder has buildCount 0 and maxBuildCount 1, so it always reports the card as
    /// available.
    /// </summary>
    public bool isCardStilAvail { get { return buildCount < maxBuildCount; } }

    /// <summary>
    /// Overwrites every field from asset, or resets all fields to the empty placeholder when asset
    /// is null. The landscape data is copied into this object's existing instance. The mesh lists
    /// are rebuilt as new lists holding the same prefab references, so adding to a copy's list
    /// leaves the template's list unchanged.
    /// </summary>
    public void SetData(AssetData asset)
    {
        if (asset != null)
        {
            type = asset.type;
            name = asset.name;
            description = asset.description;
            spriteName = asset.spriteName;
            latinName = asset.latinName;
            marketName = asset.marketName;
            cost = asset.cost;
            investation = asset.investation;
            mortage = asset.mortage;
            assetValue = asset.assetValue;
            investationDuration = asset.investationDuration;
            // Takes the full duration rather than the source's current value, so copying a partly
            // finished asset starts it again from the full value.
            currentInvestationDuration = asset.investationDuration;
            reinvestCount = asset.reinvestCount;
            cooldownTurn = asset.cooldownTurn;
            landscapeData.SetData(asset.landscapeData);
            isRent = asset.isRent;
            isPayOnInvest = asset.isPayOnInvest;
            isDevelopmentAsset = asset.isDevelopmentAsset;

            meshPrefabs = new List<GameObject>();
            int size = asset.meshPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshPrefabs.Add(asset.meshPrefabs[i]);
            }

            meshDefaultPrefabs = new List<GameObject>();
            size = asset.meshDefaultPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshDefaultPrefabs.Add(asset.meshDefaultPrefabs[i]);
            }

            meshJavaPrefabs = new List<GameObject>();
            size = asset.meshJavaPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshJavaPrefabs.Add(asset.meshJavaPrefabs[i]);
            }

            meshCongoPrefabs = new List<GameObject>();
            size = asset.meshCongoPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshCongoPrefabs.Add(asset.meshCongoPrefabs[i]);
            }

            meshBorneoPrefabs = new List<GameObject>();
            size = asset.meshBorneoPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshBorneoPrefabs.Add(asset.meshBorneoPrefabs[i]);
            }

            meshAmazonPrefabs = new List<GameObject>();
            size = asset.meshAmazonPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshAmazonPrefabs.Add(asset.meshAmazonPrefabs[i]);
            }

            meshCornerPrefabs = new List<GameObject>();
            size = asset.meshCornerPrefabs.Count;
            for (int i = 0; i < size; i++)
            {
                meshCornerPrefabs.Add(asset.meshCornerPrefabs[i]);
            }

            meshCooldown = asset.meshCooldown;
            buildCount = asset.buildCount;
            maxBuildCount = asset.maxBuildCount;
            patchType = asset.patchType;
            // Points at the first template in a chain of copies: copying a copy reuses that copy's
            // original instead of pointing at the copy itself.
            original = asset.original == null ? asset : asset.original;
            marketDataReference = asset.marketDataReference;
            dataIndex = asset.dataIndex;
        }
        else
        {
            // The placeholder is named Empty, costs nothing, sits on a MOZAIK patch, has no meshes
            // and allows one build.
            type = AssetType.EMPTY;
            name = "Empty";
            latinName = string.Empty;
            marketName = name;
            description = string.Empty;
            spriteName = string.Empty;
            cost = 0;
            investation = 0;
            mortage = 0;
            assetValue = 0;
            investationDuration = 0;
            currentInvestationDuration = 0;
            reinvestCount = 0;
            cooldownTurn = 0;
            landscapeData.SetData();
            isRent = false;
            isPayOnInvest = false;
            isDevelopmentAsset = false;

            meshPrefabs = new List<GameObject>();
            meshDefaultPrefabs = new List<GameObject>();
            meshJavaPrefabs = new List<GameObject>();
            meshCongoPrefabs = new List<GameObject>();
            meshBorneoPrefabs = new List<GameObject>();
            meshAmazonPrefabs = new List<GameObject>();
            meshCornerPrefabs = new List<GameObject>();
            meshCooldown = null;
            buildCount = 0;
            maxBuildCount = 1;

            patchType = Patch.PatchType.MOZAIK;
            marketDataReference = null;
            original = null;
            dataIndex = -1;
        }
    }

    /// <summary>
    /// Fetches the template for this asset and patch type pair. If none exists, the manager logs an
    /// error and returns null, and SetData turns this object into the empty placeholder.
    /// </summary>
    public void setType(AssetType assetType, Patch.PatchType patchType)
    {
        AssetData asset = AssetDataManager.instance.getAsset(assetType, patchType);
        SetData(asset);
    }
}
