/*
 * Turns gameplay events into stored per-card-type counters and reports achievement unlocks when a
 * counter reaches a card's unlock amount. Awake reads the card list from the CardStorage object to
 * find, per type, the highest unlock amount (the cap) and the next amount still to earn. Start
 * then subscribes handlers to the GameManager events. Each handler reads the stored stat through
 * StatDataAccess, computes the new value, stores it through UpdateStatValue only while it stays
 * within the cap, and raises OnValuesUpdated. UpdateStatValue reports unlocks through
 * AchievementRouter and moves the next limit forward.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class AchievementTracker : MonoBehaviour
{
    /// <summary>
    /// Raised after handled events so listeners such as the debugger component can re-read the
    /// stored stats; it carries no data.
    /// </summary>
    public Action OnValuesUpdated;
    private GameManager gameManager;
    /// <summary>
    /// Holds, per type, the largest unlockAmount of any card. A type with no card keeps 0, so its
    /// counter is never stored, because stat + 1 is at least 1. If no CardStorage object exists,
    /// every type stays at 0 and nothing is tracked.
    /// </summary>
    private Dictionary<CardType, int> achievementsLimits; // This should be more strict, since there should only be one card per unlock parameter
    /// <summary>
    /// Smallest unlockAmount still above the stored stat, advanced after each unlock; stays
    /// Int32.MaxValue for a type with no card left to earn.
    /// </summary>
    private Dictionary<CardType, int> nextAchievementLimit;
    private CardStorage storage;
    public float ejectWindow = 10f;

    private void Awake()
    {
        // Registered before Start assigns gameManager, and CharacterEject reads gameManager, so
        // this message must not arrive before this component's Start has run.
        MessageSystem.AddListener<GameObject>("CharacterEject", CharacterEject);
        achievementsLimits = new Dictionary<CardType, int>();
        nextAchievementLimit = new Dictionary<CardType, int>();
        GameObject storageObj = GameObject.Find("CardStorage");
        CardType[] types = (CardType[])Enum.GetValues(typeof(CardType));
        foreach (CardType type in types)
        {
            achievementsLimits.Add(type, 0);
            nextAchievementLimit.Add(type, Int32.MaxValue);
        }
        bool b = GameDataAccess.IsGameBought;
        if (storageObj != null)
        {
            storage = storageObj.GetComponent<CardStorage>();
            foreach (CardData data in storage.cardData)
            {
                // Keeps the maximum unlock amount per type; with cards at 5, 10 and 25 the cap
                // becomes 25.
                if (achievementsLimits[data.cardType] < data.unlockAmount)
                    achievementsLimits[data.cardType] = data.unlockAmount;
                int stat = StatDataAccess.RetrieveStat(data.cardType);
                // Keeps the smallest unlock amount above the current stat: with stat 7 and cards
                // at 5, 10 and 25, only 10 and 25 qualify and 10 wins.
                if (stat < data.unlockAmount && data.unlockAmount < nextAchievementLimit[data.cardType])
                    nextAchievementLimit[data.cardType] = data.unlockAmount;
            }
        }
    }

    private void Start()
    {
        // Requires an object named GameManager in the scene; GameObject.Find returns null
        // otherwise and the GetComponent call then throws.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        gameManager.OnDetonation += OnDetonation;
        gameManager.OnEarthExplosion += OnEarthExplosion;
        gameManager.OnGotPlotnium += OnGotPlotnium;
        // Handler names differ from the event names here: the safe unlock counts as HEAVY and the
        // van unlock as BUSS.
        gameManager.OnSafeUnlock += OnHeavyUnlock;
        gameManager.OnVanUnlock += OnBussUnlock;
        gameManager.OnBomberUnlock += OnBomberUnlock;
        gameManager.OnRoverUnlock += OnRoverUnlock;
        gameManager.OnEagleUnlock += OnEagleUnlock;
        gameManager.OnSacrifice += OnSacrifice;
        gameManager.OnEnemyDeath += OnEnemyDeath;
        gameManager.OnLockBreak += OnLockBreak;
        gameManager.OnBarrelExplosion += OnBarrelExplosion;
        gameManager.OnBoxOpen += OnBoxOpen;
        gameManager.OnPlayerDeath += OnPlayerDeath;
    }

    /// <summary>
    /// Stores the level number itself rather than a count, so the ASTEROID stat holds the highest
    /// level reached, capped at the largest unlock amount. With stat 3 and cap 10, level 5 stores
    /// 5, while level 2 or level 12 leaves the stat unchanged.
    /// </summary>
    private void OnDetonation(int levelNumber)
    {
        int stat = StatDataAccess.RetrieveStat(CardType.ASTEROID);
        if (levelNumber <= achievementsLimits[CardType.ASTEROID] && levelNumber > stat)
        {
            UpdateStatValue(CardType.ASTEROID, levelNumber);
            ValuesUpdated();
        }

        // Submits the value read before any update, plus one, whether or not the stat changed
        // above.
        AchievementRouter.AddScoreToAsteroidLeaderboard(stat + 1);
    }

    private void OnEarthExplosion()
    {
        // Counts occurrences: each event adds one, and once the counter equals the cap further
        // events are ignored, so the stored value never exceeds it.
        int stat = StatDataAccess.RetrieveStat(CardType.EARTH) + 1;
        if (stat <= achievementsLimits[CardType.EARTH])
        {
            UpdateStatValue(CardType.EARTH, stat);
            ValuesUpdated();
        }
    }

    private void OnGotPlotnium()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.PLOTNIUM) + 1;
        if (stat <= achievementsLimits[CardType.PLOTNIUM])
        {
            UpdateStatValue(CardType.PLOTNIUM, stat);
            ValuesUpdated();
        }
    }

    private void OnVehicleUnlock()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.VEHICLE) + 1;
        if (stat <= achievementsLimits[CardType.VEHICLE])
        {
            UpdateStatValue(CardType.VEHICLE, stat);
            ValuesUpdated();
        }
    }

    private void OnBussUnlock()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.BUSS) + 1;
        if (stat <= achievementsLimits[CardType.BUSS])
        {
            UpdateStatValue(CardType.BUSS, stat);
            ValuesUpdated();
        }
    }

    private void OnHeavyUnlock()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.HEAVY) + 1;
        if (stat <= achievementsLimits[CardType.HEAVY])
        {
            UpdateStatValue(CardType.HEAVY, stat);
            ValuesUpdated();
        }
    }
    
    private void OnBomberUnlock()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.BOMBER) + 1;
        if (stat <= achievementsLimits[CardType.BOMBER])
        {
            UpdateStatValue(CardType.BOMBER, stat);
            ValuesUpdated();
        }
    }

    private void OnRoverUnlock()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.ROVER) + 1;
        if (stat <= achievementsLimits[CardType.ROVER])
        {
            UpdateStatValue(CardType.ROVER, stat);
            ValuesUpdated();
        }
    }

    private void OnEagleUnlock()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.EAGLE) + 1;
        if (stat <= achievementsLimits[CardType.EAGLE])
        {
            UpdateStatValue(CardType.EAGLE, stat);
            ValuesUpdated();
        }
    }

    private void OnSacrifice()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.SACRIFICE) + 1;
        if (stat <= achievementsLimits[CardType.SACRIFICE])
        {
            UpdateStatValue(CardType.SACRIFICE, stat);
            ValuesUpdated();
        }
    }

    /// <summary>
    /// Maps the object name to an enemy type by substring. Every check runs, so when several match,
    /// the last matching one wins; for example, a name containing both Grey and Cop ends as
    /// GREY_COP. A name matching none leaves enemyDied false and nothing is counted, even though
    /// cType starts as REPTILIAN.
    /// </summary>
    private void OnEnemyDeath(string name, DamageData dData)
    {
        bool enemyDied = false;
        CardType cType = CardType.REPTILIAN;
        if (name.Contains("ReptilianMib"))
        {
            cType = CardType.REPTILIAN;
            enemyDied = true;
        }
        if (name.Contains("RocketReptilian"))
        {
            cType = CardType.ROCKET_REPTILIAN;
            enemyDied = true;
        }
        if (name.Contains("FlyingSaucer"))
        {
            cType = CardType.FLYING_SAUCER;
            enemyDied = true;
        }
        if (name.Contains("RingCannon"))
        {
            cType = CardType.RING_CANNON;
            enemyDied = true;
        }
        if (name.Contains("ParasitePlant"))
        {
            cType = CardType.PARASITE_PLANT;
            enemyDied = true;
        }
        if (name.Contains("Climber"))
        {
            cType = CardType.CLIMBER;
            enemyDied = true;
        }
        if (name.Contains("Grey") && !name.Contains("Cop"))
        {
            cType = CardType.GREY;
            enemyDied = true;
        }
        if (name.Contains("Cop"))
        {
            cType = CardType.GREY_COP;
            enemyDied = true;
        }
        if (name.Contains("Ghost"))
        {
            cType = CardType.GHOST;
            enemyDied = true;
        }

        if (enemyDied)
        {
            int stat = StatDataAccess.RetrieveStat(cType) + 1;
            if (stat <= achievementsLimits[cType])
            {
                UpdateStatValue(cType, stat);
                ValuesUpdated();
            }
        }
    }

    private void OnLockBreak(GameObject lockGo)
    {
        int stat = StatDataAccess.RetrieveStat(CardType.LOCK) + 1;
        if (stat <= achievementsLimits[CardType.LOCK])
        {
            UpdateStatValue(CardType.LOCK, stat);
            ValuesUpdated();
        }
    }

    private void OnBarrelExplosion()
    {
        int stat = StatDataAccess.RetrieveStat(CardType.BARREL_EXPLOSION) + 1;
        if (stat <= achievementsLimits[CardType.BARREL_EXPLOSION])
        {
            UpdateStatValue(CardType.BARREL_EXPLOSION, stat);
            ValuesUpdated();
        }
    }

    /// <summary>
    /// Every opened box counts toward BOXES, and a name containing Hammer also counts toward
    /// HAMMER; listeners are notified once either way.
    /// </summary>
    private void OnBoxOpen(string name)
    {
        int stat = StatDataAccess.RetrieveStat(CardType.BOXES) + 1;
        if (stat <= achievementsLimits[CardType.BOXES])
        {
            UpdateStatValue(CardType.BOXES, stat);
        }
        if (name.Contains("Hammer"))
        {
            int stat2 = StatDataAccess.RetrieveStat(CardType.HAMMER) + 1;
            if (stat2 <= achievementsLimits[CardType.HAMMER])
            {
                UpdateStatValue(CardType.HAMMER, stat2);
            }
        }
        ValuesUpdated();
    }

    /// <summary>
    /// One death can count toward several types because the checks are independent. ValuesUpdated
    /// fires once per matching check, even when that counter was already at its cap.
    /// </summary>
    private void OnPlayerDeath(DamageData Ddata)
    {
        if (Ddata.col.name.Contains("Spike"))
        {
            int stat = StatDataAccess.RetrieveStat(CardType.KILLED_SPIKE) + 1;
            if (stat <= achievementsLimits[CardType.KILLED_SPIKE])
            {
                UpdateStatValue(CardType.KILLED_SPIKE, stat);
            }
            ValuesUpdated();
        }
        if (Ddata.damageType == DamageType.OXYGEN)
        {
            int stat = StatDataAccess.RetrieveStat(CardType.KILLED_OXYGEN) + 1;
            if (stat <= achievementsLimits[CardType.KILLED_OXYGEN])
            {
                UpdateStatValue(CardType.KILLED_OXYGEN, stat);
            }
            ValuesUpdated();
        }
        if (Ddata.damageType == DamageType.THROWABLE)
        {
            int stat = StatDataAccess.RetrieveStat(CardType.KILLED_THROWABLE) + 1;
            if (stat <= achievementsLimits[CardType.KILLED_THROWABLE])
            {
                UpdateStatValue(CardType.KILLED_THROWABLE, stat);
            }
            ValuesUpdated();
        }
        if (Ddata.damageType == DamageType.PARASITEBITE)
        {
            int stat = StatDataAccess.RetrieveStat(CardType.KILLED_PARASITE) + 1;
            if (stat <= achievementsLimits[CardType.KILLED_PARASITE])
            {
                UpdateStatValue(CardType.KILLED_PARASITE, stat);
            }
            ValuesUpdated();
        }
        if (Ddata.col.layer == 11)
        {
            int stat = StatDataAccess.RetrieveStat(CardType.KILLED_VEHICLE) + 1;
            if (stat <= achievementsLimits[CardType.KILLED_VEHICLE])
            {
                UpdateStatValue(CardType.KILLED_VEHICLE, stat);
            }
            ValuesUpdated();
        }
    }

    /// <summary>
    /// Counts an ejection as early when the player's squared distance from the origin exceeds the
    /// spawn point's squared distance minus ejectWindow squared. With ejectWindow 10 and the spawn
    /// at (30, 40, 0), the spawn's square is 2500 and the threshold is 2400, so any position with a
    /// squared magnitude above 2400 counts.
    /// </summary>
    private void CharacterEject(GameObject player)
    {
        float thresholdSqrd = ejectWindow * ejectWindow;
        float playerDistSqrd = gameManager.levelBehaviour.levelBlueprint.playerSpawnPosition.sqrMagnitude;
        float spawnThreshSqrd = playerDistSqrd - thresholdSqrd;
        float playerPos = player.transform.position.sqrMagnitude;

        if (playerPos > spawnThreshSqrd)
        {
            int stat = StatDataAccess.RetrieveStat(CardType.EJECT_AT_START) + 1;
            if (stat <= achievementsLimits[CardType.EJECT_AT_START])
            {
                UpdateStatValue(CardType.EJECT_AT_START, stat);
            }
            ValuesUpdated();
        }
    }

    /// <summary>
    /// Always persists the value. The unlock scan runs only when the value equals the pending next
    /// limit exactly and a CardStorage was found. Counters that rise by one reach each limit in
    /// turn, but a value that jumps past the limit, as OnDetonation can store, does not match, and
    /// that call unlocks nothing.
    /// </summary>
    private void UpdateStatValue(CardType cardType, int amount)
    {
        StatDataAccess.StoreStat(cardType, amount);
        // nextAchievementLimit is advanced to the next higher unlock amount after each unlock.
        if (nextAchievementLimit[cardType] == amount && storage != null)
        {
            int nextLimit = Int32.MaxValue;
            foreach (CardData data in storage.cardData)
            {
                // With cards at 5, 10 and 25 and an amount of 5, this leaves nextLimit at 10.
                // After the last card it stays Int32.MaxValue, so no further scan runs for that
                // type.
                if (data.cardType == cardType && data.unlockAmount > amount && data.unlockAmount < nextLimit)
                    nextLimit = data.unlockAmount;
                // Only cards not already marked unlocked are reported, and each report also sets
                // the new-cards-opened flag.
                if (data.cardType == cardType && amount == data.unlockAmount && !data.isUnlocked)
                {
                    Debug.Log("Achievement saved! " + cardType);
                    AchievementRouter.UnlockAchievement(data);
                    StatDataAccess.StoreNewCardsOpened(true);
                }
            }
            nextAchievementLimit[cardType] = nextLimit;
        }
    }

    private void ValuesUpdated()
    {
        if (OnValuesUpdated != null)
            OnValuesUpdated();
    }

    /// <summary>
    /// Editor context-menu action that writes 0 to every type's stat through UpdateStatValue.
    /// </summary>
    [ContextMenu("Reset Achievements")]
    private void ResetAchievements()
    {
        CardType[] types = (CardType[])Enum.GetValues(typeof(CardType));
        foreach (CardType type in types)
        {
            UpdateStatValue(type, 0);
        }
    }
}
