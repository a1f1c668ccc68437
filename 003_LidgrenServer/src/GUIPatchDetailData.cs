/*
 * Fills a detail panel with the figures of one AssetData: cost, reinvest price, return, carbon,
 * biodiversity, food, value, sale price and payout period, plus either an icon or a patch preview
 * object. The asset comes from Initialize or, when a GUIPatchList is linked, from that list's
 * activeAsset. Start subscribes Refresh to the list's change events, so every selection change
 * redraws the panel. Refresh either blanks every field when there is no asset, or fills them,
 * optionally adjusting cost, reinvest and return for the current player's policies through
 * AssetOnPolicy. OnEnable and OnDisable show and hide the separate preview object together with
 * the panel.
 */
using UnityEngine;
using System.Collections;

public class GUIPatchDetailData : MonoBehaviour
{
    public UIPatchPreview patchPreview;
    /// <summary>
    /// Overwritten in Start with the linked list's value when a list is set, and passed to
    /// GetPatchPreview to pick which preview variant is shown.
    /// </summary>
    public PatchPreviewType patchPreviewType;

    public GUIPatchList patchList;
    public AssetData asset;
    /// <summary>
    /// Cached EMPTY asset of the current asset's patch type, used as the carbon baseline; it is
    /// reloaded only when the patch type changes.
    /// </summary>
    public AssetData emptyAsset;
    /// <summary>
    /// When true, Refresh shows policy-adjusted numbers for the current player and tints them
    /// against the base values.
    /// </summary>
    public bool calculatePolicyEffect;
    public bool showNumCard = false;

    public UIProgressBar investProgress;
    public UISprite spriteIcon;
    public UILabel labelName;
    public UILabel labelDesc;
    public UILabel labelCost;
    public UILabel labelReinvest;
    public UILabel labelReturn;
    public UILabel labelCarbon;
    public UILabel labelBiodiff;
    public UILabel labelFood;
    public UILabel labelValue;
    public UILabel labelSale;
    public UILabel labelPeriod;
    public UILabel labelCardNum;
    public UISprite bgCardNum;

    public UIWidget widgetBan;
    public UIWidget widgetIssuficientFund;
    public UIWidget widgetOutOfStock;
    public UIWidget widgetReinvest;
    public UIWidget widgetReinvestNone;

    public UISprite coloredBackground;
    public Color[] patchColors;

    /// <summary>
    /// Preview object activated by the last Refresh; it is hidden at the start of each Refresh so
    /// an old preview does not stay visible beside the new one.
    /// </summary>
    GameObject showedPatchPreview;

    void Start()
    {
        if (patchList != null)
        {
            // The delegate is bound by method name, so renaming Refresh would silently break the
            // redraw on selection change.
            patchList.onElementChangeEvents.Add(new EventDelegate(this, "Refresh"));
            patchPreviewType = patchList.patchPreviewType;
        }
        
        Refresh();
    }

    void Update()
    {

    }

	void OnDisable()
	{
		// The preview is its own object outside this panel, so it has to be hidden explicitly when
		// the panel goes away.
		if (patchPreview != null && patchPreview.gameObject.activeInHierarchy)
		{
			patchPreview.gameObject.SetActive(false);	
		}
	}

    void OnEnable()
    {
        if (TutorialManager.Instance.isTutorPlyInvest_2)
        {
            bool isInvestDetail = (patchPreviewType == PatchPreviewType.INVEST);
            if (isInvestDetail)
            {
                // The tutorial starts only in the invest variant of the panel while the tutorial
                // manager's isTutorPlyInvest_2 flag is set.
                StartCoroutine(IEStartTutorialInvest());
            }
           
        }

		if (patchPreview != null && !patchPreview.gameObject.activeInHierarchy)
		{
			patchPreview.gameObject.SetActive(true);	
		}
		
		Refresh();
    }

    IEnumerator IEStartTutorialInvest()
    {
        // Waits one frame so StartTutorial runs after OnEnable, including its Refresh, has
        // finished.
        yield return null;
        TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_INVEST_2);
    }

    /// <summary>
    /// When a patch list is linked, Refresh replaces this asset with the list's activeAsset, so the
    /// argument only sticks for a panel without a list.
    /// </summary>
    public void Initialize(AssetData asset)
    {
        this.asset = asset;
        Refresh();
    }

    public void Refresh()
    {
        if(showedPatchPreview != null)
            showedPatchPreview.SetActive(false);

        if (labelCardNum != null)
        {
            labelCardNum.gameObject.SetActive(showNumCard);
            bgCardNum.gameObject.SetActive(showNumCard);
        }
        

        if(patchList != null)
            asset = patchList.activeAsset;

        if (asset == null)
        {
            if (patchPreview != null)
            {
                // Hides the first patchesPreviewLength children of the preview, so that count must
                // not exceed its child count.
                for (int index = 0; index < patchPreview.patchesPreviewLength; index++)
				{
					if (patchPreview.transform.GetChild(index).gameObject.activeInHierarchy)
					{
						patchPreview.transform.GetChild(index).gameObject.SetActive(false);	
					}
				}
            }

            // With no asset the progress bar is shown full, matching the value 1 that an asset
            // with no elapsed duration gets below.
            if(investProgress != null)
                investProgress.value = 1;

            spriteIcon.spriteName = string.Empty;
            labelName.text = "-";

            if(labelDesc != null)
                labelDesc.text = "-";

            labelCost.text = "0";
            labelReinvest.text = "0";
            labelReturn.text = "0";
            labelCarbon.text = "0";
            labelBiodiff.text = "0";
            labelFood.text = "0";
            labelValue.text = "0";
            labelSale.text = "0";
            labelPeriod.text = "0";

            if (coloredBackground != null)
                coloredBackground.color = Color.white;

            if(labelCardNum != null)
                labelCardNum.text = string.Empty;

            if (widgetReinvest != null && widgetReinvestNone != null)
            {
                widgetReinvest.gameObject.SetActive(true);
                widgetReinvestNone.gameObject.SetActive(false);
            }
        }
        else
        {
			if(calculatePolicyEffect)
			{
                AssetOnPolicy aop = AssetOnPolicy.Calculate(asset, BoardManager.instance.currentPlayer);
                // The displayed cost includes payOnInvestCost, and that sum is what is compared
                // with the base cost below.
                labelCost.text = string.Empty + (aop.finalCost + aop.payOnInvestCost);

                // Both reinvest prices go through the same formula, one from the base cost and one
                // from the policy-adjusted cost, so they can be compared for tinting.
                int reinvestPriceOrg = AssetData.CalculateReinvestCost(aop.cost);
                int reinvestPrice = AssetData.CalculateReinvestCost(aop.finalCost);
				labelReturn.text = string.Empty + aop.finalInvestation;

                // Example: cost 100, finalCost 110, payOnInvestCost 0 gives "110" in the bad
                // colour with the bad-side marker appended; a total of 90 would get the good
                // colour and the other marker.
                if (aop.finalCost + aop.payOnInvestCost > aop.cost)
                {
                    labelCost.color = GUIManager.instance.labelColorNumBad;
                    labelCost.text += "Ý";
                }
                else if (aop.finalCost + aop.payOnInvestCost < aop.cost)
                {
                    labelCost.color = GUIManager.instance.labelColorNumGood;
                    labelCost.text += "Ü";
                }
                else
                {
                    labelCost.color = GUIManager.instance.labelColorNumNorm;
                }

                // A negative reinvestCount means the asset cannot be reinvested, shown as "-" and
                // untinted.
                if (asset.reinvestCount >= 0)
                {
                    labelReinvest.text = string.Empty + reinvestPrice;

                    if (reinvestPrice > reinvestPriceOrg)
                    {
                        labelReinvest.color = GUIManager.instance.labelColorNumBad;
                        labelReinvest.text += "Ý";
                    }
                    else if (reinvestPrice < reinvestPriceOrg)
                    {
                        labelReinvest.color = GUIManager.instance.labelColorNumGood;
                        labelReinvest.text += "Ü";
                    }
                    else
                    {
                        labelReinvest.color = GUIManager.instance.labelColorNumNorm;
                    }
                }
                else
                    labelReinvest.text = "-";

                // Unlike cost, a higher return is good, so the colours here are the reverse of the
                // cost branch.
                if (aop.finalInvestation > aop.investation)
                {
                    labelReturn.color = GUIManager.instance.labelColorNumGood;
                    labelReturn.text += "Ý";
                }
                else if (aop.finalInvestation < aop.investation)
                {
                    labelReturn.color = GUIManager.instance.labelColorNumBad;
                    labelReturn.text += "Ü";
                }
                else
                {
                    labelReturn.color = GUIManager.instance.labelColorNumNorm;
                }
			}
			else
			{
				labelCost.text = string.Empty + asset.cost;
                if (asset.reinvestCount >= 0)
                    labelReinvest.text = string.Empty +
                        AssetData.CalculateReinvestCost(asset.cost);
                else
                    labelReinvest.text = "-";
				labelReturn.text = string.Empty + asset.investation;

				// All three labels are reset to the normal colour because an earlier policy-aware
				// Refresh may have tinted them.
				labelCost.color = GUIManager.instance.labelColorNumNorm;
                labelReinvest.color = GUIManager.instance.labelColorNumNorm;
                labelReturn.color = GUIManager.instance.labelColorNumNorm;
			}


            // Carbon and CDM assets are shown by an icon sprite with the "_hd" suffix instead of a
            // patch preview.
            if (asset.type == AssetData.AssetType.CARBON || asset.type == AssetData.AssetType.CDM)
            {
                spriteIcon.spriteName = asset.spriteName + "_hd";

                if (patchPreview != null)
                {
                    if (showedPatchPreview != null)
                        showedPatchPreview.SetActive(false);
                    else
                        patchPreview.DisablePreview();
                }

                spriteIcon.gameObject.SetActive(true);
            }
            else
            {
                if(patchPreview != null)
                {
                    // The returned object is stored so the next Refresh can hide it before showing
                    // another.
                    showedPatchPreview = patchPreview.GetPatchPreview((int)asset.patchType, (int)asset.type, patchPreviewType);
                    showedPatchPreview.SetActive(true);
                }
                
                spriteIcon.gameObject.SetActive(false);
            }

            labelName.text = asset.name;

            if(labelDesc != null)
                labelDesc.text = asset.description;

            if(investProgress != null)
                investProgress.value = 1 - ((float)asset.currentInvestationDuration / (float)asset.investationDuration);

            if (emptyAsset == null || emptyAsset.patchType != asset.patchType)
                emptyAsset = AssetDataManager.instance.getAsset(AssetData.AssetType.EMPTY, asset.patchType);

            // Carbon is shown relative to empty land of the same patch type. Example: asset
            // emission 50, empty emission 20 shows "30"; without an empty asset the raw emission
            // is shown.
            labelCarbon.text = string.Empty + (asset.landscapeData.co2Emission - (emptyAsset == null ? 0 : emptyAsset.landscapeData.co2Emission ));
            labelBiodiff.text = string.Empty + asset.landscapeData.biodifersityRank;
            labelFood.text = string.Empty + asset.landscapeData.foodSecurityRank;

            labelValue.text = string.Empty + asset.assetValue;
            labelSale.text = string.Empty + asset.mortage;

            // Rent is checked before pay-on-invest, so an asset with both flags shows the rent
            // text.
            if(asset.isRent)
                labelPeriod.text = "When other player passed\nthe investment.";
            else if (asset.isPayOnInvest)
                labelPeriod.text = "When other player build\nan investment.";
            else
            {
                int roundDuration = asset.currentInvestationDuration;
                // Example: 1 gives "1 step", 3 gives "3 steps"; 0 gives "0 step".
                labelPeriod.text = (string.Empty + roundDuration) + " step" + (roundDuration > 1 ? "s" : string.Empty);
            }

            if (widgetReinvest != null && widgetReinvestNone != null)
            {
                widgetReinvest.gameObject.SetActive(true);
                widgetReinvestNone.gameObject.SetActive(false);
            }

            if (coloredBackground != null)
                coloredBackground.color = patchColors[(int)asset.patchType];

            if(widgetOutOfStock != null)
                widgetOutOfStock.gameObject.SetActive(!asset.isCardStilAvail);

            // Shows the remaining copies, maxBuildCount minus buildCount, e.g. 5 and 2 give "x 3".
            if ( labelCardNum != null)
                labelCardNum.text = "x " + (asset.maxBuildCount - asset.buildCount);

            // These settings decide which of the two reinvest widgets stays visible for this
            // asset.
            if (widgetReinvest != null && widgetReinvestNone != null)
            {
                widgetReinvest.gameObject.SetActive(asset.reinvestCount >= 0);
                widgetReinvestNone.gameObject.SetActive(asset.reinvestCount < 0);
            }
        }
    }
}
