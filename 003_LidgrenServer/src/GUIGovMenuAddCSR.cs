/*
 * Panel for setting a CSR percentage and duration with step buttons. Apply passes both values to
 * the policy menu's ApplyCSR. Every enable resets the panel to 5% for 1, and each button press
 * updates the labels.
 */
using UnityEngine;

public class GUIGovMenuAddCSR : MonoBehaviour {
    public GUIGovMenuAddPolicy govPolicy;
    public UILabel labelAmmount;
    public UILabel labelDuration;
    public UIButton buttonAmmountSub;
    public UIButton buttonAmmountAdd;
    public UIButton buttonDurationSub;
    public UIButton buttonDurationAdd;
    public UIButton buttonApply;

    public int ammount;
    public int duration;

	// Use this for initialization
	void Start () {
        buttonAmmountAdd.onClick.Add(new EventDelegate(AmmountAdd));
        buttonAmmountSub.onClick.Add(new EventDelegate(AmmountSub));

        buttonDurationAdd.onClick.Add(new EventDelegate(DurationAdd));
        buttonDurationSub.onClick.Add(new EventDelegate(DurationSub));

        buttonApply.onClick.Add(new EventDelegate(Apply));

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable() {
        Reset();
    }

    void Reset() {
        ammount = 5;
        duration = 1;
        
        Refresh();
    }

    public void Refresh() {
        labelAmmount.text = string.Empty + ammount + "%";
        labelDuration.text = string.Empty + duration;
    }

    public void AmmountAdd() {
        // Moves in steps of 5, held between 5 and 100.
        ammount += 5;
        if (ammount > 100) ammount = 100;

        Refresh();
    }

    public void AmmountSub() {
        ammount -= 5;
        if (ammount < 5) ammount = 5;

        Refresh();
    }

    public void DurationAdd() {
        // Rounds down to a multiple of 5 after the step. For example, 1 becomes 6 and is rounded
        // to 5, and 5 becomes 10.
        duration += 5;

        duration -= duration % 5;
        if (duration == 0) duration = 1;

        Refresh();
    }

    public void DurationSub() {
        // From 10 this gives 5. From 5 the result is 0, which is raised to 1. From 1 the result is
        // -4, and in C# -4 % 5 is -4, so the value becomes 0 and then 1. The floor is therefore 1.
        duration -= 5;

        duration -= duration % 5;
        if (duration == 0) duration = 1;

        Refresh();
    }

    public void Apply() {
        govPolicy.ApplyCSR(ammount, duration);
    }
}
