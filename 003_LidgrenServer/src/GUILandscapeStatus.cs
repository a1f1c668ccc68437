/*
 * Copies landscape carbon, biodiversity and food ranks, plus government welfare and livelihood
 * goal values, into labels on every board UI update. Nothing is written before the first update.
 */
using UnityEngine;

public class GUILandscapeStatus : MonoBehaviour
{
    public UILabel labelCarbon;
    public UILabel labelBiodiff;
    public UILabel labelFood;

    public UILabel labelCommunityFund;
    public UILabel labelLivelihood;

    void Start()
    {
        BoardManager.instance.onUpdateUI.Add(new EventDelegate(Refresh));
    }

    public void Refresh()
    {
        labelCarbon.text = "" + BoardManager.instance.landscape.data.co2Emission;
        labelBiodiff.text = "" + BoardManager.instance.landscape.data.biodifersityRank;
        labelFood.text = "" + BoardManager.instance.landscape.data.foodSecurityRank;
        // The community fund label shows the government's welfare goal value.
        labelCommunityFund.text = "" + BoardManager.instance.government.goalValueWelfare;
        labelLivelihood.text = "" + BoardManager.instance.government.goalValueLivelihood;
    }
}
