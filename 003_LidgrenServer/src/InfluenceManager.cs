/*
 * Static helpers that turn a player's landscape state into money movements: a charge from a
 * negative landscape value, a transfer through the bank to the government, and a community
 * payment.
 */
using UnityEngine;

public class InfluenceManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Index 0 reads carbonStock, 1 biodifersity and 2 foodSecurity. The tax is twice a negative
    /// value, truncated toward zero, so -3.7 gives 7. A zero or positive value, or any other index,
    /// gives 0.
    /// </summary>
    public static int GetEnvirontmentTax(int landscapeStatIdx, Player targetPlayer)
    {
        int tax = 0;

        switch (landscapeStatIdx)
        {
            case 0:
                if (targetPlayer.landscapeInfluenceData.carbonStock < 0.0f)
                {
                    tax = (int)(-targetPlayer.landscapeInfluenceData.carbonStock * 2.0f);
                }
                break;
            case 1:
                if (targetPlayer.landscapeInfluenceData.biodifersity < 0.0f)
                {
                    tax = (int)(-targetPlayer.landscapeInfluenceData.biodifersity * 2.0f);
                }
                break;
            case 2:
                if (targetPlayer.landscapeInfluenceData.foodSecurity < 0.0f)
                {
                    tax = (int)(-targetPlayer.landscapeInfluenceData.foodSecurity * 2.0f);
                }
                break;
        }

        return tax;
    }

    public static bool ApplyEnviromentalFund(int ammount, Player targetPlayer, int landscapeIdx)
    {
        // Nothing moves unless the player can cover the whole amount. The player then pays the
        // bank and the government wallet receives the same sum.
        if (targetPlayer.wallet.IsHasMoney(ammount))
        {
            targetPlayer.wallet.PayToBank(ammount);
            BoardManager.instance.government.wallet.ReceiveFromBank(ammount);
            return true;
        }
        return false;
    }

    public static bool ApplyCSRFund(int ammount, Player targetPlayer)
    {
        return targetPlayer.wallet.PayToCommunity(ammount);
    }
}
