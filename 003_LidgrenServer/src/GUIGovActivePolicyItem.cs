/*
 * Shows one row of the active-policy list. GUIGovActivePolicy sets isActive and policy and then
 * calls Refresh, which fills the asset, type and duration labels from the policy or clears all
 * three.
 */
using UnityEngine;

public class GUIGovActivePolicyItem : MonoBehaviour
{
    public UILabel labelAsset;
    public UILabel labelType;
    public UILabel labelTurn;

    public bool isActive;
    public GovernmentPolicy policy;

    public void Refresh()
    {
        if (isActive)
        {
            labelAsset.text = AssetData.GetAssetTypeName(policy.assetType);
            // Checks run in order: a ban first, then a nonzero buyPrice (community-bound or tax
            // when positive, subsidy when negative off-community), then a negative returnInvest as
            // income tax. If none of these matches, labelType keeps whatever text it already had.
            if (policy.isBan) labelType.text = Localization.Get("window.suggest.policy.type.ban");
            else if (policy.buyPrice != 0)
            {
                if (policy.goesToCommunity) labelType.text = (policy.buyPrice > 0) ? Localization.Get("window.suggest.policy.type.csr") : "ERROR1";
                else labelType.text = (policy.buyPrice > 0) ? Localization.Get("window.suggest.policy.type.tax") : Localization.Get("window.suggest.policy.type.subsidy");
            }
            else if (policy.returnInvest != 0) labelType.text = (policy.returnInvest < 0) ? Localization.Get("window.suggest.policy.type.incometax") : "ERROR2";

            // The number is followed by a singular or plural key. A duration of 1 uses the "turn"
            // key, 3 uses "turns", and 0 or less gives an empty label.
            if (policy.turnDuration > 0) labelTurn.text = string.Empty + policy.turnDuration + " " + ((policy.turnDuration > 1) ? Localization.Get("encyclopedia.title.parameter.turns") : Localization.Get("encyclopedia.title.parameter.turn"));
            else labelTurn.text = string.Empty;
        }
        else
        {
            labelAsset.text = string.Empty;
            labelType.text = string.Empty;
            labelTurn.text = string.Empty;
        }
    }
}
