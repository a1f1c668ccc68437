/*
 * Backs the tax form: the player steps a tax percentage and a duration in turns, each change is
 * echoed to the labels, and Apply hands both to the shared policy builder, which stores a positive
 * buyPrice not marked for the community and asks for confirmation. Values reset to 5% and 1 turn
 * on every enable.
 */
using UnityEngine;

public class GUIGovMenuAddTax : MonoBehaviour
{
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

    void Start()
    {
        buttonAmmountAdd.onClick.Add(new EventDelegate(AmmountAdd));
        buttonAmmountSub.onClick.Add(new EventDelegate(AmmountSub));

        buttonDurationAdd.onClick.Add(new EventDelegate(DurationAdd));
        buttonDurationSub.onClick.Add(new EventDelegate(DurationSub));

        buttonApply.onClick.Add(new EventDelegate(Apply));
    }

    void Update()
    {

    }

    void OnEnable()
    {
        Reset();
    }

    void Reset()
    {
        ammount = 5;
        duration = 1;

        Refresh();
    }

    public void Refresh()
    {
        labelAmmount.text = string.Empty + ammount + "%";
        labelDuration.text = string.Empty + duration;
    }

    public void AmmountAdd()
    {
        // The tax rate stays in fives from 5 to 100.
        ammount += 5;
        if (ammount > 100)
        {
            ammount = 100;
        }

        Refresh();
    }

    public void AmmountSub()
    {
        ammount -= 5;
        if (ammount < 5)
        {
            ammount = 5;
        }

        Refresh();
    }

    public void DurationAdd()
    {
        // Rounds the stepped value down to a multiple of 5, so the first press turns 1 into 5 and
        // later presses give 10, 15 and so on.
        duration+= 5;
        duration-= duration %5;
        if (duration == 0)
        {
            duration = 1;
        }

        Refresh();
    }

    public void DurationSub()
    {
        // Both 5 and 1 end at 0 here (1 gives -4, and -4 minus its remainder -4 is 0), and 0 is
        // raised to 1 turn.
        duration-= 5;
        duration-= duration %5;
        if (duration == 0)
        {
            duration = 1;
        }

        Refresh();
    }

    public void Apply()
    {
        govPolicy.ApplyTax(ammount, duration);
    }
}
