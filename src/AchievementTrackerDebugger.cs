/*
 * Shows the stored stat for every CardType in the inspector. Start subscribes to the tracker's
 * OnValuesUpdated and takes a first snapshot, each update rebuilds the array from StatDataAccess,
 * and the Set Values menu writes edited amounts back.
 */
using UnityEngine;
using System;

/// <summary>
/// Should be used only for debugging
/// </summary>
[RequireComponent(typeof(AchievementTracker))]
public class AchievementTrackerDebugger : MonoBehaviour
{
    [Serializable]
    public struct Achievement
    {
        public string Name;
        public CardType card;
        public int amount;
    }

    public Achievement[] achievements;

    private void Start()
    {
        GetComponent<AchievementTracker>().OnValuesUpdated += UpdateValues;
        UpdateValues();
    }

    [ContextMenu("Get Values")]
    private void UpdateValues()
    {
        CardType[] types = (CardType[])Enum.GetValues(typeof(CardType));
        achievements = new Achievement[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            achievements[i].card = types[i];
            achievements[i].Name = types[i].ToString();
            achievements[i].amount = StatDataAccess.RetrieveStat(types[i]);
        }
    }

    [ContextMenu("Set Values")]
    private void SetValues()
    {
        // Calls StoreStat directly rather than the tracker's UpdateStatValue, so values set here
        // report no achievement unlock.
        for (int i = 0; i < achievements.Length; i++)
        {
            StatDataAccess.StoreStat(achievements[i].card, achievements[i].amount);
        }
    }
}
