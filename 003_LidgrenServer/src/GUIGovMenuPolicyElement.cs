/*
 * Renders one active policy in a slot and reports clicks on its close button together with the
 * slot index. Initialize skips a redraw when the same policy is passed again. Refresh hides the
 * slot for a null policy, and otherwise fills the title, kind, value, duration and icon from the
 * policy.
 */
using UnityEngine;

public class GUIGovMenuPolicyElement : MonoBehaviour
{
    public delegate void OnCloseClicked(int index);

    public GovernmentPolicy activePolicy;
    public int index;

    public UISprite spriteIcon;
    public UILabel labelTitle;
    public UILabel labelDesc;
    public UILabel labelValue;
    public UILabel labelTurn;
    public UIButton buttonClose;

    public OnCloseClicked onCloseCallback;

    void Start ()
    {
        buttonClose.onClick.Add(new EventDelegate(OnClose));
    }

    void Update ()
    {
    }

    public void OnClose()
    {
        if (onCloseCallback != null)
        {
            onCloseCallback(index);
        }
    }
    public void Initialize(GovernmentPolicy policy)
    {
        // A null policy always passes this test, so clearing a slot re-hides it every time.
        if (activePolicy != policy || activePolicy == null)
        {
            activePolicy = policy;
            Refresh();
        }
    }
    public void Refresh()
    {
        if (activePolicy == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        labelTitle.text = AssetData.GetAssetTypeName(activePolicy.assetType);

        // A ban wins over any amount, then buyPrice, then returnInvest. If none of them applies,
        // the description and value labels keep their previous text.
        if (activePolicy.isBan)
        {
            labelDesc.text = Localization.Get("window.suggest.policy.type.ban");
            labelValue.text = string.Empty;
        }
        else if (activePolicy.buyPrice != 0)
        {
            if (activePolicy.goesToCommunity)
            {
                labelDesc.text = activePolicy.buyPrice > 0 ? Localization.Get("window.suggest.policy.type.csr") : "ERROR COMMUNITY NOT PAY";
            }
            else
            {
                labelDesc.text = activePolicy.buyPrice > 0 ? Localization.Get("window.suggest.policy.type.tax") : Localization.Get("window.suggest.policy.type.subsidy");
            }

            // The label shows the magnitude: a buyPrice of -20 with isPercentage set reads " 20%".
            labelValue.text = " " + (activePolicy.buyPrice > 0 ? activePolicy.buyPrice : -activePolicy.buyPrice) + (activePolicy.isPercentage ? "%" : " þ");
        }
        else if (activePolicy.returnInvest != 0)
        {
            // A negative returnInvest is labelled income tax and a positive one Fund.
            labelDesc.text = activePolicy.returnInvest < 0 ? Localization.Get("window.suggest.policy.type.incometax") : "Fund";
            labelValue.text = " " + (activePolicy.returnInvest > 0 ? activePolicy.returnInvest : -activePolicy.returnInvest) + (activePolicy.isPercentage ? "%" : " þ");
        }

        if (activePolicy.turnDuration > 0)
        {
            // The label is pluralized: 1 gives "1 Turn" and 3 gives "3 Turns". Zero or less leaves
            // it blank.
            labelTurn.text = string.Empty + activePolicy.turnDuration + " Turn" + (activePolicy.turnDuration > 1 ? "s" : string.Empty);
        }
        else
        {
            labelTurn.text = string.Empty;
        }

        // The icon comes from the first asset, so a shown policy needs at least one asset.
        spriteIcon.spriteName = activePolicy.assets[0].spriteName;
    }
}
