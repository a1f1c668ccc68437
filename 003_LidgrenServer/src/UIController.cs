/*
 * Changes a set of UI objects whenever this object is enabled or disabled. Each ControlledPanel
 * holds one target and two sets of settings, one applied in OnEnable and one in OnDisable, and
 * SetProperty picks a handler by the target's type. Each handler adds a depth offset to the
 * widgets under the target, sets its enabled state, and sets its GameObject active or inactive.
 * For a GUIPlayerStatus, the offset applies only to the current player's status, and its saved
 * click delegate is removed on enable and added back on disable.
 */
using UnityEngine;

public class UIController : MonoBehaviour 
{	
	[System.Serializable]
	public class ControlledPanel
	{
		public Object obj;
		
		/// <summary>
		/// Depth is added, not set: with +10 on enable and -10 on disable, the widgets return to
		/// their depth after each cycle, while unequal values shift it further on every toggle.
		/// </summary>
		public int depthAddOnDisable;
		public int depthAddOnEnable;
		
		public bool isDisableOnEnable;
		public bool isEnableOnEnable;
		public bool isInvisibleOnEnable;
		public bool isVisibleOnEnable;
		
		public bool isDisableOnDisabled;
		public bool isEnableOnDisabled;
		public bool isInvisibleOnDisabled;
		public bool isVisibleOnDisabled;
	}
	
	public ControlledPanel[] controlledPanels;
	
	void OnEnable() 
	{
		for(int i=0; i<controlledPanels.Length; i++) {
			SetProperty(controlledPanels[i].obj,
				controlledPanels[i].depthAddOnEnable,
				controlledPanels[i].isDisableOnEnable,
				controlledPanels[i].isEnableOnEnable,
				controlledPanels[i].isInvisibleOnEnable,
				controlledPanels[i].isVisibleOnEnable,
				true);
		}
	}
	
	void OnDisable() 
	{
		for(int i=0; i<controlledPanels.Length; i++) {
			SetProperty(controlledPanels[i].obj,
				controlledPanels[i].depthAddOnDisable,
				controlledPanels[i].isDisableOnDisabled,
				controlledPanels[i].isEnableOnDisabled,
				controlledPanels[i].isInvisibleOnDisabled,
				controlledPanels[i].isVisibleOnDisabled,
				false);
		}
	}
	
	/// <summary>
	/// A target of any other type only logs a warning.
	/// </summary>
	private void SetProperty(Object obj, int depth, bool isDisable, bool isEnable, bool isInvisible, bool isVisible, bool isOnEnable)
	{
		if(obj is UIButton) {
			SetPropertyUIButton((UIButton)obj, depth, isDisable, isEnable, isInvisible, isVisible);
		}
		else if(obj is UIWidget) {
			SetPropertyUIWidget((UIWidget)obj, depth, isDisable, isEnable, isInvisible, isVisible);
		}
		else if(obj is GUIPlayerStatus) {
			SetPropertyGUIPlayerStatus((GUIPlayerStatus)obj, depth, isDisable, isEnable, isInvisible, isVisible, isOnEnable);
		}
		else {
			Debug.LogWarning("Script for instance with type of <" + obj.GetType().Name + "> not yet implemented");
		}
	}
	
	/// <summary>
	/// isRemoveDelegate is true when called from OnEnable, so the status's click handler is
	/// detached while this object is enabled.
	/// </summary>
	private void SetPropertyGUIPlayerStatus(GUIPlayerStatus guiPlayerStatus, int depth, bool isDisable, bool isEnable, bool isInvisible, bool isVisible, bool isRemoveDelegate)
	{
		// Only the current player's status gets the depth offset.
		if(guiPlayerStatus.uiIndex == BoardManager.instance.currentPlayer.playerIndex) {
			UIWidget[] widgets = guiPlayerStatus.GetComponentsInChildren<UIWidget>();
			for(int i=0; i<widgets.Length; i++) {
				widgets[i].depth += depth;
			}
		}
		
		UIButton uiButton = guiPlayerStatus.GetComponent<UIButton>();
		if(uiButton!=null) {
			if(isRemoveDelegate) {
				uiButton.onClick.Remove(guiPlayerStatus.savedEventClick);
			}
			else {
				uiButton.onClick.Add(guiPlayerStatus.savedEventClick);
			}
			
			// Disable is checked after enable, so disable wins when both are set; in the same way,
			// visible wins over invisible.
			if(isEnable) {
				uiButton.isEnabled = true;
			}
			if(isDisable) {
				uiButton.isEnabled = false;
			}
		}
		else {
			Debug.LogWarning("Script UIButton not found in the current GUIPlayerStatus GameObject");
		}

		if(isInvisible) {
			guiPlayerStatus.gameObject.SetActive(false);
		}
		
		if(isVisible) {
			guiPlayerStatus.gameObject.SetActive(true);
		}		
	}
	
	private void SetPropertyUIButton(UIButton uiButton, int depth, bool isDisable, bool isEnable, bool isInvisible, bool isVisible)
	{
		UIWidget[] widgets = uiButton.GetComponentsInChildren<UIWidget>();
		for(int i=0; i<widgets.Length; i++) {
			widgets[i].depth += depth;
		}
		
		// Same rule as the other handlers: disable wins over enable, and visible wins over
		// invisible.
		if(isEnable) {
			uiButton.isEnabled = true;
		}
		
		if(isDisable) {
			uiButton.isEnabled = false;
		}
		
		if(isInvisible) {
			uiButton.gameObject.SetActive(false);
		}
		
		if(isVisible) {
			uiButton.gameObject.SetActive(true);
		}
	}
	
	private void SetPropertyUIWidget(UIWidget uiWidget, int depth, bool isDisable, bool isEnable, bool isInvisible, bool isVisible)
	{
		// GetComponentsInChildren includes the target itself and skips inactive children, so the
		// widget's own depth is shifted too.
		UIWidget[] widgets = uiWidget.GetComponentsInChildren<UIWidget>();
		for(int i=0; i<widgets.Length; i++) {
			widgets[i].depth += depth;
		}
		
		// A plain widget's enabled flag is set directly, while a button's isEnabled is used above.
		if(isEnable) {
			uiWidget.enabled = true;
		}
		
		if(isDisable) {
			uiWidget.enabled = false;
		}
		
		if(isInvisible) {
			uiWidget.gameObject.SetActive(false);
		}
		
		if(isVisible) {
			uiWidget.gameObject.SetActive(true);
		}
	}
}
