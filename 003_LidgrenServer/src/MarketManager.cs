/*
 * Runs the market events that raise or lower asset costs and investment returns. Calculate keeps
 * activeMarketDatasAll in step with each market data's cost and invest status, trims random events
 * over the limit and, from turn 4, may start a new random event. It then copies up to five entries
 * into activeMarketDatas and starts a popup for each newly visible one. ShowPopup builds the
 * localised message and shows it through the confirmation module while time is slowed. Random
 * choices read a pre-generated table of 1000 values, seeded from the room seed in online play.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MarketManager : MonoBehaviour {
    
    [System.Serializable]
    public class ActiveMarketData
    {
        public AssetData asset;
        public bool isRandom;
        public bool isCost;
    }

    [System.Serializable]
    public class SpecialMessage
    {
        public string localizeKey;
        public bool isCost;
        public bool isIncrease;
        public List<AssetData.AssetType> typeConstraints;
    }

    /// <summary>
    /// Compared with a draw from 0 to 99 in Calculate; an event may start when the draw is at least
    /// this value, so 50 gives about even odds and a higher value lowers them.
    /// </summary>
    public int marketShowChance = 50;
    /// <summary>
    /// The visible entries, at most five, taken from the front of activeMarketDatasAll.
    /// </summary>
    public List<ActiveMarketData> activeMarketDatas;
    /// <summary>
    /// All active events; new entries are appended and only removal reorders nothing, so a lower
    /// index means an older entry.
    /// </summary>
    public List<ActiveMarketData> activeMarketDatasAll;
    
    public int maxActiveMarketData = 5;

    public int randomSeed = 123;

    public string[] localizeIDRandomMarket;
    public SpecialMessage[] localizeIDSpecificMarket;
    public SpecialMessage[] localizeIDSpecificMarketAllType;

    /// <summary>
    /// Shared random table read at randomValuesIdx, which wraps to 0 after the last entry.
    /// </summary>
    public int[] randomValues;
    public int randomValuesIdx;

    string stringTitle;
    string stringCost;
    string stringReturn;
    string stringIncrease;
    string stringDecrease;

	// Use this for initialization
	void Awake () {
        // Lists are created in Awake, before any Start runs.
        activeMarketDatas = new List<ActiveMarketData>();
        activeMarketDatasAll = new List<ActiveMarketData>();
	}

    void Start() {
        if (GameManager.instance.isOnlinePlay)
        {
            // Online, the seed derives from the room seed, so clients in the same room build the
            // same table.
            randomSeed = LidgrenNetworkManager.instance.GetRoomInfo().seed + 456;
        }
        else
        {
            randomSeed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));
        }

        // Seeds the global UnityEngine Random; the values lie in 0 to int.MaxValue - 1 and are
        // never negative, so the modulo results used as indexes are valid.
        Random.seed = randomSeed;
        randomValues = new int[1000];
        for (int i = 0; i < 1000; ++i)
        {
            randomValues[i] = Random.Range(0, int.MaxValue);
        }

        // Reseeded from time afterwards, so later Random calls elsewhere no longer follow the
        // table's seed.
        Random.seed = (int)(Time.time + Time.deltaTime + Random.Range(0, 100));

        ValidateMessageKey();
        stringTitle = Localization.Get("window.popup.market.title");
        stringCost = Localization.Get("window.popup.market.term.cost");
        stringReturn = Localization.Get("window.popup.market.term.invest");
        stringIncrease = Localization.Get("window.popup.market.term.increase");
        stringDecrease = Localization.Get("window.popup.market.term.decrease");
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns the first entry for this market data with the given cost or invest kind, or -1;
    /// Calculate adds an entry only when none is found, so each kind has at most one.
    /// </summary>
    int GetActiveDataIndex(MarketData data, bool isCost)
    {
        int foundIdx = -1;
        for (int i = 0, iend = activeMarketDatasAll.Count; foundIdx == -1 && i < iend; ++i) {
            if (activeMarketDatasAll[i].asset.marketDataReference == data && activeMarketDatasAll[i].isCost == isCost) { 
                foundIdx = i;
            }
        }
        return foundIdx;
    }

    /// <summary>
    /// Runs from the inspector context menu as well as from Start, logging an error for each
    /// missing key.
    /// </summary>
    [ContextMenu("Validate Message Key")]
    public void ValidateMessageKey()
    {
        if (!Localization.Exists("window.popup.market.title")) Debug.LogError("Term localize key title do not exist [window.popup.market.title]");
        if (!Localization.Exists("window.popup.market.term.cost")) Debug.LogError("Term localize key cost do not exist [window.popup.market.term.cost]");
        if (!Localization.Exists("window.popup.market.term.invest")) Debug.LogError("Term localize key invest do not exist [window.popup.market.term.invest]");
        if (!Localization.Exists("window.popup.market.term.increase")) Debug.LogError("Term localize key increase do not exist [window.popup.market.term.increase]");
        if (!Localization.Exists("window.popup.market.term.decrease")) Debug.LogError("Term localize key decrease do not exist [window.popup.market.term.decrease]");

        for (int i = 0; i < localizeIDRandomMarket.Length; ++i)
        {
            if (!Localization.Exists(localizeIDRandomMarket[i])) Debug.LogError("Random localize key " + i + " do not exist [" + localizeIDRandomMarket[i] + "]");
        }

        for (int i = 0; i < localizeIDSpecificMarket.Length; ++i)
        {
            if (!Localization.Exists(localizeIDSpecificMarket[i].localizeKey)) Debug.LogError("Sprcial localize key " + i + " do not exist [" + localizeIDSpecificMarket[i].localizeKey + "]");
        }
    }

    IEnumerator ShowPopup(ActiveMarketData data) {
        bool isRandom = data.isRandom;
        bool isCost = data.isCost;
        // Direction comes from the sign of the cost or invest status on the asset's market data.
        bool isIncrease = isCost ? (data.asset.marketDataReference.costStatus > 0) : (data.asset.marketDataReference.investStatus > 0);
        AssetData asset = data.asset;
        AssetData.AssetType type = data.asset.type;
        int ammount = 0;

        // The amount is a percentage of the asset's base cost or investment, truncated, e.g. an
        // active value of 15 on a cost of 200 gives 30.
        if (isCost)
        {
            if(isIncrease)
                ammount = (int)(data.asset.marketDataReference.costInc.valueActive * asset.cost / 100f);
            else
                ammount = (int)(data.asset.marketDataReference.costDec.valueActive * asset.cost / 100f);
        }
        else
        {
            if (isIncrease)
                ammount = (int)(data.asset.marketDataReference.investInc.valueActive * asset.investation / 100f);
            else
                ammount = (int)(data.asset.marketDataReference.investDec.valueActive * asset.investation / 100f);
        }

        // Never shown as zero or negative, e.g. 2 percent of 30 truncates to 0 and is shown as 1.
        if (ammount <= 0) ammount = 1;

        string message;
        if (isRandom)
        {
            // Random events take a message from the random list using the next table value, then
            // wrap the table index.
            message = Localization.Get(localizeIDRandomMarket[randomValues[randomValuesIdx++] % localizeIDRandomMarket.Length]);
            if (randomValuesIdx >= randomValues.Length) randomValuesIdx = 0;
        }
        else
        {
            int foundIdx = -1;

            // The lookup falls back in steps: the first specific entry matching kind, direction
            // and asset type, then the first all-type entry matching kind and direction, then a
            // message from the random list.
            for(int i = 0; foundIdx == -1 && i < localizeIDSpecificMarket.Length; ++i)
            {
                if(localizeIDSpecificMarket[i].isCost == isCost && localizeIDSpecificMarket[i].isIncrease == isIncrease && localizeIDSpecificMarket[i].typeConstraints.Contains(type))
                {
                    foundIdx = i;
                }
            }

            if (foundIdx != -1)
            {
                message = Localization.Get(localizeIDSpecificMarket[foundIdx].localizeKey);
            }
            else
            {
                foundIdx = -1;

                for (int i = 0; foundIdx == -1 && i < localizeIDSpecificMarketAllType.Length; ++i)
                {
                    if (localizeIDSpecificMarketAllType[i].isCost == isCost && localizeIDSpecificMarketAllType[i].isIncrease == isIncrease)
                    {
                        foundIdx = i;
                    }
                }

                if (foundIdx != -1)
                {
                    message = Localization.Get(localizeIDSpecificMarketAllType[foundIdx].localizeKey);
                }
                else
                {
                    message = Localization.Get(localizeIDRandomMarket[randomValues[randomValuesIdx++] % localizeIDRandomMarket.Length]);
                    if (randomValuesIdx >= randomValues.Length) randomValuesIdx = 0;
                }
            }
        }

        // Combined placeholders are replaced before the single forms.
        message = message.Replace("[COST/RETURN]", isCost ? stringCost : stringReturn);
        message = message.Replace("[COST]", stringCost);
        message = message.Replace("[RETURN]", stringReturn);

        message = message.Replace("[INC/DEC]", isIncrease ? stringIncrease : stringDecrease);
        message = message.Replace("[INCREASE]", stringIncrease);
        message = message.Replace("[DECREASE]", stringDecrease);

        message = message.Replace("[INVESTMENT_NAME]", AssetData.GetAssetTypeName(type));
        message = message.Replace("[AMOUNT]", "" + ammount);



        // Waits until the confirmation module has nothing shown or queued, so the countdown set
        // below applies to this message.
        ConfirmationModule popup = BoardManager.instance.moduleConfirmation;

        while (!popup.isIdle) yield return null;

        int id = popup.ShowMessage(stringTitle, message);
        popup.SetCountdown(5f);

        // The current time scale is saved before time is slowed to 0.001; the countdown runs in
        // real seconds, so the message still closes after about 5 seconds.
        GameManager.instance.savedTimeScale.Add(Time.timeScale);
        Time.timeScale = 0.001f;

        while (!popup.IsDone(id)) yield return null;

        // Runs once the message is accepted, by click or by countdown, and restores time through
        // the game manager.
        GameManager.instance.TimeChangeBack();
    }

    /// <summary>
    /// Expects marketDatas[i] and assetDatas[i] to describe the same asset, since both arrays are
    /// read with one index.
    /// </summary>
    public void Calculate() {

        MarketData[] marketDatas = AssetDataManager.instance.marketDatas;
        AssetData[] assetDatas = AssetDataManager.instance.assetDatas;

        // Keep old persistent market active
        for (int i = 0; i < marketDatas.Length; ++i)
        {
            // Only assets whose patch type exists on the board are recalculated and tracked.
            if (BoardManager.instance.existPatchTypes.Contains(assetDatas[i].patchType))
            {
                marketDatas[i].Calculate();

                // Adds a persistent entry when the cost status is non-zero and none exists, and
                // removes the entry when the status is back to zero; the invest kind below follows
                // the same rule.
                int foundIdx = GetActiveDataIndex(marketDatas[i], true);
                if (marketDatas[i].costStatus != 0 && foundIdx == -1)
                {
                    ActiveMarketData activeData = new ActiveMarketData();
                    activeData.asset = assetDatas[i];
                    activeData.isCost = true;
                    activeData.isRandom = false;
                    activeMarketDatasAll.Add(activeData);
                }
                if (marketDatas[i].costStatus == 0 && foundIdx >= 0)
                {
                    activeMarketDatasAll.RemoveAt(foundIdx);
                }

                // Looked up again because the removal above may have shifted indexes.
                foundIdx = GetActiveDataIndex(marketDatas[i], false);
                if (marketDatas[i].investStatus != 0 && foundIdx == -1)
                {
                    ActiveMarketData activeData = new ActiveMarketData();
                    activeData.asset = assetDatas[i];
                    activeData.isCost = false;
                    activeData.isRandom = false;
                    activeMarketDatasAll.Add(activeData);
                }
                if (marketDatas[i].investStatus == 0 && foundIdx >= 0)
                {
                    activeMarketDatasAll.RemoveAt(foundIdx);
                }
            }
        }

        bool process = true;

        // Removes the oldest random entry and deactivates its cost or invest effect until the
        // count fits; persistent entries are never trimmed, so the loop stops when only they
        // exceed the limit.
        while (activeMarketDatasAll.Count > maxActiveMarketData && process)
        {
            int oldestRandomIdx = -1;
            for (int i = 0, iend = activeMarketDatasAll.Count; i < iend && oldestRandomIdx == -1; ++i)
            {
                if (activeMarketDatasAll[i].isRandom)
                {
                    oldestRandomIdx = i;
                }
            }

            if (oldestRandomIdx >= 0)
            {
                if (activeMarketDatasAll[oldestRandomIdx].isCost)
                {
                    activeMarketDatasAll[oldestRandomIdx].asset.marketDataReference.DeactivateCost();
                }
                else
                {
                    activeMarketDatasAll[oldestRandomIdx].asset.marketDataReference.DeactivateInvest();
                }
                activeMarketDatasAll.RemoveAt(oldestRandomIdx);
            }
            else
            {
                process = false;
            }
        }

        // Draw in 0 to 99 from the shared table.
        int prob = randomValues[randomValuesIdx++] % 100;

        if (randomValuesIdx >= randomValues.Length) randomValuesIdx = 0;

        // A new random event needs turn 4 or later, room under the limit and a draw of at least
        // marketShowChance.
        if (BoardManager.instance.gameTurn >= 4 && activeMarketDatasAll.Count < maxActiveMarketData && prob >= marketShowChance)
        {
            // Up to 100 random picks; a pick is retried when its patch type is absent or its
            // activation fails.
            int myLoopBreak = 100;
            bool added = false;
            while (myLoopBreak-- > 0 && !added)
            {
                int randomIdx = randomValues[randomValuesIdx++] % marketDatas.Length;
                if (randomValuesIdx >= randomValues.Length) randomValuesIdx = 0;
                if (BoardManager.instance.existPatchTypes.Contains(assetDatas[randomIdx].patchType))
                {
                    // Entries are added only for kinds that are non-zero after activation and not
                    // already tracked, and are marked random so trimming can remove them later.
                    added = marketDatas[randomIdx].ActivateRandom();
                    if (added)
                    {
                        int foundIdx = GetActiveDataIndex(marketDatas[randomIdx], true);
                        if (marketDatas[randomIdx].costStatus != 0 && foundIdx == -1)
                        {
                            ActiveMarketData activeData = new ActiveMarketData();
                            activeData.asset = assetDatas[randomIdx];
                            activeData.isCost = true;
                            activeData.isRandom = true;
                            activeMarketDatasAll.Add(activeData);
                        }

                        foundIdx = GetActiveDataIndex(marketDatas[randomIdx], false);
                        if (marketDatas[randomIdx].investStatus != 0 && foundIdx == -1)
                        {
                            ActiveMarketData activeData = new ActiveMarketData();
                            activeData.asset = assetDatas[randomIdx];
                            activeData.isCost = false;
                            activeData.isRandom = true;
                            activeMarketDatasAll.Add(activeData);
                        }
                    }
                }
            }
        }

        // The previous visible list is kept to find which entries are new.
        List<ActiveMarketData> prevActiveMarketDatas = activeMarketDatas;
        activeMarketDatas = new List<ActiveMarketData>();

        // At most five entries become visible, taken from the front of the list, oldest first.
        int iterate = Mathf.Min(5, activeMarketDatasAll.Count);
        for (int i = 0; i < iterate; ++i)
        {
            activeMarketDatas.Add(activeMarketDatasAll[i]);
            // Only entries not visible last time get a popup, each in its own coroutine.
            if (!prevActiveMarketDatas.Contains(activeMarketDatasAll[i]))
            {
                StartCoroutine(ShowPopup(activeMarketDatasAll[i]));
            }
        }
    }
}
