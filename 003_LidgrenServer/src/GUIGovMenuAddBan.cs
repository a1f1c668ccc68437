/*
 * Panel for picking a ban duration in turns with add and subtract buttons. Apply passes only the
 * duration to the policy menu's ApplyBan. Every enable resets the duration to 1.
 */
using UnityEngine;

public class GUIGovMenuAddBan : MonoBehaviour {

    public GUIGovMenuAddPolicy govPolicy;
    public UILabel labelDuration;
    public UIButton buttonDurationSub;
    public UIButton buttonDurationAdd;
    public UIButton buttonApply;

    public int ammount;
    public int duration;

    void Start() {
        buttonDurationAdd.onClick.Add(new EventDelegate(DurationAdd));
        buttonDurationSub.onClick.Add(new EventDelegate(DurationSub));
        buttonApply.onClick.Add(new EventDelegate(Apply));

    }

    void Update() {

    }

    void OnEnable() {
        Reset();
    }

    void Reset() {
        // ammount is reset here, but the panel neither shows nor sends it.
        ammount = 100;
        duration = 1;
        
        Refresh();
    }

    public void Refresh() {
        // Concatenating with string.Empty turns the int into its plain decimal text.
        labelDuration.text = string.Empty + duration;
    }

    public void DurationAdd() {
        // The duration has no upper limit.
        duration++;

        Refresh();
    }

    public void DurationSub() {
        // Duration never goes below one turn.
        if (duration > 1) {
            duration--;
        }

        Refresh();
    }

    public void Apply() {
        govPolicy.ApplyBan(duration);
    }
}
