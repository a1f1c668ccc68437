/*
 * Shows one government-policy request on a whiteboard list and reports clicks by its slot index.
 * Either Initialize overload sets the requester name and a GovernmentPolicy, building the policy
 * from a whiteboard request or taking a ready one, and then calls Refresh. Refresh fills the name,
 * icon and description from that policy, or blanks them when it is null. Start wires the button to
 * Clicked, which passes index to onClickEvent.
 */
using UnityEngine;

public class GUIGovMenuWhiteboardElement : MonoBehaviour {
	public delegate void OnClicked(int index);

	public int index;
	public UIButton button;

	public UILabel labelName;
	public UILabel labelDesc;
	
	public UISprite spriteIcon;
	
	public OnClicked onClickEvent;
	
	private WhiteboardModule.WhiteboardData data;
	private string requesterName;
	
	private GovernmentPolicy policy;
	
	void Start ()
	{
		button.onClick.Add(new EventDelegate(Clicked));
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// A null request or a data type of 0 leaves no policy, so Refresh blanks the element. The
	/// requester name comes from the player whose number equals this element's index.
	/// </summary>
	public void Initialize(WhiteboardModule.WhiteboardData request)
	{
		data = request;
		if(request != null && request.data.type != 0) {
			requesterName = BoardManager.instance.players[index].playerName;
			policy = new GovernmentPolicy();
			
			policy.assetType = request.data.type;
			// COUNT means no patch type, so the constraint list stays empty and Refresh describes
			// all assets of the type.
			if(request.data.patchType != Patch.PatchType.COUNT) {
				policy.patchTypeConstraint.Add(request.data.patchType);			
			}
			// Ban takes priority over the other flags; income tax sets returnInvest to -100,
			// subsidy sets buyPrice to -100, and any other request sets buyPrice to 100.
			if(request.isBan) {
				policy.isBan = true;
			}
			else if(request.isIncomeTax) {
				policy.returnInvest = -100;
			}
			else if(request.isSubsidy) {
				policy.buyPrice = -100;
			}
			else {
				policy.buyPrice = 100;
			}
			policy.Init();
		}
		else {
			policy = null;
		}
		
		Refresh();
	}
	
	public void Initialize(string name, GovernmentPolicy govPolicy)
	{
		requesterName = name;
		policy = govPolicy;
		Refresh();
	}
	
	public void Refresh()
	{
		if(policy == null) {
			labelName.text = string.Empty;
			spriteIcon.spriteName = string.Empty;
			labelDesc.text = string.Empty;
		}
		else {
			labelName.text = requesterName;
			// Relies on policy.assets holding at least one entry.
			spriteIcon.spriteName = policy.assets[0].spriteName;
			// The first flag that is set picks the text, and ban is the fallback when none match.
			if(policy.isSubsidy) {
				labelDesc.text = "Request subsidy for ";
			}
			else if(policy.isTax) {
				labelDesc.text = "Request tax for ";
			}
			else if(policy.isIncomeTax) {
				labelDesc.text = "Request income tax for ";
			}
			else if(policy.isCSR) {
				labelDesc.text = "Request csr for ";
			}
			else {
				labelDesc.text = "Request ban for ";
			}
			
			if(policy.patchTypeConstraint.Count == 0) {
				labelDesc.text += " all " + AssetData.GetAssetTypeName(policy.assetType);
			}
			else {
				labelDesc.text += policy.assets[0].name;
			}
		}
	}
	
	public void Clicked()
	{
		if(onClickEvent!=null) {
			onClickEvent(index);
		}
	}
}
