/*
 * Drives the buy popup for one patch. init filters the asset catalogue to the patch's type, sorts
 * it by cost and precomputes each asset's policy result into parallel arrays that share one index.
 * The patch list UI shows those assets, and each change of its selection runs Refresh to enable or
 * disable the build button. DoBuy or Buy then builds the selected asset for the player and moves
 * the cost difference between the community, government and bank wallets. Unless the current
 * player is a network player, DoBuy also sends the buy through the network manager. init must run
 * before any focus, refresh or buy call, since those calls index the arrays it fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyModule : MonoBehaviour {
    [Header("Sound")]
    public AudioReference arefBuildPatch;

    [Space(10)]
    public Patch patch;
    public Player player;
    /// <summary>
    /// Indexed in step with isAvailableToCommunity, isAvailableBanned, availableAssetResult,
    /// availableAssetBuyInf and availableAssetReturnInf, so an index into one is valid for all of
    /// them.
    /// </summary>
    public AssetData[] availableAssets;
    public bool[] isAvailableToCommunity;
    public bool[] isAvailableBanned;
    public AssetOnPolicy[] availableAssetResult;
    public int[] availableAssetBuyInf;
    public int[] availableAssetReturnInf;
    /// <summary>
    /// Subset of availableAssets the player could afford when init ran; nothing here updates it
    /// afterwards.
    /// </summary>
    public AssetData[] buyableAssets;
    
    public UIRoot popupRoot;
    public UIRoot prevRoot;
    public UICenterOnChild uiCenterOnChild;
    public GUIPatchList uiPatchList;
    public UIButton buttonBuild;
    public GameObject[] cardPrefabs;

    public UIAssetCard[] currentCards;
    /// <summary>
    /// Index of the selected card, copied from the patch list in Refresh; Buy() with no argument
    /// buys this index.
    /// </summary>
    public int activeIdx;
    public bool show;

    public Rect uiArea = new Rect();

    void Start() {
        HideUI();

        // Registered after HideUI so the build button is re-evaluated whenever the list's selected
        // element changes.
        uiPatchList.onElementChangeEvents.Add(new EventDelegate(Refresh));
    }

    void Update() {
    }

    public void init(Patch patch, Player player) {
        this.patch = patch;
        this.player = player;

        AssetData[] temp = AssetDataManager.instance.assetDatas;
        List<AssetData> tempSorted = new List<AssetData>(temp.Length);

        // Insertion sort by cost: an item goes before the first entry with a strictly greater
        // cost, so equal costs keep catalogue order, e.g. costs 5, 3, 5 become 3, then the first
        // 5, then the second 5.
        for (int i = 0; i < temp.Length; ++i) {
            bool inserted = false;
            for (int j = 0; j < tempSorted.Count; ++j) {
                if (tempSorted[j].cost > temp[i].cost) {
                    inserted = true;
                    tempSorted.Insert(j, temp[i]);
                    break;
                }
            }

            if (!inserted) {
                tempSorted.Add(temp[i]);
            }
        }

        temp = tempSorted.ToArray();

        List<AssetData> available = new List<AssetData>();
        List<bool> isAvailableToCommunity = new List<bool>();
        List<bool> isAvailableBanned = new List<bool>();
        List<int> availableInfo = new List<int>();
        List<AssetOnPolicy> availableResult = new List<AssetOnPolicy>();
        List<int> availableInfoInvestation = new List<int>();
        List<AssetData> buyable = new List<AssetData>();

        int temp_length = temp.Length;
        for (int i = 0; i < temp_length; ++i) {
            // Only non-empty assets of this patch's type are kept; the policy result for each is
            // computed once here and read later by Refresh, DoBuy and Buy.
            if (temp[i].type != AssetData.AssetType.EMPTY && temp[i].patchType == patch.type) {
                AssetOnPolicy aop = AssetOnPolicy.Calculate(temp[i], player);
                available.Add(temp[i]);
                isAvailableToCommunity.Add(aop.isToCommunity);
                isAvailableBanned.Add(aop.isBanned);
                availableInfo.Add(aop.costDelta);
                availableResult.Add(aop);
                availableInfoInvestation.Add(aop.investationDelta);
                // Affordability counts the policy-adjusted final cost plus the payment made on
                // investing.
                if (player.wallet.IsHasMoney(aop.finalCost + aop.payOnInvestCost)) {
                    buyable.Add(temp[i]);
                }
            }
        }

        this.availableAssets = available.ToArray();
        this.isAvailableToCommunity = isAvailableToCommunity.ToArray();
        this.isAvailableBanned = isAvailableBanned.ToArray();
        this.availableAssetBuyInf = availableInfo.ToArray();
        this.availableAssetResult = availableResult.ToArray();
        this.availableAssetReturnInf = availableInfoInvestation.ToArray();
        this.buyableAssets = buyable.ToArray();
        // Selection resets to the first, cheapest asset each time the popup is initialised.
        activeIdx = 0;

        uiPatchList.SetWallet(player.wallet);
        uiPatchList.Initialize(availableAssets);
    }

    public void Refresh() {
        activeIdx = uiPatchList.activeIndex;

        // All four conditions must hold; the checks run left to right, so a negative index
        // disables the button before any array is read.
        buttonBuild.isEnabled = (activeIdx >= 0 && (!isAvailableBanned[activeIdx]) && player.wallet.IsHasMoney(availableAssetResult[activeIdx].finalCost + availableAssetResult[activeIdx].payOnInvestCost) && uiPatchList.assets[activeIdx].isCardStilAvail);
    }

    public void SetFocus() {
        SetFocus(activeIdx);
    }

    /// <summary>
    /// Focus goes to the clamped idx; activeIdx is then read back by Refresh.
    /// </summary>
    public void SetFocus(int idx) {
        // Clamps to the list, e.g. with 5 assets idx 7 becomes 4 and -1 becomes 0, so next and
        // previous stop at the ends instead of wrapping.
        if (idx < 0) {
            idx = 0;
        }
        else if (idx >= availableAssets.Length) {
            idx = availableAssets.Length - 1;
        }

        uiPatchList.SetFocus(idx);
        Refresh();
    }

    public void SetFocusNext() {
        SetFocus(activeIdx + 1);
    }

    public void SetFocusPrev() {
        SetFocus(activeIdx - 1);
    }

    public void ShowUI() {
        show = true;

        // The previous root is optional; when set, it is hidden while the popup shows and restored
        // by HideUI.
        if (prevRoot != null)
            prevRoot.gameObject.SetActive(false);
        popupRoot.gameObject.SetActive(true);
        uiPatchList.Refresh();
    }

    public void HideUI() {
        show = false;

        if (prevRoot != null)
            prevRoot.gameObject.SetActive(true);
        popupRoot.gameObject.SetActive(false);
    }

    // With message UI
    public void DoBuy() {
        // On success the button is disabled and the popup closed; on failure nothing is sent and a
        // message explains the reason.
        if (Buy()) {
            buttonBuild.isEnabled = false;

            // Only when the current player is not a network player is the buy sent, with the
            // selected index.
            if(!BoardManager.instance.currentPlayer.isNetwork) LidgrenNetworkManager.instance.SendDoBuy(player, activeIdx);

            HideUI();
        }
        else {
            // The failure message is chosen in order: banned, then unaffordable, then a generic
            // message naming the asset.
            if (isAvailableBanned[activeIdx])
            {
                BoardManager.instance.moduleConfirmation.ShowMessage("Investation", availableAssets[activeIdx].name + " is banned");
            }
            else if (!player.wallet.IsHasMoney(availableAssetResult[activeIdx].finalCost + availableAssetResult[activeIdx].payOnInvestCost))
            {
                BoardManager.instance.moduleConfirmation.ShowMessage("Investation", "Issuficient fund");
            }
            else
            {
                BoardManager.instance.moduleConfirmation.ShowMessage("Investation", "Cannot buy " + availableAssets[activeIdx].name);
            }
        }
    }

    // Without message UI
    public bool Buy() {
        return Buy(activeIdx);
    }

    public bool Buy(int itemIdx) {
        Debug.Log("Buy " + itemIdx);
        // A banned asset is refused before anything else, so no build or wallet change happens.
        if (isAvailableBanned[itemIdx])
        {
            return false;
        }
            
        if (itemIdx >= availableAssets.Length)
        {
            Debug.LogError(itemIdx + "\t" + availableAssets.Length);
        }
        AssetData asset = availableAssets[itemIdx];
        // Policy cost difference for this asset; its sign decides which wallet moves.
        int inf = availableAssetBuyInf[itemIdx];

        // Wallets here are touched only after BuildPatch returns true.
        if (player.BuildPatch(asset, inf))
        {
            // A positive delta is paid from the bank into the community or government wallet,
            // following the policy's isToCommunity flag; a zero or negative delta makes the
            // government pay its absolute value to the bank, e.g. -20 pays 20.
            if (inf > 0)
            {
                if (isAvailableToCommunity[itemIdx])
                {                    
                    BoardManager.instance.communityWallet.ReceiveFromBank(inf);
                }
                else
                {
                    BoardManager.instance.government.wallet.ReceiveFromBank(inf);
                }
            }
            else
            {
                BoardManager.instance.government.wallet.PayToBank(-inf);
            }

            // The board is notified only after the money has moved, then the build sound plays.
            BoardManager.instance.OnPlayerBuyAsset();

            arefBuildPatch.channel.Play();
            
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Cancel() {
        HideUI();
    }
}
