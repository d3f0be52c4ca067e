/*
 * Holds the player's money as a lazily created singleton, loaded from and saved to PlayerPrefs
 * under one key. A separate locked amount, kept only in memory, reserves money for a pending
 * purchase. Callers go through AccessWallet, which reloads the balance and clears the lock when a
 * different or null accessor asks. Spending is either two-step (LockMoney, then SpendMoney() or a
 * release) or one-step with SpendMoney(amount). Only changes to money are saved; the lock is never
 * stored.
 */
using UnityEngine;

public class Wallet
{
    # region Singleton Wallet

    static Wallet instance;

    object accessor;

    Wallet()
    {
        LoadMoney();
    }

    // It all starts here.
    public static Wallet AccessWallet(object accessor)
    {
        // A null accessor still creates or reloads the singleton, but it gets null back and the
        // stored accessor stays unchanged.
        if (instance == null)
            instance = new Wallet();
        else if (instance.accessor == null || instance.accessor != accessor)
        {
            // Reloading also drops any lock held on behalf of the previous accessor.
            instance.LoadMoney();
            Debug.LogWarning("Wallet Accessor Changed!");
        }

        if (accessor == null)
            return null;

        instance.accessor = accessor;
        return instance;
    }

    #endregion

    #region Money

    int money;
    public int Money
    {
        get { return money; }
    }

    int lockedMoney;
    public int LockedMoney
    {
        get { return lockedMoney; }
    }

    /// <summary>
    /// The amount still free to lock or spend; for example, money 100 with 30 locked gives 70.
    /// </summary>
    public int RemainingMoney
    {
        get { return money - lockedMoney; }
    }

    public void AddMoney(int amount)
    {
        if (amount < 0)
            return;

        // A negative balance is raised to zero before adding.
        if (money < 0)
            money = 0;

        // Saturates instead of overflowing: with money at int.MaxValue - 5, adding 10 sets money
        // to int.MaxValue.
        if (amount <= int.MaxValue - money)
            money += amount;
        else
            money = int.MaxValue;

        SaveMoney();
    }

    // This is for debug only, please check the this function is not being called elsewhere.
    public void DebugAddMoney(int amount)
    {
        money += amount;
        SaveMoney();
    }

    /// <summary>
    /// Locks money in preparation for spending. False if not enough money.
    /// </summary>
    /// <returns>Whether the locking was successful</returns>
    public bool LockMoney(int amount)
    {
        if (amount < 0)
            return false;

        // Succeeds only if the new total lock still fits in money. With money 100 and 60 locked,
        // locking 50 fails and locking 40 succeeds.
        if ((money >= lockedMoney + amount))
        {
            lockedMoney += amount;
            return true;
        }
        else
            return false;
    }

    public void ReleaseMoney(int amount)
    {
        if (amount < 0)
            return;

        // Clamped, so releasing more than is locked leaves zero.
        lockedMoney = Mathf.Max(0, lockedMoney - amount);
    }

    /// <summary>
    /// Releases locked money without spending it.
    /// </summary>
    public void ClearLockedMoney()
    {
        lockedMoney = 0;
    }

    /// <summary>
    /// Spends money currently locked.
    /// </summary>
    public void SpendMoney()
    {
        // Deducts the whole locked amount in one go, then clears the lock.
        money -= lockedMoney;
        lockedMoney = 0;
        SaveMoney();
    }

    public bool SpendMoney(int amount)
    {
        if (amount < 0)
            return false;

        // Checks against money not already locked, so this one-step spend never eats into a
        // reservation; the lock itself is left unchanged.
        if ((money >= lockedMoney + amount))
        {
            money -= amount;
            SaveMoney();
            return true;
        }
        else
            return false;
    }

    public bool CompareMoney(int amount)
    {
        // Ignores the locked amount; CompareMoneyLocked applies the same test as LockMoney.
        if (money >= amount)
            return true;
        else
            return false;
    }

    public bool CompareMoneyLocked(int amount)
    {
        if (money >= lockedMoney + amount)
            return true;
        else
            return false;
    }

    #endregion

    #region Save Load
    string moneyKey = "ASLMoney";

    private void SaveMoney()
    {
        PlayerPrefs.SetInt(moneyKey, money);
        PlayerPrefs.Save();
    }

    private void LoadMoney()
    {
        // Defaults to 0 when no balance has been saved yet.
        money = PlayerPrefs.GetInt(moneyKey, 0);
        lockedMoney = 0;
    }
    #endregion
}
