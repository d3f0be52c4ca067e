/*
 * Stores per-card-type stat counts and per-name "opened" flags in PlayerPrefs, plus one global
 * new-cards flag. Stat keys are "Stat" plus the enum name, and flag keys are "Checked" plus the
 * given name. RetrieveAllStats and ClearStats walk every CardType value, so a new enum member is
 * covered without further changes. Unset keys read as 0.
 */
using UnityEngine;
using System.Collections.Generic;

public static class StatDataAccess
{
    public static void StoreStat(CardType cardType, int amount)
    {
        PlayerPrefs.SetInt("Stat" + cardType.ToString(), amount);
    }

    public static int RetrieveStat(CardType cardType)
    {
        return PlayerPrefs.GetInt("Stat" + cardType.ToString());
    }

    public static void StoreCardOpenedFirstTime(string name, bool hasBeenOpened)
    {
        PlayerPrefs.SetInt("Checked" + name, hasBeenOpened.ToInt());
    }

    public static bool RetrieveCardOpenedFirstTime(string name)
    {       
        return PlayerPrefs.GetInt("Checked" + name).ToBool();
    }

    public static Dictionary<CardType, int> RetrieveAllStats()
    {       
        Dictionary<CardType, int> allStats = new Dictionary<CardType, int>();

        CardType[] types = (CardType[])System.Enum.GetValues(typeof(CardType));
        foreach (CardType type in types)
        {
            // Add is safe here because GetValues yields each enum value once, unless two members
            // share a value.
            allStats.Add(type, RetrieveStat(type));
        }

        return allStats;
    }

    public static void ClearStats()
    {
        CardType[] types = (CardType[])System.Enum.GetValues(typeof(CardType));

        foreach(CardType type in types)
        {
            // Clearing writes an explicit 0 for each type instead of deleting the key.
            StoreStat(type, 0);
        }
    }

    public static bool RetrieveNewCardsOpenedFlag()
    {
        int value = PlayerPrefs.GetInt("NewCardsOpenedFlag");
        // Only a stored 1 counts as true; any other value, including an unset key, reads as false.
        return value == 1 ? true : false;
    }

    public static void StoreNewCardsOpened(bool b)
    {
        int value = 0;
        if (b) value = 1;

        PlayerPrefs.SetInt("NewCardsOpenedFlag", value);
    }
}
