/*
 * Drives the income-tax form: buttons step a percentage and a turn count, the labels mirror both
 * after every change, and Apply passes the pair to the shared policy builder, which creates the
 * income-tax policy and asks for confirmation. Every time the form is enabled it goes back to 5%
 * and 1 turn.
 */
using UnityEngine;

public class GUIGovMenuAddIncomeTax : MonoBehaviour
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
        // Amount moves in steps of 5 and is held between 5 and 100.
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
        // Steps up, then rounds down to a multiple of 5. From 1 the sequence is 6→5, then 10, then
        // 15. Only a result of 0 is bumped to 1.
        duration += 5;
        duration -= duration %5;
        if (duration == 0)
        {
            duration = 1;
        }

        Refresh();
    }

    public void DurationSub()
    {
        // From 5 the result is 0. From 1 it is -4, whose C# remainder is also -4, which again
        // gives 0. Both become 1, so the duration stays at least 1.
        duration -= 5;
        duration -= duration %5;
        if (duration == 0)
        {
            duration = 1;
        }

        Refresh();
    }

    public void Apply()
    {
        govPolicy.ApplyIncomeTax(ammount, duration);
    }
}
