/*
 * Context-menu actions that apply the money field to the wallet returned for this component and
 * then log the resulting balance.
 */
using UnityEngine;

public class WalletTester : MonoBehaviour {
    public int money;

    [ContextMenu("Add Money")]
    public void AddMoney()
    {
        Wallet tempWallet = Wallet.AccessWallet(this);
        tempWallet.AddMoney(money);
        Debug.Log("Money: " + tempWallet.Money);
    }

    [ContextMenu("Add Money Debug")]
    public void AddMoneyDebug()
    {
        Wallet tempWallet = Wallet.AccessWallet(this);
        tempWallet.DebugAddMoney(money);
        Debug.Log("Money: " + tempWallet.Money);
    }

    [ContextMenu("Spend Money")]
    public void SpendMoney()
    {
        Wallet tempWallet = Wallet.AccessWallet(this);
        tempWallet.SpendMoney(money);
        Debug.Log("Money: " + tempWallet.Money);
    }

    [ContextMenu("Set Money")]
    public void SetMoney()
    {
        // The balance is cleared by adding its negation, and then money is added; for example, a
        // balance of 30 and money of 50 give 0 and then 50.
        Wallet tempWallet = Wallet.AccessWallet(this);
        tempWallet.DebugAddMoney(-tempWallet.Money);
        tempWallet.DebugAddMoney(money);
        Debug.Log("Money: " + tempWallet.Money);
    }

    /// <summary>
    /// This sets only the field; a later Add Money or Set Money applies it.
    /// </summary>
    [ContextMenu("Max int")]
    public void MaxInt()
    {
        money = int.MaxValue;
    }
}
