/*
 * Fills one row of an asset or patch list with name, cost, return, sell value, period and icon,
 * and tracks whether the row is focused. Callers set the wallet with SetWallet and then call one
 * Initialize overload. Every overload ends in Initialize(AssetData, AssetOnPolicy), and the Patch
 * variants then overwrite the patch number and period. Focus state lives in isFocused and reaches
 * the UIToggle components one frame later through coroutines, which OnEnable restarts so a row
 * that was inactive catches up. A click forwards the row's index to onClickCallback.
 */
using UnityEngine;
using System.Collections;

public class GUIPatchListElement : MonoBehaviour
{
	/// <summary>
	/// Receives the row's index field when the button is clicked.
	/// </summary>
	public delegate void OnClickDelegate(int index);

	public string namePrefix = string.Empty;

	public string namePostfix = string.Empty;

	public UIButton button;

	public UILabel labelName;

	public UILabel labelCost;

	public UILabel labelReturn;

	public UILabel labelSell;

	public UILabel labelPatchNum;

	public UILabel labelPeriod;

	public UISprite spriteIcon;

	/// <summary>
	/// When false, Initialize leaves the ban, insufficient-fund and blind widgets as they are.
	/// </summary>
	public bool showAdditionalStatus;

	/// <summary>
	/// Shown in the policy branch of Initialize when any of the ban, insufficient-fund or
	/// out-of-stock widgets is active.
	/// </summary>
	public UIWidget widgetBlind;

	public UIWidget widgetBan;

	public UIWidget widgetIssuficientFund;
	
	public UIWidget widgetOutOfStock;

	public bool isToggle;

	public UIToggle toggle;

	public UIToggle toggleBGPic;

	public UIToggle toggleBGName;

	/// <summary>
	/// Passed to onClickCallback as is; nothing in this class assigns it.
	/// </summary>
	public int index;

	public OnClickDelegate onClickCallback;

	/// <summary>
	/// Kept up to date by Focused and UnFocused; if it is already true when Start runs, Start
	/// applies the focus.
	/// </summary>
	public bool isFocused;

	public UITweener[] focusTweens;

	/// <summary>
	/// Only compared against the policy-adjusted cost; while it is null, the insufficient-fund
	/// widget stays hidden.
	/// </summary>
	private Wallet wallet;

	// Use this for initialization
	void Start ()
	{
		if(button != null) button.onClick.Add(new EventDelegate(Clicked));
		
		if(isFocused)
			Focused();
		
		if(isToggle)
		{
			// An unassigned toggle is looked up among the children, but only when isToggle is set.
			if(toggle == null)
				toggle = GetComponentInChildren<UIToggle>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnEnable()
	{
		// Coroutines cannot start on an inactive object, so enabling resyncs all toggles with
		// whatever isFocused became meanwhile.
		StartCoroutine(LateUpdateToggle());
		StartCoroutine(LateReset());
	}

	IEnumerator LateReset()
	{
		// Waits one frame before writing the background toggles.
		yield return null;

		if(toggleBGPic != null)
			toggleBGPic.value = isFocused;

		if(toggleBGName != null)
			toggleBGName.value = isFocused;
	}

	public void SetFocus()
	{
		SetFocus(true);
	}

	public void SetFocus(bool shouldFocus)
	{
		SetFocus(shouldFocus, false);
	}

	/// <summary>
	/// Without force, a call that matches the current state does nothing; force runs Focused or
	/// UnFocused anyway, which restarts the toggle update.
	/// </summary>
	public void SetFocus(bool shouldFocus, bool force)
	{
		if(shouldFocus)
		{
			if(force || !isFocused)
				Focused();
		}
		else
		{
			if(force || isFocused)
				UnFocused();
		}
	}

	void Focused()
	{
		isFocused = true;

		foreach(UITweener tween in focusTweens)
		{
		}

		// The coroutine is only started on an active object; an inactive one picks up the state in
		// OnEnable.
		if(gameObject.activeInHierarchy)
			StartCoroutine(LateUpdateToggle());
	}

	void UnFocused()
	{
		isFocused = false;

		foreach(UITweener tween in focusTweens)
		{
		}

		if(gameObject.activeInHierarchy)
			StartCoroutine(LateUpdateToggle());
	}

	IEnumerator LateUpdateToggle()
	{
		// The toggle value is applied a frame after the focus change.
		yield return null;

		if(toggle != null)
			toggle.value = isFocused;
	}

	public void Clicked()
	{
		if(onClickCallback != null)
			onClickCallback(index);
	}

	public void SetWallet(Wallet wallet)
	{
		this.wallet = wallet;
	}

	public void Initialize()
	{
		// Shows the placeholder row: name "-", zeros and no icon.
		Initialize((AssetData)null, (AssetOnPolicy)null);
	}

	public void Initialize(AssetData assetData)
	{
		Initialize(assetData, null);
	}

	public void Initialize(Patch patch)
	{
		// Uses the patch's own index as the displayed number.
		Initialize(patch, patch.index);
	}

	public void Initialize(Patch patch, int patchIndex)
	{
		Initialize(patch, patchIndex, null);
	}

	public void Initialize(Patch patch, int patchIndex, AssetOnPolicy assetOnPolicyData)
	{
		// Runs first because it clears labelPatchNum and writes the base period, and both are
		// overwritten below.
		Initialize(patch.asset, assetOnPolicyData);

		if(labelPatchNum != null)
			labelPatchNum.text = string.Empty + (patchIndex + 1);

		if(labelPeriod != null)
			labelPeriod.text = string.Empty + patch.asset.currentInvestationDuration;
	}

	public void Initialize(AssetData assetData, AssetOnPolicy assetOnPolicyData)
	{
		if(labelPatchNum != null)
			labelPatchNum.text = string.Empty;
		
		// Set before the branches because the blind check later reads this widget's activeSelf;
		// with null assetData it is hidden.
		if(widgetOutOfStock != null)
			widgetOutOfStock.gameObject.SetActive(assetData != null && !assetData.isCardStilAvail);
		
		if(assetData == null)
		{
			// labelName and spriteIcon have no null checks, so both must be assigned.
			labelName.text = "-";

			if(labelCost != null)
				labelCost.text = "0";

			if(labelReturn != null)
				labelReturn.text = "0";

			if(labelSell != null)
				labelSell.text = "0";

			if(labelPeriod != null)
				labelPeriod.text = "0";
			
			spriteIcon.spriteName = string.Empty;

			if(showAdditionalStatus)
			{
				if(widgetBan != null)
					widgetBan.gameObject.SetActive(false);

				if(widgetIssuficientFund != null)
					widgetIssuficientFund.gameObject.SetActive(false);

				if(widgetBlind != null)
					widgetBlind.gameObject.SetActive(false);
			}
		}
		else
		{
			// Without policy data, the raw asset values are shown in the normal color.
			if(assetOnPolicyData == null)
			{
				if (labelCost != null)
					labelCost.text = string.Empty + (assetData.cost);

				if(labelReturn != null)
					labelReturn.text = string.Empty + assetData.investation;

				if (labelSell != null)
					labelSell.text = string.Empty + assetData.mortage;
				
				if(labelPeriod != null)
				    labelPeriod.text = string.Empty + assetData.investationDuration;

				if(labelCost != null)
					labelCost.color = GUIManager.instance.labelColorNumNorm;
				if(labelReturn != null)
					labelReturn.color = GUIManager.instance.labelColorNumNorm;

				if(showAdditionalStatus)
				{
					if(widgetBan != null)
						widgetBan.gameObject.SetActive(false);
					
					if(widgetIssuficientFund != null)
						widgetIssuficientFund.gameObject.SetActive(false);

					if(widgetBlind != null)
						widgetBlind.gameObject.SetActive(false);
				}
			}
			else
			{
				// The displayed cost is finalCost plus payOnInvestCost, compared with the base
				// cost. For example, cost 100 with finalCost 90 and payOnInvestCost 20 shows "110"
				// in the bad color with a marker appended; a sum of 80 gets the good color and the
				// other marker; exactly 100 stays normal.
				if(labelCost != null)
				    labelCost.text = string.Empty + (assetOnPolicyData.finalCost + assetOnPolicyData.payOnInvestCost);
				if(assetOnPolicyData.finalCost + assetOnPolicyData.payOnInvestCost > assetOnPolicyData.cost)
				{
					if(labelCost != null)
						labelCost.color = GUIManager.instance.labelColorNumBad;
					if(labelCost != null)
						labelCost.text += "Ý";
				}
				else if(assetOnPolicyData.finalCost + assetOnPolicyData.payOnInvestCost < assetOnPolicyData.cost)
				{
					if(labelCost != null)
						labelCost.color = GUIManager.instance.labelColorNumGood;
					if(labelCost != null)
						labelCost.text += "Ü";
				}
				else
				{
					if(labelCost != null)
						labelCost.color = GUIManager.instance.labelColorNumNorm;
				}

				if(labelReturn != null)
					labelReturn.text = string.Empty + assetOnPolicyData.finalInvestation;

				// This comparison runs the other way from cost: a finalInvestation above
				// investation is good, one below is bad.
				if(assetOnPolicyData.finalInvestation > assetOnPolicyData.investation)
				{
					if(labelReturn != null)
						labelReturn.color = GUIManager.instance.labelColorNumGood;
					if(labelReturn != null)
						labelReturn.text += "Ý";
				}
				else if(assetOnPolicyData.finalInvestation < assetOnPolicyData.investation)
				{
					if(labelReturn != null)
						labelReturn.color = GUIManager.instance.labelColorNumBad;
					if(labelReturn != null)
						labelReturn.text += "Ü";
				}
				else
				{
					if(labelReturn != null)
						labelReturn.color = GUIManager.instance.labelColorNumNorm;
				}

				// Sell value and period are shown without policy adjustment.
				if(labelSell != null)
					labelSell.text = string.Empty + assetData.mortage;

				if(labelPeriod != null)
					labelPeriod.text = string.Empty + assetData.investationDuration;

				if(showAdditionalStatus)
				{
					// Collects whether any status widget ended up active; a widget that is not
					// assigned adds nothing.
					bool showWidgetBlind = false;
					if(widgetBan != null)
					{
						widgetBan.gameObject.SetActive(assetOnPolicyData.isBanned);
						showWidgetBlind |= widgetBan.gameObject.activeSelf;
					}
					
					if(widgetIssuficientFund != null)
					{
						// Depends on SetWallet having been called. For example, a total cost of
						// 110 against cash of 100 shows the widget.
						widgetIssuficientFund.gameObject.SetActive(wallet != null && assetOnPolicyData.finalCost + assetOnPolicyData.payOnInvestCost > wallet.cash);
						showWidgetBlind |= widgetIssuficientFund.gameObject.activeSelf;

					}
					
					if(widgetOutOfStock != null)
					{
						showWidgetBlind |= widgetOutOfStock.gameObject.activeSelf;
					}
					
					if(widgetBlind != null)
					{
						widgetBlind.gameObject.SetActive(showWidgetBlind);
					}
				}
			}

			// Runs for both the plain branch and the policy branch.
			labelName.text = namePrefix + assetData.name + namePostfix;

			spriteIcon.spriteName = assetData.spriteName;
		
		}
	}
}
