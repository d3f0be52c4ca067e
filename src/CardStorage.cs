/*
 * Holds the card list set in the inspector and decides which cards are unlocked from stats stored
 * through StatDataAccess. Awake caches one stored stat per card type, marks each card whose type's
 * stat reaches its unlock amount, records the unlocked count and indexes cards by androidKey for
 * cloud sync. Later, UpdateStats can unlock more cards and flag them as new. The getters return
 * either raw data or 2D or 3D card objects assembled through CardAssembler, and cloud sync
 * reconciles local stats with the platform's achievement list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class CardStorage : MonoBehaviour
{
    public CardData[] cardData;

    private Dictionary<CardType, int> statLimits = new Dictionary<CardType, int>();
    private Dictionary<CardType, int> stats = new Dictionary<CardType, int>();

    public Dictionary<string, CardData> keyToIsUnlocked = new Dictionary<string, CardData>();

    private void Awake()
    {
        foreach (CardData go in cardData)
        {
            // Keeps the largest unlock amount seen per type.
            if (statLimits.ContainsKey(go.cardType))
            {
                if (statLimits[go.cardType] < go.unlockAmount)
                    statLimits[go.cardType] = go.unlockAmount;
            }
            else
            {
                statLimits.Add(go.cardType, go.unlockAmount);
            }

            // The stat is read once per type, on the first card of that type; later changes to the
            // stored stat are seen only when UpdateStats passes them in.
            if (!stats.ContainsKey(go.cardType))
            {
                stats.Add(go.cardType, StatDataAccess.RetrieveStat(go.cardType));
            }
        }

        int unlockCounter = 0;
        for (int i = 0; i < cardData.Length; i++)
        {
            // A card counts as unlocked when its type's stat is at or above its unlockAmount: with
            // stat 12, cards at 5 and 10 unlock and a card at 25 does not.
            if (stats[cardData[i].cardType] >= cardData[i].unlockAmount)
            {
                cardData[i].isUnlocked = true;
                unlockCounter++;
                cardData[i].hasBeenOpenedFirstTime = StatDataAccess.RetrieveCardOpenedFirstTime(cardData[i].name);
            }

            // Dictionary.Add throws on a repeated key, so every card needs a distinct androidKey.
            keyToIsUnlocked.Add(cardData[i].androidKey, cardData[i]);
        }

        GameDataAccess.CardAmount = unlockCounter;

        MessageSystem.AddListener("SyncAchievementsWithCloud", SyncAchievementsOnline);
    }

    private void Start()
    {
    }

    /// <summary>
    /// This method sets the current stats to the new passed stats.
    /// It also checkes if the limits have been reached and unlocks the
    /// corresponding cards.
    /// </summary>
    /// <param name = "newValues"></param>
    public void UpdateStats(Dictionary<CardType, int> newValues)
    {
        foreach (KeyValuePair<CardType, int> pair in newValues)
        {
            // Only types that already have a card are updated; values for other types are dropped.
            if (stats.ContainsKey(pair.Key))
            {
                stats[pair.Key] = pair.Value;
            }
        }

        UnlockNewCards();
    }

    public CardData[] GetAllCardData()
    {
        return cardData;
    }

    public GameObject[] GetAll2DCards()
    {
        return CardAssembler.Assemble2DCards(cardData);
    }

    public GameObject[] GetAll3DCards()
    {
        return CardAssembler.Assemble3DCards(cardData);
    }

    public CardData[] GetUnlockedCardData()
    {
        return FindUnlockedCards();
    }

    public GameObject[] GetUnlocked2DCards()
    {
        return CardAssembler.Assemble2DCards(FindUnlockedCards());
    }

    public GameObject[] GetUnlocked3DCards()
    {
        return CardAssembler.Assemble3DCards(FindUnlockedCards());
    }

    public GameObject[] GetNewlyUnlocked3DCards()
    {
        return CardAssembler.Assemble3DCards(FindNewlyUnlockedCards());
    }

    private void UnlockNewCards()
    {
        for (int i = 0; i < cardData.Length; i++)
        {
            if (stats[cardData[i].cardType] >= cardData[i].unlockAmount)
            {
                // Cards already unlocked keep their isNewUnlocked value. Only cards crossing their
                // threshold in this call get the new flag, which FindNewlyUnlockedCards later
                // selects.
                if (!cardData[i].isUnlocked)
                {
                    cardData[i].isUnlocked = true;
                    cardData[i].isNewUnlocked = true;
                }
            }
        }
    }

    private CardData[] FindUnlockedCards()
    {
        List<CardData> foundCards = new List<CardData>();

        foreach (CardData data in cardData)
        {
            if (data.isUnlocked)
            {
                foundCards.Add(data);
            }
        }

        return foundCards.ToArray();
    }

    private CardData[] FindNewlyUnlockedCards()
    {
        List<CardData> foundCards = new List<CardData>();

        foreach (CardData data in cardData)
        {
            if (data.isUnlocked && data.isNewUnlocked)
            {
                foundCards.Add(data);
            }
        }

        return foundCards.ToArray();
    }

    public void SyncAchievementsOnline()
    {
        // The router receives SyncAchievementsCallback and calls it with the platform's
        // achievement list.
        AchievementRouter.SyncPlayerPrefsWithDataCenter(SyncAchievementsCallback);
    }

    public void SyncAchievementsCallback(IAchievement[] achievements)
    {
        List<IAchievement> ach = new List<IAchievement>();
        if (achievements == null || achievements.Length == 0)
            return;

        foreach (IAchievement achievement in achievements)
        {
            // An unknown id is skipped; achievements after it are still synced.
            if (!keyToIsUnlocked.ContainsKey(achievement.id))
                continue;

            CardData cardData = keyToIsUnlocked[achievement.id];

            int stat = StatDataAccess.RetrieveStat(cardData.cardType);
            // Reconciles in both directions. A cloud-completed achievement whose local stat is
            // below the card's amount raises the local stat to exactly that amount. A card reached
            // locally but not shown as completed in the cloud is reported to the router.
            if (stat < cardData.unlockAmount && achievement.completed)
            {
                StatDataAccess.StoreStat(cardData.cardType, cardData.unlockAmount);
            }
            else if (stat >= cardData.unlockAmount && !achievement.completed)
            {
                AchievementRouter.UnlockAchievement(cardData);
            }

            // A completed achievement for any of the five vehicle types also sets that type's
            // capsule flag, independently of the stat reconciliation above.
            if (cardData.cardType == CardType.BUSS && achievement.completed)
            {
                GameDataAccess.CapsuleBussUnlocked = true;
            }
            if (cardData.cardType == CardType.HEAVY && achievement.completed)
            {
                GameDataAccess.CapsuleHeavyUnlocked = true;
            }
            if (cardData.cardType == CardType.BOMBER && achievement.completed)
            {
                GameDataAccess.CapsuleBomberUnlocked = true;
            }
            if (cardData.cardType == CardType.ROVER && achievement.completed)
            {
                GameDataAccess.CapsuleRoverUnlocked = true;
            }
            if (cardData.cardType == CardType.EAGLE && achievement.completed)
            {
                GameDataAccess.CapsuleEagleUnlocked = true;
            }
        }
    }

    [ContextMenu("ios update")]
    public void UpdateIosKeys()
    {
        // Sets iosKey to the text after the last slash of imagePath: "Prefabs/Cards/Foo" gives
        // "Foo", and a path with no slash gives the whole path because LastIndexOf returns -1.
        for (int i = 0; i < cardData.Length; i++)
        {
            string ObjPath = cardData[i].imagePath;
            int pathStart = ObjPath.LastIndexOf("/");

            string objName = cardData[i].imagePath.Substring(pathStart + 1);

            cardData[i].iosKey = objName;
        }
    }
}
