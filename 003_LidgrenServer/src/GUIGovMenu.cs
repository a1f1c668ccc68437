/*
 * Runs the government menu as a set of named states. Each state has its own UI elements, trigger
 * buttons and callbacks. A state change disables every listed UI element, enables the new state's
 * elements and runs its callbacks. It also keeps a back stack and shows the add-policy button only
 * in the default state while fewer than five policies are active. Awake seeds the stack. Start
 * wires the back buttons, the triggers and the policy-change callback. A change requested while
 * the object is inactive is stored and applied on the next OnEnable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GUIGovMenu : MonoBehaviour {

	public List<UIUtility> uiList;
	public UILabel[] titleLabels;
	public UIButton[] buttonBacks;
	public UIButton buttonAddPolicy;

	public List<string> stateNames;
	public List<StateElement> stateItems;

	/// <summary>
	/// History of states left through stacked changes. BackState pops from it, and entering the
	/// default state clears it.
	/// </summary>
	public Stack<string> stateStack;

	public string currentState = string.Empty;
	/// <summary>
	/// Set by ChangeState while the object is inactive, because coroutines cannot start then.
	/// OnEnable consumes it.
	/// </summary>
	private string pendingState = string.Empty;

    public List<EventDelegate> initializeCallback;

	/// <summary>
	/// Binds one state name to a delegate so each trigger button opens its own state. The change is
	/// delayed by one frame.
	/// </summary>
	public class StateChanger {
		public GUIGovMenu govMenu;
		public string stateName;

		public StateChanger(GUIGovMenu menu, string state) {
			govMenu = menu;
			stateName= state;
		}

		public void Execute() {
			govMenu.ChangeState(stateName, true);
		}
	}

	/// <summary>
	/// stateItems runs parallel to stateNames: stateItems[i] describes the state named
	/// stateNames[i].
	/// </summary>
	[Serializable]
	public class StateElement {

		public string title;
		public List<UIUtility> uiList;
		public List<UIButton> triggers;
		public List<EventDelegate> callbacks;

		public StateElement() {
			title = string.Empty;
			uiList = new List<UIUtility>();
			triggers = new List<UIButton>();
			callbacks = new List<EventDelegate>();
		}
	}

	/// <summary>
	/// The first name in stateNames is the default state, so the list needs at least one entry.
	/// </summary>
	public string defaultState {
		get{
			return stateNames[0];
		}
	}

	void Awake() {
		stateStack = new Stack<string>();
		stateStack.Push(stateNames[0]);
	}

	void Start () {
		for (int i = 0; i < buttonBacks.Length; ++i) {
			buttonBacks[i].onClick.Add(new EventDelegate(BackState));
		}

		DisableAllUI();

		// Set default state
		if (stateNames.Count > 0) {
			ChangeState(stateNames[0]);
		} else {
			Debug.LogError("No state defined on GUIGovMenu (" + name + ")");
		}

		// Indexes stateItems with each stateNames index, so stateItems needs at least as many
		// entries.
		int stateCount = stateNames.Count;
		for (int i = 0; i < stateCount; ++i) {
			int triggerCount =  stateItems[i].triggers.Count;
			for (int j = 0; j < triggerCount; ++j) {
				stateItems[i].triggers[j].onClick.Add(new EventDelegate(new StateChanger(this, stateNames[i]).Execute));
			}
		}

        PolicyManager.Instance.onPolicyChangedCallback += OnPolicyChanged;
	}

	/// <summary>
	/// Runs the initialize callbacks, then shows either the state requested while inactive or the
	/// default state.
	/// </summary>
	void OnEnable () {
        Initialize();

		if (pendingState.Length > 0) {
			ChangeState(pendingState);
			pendingState = string.Empty;
		} else {
			ChangeState(defaultState);
		}
	}

    public void Initialize() {
        EventDelegate.Execute(initializeCallback);
    }

	private void DisableAllUI() {
		// Null entries are skipped.
		for (int i = uiList.Count, j = 0; j < i; ++j) {
			if (uiList[j] != null) {
				uiList[j].Disable();
			}
		}
	}

	void Update () {

	}

	/// <summary>
	/// Editor context-menu helper that rebuilds uiList. It keeps every loaded object that has a
	/// UIUtility and sits below this object, found by walking up its parents. Objects whose
	/// hideFlags equal exactly NotEditable or HideAndDontSave are excluded.
	/// </summary>
	[ContextMenu("Initialize")]
	private void RefreshList() {
		uiList = new List<UIUtility>();
		GameObject[] allObjects = Resources.FindObjectsOfTypeAll<GameObject>();
		for (int i = 0; i < allObjects.Length; ++i) {
			GameObject obj = allObjects[i];

			if (obj.hideFlags != HideFlags.NotEditable && obj.hideFlags != HideFlags.HideAndDontSave && obj != this.gameObject) {
				UIUtility util = obj.GetComponent<UIUtility>();
				if (util != null) {
					while (obj != null && obj != this.gameObject) {
						if (obj.transform.parent == null) {
							obj = null;
						} else {
							obj = obj.transform.parent.gameObject;
						}
					}

					if (obj == this.gameObject) {
						uiList.Add(util);
					}
				}
			}
		}
	}

    public void OnPolicyChanged() {
        // Only the default state shows the add-policy button, so other states leave it hidden.
        if (currentState == defaultState) {
        buttonAddPolicy.gameObject.SetActive(PolicyManager.Instance.activePolicies.Count < 5);
        }
    }

    public void BackState() {
        if (stateStack.Count > 0) {
            // Not stacked, so going back does not push the state being left and back-navigation
            // cannot loop.
            ChangeState(stateStack.Pop(),false,false);
        } else {
            ChangeState(defaultState);
        }
    }

    public void ChangeState(string name) {
        ChangeState(name, false);
    }

    public void ChangeState(string name, bool delayed) {
        ChangeState(name, delayed, true);
    }

    public void ChangeState(string name, bool delayed, bool stacked) {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(_ChangeState(name, delayed, stacked));
        } else {
            pendingState = name;
        }
    }

	/// <summary>
	/// Does the work of every ChangeState overload. delayed waits one frame, and stacked pushes the
	/// state being left onto the history.
	/// </summary>
	private IEnumerator _ChangeState(string name, bool delayed, bool stacked) {
		if (delayed) {
			yield return null;
		}

		int idx = stateNames.IndexOf(name);

		if (idx == -1) {
			Debug.LogError("There is no gov menu state with name of " + name);
		} else {
            // Additional Filter for state type explicity
            if (currentState != "policy_add" && name != "policy_add_empty" &&
                name.Length > 11 && name.Substring(0, 11) == "policy_add_") {
                // A policy_add_ state other than policy_add_empty opens only when the current
                // state is exactly policy_add.
                yield break;
            }
            if (name.Length > 15 && name.Substring(0, 15) == "whiteboard_add_" && 
                currentState.Length >= 10 && currentState.Substring(0, 10) == "policy_add") {
                // A whiteboard_add_ state is refused while the current state starts with
                // policy_add.
                yield break;
            }

			// invoke tutorial
			if (name == "policy_add_empty" && GameManager.instance.multiplayerHumanConfig[4]) {
				if (TutorialManager.Instance.isTutorGovCreatePolicy_2) {
                    TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_CREATE_POLICY_2);
                    yield return new WaitForSeconds(1.0f);
                }
			}
            // Entering the default state clears the back history and shows the add-policy button
            // only while fewer than five policies are active.
            if (name == defaultState) {
                stateStack.Clear();
                if (buttonAddPolicy != null) {
                    buttonAddPolicy.gameObject.SetActive(PolicyManager.Instance.activePolicies.Count < 5);
                }
            } else if (stacked)  {
                stateStack.Push(currentState);
                buttonAddPolicy.gameObject.SetActive(false);
            } else {
                buttonAddPolicy.gameObject.SetActive(false);
            }

			// currentState is set before the state's callbacks run, so those callbacks already see
			// the new state.
			currentState = name;

			DisableAllUI();

			List<UIUtility> items = stateItems[idx].uiList;
			int len = items.Count;

			for (int i = 0; i < len; ++i) {
				items[i].Enable();
			}

			EventDelegate.Execute(stateItems[idx].callbacks);

            if (name != "policy_add_empty" && name.Length > 11 && name.Substring(0, 11) == "policy_add_") {
                // Proceed to next Tutorial
                if (TutorialManager.Instance.isTutorGovSelectPolicy_2 && GameManager.instance.multiplayerHumanConfig[4]) {
                    TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.GOV_SELECT_POLICY_2);
                    // This wait comes after the state is shown, so it only delays the end of the
                    // coroutine.
                    yield return new WaitForSeconds(1.0f);
                }
            }
		}
	}
}
