/*
 * Lets the player give gold to another user, either through fixed-amount buttons or a typed
 * amount. Show stores the recipient, and both click handlers lead to GiveGold, which opens a
 * confirmation prompt naming the amount and the recipient.
 */
using UnityEngine;

using ValviVik.Teldevik;
using Utility = ValviVik.Teldevik.Utility;

[AddComponentMenu("")]
public class CharityWinBaseInternal : MonoBehaviour
{
    public SWInputFieldBaseInternal GoldAmountInput;
    private uint _toUserID;
    private string _toUserName;

    public void Show(uint userID, string userName)
    {
        _toUserID = userID;
        _toUserName = userName;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// This overload serves buttons that carry a fixed amount.
    /// </summary>
    public void GiveGoldBtnOnClick(int amount)
    {
        GiveGold(amount);
    }

    public void GiveGoldBtnOnClick()
    {
        int amount;
        // Non-numeric text counts as 0, and any amount of 0 or less is ignored, so "abc" or "-5"
        // opens nothing.
        if (!int.TryParse(GoldAmountInput.text, out amount))
        {
            amount = 0;
        }

        if (amount > 0)
        {
            GiveGold(amount);
        }
    }

    private void GiveGold(int amount)
    {
        ConfirmWinBaseInternal.Instance.Show(
            () =>
            {
            }, null, "", Utility.Translation.Get("ConfirmGiveMoney", amount.ToString(), _toUserName), Utility.Translation.Get("ButtonOK"), Utility.Translation.Get("ButtonNotNow")
        );
    }
}
