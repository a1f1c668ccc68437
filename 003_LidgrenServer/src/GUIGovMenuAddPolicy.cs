/*
 * Turns a chosen asset, an optional property category and an amount into a GovernmentPolicy, then
 * puts it through a confirmation popup before it becomes active. SetActiveAsset or SetActivePolicy
 * must run first, because every Apply method reads the remembered activeAsset and activePatchType;
 * the per-type forms call those Apply methods with their own values. A confirmed policy goes to
 * PolicyManager, is reported to analytics for a local human government, is sent over the network
 * in online play, and the menu then returns to its default state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIGovMenuAddPolicy : MonoBehaviour
{
    public GUIGovMenu govMenu;

    public AssetData activeAsset;
    /// <summary>
    /// Patch.PatchType.COUNT means no category: the Apply methods then add no constraint, and the
    /// whole-type view is used instead of the single-category view.
    /// </summary>
    public Patch.PatchType activePatchType;
    public GUIPatchListElement activeAssetView;
    public GUIPatchListElement activeAssetViewAll;

    void Start()
    {
        govMenu = GetComponent<GUIGovMenu>();
    }

    void Update()
    {
    }

    /// <summary>
    /// Opens the matching whiteboard form for an existing policy, but only when its first asset or
    /// first category differs from what is already selected. An empty constraint list is compared
    /// as COUNT.
    /// </summary>
    public void SetActivePolicy(GovernmentPolicy policy)
    {
        if (activeAsset != policy.assets[0] || activePatchType != (policy.patchTypeConstraint.Count > 0 ? policy.patchTypeConstraint[0] : Patch.PatchType.COUNT))
        {
            // Flags are tested in this order, and a policy that is none of subsidy, tax, income
            // tax or CSR opens the ban form.
            if(policy.isSubsidy)
            {
                govMenu.ChangeState("whiteboard_add_sub");
            }
            else if (policy.isTax)
            {
                govMenu.ChangeState("whiteboard_add_tax");
            }
            else if(policy.isIncomeTax)
            {
                govMenu.ChangeState("whiteboard_add_income_tax");
            }
            else if(policy.isCSR)
            {
                govMenu.ChangeState("whiteboard_add_csr");
            }
            else
            {
                govMenu.ChangeState("whiteboard_add_ban");
            }


            activeAsset = policy.assets[0];
            activePatchType = policy.patchTypeConstraint.Count > 0 ? policy.patchTypeConstraint[0] : Patch.PatchType.COUNT;

            if (activePatchType == Patch.PatchType.COUNT)
            {
                activeAssetViewAll.Initialize(activeAsset);
            }
            else
            {
                activeAssetView.Initialize(activeAsset);
            }

            // The category view shows only for a real category constraint, and the whole-type view
            // only for an empty constraint list.
            activeAssetView.gameObject.SetActive(policy.patchTypeConstraint.Count > 0 && !policy.patchTypeConstraint.Contains(Patch.PatchType.COUNT));
            activeAssetViewAll.gameObject.SetActive(policy.patchTypeConstraint.Count == 0);
        }
    }
    
    /// <summary>
    /// Unlike SetActivePolicy, this always changes state and stores the pair, with no check for a
    /// repeated selection. When nothing was selected before, it passes through the empty add state
    /// first and then the add state.
    /// </summary>
    public void SetActiveAsset(AssetData asset, Patch.PatchType patchType)
    {
        if(activeAsset == null)
        {
            govMenu.ChangeState("policy_add_empty");
        }
        govMenu.ChangeState("policy_add");

        activeAsset = asset;
        activePatchType = patchType;

        if (activePatchType == Patch.PatchType.COUNT)
        {
            activeAssetViewAll.Initialize(activeAsset);
        }
        else
        {
            activeAssetView.Initialize(activeAsset);
        }

        activeAssetView.gameObject.SetActive(!(patchType == Patch.PatchType.COUNT));
        activeAssetViewAll.gameObject.SetActive(patchType == Patch.PatchType.COUNT);
        // The selection tutorial step starts only while its flag is set and the government seat is
        // configured for a human player.
        if (TutorialManager.Instance.isTutorGovSelectPolicy_1 && GameManager.instance.multiplayerHumanConfig[(int)LidgrenServer.PlayerType.Government])
        {
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_SELECT_POLICY_1);
        }
    }

    void ApplyPolicy(int type, GovernmentPolicy policy)
    {
        StartCoroutine(_ApplyPolicy(type, policy));
    }

    /// <summary>
    /// Polls the popup once per frame until it is answered; nothing is added if the player
    /// declines.
    /// </summary>
    IEnumerator _ApplyPolicy(int type, GovernmentPolicy policy)
    {
        ConfirmationModule conf = BoardManager.instance.moduleConfirmation;
        string message = policy.isBan ? Localization.Get("window.popup.createpolicy.add.descban") : Localization.Get("window.popup.createpolicy.add.desc");
        string policyId = string.Empty;
        string policyType = string.Empty;
        int ammount = 0;

        // The label and displayed amount follow this precedence, and stored negative signs are
        // flipped back. A 15% subsidy is stored as buyPrice -15 and shown as 15. A 10% income tax
        // is stored as returnInvest -10 and shown as 10. A ban keeps amount 0.
        if (policy.goesToCommunity)
        {
            policyId = "csr";
            policyType = "CSR";
            ammount = policy.buyPrice;
        }
        else if (policy.buyPrice > 0)
        {
            policyId = "tax";
            policyType = Localization.Get("window.suggest.policy.type.tax");
            ammount = policy.buyPrice;
        }
        else if (policy.buyPrice < 0)
        {
            policyId = "subsidy";
            policyType = Localization.Get("window.suggest.policy.type.subsidy");
            ammount = -policy.buyPrice;
        }
        else if (policy.returnInvest < 0)
        {
            policyId = "income tax";
            policyType = Localization.Get("window.suggest.policy.type.incometax");
            ammount = -policy.returnInvest;
        }
        else if (policy.isBan)
        {
            policyId = "ban";
            policyType = Localization.Get("window.suggest.policy.type.ban");
        }

        // These placeholders come from the localized template, and Replace leaves the text
        // unchanged when a placeholder is absent.
        message = message.Replace("[AMOUNT]", string.Empty + ammount);
        message = message.Replace("[TYPE]", string.Empty + policyType);
        message = message.Replace("[INVESTMENT]", string.Empty + AssetData.GetAssetTypeName(policy.assetType));
        message = message.Replace("[DURATION]", string.Empty + policy.turnDuration);

        int id = conf.ShowConfirmation(
           Localization.Get("window.popup.createpolicy.add.title"),
           message);

        while (!conf.IsDone(id))
        {
            yield return null;
        }

        if (conf.GetResult(id))
        {
            PolicyManager.Instance.AddPolicy(policy);
            // Analytics SendData
            if ( !BoardManager.instance.government.isAI && !BoardManager.instance.government.isNetwork )
            {
                // Analytics is sent only when the government is neither AI nor a network player.
                GameManager.instance.SendAnalytics("In Game:Government:Policy:Turn:" + BoardManager.instance.gameTurn);
                if (policy.isBan)
                {
                    GameManager.instance.SendAnalytics("In Game:Government:Policy:Type:" + policyId);
                }
                else
                {
                    // A ban has no amount, so only a non-ban policy reports its value with the
                    // type event.
                    GameManager.instance.SendAnalytics("In Game:Government:Policy:Type:" + policyId, ammount);
                }
                
                GameManager.instance.SendAnalytics("In Game:Government:Policy:Type:" + policyId + ":Duration", policy.turnDuration);
                
                // An empty constraint list, or COUNT as its first entry, is reported as All
                // followed by the asset type.
                if ( policy.patchTypeConstraint.Count == 0 || policy.patchTypeConstraint[0] == Patch.PatchType.COUNT )
                {
                    GameManager.instance.SendAnalytics("In Game:Government:Policy:Type:" + policyId + ":All:" + policy.assetType);
                }
                else
                {
                    GameManager.instance.SendAnalytics("In Game:Government:Policy:Type:" + policyId + ":" + policy.patchTypeConstraint[0] + ":" + policy.assetType);
                }
            }
            
            if (GameManager.instance == null || BoardManager.instance == null)
            {
                Debug.LogWarning("GUIGovMenuAddPolicy - Error cannot find GameManager and BoardManager; This should not shown if used on the actual game");
            }
            else
            {
                if ( GameManager.instance.isOnlinePlay )
                {
                    // Index -1 together with a policy means an addition. A removal elsewhere sends
                    // the slot index with a null policy.
                    LidgrenNetworkManager.instance.SendGovAction(-1,policy);
                }
                BoardManager.instance.UpdateUI();
            }
           
            // Returning to the default state closes the form before the one-frame wait and the
            // tutorial check below.
            govMenu.ChangeState(govMenu.defaultState);

            yield return null; // WAIT 1 Frame

            if (TutorialManager.Instance.isTutorGovActivePolicy && GameManager.instance.multiplayerHumanConfig[(int)LidgrenServer.PlayerType.Government])
            {
                TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_ACTIVE_POLICY);
                
                yield return new WaitForSeconds(1f);
            }
        }
    }

    /// <summary>
    /// A subsidy is stored as a negative percentage in buyPrice; a tax uses the same field with a
    /// positive value.
    /// </summary>
    public void ApplySubsidy(int ammount, int duration)
    {
        GovernmentPolicy newPolicy = new GovernmentPolicy();
        newPolicy.assetType = activeAsset.type;
        newPolicy.buyPrice = -ammount;

        // Fix patch type only affect for property that is on the given category, total affect the whole asset type
        if (activePatchType != Patch.PatchType.COUNT)
        {
            newPolicy.patchTypeConstraint.Add(activePatchType);
        }

        newPolicy.turnDuration = duration;
        newPolicy.isPercentage = true;
        newPolicy.isAllAsset = false;
        // From here the policy goes to the coroutine, where the user confirms it or declines.
        ApplyPolicy(4, newPolicy);
    }

    public void ApplyTax(int ammount, int duration)
    {
        GovernmentPolicy newPolicy = new GovernmentPolicy();
        newPolicy.assetType = activeAsset.type;
        newPolicy.buyPrice = ammount;

        // Fix patch type only affect for property that is on the given category, total affect the whole asset type
        if (activePatchType != Patch.PatchType.COUNT)
        {
            newPolicy.patchTypeConstraint.Add(activePatchType);
        }

        newPolicy.turnDuration = duration;
        newPolicy.isPercentage = true;
        // goesToCommunity is false here, so _ApplyPolicy and the policy slot treat this positive
        // buyPrice as a tax rather than CSR.
        newPolicy.goesToCommunity = false;
        newPolicy.isAllAsset = false;
        ApplyPolicy(3, newPolicy);
    }

    public void ApplyIncomeTax(int ammount, int duration)
    {
        GovernmentPolicy newPolicy = new GovernmentPolicy();
        newPolicy.assetType = activeAsset.type;
        // Income tax is held in returnInvest as a negative percentage: 10% becomes -10.
        newPolicy.returnInvest = -ammount;

        // Fix patch type only affect for property that is on the given category, total affect the whole asset type
        if (activePatchType != Patch.PatchType.COUNT)
        {
            newPolicy.patchTypeConstraint.Add(activePatchType);
        }

        newPolicy.turnDuration = duration;
        newPolicy.isPercentage = true;
        newPolicy.isAllAsset = false;
        ApplyPolicy(2, newPolicy);
    }

    public void ApplyCSR(int ammount, int duration)
    {
        GovernmentPolicy newPolicy = new GovernmentPolicy();
        newPolicy.assetType = activeAsset.type;
        newPolicy.buyPrice = ammount;

        // Fix patch type only affect for property that is on the given category, total affect the whole asset type
        if (activePatchType != Patch.PatchType.COUNT)
        {
            newPolicy.patchTypeConstraint.Add(activePatchType);
        }

        newPolicy.turnDuration = duration;
        newPolicy.isPercentage = true;
        // CSR uses the same positive buyPrice as a tax and differs only by this flag, which
        // _ApplyPolicy checks before buyPrice.
        newPolicy.goesToCommunity = true;
        newPolicy.isAllAsset = false;
        ApplyPolicy(3, newPolicy);
    }

    public void ApplyBan(int duration)
    {
        GovernmentPolicy newPolicy = new GovernmentPolicy();
        newPolicy.assetType = activeAsset.type;
        newPolicy.isBan = true;
        // A ban carries no amount or percentage, only a fixed banProbability of 100 and a
        // duration.
        newPolicy.banProbability = 100;

        // Fix patch type only affect for property that is on the given category, total affect the whole asset type
        if (activePatchType != Patch.PatchType.COUNT)
        {
            newPolicy.patchTypeConstraint.Add(activePatchType);
        }

        newPolicy.turnDuration = duration;
        newPolicy.isAllAsset = false;
        ApplyPolicy(1, newPolicy);
    }
}
