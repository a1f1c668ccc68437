/*
 * Fills one asset card with an asset's base figures and its values after policies, and reports
 * selection by index. Awake caches a label under each policy container, so it must run before
 * Initialize. Initialize colours cost and investment against the base values, shows the reinvest
 * period and progress, and turns on up to two policy badges. SetBanned toggles the banned overlay,
 * and OnClick passes index to onSelected.
 */
using UnityEngine;

public class UIAssetCard : MonoBehaviour {
	public delegate void OnSelected(int index);
	
	public int index;
	public OnSelected onSelected;
	
	/// <summary>
	/// Text colour used when a policy lowers a value below the asset's base.
	/// </summary>
	public Color colorDecOnValue;
	public Color colorNormalValue;
	/// <summary>
	/// Text colour used when a policy raises a value above the asset's base.
	/// </summary>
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
	
	void Awake()
	{
		// Replaces any array set in the inspector with one label per container, found among that
		// container's children.
		labelPolicy = new UILabel[containerPolicy.Length];
		for(int i=0; i<containerPolicy.Length; i++) {
			labelPolicy[i] = containerPolicy[i].gameObject.GetComponentInChildren<UILabel>();
		}
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Does nothing when no listener is set.
	/// </summary>
	void OnClick()
	{
		if(onSelected != null) {
			onSelected(index);
		}
	}
	
	public void Initialize(AssetData asset, AssetOnPolicy assetOnPolicy)
	{
		// The bar shows the remaining fraction of the current period: a duration of 4 with 1 step
		// done gives (4 - 1) / 4 = 0.75.
		Initialize(asset, assetOnPolicy, (float)(asset.investationDuration - asset.currentInvestationDuration)  / (float)asset.investationDuration);
	}
	
	public void Initialize(AssetData asset, AssetOnPolicy assetOnPolicy, float reinvestProgress)
	{
		labelCost.text = string.Empty + assetOnPolicy.finalCost;
		if(assetOnPolicy.finalCost > asset.cost) {
			labelCost.color = colorIncOnValue;
		}
		else if(assetOnPolicy.finalCost < asset.cost) {
			labelCost.color = colorDecOnValue;
		}
		else {
			labelCost.color = colorNormalValue;			
		}
		
		labelName.text = asset.name;
		labelNameLatin.text = (asset.latinName != null && asset.latinName.Length > 0) ? ("(" + asset.latinName + ")") : string.Empty;
		labelInvestment.text = string.Empty + assetOnPolicy.finalInvestation;
		if(assetOnPolicy.finalInvestation > asset.investation) {
			labelInvestment.color = colorIncOnValue;
		}
		else if(assetOnPolicy.finalInvestation < asset.investation) {
			labelInvestment.color = colorDecOnValue;
		}
		else {
			labelInvestment.color = colorNormalValue;			
		}
		labelSell.text = string.Empty + asset.mortage;
		labelAsset.text = string.Empty + asset.assetValue;
		labelCarbon.text = string.Empty + asset.landscapeData.carbonStock;
		labelBiodiff.text = string.Empty + asset.landscapeData.biodifersity;
		labelFood.text = string.Empty + asset.landscapeData.foodSecurity;
		
		// A reinvest count of 0 shows a full bar with no period text and ignores reinvestProgress.
		if(asset.reinvestCount == 0) {
			labelPeriod.text = "No need to reinvest";
			labelReinvest.text = string.Empty;
			progressBarReinvest.value = 1f;
		}
		else {
			labelPeriod.text = "Period: " + (asset.investationDuration) + " steps";
			// The reinvest horizon is count times period, so 3 reinvests of 4 steps each read
			// "Reinvest on 12 steps".
			labelReinvest.text = "Reinvest on " + (asset.reinvestCount * asset.investationDuration) + " steps";
			progressBarReinvest.value = reinvestProgress;
		}
		
		// Both badge slots are hidden first and then filled in order, so a cost change takes slot
		// 0 and an income tax takes the next free slot; containerPolicy needs at least two
		// entries.
		int labelIdx = 0;
		containerPolicy[0].gameObject.SetActive(false);
		containerPolicy[1].gameObject.SetActive(false);
		if(assetOnPolicy.finalCost != assetOnPolicy.cost) {
			containerPolicy[labelIdx].gameObject.SetActive(true);
			// Compares with the policy's own cost, not with asset.cost, which set the colour
			// above.
			labelPolicy[labelIdx].text = (assetOnPolicy.finalCost > assetOnPolicy.cost)? "Tax" : "Subsidy";
			labelIdx++;
		}
		
		if(assetOnPolicy.finalInvestation > assetOnPolicy.investation) {
			containerPolicy[labelIdx].gameObject.SetActive(true);
			UILabel lblF = containerPolicy[labelIdx].GetComponentInChildren<UILabel>();
			labelPolicy[labelIdx].text = (assetOnPolicy.finalInvestation > assetOnPolicy.investation)? "Income Tax" : "";
			labelIdx++;
		}
	}
	
	public void SetBanned(bool banned)
	{
		// Toggles only the widget's enabled flag; its GameObject stays active.
		uiBanned.enabled = banned;		
	}
}
