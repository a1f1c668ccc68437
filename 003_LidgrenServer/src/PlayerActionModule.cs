/*
 * Drives a pop-up with a message, a close button, and either one middle action button or a
 * left/right pair. Each button is bound to an EventDelegate given to ShowUI. Any click disables
 * the panel, clears the callbacks and the countdown, and then runs only the clicked button's
 * callback. An optional countdown in unscaled time shows the seconds left on one button's label
 * and clicks that button when time runs out.
 */
using UnityEngine;

public class PlayerActionModule : MonoBehaviour {
	public UIUtility moduleUI;
	public UILabel labelMessage;
	public UIButton buttonClose;
	public UIButton buttonActionL;
	public UIButton buttonActionR;
	public UIButton buttonActionM;
	public UILabel labelActionL;
	public UILabel labelActionR;
	public UILabel labelActionM;

	public EventDelegate callbackClose;
	public EventDelegate callbackL;
	public EventDelegate callbackR;
	public EventDelegate callbackM;
	/// <summary>
	/// Separate from the button callbacks: SendCallback stores it and ExecuteCallback runs it.
	/// </summary>
	private EventDelegate callback;

	private bool countdownActive;
	private float countdown;
	private UILabel countdownLabel;
	private string countdownLabelText;
	private UIButton countdownButton;

	void Awake() {
		countdownActive = false;
	}

	void Start (){
		//register button callback
		buttonActionL.onClick.Add(new EventDelegate(ButtonLeftClicked));
		buttonActionR.onClick.Add(new EventDelegate(ButtonRightClicked));
		buttonActionM.onClick.Add(new EventDelegate(ButtonMiddleClicked));
		buttonClose.onClick.Add(new EventDelegate(ButtonCloseClicked));
	}

	void Update(){
		if(countdownActive && countdown > 0) {
			// Unscaled time keeps the countdown running while Time.timeScale is zero.
			countdown -= Time.unscaledDeltaTime;
			// Seconds are truncated for display, so 2.7 shows as (2).
			countdownLabel.text = countdownLabelText + " (" + (int)countdown + ")";

			if(countdown <= 0f) {
				// Fires the chosen button once. countdown is then no longer positive, so the
				// ticking stops.
				countdownButton.Click();
			}
		}
	}

	public void SendCallback(EventDelegate callback) {
		// A null argument keeps the callback already stored.
		if (callback == null) {
			return;
		}
		this.callback = callback;
	}

	public void ExecuteCallback() {
		if (callback != null) {
			callback.Execute();
		}
	}

	public void ShowUI(string message, EventDelegate closeCallback, string command, EventDelegate callback = null, bool isEnabled = true){
		// Single-action form. The empty right command selects the middle-button layout.
		this.ShowUI (message, closeCallback, command, string.Empty, callback, null, isEnabled, false);
	}

	public void ShowUI(string message, EventDelegate closeCallback, string leftCommand, string rightCommand, EventDelegate leftCallback = null, EventDelegate rightCallback = null, bool leftEnabled = true, bool rightEnabled = true){
		labelMessage.text = message;
		callbackClose = closeCallback;

		labelActionL.text = leftCommand;
		labelActionR.text = rightCommand;
		callbackL = leftCallback;
		// The middle button runs the left callback, because in the single-action layout
		// leftCommand is shown on the middle button.
		callbackM = leftCallback;
		callbackR = rightCallback;

		// A non-empty right command shows the left/right pair and hides the middle button.
		// Otherwise only the middle button shows, labelled with leftCommand and enabled by
		// leftEnabled.
		if (rightCommand.Length > 0) {
			buttonActionL.gameObject.SetActive(true);
			buttonActionR.gameObject.SetActive(true);
			buttonActionM.gameObject.SetActive(false);
			buttonActionL.isEnabled = leftEnabled;
			buttonActionR.isEnabled = rightEnabled;
			labelActionL.text = leftCommand;
			labelActionR.text = rightCommand;
		} else {
			buttonActionL.gameObject.SetActive(false);
			buttonActionR.gameObject.SetActive(false);
			buttonActionM.gameObject.SetActive(true);
			buttonActionM.isEnabled = leftEnabled;
			labelActionM.text = leftCommand;
		}

		// The close button is shown only when a close callback is given.
		buttonClose.gameObject.SetActive (closeCallback != null);
		moduleUI.Enable();
	}

	/// <summary>
	/// Changes only the middle button's state and callback, leaving the other buttons as ShowUI set
	/// them.
	/// </summary>
	public void ShowMiddleButton(string command, EventDelegate callback = null, bool buttonEnabled = true){
		buttonActionM.gameObject.SetActive(true);
		buttonActionM.isEnabled = buttonEnabled;
		labelActionM.text = command;
		callbackM = callback;
	}

	/// <summary>
	/// Uses the button label's current text as the base for the countdown display, so call this
	/// after ShowUI has set the label.
	/// </summary>
	public void ActivateCountdownLeftButton(float time) {
		countdownActive = true;
		countdown = time;
		countdownLabel = labelActionL;
		countdownLabelText = labelActionL.text;
		countdownButton = buttonActionL;
	}

	public void ActivateCountdownRightButton(float time) {
		countdownActive = true;
		countdown = time;
		countdownLabel = labelActionR;
		countdownLabelText = labelActionR.text;
		countdownButton = buttonActionR;
	}

	public void ActivateCountdownMidButton(float time) {
		countdownActive = true;
		countdown = time;
		countdownLabel = labelActionM;
		countdownLabelText = labelActionM.text;
		countdownButton = buttonActionM;
	}

	/// <summary>
	/// Unlike the click handlers, this leaves callbackClose set.
	/// </summary>
	public void HideUI(){
		moduleUI.Disable();
		callbackL = null;
		callbackR = null;
		callbackM = null;
		countdownActive = false;
	}
	
	public void ButtonCloseClicked(){
		this.moduleUI.Disable ();
		// The callback is copied before the fields are cleared and runs last. It can therefore
		// reopen the panel without its new callbacks being wiped.
		EventDelegate cb = callbackClose;
		callbackR = null;
		callbackM = null;
		callbackL = null;
		callbackClose = null;
		countdownActive = false;
		if (cb != null)
			cb.Execute ();
	}

	public void ButtonLeftClicked(){
		this.moduleUI.Disable ();
		EventDelegate cb = callbackL;
		callbackR = null;
		callbackM = null;
		callbackL = null;
		callbackClose = null;
		countdownActive = false;
		if (cb != null)
			cb.Execute();
	}

	public void ButtonRightClicked(){
		this.moduleUI.Disable ();
		EventDelegate cb = callbackR;
		callbackR = null;
		callbackM = null;
		callbackL = null;
		callbackClose = null;
		countdownActive = false;
		if (cb != null)
			cb.Execute();
	}

	public void ButtonMiddleClicked(){
		this.moduleUI.Disable ();
		EventDelegate cb = callbackM;
		callbackR = null;
		callbackM = null;
		callbackL = null;
		callbackClose = null;
		countdownActive = false;
		if (cb != null)
			cb.Execute ();
	}
}
