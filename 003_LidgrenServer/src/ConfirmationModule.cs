/*
 * Queues one-button messages and yes/no confirmations and shows them one at a time. Each
 * ShowMessage or ShowConfirmation call appends an element and returns a ticket id. When nothing is
 * active, Update takes the next element, fills the labels and shows either the single confirm
 * button or the positive and negative pair. Accept and Cancel close the popup, record done and
 * result flags under the ticket and run the element's callbacks, so a caller can pass callbacks or
 * poll IsDone and GetResult. An optional countdown auto-accepts one-button messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmationModule : MonoBehaviour {
    [System.Serializable]
    class QueueElement {
        public bool isSingleOption;
        public string title;
        public string message;
        public string ok;
        public string cancel;
        /// <summary>
        /// Either list may be null; Accept and Cancel skip a null list.
        /// </summary>
        public List<EventDelegate> positiveActions;
        public List<EventDelegate> negativeActions;

        public QueueElement(bool isSingleOption, string title, string message, string ok, string cancle, List<EventDelegate> positiveActions, List<EventDelegate> negativeActions) {
            this.isSingleOption = isSingleOption;
            this.title = title;
            this.message = message;
            this.ok = ok;
            this.cancel = cancle;
            this.positiveActions = positiveActions;
            this.negativeActions = negativeActions;
        }
    }

    public GameObject rootUI;
    public UILabel[] labelTitle;
    public UILabel labelMessage;
    public UILabel labelPositive;
    public UILabel labelNegative;
    public UILabel labelConfirm;
    public UIButton buttonPositive;
    public UIButton buttonNegative;
    public UIButton buttonConfirm;
    /// <summary>
    /// Button text without the countdown suffix, kept so the suffix can be rebuilt each frame.
    /// </summary>
    string strMessage;
    bool isCountedDown;
    float countdown;


    /// <summary>
    /// Done and result flags indexed by ticket id; IsDone and GetResult return false for any id
    /// outside the arrays.
    /// </summary>
    bool[] dones = new bool[10000];
    bool[] result = new bool[10000];

    bool isActive;
    /// <summary>
    /// currentIdx is the ticket of the element on screen and lastIdx is the next ticket to hand
    /// out.
    /// </summary>
    int currentIdx;
    int lastIdx;

    [SerializeField]
    QueueElement activeElement;

    [SerializeField]
    List<QueueElement> queue;

    /// <summary>
    /// True only when nothing is shown and nothing waits in the queue.
    /// </summary>
    public bool isIdle
    {
        get
        {
            return !isActive && queue.Count == 0;
        }
    }

    void Start() {
        // Rebuilt if serialisation left the arrays missing or at another size.
        if(dones == null || dones.Length != 10000)
            dones = new bool[10000];

        if (result == null || result.Length != 10000)
            result = new bool[10000];

        isActive = false;
        lastIdx = 0;
        // Starts at -1 so the first displayed element gets ticket 0, matching the first id handed
        // out from lastIdx; because the queue is first in, first out, later tickets stay aligned
        // too.
        currentIdx = -1;
    }


    // Update is called once per frame
    void Update() {
        // Takes the next element only when none is active, so a new request never replaces a popup
        // already on screen.
        if (!isActive && queue.Count > 0) {
            currentIdx++;
            isActive = true;
            activeElement = queue[0];
            queue.RemoveAt(0);
            for (int i = 0; i < labelTitle.Length; ++i) {
                labelTitle[i].text = activeElement.title;
            }
            labelMessage.text = activeElement.message;
            if (activeElement.isSingleOption) {
                // Plain button text is kept here as the base of the countdown label.
                strMessage = activeElement.ok;
                labelConfirm.text = activeElement.ok;
                buttonConfirm.gameObject.SetActive(true);
                buttonPositive.gameObject.SetActive(false);
                buttonNegative.gameObject.SetActive(false);
            }
            else {
                labelPositive.text = activeElement.ok;
                labelNegative.text = activeElement.cancel;
                buttonConfirm.gameObject.SetActive(false);
                buttonPositive.gameObject.SetActive(true);
                buttonNegative.gameObject.SetActive(true);
            }
            rootUI.SetActive(true);
        }
        else if(isActive && isCountedDown && Time.timeScale > 0)
        {
            // Dividing by timeScale turns scaled frame time back into real time, so the countdown
            // runs in real seconds even while time is slowed, e.g. at timeScale 0.001 a deltaTime
            // of 0.000016 subtracts 0.016; the condition above excludes a timeScale of zero.
            countdown -= Time.deltaTime / Time.timeScale;
            // Only one-button messages count down and auto-accept; a confirmation keeps waiting
            // for a click.
            if (activeElement.isSingleOption)
            {
                if (countdown <= 0)
                {
                    Accept();
                }
                else {
                    // Rounds up, so 4.2 seconds left shows as (5), and the label reaches (1)
                    // before acceptance.
                    int cd = (int)Mathf.Ceil(countdown);
                    labelConfirm.text = strMessage + " (" + cd + ")";
                }
            }
        }
    }

    public bool IsDone(int id) {
        if (id < 0 || id >= dones.Length) return false;
        return dones[id];
    }

    public bool GetResult(int id) {
        if (id < 0 || id >= result.Length) return false;
        return result[id];
    }

    public int ShowMessage(string title, string message) {
        // One-button message with the localised close label and no callback.
        return ShowMessage(title, message, Localization.Get("window.popup.button.close"), new List<EventDelegate>());
    }

    public int ShowMessage(string title, string message, string buttonDismiss) {
        return ShowMessage(title, message, buttonDismiss, new List<EventDelegate>());
    }

    public int ShowMessage(string title, string message, string buttonDismiss, EventDelegate onDismiss) {
        List<EventDelegate> positiveList = new List<EventDelegate>();

        if (onDismiss != null)
            positiveList.Add(onDismiss);

        return ShowMessage(title, message, buttonDismiss, positiveList);
    }

    public int ShowMessage(string title, string message, string buttonDismiss, List<EventDelegate> onDismiss) {
        // The flags for the new ticket are cleared before the id is returned, so a caller polling
        // IsDone sees false until the user answers.
        queue.Add(new QueueElement(true, title, message, buttonDismiss, string.Empty, onDismiss, null));
        dones[lastIdx] = false;
        result[lastIdx] = false;
        return lastIdx++;
    }

    public int ShowConfirmation(string title, string message) {
        return ShowConfirmation(title, message, Localization.Get("ui.general.label.yes"), Localization.Get("ui.general.label.no"), new List<EventDelegate>(), new List<EventDelegate>());
    }

    public int ShowConfirmation(string title, string message, EventDelegate onAccept, EventDelegate onCancel) {
        return ShowConfirmation(title, message, Localization.Get("ui.general.label.yes"), Localization.Get("ui.general.label.no"), onAccept, onCancel);
    }

    public int ShowConfirmation(string title, string message, string buttonOk, string buttonCancel) {
        return ShowConfirmation(title, message, buttonOk, buttonCancel, new List<EventDelegate>(), new List<EventDelegate>());
    }

    public int ShowConfirmation(string title, string message, string buttonOk, string buttonCancel, EventDelegate onAccept, EventDelegate onCancel) {
        List<EventDelegate> positiveList = new List<EventDelegate>();
        List<EventDelegate> negativeList = new List<EventDelegate>();

        if (onAccept != null) 
            positiveList.Add(onAccept);
        if (onCancel != null) 
            negativeList.Add(onCancel);

        return ShowConfirmation(title, message, buttonOk, buttonCancel, positiveList, negativeList);
    }

    public int ShowConfirmation(string title, string message, string buttonOk, string buttonCancel, List<EventDelegate> onAccept, List<EventDelegate> onCancel) {
        queue.Add(new QueueElement(false, title, message, buttonOk, buttonCancel, onAccept, onCancel));
        dones[lastIdx] = false;
        result[lastIdx] = false;
        return lastIdx++;
    }

    /// <summary>
    /// A positive time starts the countdown at once; it is not tied to a ticket and applies to
    /// whichever element is active.
    /// </summary>
    public void SetCountdown(float time) {
        if (time > 0)
        {
            isCountedDown = true;
            countdown = time;
        }
        else {
            isCountedDown = false;
        }
    }

    /// <summary>
    /// Flags are set before the callbacks run, so a callback that polls IsDone for this ticket
    /// already sees true.
    /// </summary>
    public void Accept() {
        rootUI.SetActive(false);
        isActive = false;
        dones[currentIdx] = true;
        result[currentIdx] = true;
        if (activeElement.positiveActions != null) {
            EventDelegate.Execute(activeElement.positiveActions);
        }
        // Cleared so the countdown does not carry over to the next queued element.
        isCountedDown = false;
    }

    public void Cancel() {
        rootUI.SetActive(false);
        isActive = false;
        dones[currentIdx] = true;
        // Cancel marks the ticket done with a false result, the same result GetResult gives for an
        // unanswered ticket.
        result[currentIdx] = false;
        if (activeElement.negativeActions != null) {
            EventDelegate.Execute(activeElement.negativeActions);
        }
        isCountedDown = false;
    }
}
