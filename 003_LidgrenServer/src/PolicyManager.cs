/*
 * Holds the game's active government policies as a singleton MonoBehaviour. A parallel list of
 * flags marks which policies have not yet been announced. AddPolicy stores policies and replaces
 * older ones of the same kind and scope. UpdateActivePolicy ages them each turn and drops expired
 * or unaffordable ones. GetPolicyByAsset answers which policies apply to an asset, and CheckNew
 * shows a popup for each unannounced policy. Changes are collected through a dirty flag and
 * reported to listeners from Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PolicyManager : MonoBehaviour
{
    static PolicyManager _instance = null;

    /// <summary>
    /// The instance is set in Awake. A read before then logs an error and still returns null.
    /// </summary>
    public static PolicyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("PolicyManager not initialized yet");
            }
            return _instance;
        }
    }

    public delegate void OnPolicyChanged();

    /// <summary>
    /// Invoked from Update at most once per frame after a change, not at the moment the change
    /// happens.
    /// </summary>
    public OnPolicyChanged onPolicyChangedCallback;

    public List<GovernmentPolicy> activePolicies = new List<GovernmentPolicy>();
    /// <summary>
    /// Runs parallel to activePolicies: entry i is true while policy i has not been shown in a
    /// popup. Every add and remove touches both lists at the same index, and CheckNew depends on
    /// their lengths matching.
    /// </summary>
    public List<bool> activePoliciesNew = new List<bool>();

    public bool isThereNewPolicy;

    private bool _isDirty;
    /// <summary>
    /// The policy count seen in the last Update.
    /// </summary>
    private int _lastCount;

    /// <summary>
    /// These market popup strings are loaded once in Awake. ShowPopup uses its own local title
    /// instead.
    /// </summary>
    private string stringTitle;
    private string stringCost;
    private string stringReturn;
    private string stringIncrease;
    private string stringDecrease;

    public void SetDirty()
    {
        _isDirty = true;
    }

    void Awake()
    {
        _instance = this;

        stringTitle = Localization.Get("window.popup.market.title");
        stringCost = Localization.Get("window.popup.market.term.cost");
        stringReturn = Localization.Get("window.popup.market.term.invest");
        stringIncrease = Localization.Get("window.popup.market.term.increase");
        stringDecrease = Localization.Get("window.popup.market.term.decrease");

        isThereNewPolicy = false;
    }

    void Start()
    {

    }

    void Update()
    {
        // Comparing counts catches additions or removals made directly on activePolicies, so
        // listeners hear of them even without SetDirty.
        if (_lastCount != activePolicies.Count)
        {
            SetDirty();
            _lastCount = activePolicies.Count;
        }

        if (_isDirty)
        {
            _isDirty = false;

            if (onPolicyChangedCallback != null)
            {
                onPolicyChangedCallback.Invoke();
            }
        }
    }

    /// <summary>
    /// Walks from the end of the list so that RemoveAt never shifts an entry not yet visited.
    /// </summary>
    public void UpdateActivePolicy(Government gov)
    {
        int numAvailablePolicy = activePolicies.Count;
        for (int i = numAvailablePolicy - 1; i >= 0; i--)
        {
            GovernmentPolicy policy = activePolicies[i];

            // Unlimited policies (-1) are skipped. A policy at 1 drops to 0 and is removed in the
            // same call. One added with 0 drops to -1 and from then on has no limit.
            if (policy.turnDuration > -1)
            {
                policy.turnDuration--;
            }

            if (policy.turnDuration == 0)
            {
                activePolicies.RemoveAt(i);
                activePoliciesNew.RemoveAt(i);

                SetDirty();
            }
            else
            {
                //check non bankrupty
                int maxCost = int.MinValue;
                int maxInvest = int.MinValue;

                // Reading policy.assets runs Init, so the asset list is current before the maxima
                // are taken.
                for (int j = 0; j < policy.assets.Length; j++)
                {
                    if (maxCost < policy.assets[j].cost)
                    {
                        maxCost = policy.assets[j].cost;
                    }
                    if (maxInvest < policy.assets[j].investation)
                    {
                        maxInvest = policy.assets[j].investation;
                    }
                }

                // A percentage is taken of the highest asset cost using integer division, so
                // buyPrice -10 on maxCost 250 gives -25. A result of 0 becomes 1 when buyPrice is
                // positive and -1 otherwise; for example, -10% of 5 gives 0, then -1.
                int buyPrice = policy.isPercentage ? policy.buyPrice * maxCost / 100 : policy.buyPrice;
                if (policy.isPercentage && buyPrice == 0)
                {
                    if (policy.buyPrice > 0)
                    {
                        buyPrice = 1;
                    }
                    else
                    {
                        buyPrice = -1;
                    }
                }

                // Returns get the same rounding, based on the highest investation.
                int returnInvest = policy.isPercentage ? policy.returnInvest * maxInvest / 100 : policy.returnInvest;
                if (policy.isPercentage && returnInvest == 0)
                {
                    if (policy.returnInvest > 0)
                    {
                        returnInvest = 1;
                    }
                    else
                    {
                        returnInvest = -1;
                    }
                }

                // A policy is dropped here only if it is not a ban, both amounts are negative
                // payouts, and the government wallet can cover neither of them.
                if (!policy.isBan && buyPrice < 0 && !gov.wallet.IsHasMoney(-buyPrice) && returnInvest < 0 && !gov.wallet.IsHasMoney(-returnInvest))
                {
                    activePolicies.RemoveAt(i);
                    activePoliciesNew.RemoveAt(i);

                    SetDirty();
                }
            }
        }
    }

    /// <summary>
    /// Returns the concrete policies actually stored: the policy itself for a plain policy, or the
    /// generated ones for a template.
    /// </summary>
    public GovernmentPolicy[] AddPolicy(GovernmentPolicy newPolicy)
    {
        List<GovernmentPolicy> createdPolicy = new List<GovernmentPolicy>();

        if (newPolicy.template.active)
        {
            int availableType = newPolicy.template.priorityType.Length;
            List<int> randomIndexUsed = new List<int>();
            // Draws indices into priorityType until numGenerated distinct ones are collected. The
            // integer Random.Range excludes its upper bound, so each index lies within the array.
            while (randomIndexUsed.Count < newPolicy.template.numGenerated)
            {
                int typeIdx = UnityEngine.Random.Range(0, availableType);
                if (!randomIndexUsed.Contains(typeIdx))
                {
                    randomIndexUsed.Add(typeIdx);
                }
            }

            for (int i = 0; i < newPolicy.template.numGenerated; i++)
            {
                // A freshly built policy has an inactive template, so the recursive AddPolicy
                // below takes the plain path.
                GovernmentPolicy genPolicy = new GovernmentPolicy();
                genPolicy.assetType = newPolicy.template.priorityType[randomIndexUsed[i]];
                // Each generated policy gets its own copy of the constraint list.
                genPolicy.patchTypeConstraint = new List<Patch.PatchType>(newPolicy.patchTypeConstraint);
                genPolicy.isAllAsset = newPolicy.isAllAsset;
                genPolicy.buyPrice = newPolicy.buyPrice;
                genPolicy.returnInvest = newPolicy.returnInvest;
                genPolicy.isPercentage = newPolicy.isPercentage;
                genPolicy.goesToCommunity = newPolicy.goesToCommunity;
                genPolicy.isBan = newPolicy.isBan;
                genPolicy.banProbability = newPolicy.banProbability;
                genPolicy.turnDuration = newPolicy.turnDuration;

                GovernmentPolicy[] results = AddPolicy(genPolicy);
                for (int j = 0; j < results.Length; j++)
                {
                    createdPolicy.Add(results[j]);
                }
            }
        }
        else
        {
            int numAvailablePolicy = activePolicies.Count;
            for (int i = numAvailablePolicy - 1; i >= 0; i--)
            {
                //same policy
                GovernmentPolicy policy = activePolicies[i];

                // Scope matches when both policies cover all assets, or when both target this
                // assetType and neither covers all. Within that scope an older policy is removed
                // if it shares the new one's kind: ban with ban, nonzero buyPrice with nonzero
                // buyPrice, or nonzero returnInvest with nonzero returnInvest. So a new tax on an
                // asset replaces an older tax there but keeps an older ban.
                if ((newPolicy.isAllAsset && policy.isAllAsset) || ((policy.assetType == newPolicy.assetType) && !newPolicy.isAllAsset && !policy.isAllAsset))
                {
                    //remove older policy on same ASSET or on all assets
                    if (newPolicy.isBan && policy.isBan)
                    {
                        int activeIdx = activePolicies.IndexOf(policy);
                        activePolicies.RemoveAt(activeIdx);
                        activePoliciesNew.RemoveAt(activeIdx);
                        SetDirty();
                    }
                    else if (newPolicy.buyPrice != 0 && policy.buyPrice != 0)
                    {
                        int activeIdx = activePolicies.IndexOf(policy);
                        activePolicies.RemoveAt(activeIdx);
                        activePoliciesNew.RemoveAt(activeIdx);
                        SetDirty();
                    }
                    else if (newPolicy.returnInvest != 0 && policy.returnInvest != 0)
                    {
                        int activeIdx = activePolicies.IndexOf(policy);
                        activePolicies.RemoveAt(activeIdx);
                        activePoliciesNew.RemoveAt(activeIdx);
                        SetDirty();
                    }
                }
            }

            // Init caches the asset list before the policy is stored. The new entry starts flagged
            // for a popup.
            newPolicy.Init();
            activePolicies.Add(newPolicy);
            activePoliciesNew.Add(true);
            createdPolicy.Add(newPolicy);
            SetDirty();
        }

        return createdPolicy.ToArray();
    }

    public void ClearPolicy()
    {
        activePolicies.Clear();
        activePoliciesNew.Clear();
        SetDirty();
    }

    public List<GovernmentPolicy> GetPolicyByAsset(AssetData.AssetType assetType)
    {
        // PatchType.COUNT stands for no patch filter in the overload below.
        return GetPolicyByAsset(assetType, Patch.PatchType.COUNT);
    }

    /// <summary>
    /// Walks from the newest policy back and keeps at most one ban, one buy-price policy and one
    /// return policy, the newest applicable of each. A policy applies when it covers all assets or
    /// this type, and also when no patch type is given, it has no constraint, or its constraint
    /// lists the patch type.
    /// </summary>
    public List<GovernmentPolicy> GetPolicyByAsset(AssetData.AssetType assetType, Patch.PatchType patchType)
    {
        bool gotTax = false;
        bool gotSubsidy = false;
        bool gotBan = false;

        List<GovernmentPolicy> listResult = new List<GovernmentPolicy>();

        int numAvailablePolicy = activePolicies.Count;
        for (int i = numAvailablePolicy - 1; i >= 0; i--)
        {
            GovernmentPolicy policy = activePolicies[i];

            if (policy.isAllAsset || (policy.assetType == assetType))
            {
                bool applicable = patchType == Patch.PatchType.COUNT || policy.patchTypeConstraint.Count == 0;
                if (!applicable && policy.patchTypeConstraint.Count > 0)
                {
                    applicable = policy.patchTypeConstraint.Contains(patchType);
                }
                if (applicable)
                {
                    if (!gotBan && policy.isBan)
                    {
                        gotBan = true;
                        listResult.Add(policy);
                    }
                    else if (!gotTax && policy.buyPrice != 0)
                    {
                        gotTax = true;
                        listResult.Add(policy);
                    }
                    else if (!gotSubsidy && policy.returnInvest != 0)
                    {
                        gotSubsidy = true;
                        listResult.Add(policy);
                    }
                }
            }
        }

        return listResult;
    }

    /// <summary>
    /// Sets isThereNewPolicy when any policy is unannounced. It clears each flag so a policy is
    /// announced only once, and starts one popup coroutine per such policy.
    /// </summary>
    public void CheckNew()
    {
        int numAvailablePolicy = activePolicies.Count;
        isThereNewPolicy = false;
        for (int i = 0; i < numAvailablePolicy; i++)
        {
            if (activePoliciesNew[i])
            {
                isThereNewPolicy = true;
                activePoliciesNew[i] = false;
                StartCoroutine(ShowPopup(activePolicies[i]));
            }
        }
    }

    /// <summary>
    /// Fills the placeholders of the localized text from the policy and its first cached asset.
    /// Percentages use that asset's cost or investation: a 10% tax on cost 40 shows 4, and a fixed
    /// subsidy of buyPrice -20 shows 20. An amount of 0 or below is shown as 1.
    /// </summary>
    IEnumerator ShowPopup(GovernmentPolicy policy)
    {
        string stringTitle = Localization.Get("window.popup.newpolicy.title");
        string message = string.Empty;
        if (policy.isBan)
        {
            message = Localization.Get("window.popup.newpolicy.messageban");
        }
        else
        {
            message = Localization.Get("window.popup.newpolicy.message");

            string policyType = string.Empty;
            int amount = 0;
            if (policy.isTax)
            {
                policyType = Localization.Get("window.suggest.policy.type.tax");
                amount = policy.isPercentage ? policy.buyPrice * policy.assets[0].cost / 100 : policy.buyPrice;
            }
            else if (policy.isSubsidy)
            {
                policyType = Localization.Get("window.suggest.policy.type.subsidy");
                amount = -(policy.isPercentage ? policy.buyPrice * policy.assets[0].cost / 100 : policy.buyPrice);
            }
            else if (policy.isIncomeTax)
            {
                policyType = Localization.Get("window.suggest.policy.type.incometax");
                amount = -(policy.isPercentage ? policy.returnInvest * policy.assets[0].investation / 100 : policy.returnInvest);
            }
            else
            {
                policyType = Localization.Get("window.suggest.policy.type.csr");
                amount = -(policy.isPercentage ? policy.buyPrice * policy.assets[0].cost / 100 : policy.buyPrice);
            }

            if (amount <= 0)
            {
                amount = 1;
            }

            message = message.Replace("[POLICY_TYPE]", policyType);
            message = message.Replace("[AMOUNT]", "" + amount);
        }
        message = message.Replace("[INVESTMENT_NAME]", AssetData.GetAssetTypeName(policy.assets[0].type));

        ConfirmationModule popup = BoardManager.instance.moduleConfirmation;

        // Popups started together by CheckNew wait here, and each is shown once the confirmation
        // module is idle.
        while (!popup.isIdle)
        {
            yield return null;
        }
        int id = popup.ShowMessage(stringTitle, message);
        popup.SetCountdown(5f);

        // The current time scale is pushed onto GameManager's savedTimeScale before the game is
        // slowed almost to a stop. TimeChangeBack is called once the popup reports done.
        GameManager.instance.savedTimeScale.Add(Time.timeScale);
        Time.timeScale = 0.001f;

        while (!popup.IsDone(id))
        {
            yield return null;
        }
        GameManager.instance.TimeChangeBack();
    }
}
