/*
 * Describes one government policy on an asset type, or on all assets. A policy can be a ban, a
 * charge or payout on the buy price, or an adjustment to returns, with an optional turn limit. The
 * property getters sort a policy into tax, subsidy, CSR and income tax from the signs of its
 * prices. The list of affected assets is fetched lazily from AssetDataManager and filtered by
 * patch type. That list is cached until assetType is assigned again. An active template turns the
 * policy into a generator that PolicyManager expands into several concrete policies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GovernmentPolicy
{
    /// <summary>
    /// When active, PolicyManager.AddPolicy picks numGenerated distinct entries of priorityType at
    /// random and stores one concrete policy per pick, not this one.
    /// </summary>
    [Serializable]
    public class PolicyTemplate
    {
        public bool active;
        public int numGenerated;
        public AssetData.AssetType[] priorityType;

        public PolicyTemplate()
        {
            active = false;
            numGenerated = 0;
            priorityType = new AssetData.AssetType[0];
        }

        public PolicyTemplate(PolicyTemplate template)
        {
            active = template.active;
            numGenerated = template.numGenerated;
            // Copying through a List gives the copy its own array, so editing one template's
            // priorities leaves the other's as they were.
            priorityType = new List<AssetData.AssetType>(template.priorityType).ToArray();
        }
    }

    /// <summary>
    /// Writing this public field directly skips the dirty flag that the assetType setter raises, so
    /// the cached asset list is not refetched.
    /// </summary>
    public AssetData.AssetType _assetType;
    private AssetData[] _assets;

    public bool isAllAsset;
    public List<Patch.PatchType> patchTypeConstraint = new List<Patch.PatchType>();
    public int buyPrice;
    public int returnInvest;
    public bool isPercentage;
    public bool goesToCommunity;
    public bool isBan;
    /// <summary>
    /// A percent chance shown by GetMessage; the value 100 is printed without a percentage.
    /// </summary>
    public int banProbability = 100;
    /// <summary>
    /// -1 means no time limit. Otherwise PolicyManager.UpdateActivePolicy counts it down once per
    /// call and drops the policy when it reaches 0.
    /// </summary>
    public int turnDuration = -1;
    public PolicyTemplate template;

    /// <summary>
    /// Set by the constructors and by the assetType setter, and cleared by Init. Changing
    /// patchTypeConstraint alone does not set it.
    /// </summary>
    private bool _isDirty;

    public AssetData.AssetType assetType
    {
        get { return _assetType; }

        set
        {
            _isDirty = true;
            _assetType = value;
        }
    }

    public AssetData[] assets
    {
        get
        {
            // Every read runs Init, so the asset array is refetched only on the first read after
            // the flag is set.
            Init();
            return _assets;
        }
    }

    /// <summary>
    /// A negative buyPrice counts as a subsidy whatever goesToCommunity holds, and a positive one
    /// is a tax or CSR depending on goesToCommunity. Income tax looks only at returnInvest, so one
    /// policy can match two of these.
    /// </summary>
    public bool isSubsidy
    {
        get { return buyPrice < 0 ? true : false; }
    }

    public bool isTax
    {
        get { return buyPrice > 0 && !goesToCommunity ? true : false; }
    }

    public bool isIncomeTax
    {
        get { return returnInvest < 0 ? true : false; }
    }

    public bool isCSR
    {
        get { return buyPrice > 0 && goesToCommunity ? true : false; }
    }

    public GovernmentPolicy()
    {
        this.assetType = AssetData.AssetType.EMPTY;
        this.isAllAsset = false;
        this.buyPrice = 0;
        this.returnInvest = 0;
        this.goesToCommunity = false;
        this.isBan = false;

        this.banProbability = 100;
        this.turnDuration = -1;

        this.template = new PolicyTemplate();
        this.template.active = false;
        _isDirty = true;
    }

    /// <summary>
    /// The copy gets its own patch constraint list, so changing it leaves the source unchanged.
    /// </summary>
    public GovernmentPolicy(GovernmentPolicy policy)
    {
        this.assetType = policy.assetType;
        this.isAllAsset = policy.isAllAsset;
        this.patchTypeConstraint = new List<Patch.PatchType>(policy.patchTypeConstraint);
        this.buyPrice = policy.buyPrice;
        this.returnInvest = policy.returnInvest;
        this.isPercentage = policy.isPercentage;
        this.goesToCommunity = policy.goesToCommunity;
        this.isBan = policy.isBan;
        this.banProbability = policy.banProbability;
        this.turnDuration = policy.turnDuration;
        this.template = new PolicyTemplate(policy.template);

        _isDirty = true;
    }

    /// <summary>
    /// Replaces the cache with every asset of assetType. If patchTypeConstraint is non-empty, only
    /// assets whose patch type is listed are kept. For example, constraint {A} over assets with
    /// patch types A, B, A keeps two.
    /// </summary>
    public void Init()
    {
        if (_isDirty)
        {
            _isDirty = false;
            _assets = AssetDataManager.instance.getAssets(assetType);

            if (patchTypeConstraint.Count > 0)
            {
                List<AssetData> cAssets = new List<AssetData>();
                for (int i = 0; i < _assets.Length; i++)
                {
                    if (patchTypeConstraint.Contains(_assets[i].patchType))
                    {
                        cAssets.Add(_assets[i]);
                    }
                }
                _assets = cAssets.ToArray();
            }
        }
    }

    public string GetMessage()
    {
        // Underscores become spaces and the name is lowercased, so a type named X_Y shows as "x
        // y".
        string assetName = isAllAsset ? "All Investment" : assetType.ToString().Replace("_", " ").ToLower();
        // A turnDuration of -1 adds nothing, 1 gives " (1 turn)" and 3 gives " (3 turns)".
        string countdown = turnDuration == -1 ? string.Empty : " (" + turnDuration + " turn" + (turnDuration > 1 ? "s" : string.Empty) + ")";

        // Ban wording wins, and buyPrice is checked before returnInvest, so a policy with both
        // prices shows only its buy-price text. For example, buyPrice -20 with isPercentage and
        // turnDuration 3 reads "Subsidy on building ...: 20% (3 turns)".
        if (isBan)
        {
            return "Ban: " + assetName + (banProbability == 100 ? string.Empty : " (" + banProbability + "%)") + countdown;
        }
        else if (buyPrice != 0)
        {
            return (goesToCommunity ? "CSR" : (buyPrice>0?"Tax":"Subsidy")) + " on building " + assetName + ": " + (buyPrice>0? buyPrice : -buyPrice) + (isPercentage ? "%" : " þ") + countdown;
        }
        else if (returnInvest != 0)
        {
            return "Income tax: " + assetName + ": " + returnInvest + (isPercentage ? "%" : " þ") + countdown;
        }
        return "Unknown policy" + countdown;
    }
}
