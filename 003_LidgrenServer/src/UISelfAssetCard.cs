/*
 * Fills one card for an owned asset. Initialize writes the asset's cost, investment, sale value,
 * asset value and landscape figures into labels. It colours cost and investment against the base
 * values, sets the reinvest period and progress bar, and shows up to two policy badges. Clicking
 * the card passes its index to buyModule.SetFocus.
 */
using UnityEngine;

public class UISelfAssetCard : MonoBehaviour
{
    public int index;
    public BuyModule buyModule;
    public Color colorDecOnValue;
    public Color colorNormalValue;
    public Color colorIncOnValue;
    public UILabel labelCost;
    public UILabel labelName;
    public UILabel labelNameLatin;
    public UILabel labelInvestment;
    public UILabel labelSell;
    public UILabel labelAsset;
    public UILabel labelCarbon;
    public UILabel labelBiodiff;
    public UILabel labelFood;
    public UILabel labelPeriod;
    public UILabel labelReinvest;
    public UIProgressBar progressBarReinvest;

    public UIWidget uiBanned;
    public UIWidget[] containerPolicy;

    public UILabel[] labelPolicy;
	// Use this for initialization
	void Awake () {
        // Caches the label under each policy container so Initialize can set badge text.
        // Initialize uses indices 0 and 1, so at least two containers are needed.
        labelPolicy = new UILabel[containerPolicy.Length];
        for (int c = 0; c < containerPolicy.Length; c++)
        {
            labelPolicy[c] = containerPolicy[c].gameObject.GetComponentInChildren<UILabel>();
        }
	}
	
	void Start ()
    {
	}

    void Update ()
    {
    }

    void OnClick ()
    {
        buyModule.SetFocus(index);
    }

    public void Initialize(AssetData asset, AssetOnPolicy assetOnPolicy)
    {
        // Without a progress value, the reinvest bar is shown full.
        Initialize(asset, assetOnPolicy, 1);
    }

    public void Initialize(AssetData asset, AssetOnPolicy assetOnPolicy, float reinvestProgress)
    {
        labelCost.text = string.Empty+assetOnPolicy.finalCost;
        // A final cost above the asset's base cost gets the increase colour, one below it the
        // decrease colour, and an equal one the normal colour. The investment label follows the
        // same rule.
        if (assetOnPolicy.finalCost > asset.cost)
            labelCost.color = colorIncOnValue;
        else if (assetOnPolicy.finalCost < asset.cost)
            labelCost.color = colorDecOnValue;
        else
            labelCost.color = colorNormalValue;
        labelName.text = asset.name;
        labelNameLatin.text = asset.latinName != null && asset.latinName.Length > 0 ? "(" + asset.latinName + ")" : string.Empty;

        labelInvestment.text = string.Empty+assetOnPolicy.finalInvestation;
        if (assetOnPolicy.finalInvestation > asset.investation)
            labelInvestment.color = colorIncOnValue;
        else if (assetOnPolicy.finalInvestation < asset.investation)
            labelInvestment.color = colorDecOnValue;
        else
            labelInvestment.color = colorNormalValue;

        labelSell.text = string.Empty+asset.mortage;
        labelAsset.text = string.Empty+asset.assetValue;

        labelCarbon.text = string.Empty + asset.landscapeData.carbonStock;
        labelBiodiff.text = string.Empty + asset.landscapeData.biodifersity;
        labelFood.text = string.Empty + asset.landscapeData.foodSecurity;

        if (asset.reinvestCount == 0)
        {
            labelPeriod.text = "No need to reinvest";
            labelReinvest.text = string.Empty;
            progressBarReinvest.value = 1.0f;
        }
        else
        {
            labelPeriod.text = "Period: " + asset.investationDuration + " steps";
            // The step count is reinvestCount times investationDuration, e.g. 3 and 4 give
            // 'Reinvest on 12 steps'.
            labelReinvest.text = "Reinvest on " + asset.reinvestCount * (asset.investationDuration) + " steps";
            progressBarReinvest.value = reinvestProgress;
        }

        uiBanned.enabled = assetOnPolicy.isBanned;

        int containerIndex = 0;
        // Both badges are hidden first, then filled from index 0 upward, so a card with only an
        // income tax shows it in the first slot.
        containerPolicy[0].gameObject.SetActive(false);
        containerPolicy[1].gameObject.SetActive(false);

        // This compares against the policy's own cost, not asset.cost as the colour above does. A
        // higher final cost reads Tax, a lower one Subsidy.
        if(assetOnPolicy.finalCost != assetOnPolicy.cost)
        {
            containerPolicy[containerIndex].gameObject.SetActive(true);
            labelPolicy[containerIndex].text = assetOnPolicy.finalCost > assetOnPolicy.cost ? "Tax" : "Subsidy";
            containerIndex++;
        }

        if (assetOnPolicy.finalInvestation > assetOnPolicy.investation)
        {
            containerPolicy[containerIndex].gameObject.SetActive(true);
            labelPolicy[containerIndex].text = "Income Tax";
            containerIndex++;
        }
    }

    public void SetBanned(bool banned)
    {
    }
}
