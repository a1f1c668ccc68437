/*
 * Shows one patch owned by a player as a numbered slot with an investment fill; GUIPlayerStatus
 * sets patch and calls Refresh, and a click focuses the camera on that patch.
 */
using UnityEngine;

public class GUIPlayerStatusAsset : MonoBehaviour 
{
	public UILabel labelPatchNum;
	public UISprite progressInvestment;
	public UISprite[] personalizedColorSprites;
	
	public Patch patch;
	
	void Start()
	{
		labelPatchNum.text = "";
		progressInvestment.fillAmount = 0;
		
		patch = null;
		UIButton b = GetComponent<UIButton>();
		
		if(b == null)
		{
			b = GetComponentInChildren<UIButton>();
		}
		
		if(b != null)
		{
			b.onClick.Add(new EventDelegate(Clicked));
		}
	}
	
	#region Refresh
	public void Refresh()
	{
		if(patch != null)
		{
			labelPatchNum.text = "" + (patch.index+1);
			if(patch.asset.isRent || patch.asset.isPayOnInvest)
			{
				progressInvestment.fillAmount = 1;
			}
			else
			{
				// Duration 4 and current duration 1 give (4-1)/4 = 0.75.
				progressInvestment.fillAmount = (float)(patch.asset.investationDuration - patch.asset.currentInvestationDuration) / (float)(patch.asset.investationDuration);
			}
		}
	}
	#endregion
	
	public void Clicked()
	{
		if(patch != null)
		{
			patch.FocusCamToPatch();
		}
	}
}
