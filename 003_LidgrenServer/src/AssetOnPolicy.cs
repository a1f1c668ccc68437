/*
 * Computes the price an asset is offered at under current government policies and market movement.
 * Calculate starts from the template's cost and investation and sets deltas from the policies for
 * the asset type. It then adds market adjustments and clamps the results so neither final value
 * falls below 1. When a player is given, it also totals what that player would owe to the owners
 * of pay-on-invest patches on the board. CreateFinalAsset then builds a copy of the asset that
 * carries the final values.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetOnPolicy
{
    public int cost = 0;
    public int investation = 0;
    public int costDelta = 0;
    public int investationDelta = 0;
    public int finalCost = 0;
    public int finalInvestation = 0;
    public int payOnInvestCost = 0;
    public bool isToCommunity = false;
    public bool isBanned = false;
    public AssetData originalAsset = null;

    public AssetOnPolicy()
    {
        cost = 0;
        investation = 0;
        costDelta = 0;
        investationDelta = 0;
        finalCost = 0;
        finalInvestation = 0;
        isToCommunity = false;
        isBanned = false;
        originalAsset = null;
    }

    /// <summary>
    /// Needs a prior call to Calculate. It copies originalAsset, or produces the empty placeholder
    /// if originalAsset is null, then replaces cost and investation with the final values.
    /// </summary>
    public AssetData CreateFinalAsset()
    {
        AssetData data = new AssetData();
        data.SetData(originalAsset);
        data.cost = finalCost;
        data.investation = finalInvestation;
        return data;
    }

    public static AssetOnPolicy Calculate(AssetData asset)
    {
        return Calculate(asset, null);
    }

    public static AssetOnPolicy Calculate(AssetData asset, Player player)
    {
        AssetOnPolicy aop = new AssetOnPolicy();

        aop.originalAsset = asset;
        aop.cost = asset.cost;
        aop.investation = asset.investation;

        // Each policy assigns its delta rather than adding it. With several policies, the last one
        // that sets a buy price decides costDelta, and the last one without a buy price decides
        // investationDelta. A ban marks the asset as banned but still computes its prices.
        List<GovernmentPolicy> policies = PolicyManager.Instance.GetPolicyByAsset(asset.type);
        for (int i = 0; i < policies.Count; i++)
        {
            GovernmentPolicy policy = policies[i];
            if (policy.isBan)
            {
                aop.isBanned = true;
            }
            else
            {
                if (policy.buyPrice != 0)
                {
                    // Percentages truncate toward zero and are pushed to 1 or -1 when that gives
                    // 0. Cost 30 at 10% gives 3; cost 5 at 10% gives 1, and at -10% gives -1.
                    int delta = policy.isPercentage ? ((asset.cost * policy.buyPrice) / 100) : policy.buyPrice;
                    if (policy.isPercentage && delta == 0)
                    {
                        if (policy.buyPrice > 0)
                            delta = 1;
                        else
                            delta = -1;
                    }

                    aop.isToCommunity = policy.goesToCommunity;
                    aop.costDelta = delta;
                }
                else
                {
                    int delta = policy.isPercentage ? ((asset.investation * policy.returnInvest) / 100) : policy.returnInvest;
                    if (policy.isPercentage && delta == 0)
                    {
                        if (policy.returnInvest > 0)
                            delta = 1;
                        else
                            delta = -1;
                    }

                    aop.investationDelta = delta;
                }
            }
        }

        // Calculate additional dynamic price
        if (asset.marketDataReference.isActivated)
        {
            // Requires a market link, which empty assets lack. Each active market change is
            // valueActive percent of the base value, truncated and at least 1: with valueActive 5,
            // a cost of 40 moves by 2 and a cost of 10 moves by 1.
            if (asset.marketDataReference.costStatus == 1)
            {
                // Adding Value
                int delta = (int)(asset.marketDataReference.costInc.valueActive * asset.cost / 100f);
                if (delta == 0)
                {
                    delta = 1;
                }
                aop.costDelta += delta;

            }
            else if (asset.marketDataReference.costStatus == -1)
            {
                // Lessen Value
                int delta = (int)(asset.marketDataReference.costDec.valueActive * asset.cost / 100f);
                if (delta == 0)
                {
                    delta = 1;
                }
                aop.costDelta -= delta;
            }

            if (asset.marketDataReference.investStatus == 1)
            {
                int delta = (int)(asset.marketDataReference.investInc.valueActive * asset.investation / 100f);
                if (delta == 0)
                {
                    delta = 1;
                }
                aop.investationDelta += delta;
            }
            else if (asset.marketDataReference.investStatus == -1)
            {
                int delta = (int)(asset.marketDataReference.investDec.valueActive * asset.investation / 100f);
                if (delta == 0)
                {
                    delta = 1;
                }
                aop.investationDelta -= delta;
            }
        }

        // Normalize
        if (aop.costDelta <= -asset.cost)
        {
            // Clamps so the final value is at least 1. A cost of 10 with a delta of -12 becomes a
            // delta of -9, giving a final cost of 1. A base cost of 0 gets a delta of 1 even when
            // nothing else changed it.
            aop.costDelta = -(asset.cost - 1);
        }

        if (aop.investationDelta <= -asset.investation)
        {
            aop.investationDelta = -(asset.investation - 1);
        }

        // Sums the unadjusted investation of every board patch whose asset is pay-on-invest and
        // whose owner is someone other than this player; unowned patches add nothing.
        if (player != null)
        {
            Patch[] patches = BoardManager.instance.landscape.patches;
            for (int i = 0; i < patches.Length; i++)
            {
                if (patches[i].asset.isPayOnInvest && patches[i].owner != null && patches[i].owner != player)
                {
                    aop.payOnInvestCost += patches[i].asset.investation;
                }
            }
        }

        aop.finalCost = asset.cost + aop.costDelta;
        aop.finalInvestation = asset.investation + aop.investationDelta;

        return aop;
    }
}
