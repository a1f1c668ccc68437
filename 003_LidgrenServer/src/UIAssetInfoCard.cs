/*
 * Shows one owned patch on a card: its period, patch number, asset name, icon, and a bar with the
 * share of the period still left. Start blanks the card through the null path of Initialize. Focus
 * passes the card's index to onFocusCallback, which UIAssetInfo sets to its selection handler.
 * Each widget is optional and skipped when unassigned.
 */
using UnityEngine;

public class UIAssetInfoCard : MonoBehaviour {
	
	public delegate void OnFocusDelegate(int index);
	
	public UILabel labelDuration;
	public UILabel labelPatchNum;
	
	public UILabel labelName;
	public UISprite spriteIcon;
	public UIProgressBar progressInvestment;
	
	public UIWidget glow;
	
	public int index;
	
	public OnFocusDelegate onFocusCallback;
	
	void Start()
	{
		Initialize();
	}
	
	public void Initialize()
	{
		Initialize(null);
	}
	
	public void Initialize(Patch patch)
	{
		if(patch == null) {
			if(labelDuration != null) labelDuration.text = string.Empty;
			if(labelPatchNum != null) labelPatchNum.text = string.Empty;
			if(labelName != null) labelName.text = string.Empty;
			if(spriteIcon != null) spriteIcon.spriteName = string.Empty;
			
			if(progressInvestment != null) progressInvestment.value = 0f;
			
			if(spriteIcon != null) spriteIcon.spriteName = string.Empty;
		}
		else {
			if(labelDuration != null) labelDuration.text = string.Empty + patch.asset.investationDuration;
			// Patch indexes start at 0, so the patch with index 0 is shown as 1.
			if(labelPatchNum != null) labelPatchNum.text = string.Empty + (patch.index + 1);
			
			if(labelName != null) labelName.text = patch.asset.name;
			
			if(spriteIcon != null) spriteIcon.spriteName = patch.asset.spriteName;	
			
			// A period of 4 with 1 step done fills the bar to 1 - 1/4 = 0.75.
			if(progressInvestment != null) progressInvestment.value = 1f - (float)patch.asset.currentInvestationDuration / (float)patch.asset.investationDuration;
			
			if(spriteIcon != null) spriteIcon.spriteName = patch.asset.spriteName;
		}
	}
	
	public void Focus()
	{
		// onFocusCallback must be set before Focus is called.
		onFocusCallback(index);
	}
}
