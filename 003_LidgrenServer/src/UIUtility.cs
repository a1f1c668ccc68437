/*
 * Show/hide helpers for its own GameObject, plus an initialActiveState that UIUtilityManager reads
 * and applies.
 */
using UnityEngine;

public class UIUtility : MonoBehaviour {

    public enum ActiveState
    {
        UNCHANGED,
        ACTIVATED,
        DEACTIVATE
    }
    public ActiveState initialActiveState;
    /// <summary>
    /// A value below zero means no toggle has run yet.
    /// </summary>
    private int nextToggle = -1;
	void Awake() {
	}
	void OnDisable() {
	}
	// Use this for initialization
	void Start () {
	}

    // Update is called once per frame
	void Update () {
	}

    void Reset() {
    }

    public void Enable() {
        if (gameObject != null)
            gameObject.SetActive(true);
    }

    public void Disable() {
        if (gameObject != null)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Whatever nextToggle held, the checks leave it at 0 when the object is active in the
    /// hierarchy and 1 when not, so the call inverts that state. The flip afterwards stores the
    /// opposite value. ToggledDisable behaves the same way.
    /// </summary>
    public void ToggledEnable() {
        if (nextToggle < 0) nextToggle = 1;
        if (gameObject.activeInHierarchy && nextToggle == 1) nextToggle = 0;
        else if (!gameObject.activeInHierarchy && nextToggle == 0) nextToggle = 1;
        gameObject.SetActive(nextToggle == 1);
        if (nextToggle == 0) nextToggle = 1;
        else if (nextToggle == 1) nextToggle = 0;
    }

    public void ToggledDisable() {
        if (nextToggle < 0) nextToggle = 0;
        if (gameObject.activeInHierarchy) nextToggle = 0;
        else nextToggle = 1;
        gameObject.SetActive(nextToggle == 1);
        if (nextToggle == 0) nextToggle = 1;
        else if (nextToggle == 1) nextToggle = 0;
    }
}
