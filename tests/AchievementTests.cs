/*
 * Tests that game messages raise the stat of each card type and unlock the cards whose
 * unlockAmount is reached, that a cloud sync restores stats, and that the card scene swaps its two
 * views. Storage() builds an inactive CardStorage, fills cardData, then activates it, so the
 * component's Awake and OnEnable already see the four cards.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests : World
{
	/// <summary>
	/// Carries only the two values the sync test gives each entry.
	/// </summary>
	class Achievement : IAchievement {
		public string id { get; set; }
		public bool completed { get; set; }
	}

	static CardData Card(string name, CardType type, int unlockAmount) {
		// androidKey is "key" plus the name, so "keyCop" names the Cop card and "keyRetired" names
		// none of the four.
		return new CardData { name = name, cardType = type, unlockAmount = unlockAmount, androidKey = "key" + name };
	}

	static CardStorage Storage() {
		GameObject go = new GameObject("CardStorage");
		go.SetActive(false);
		CardStorage storage = go.AddComponent<CardStorage>();
		// Two LOCK cards with amounts 1 and 2 let one break unlock the first and a second break
		// the other; Cop needs 3 and Asteroid 10.
		storage.cardData = new CardData[] { Card("Cop", CardType.GREY_COP, 3), Card("Lock", CardType.LOCK, 1), Card("Asteroid", CardType.ASTEROID, 10), Card("Padlock", CardType.LOCK, 2) };
		go.SetActive(true);
		return storage;
	}

	[Fact]
	public void GameEventsRaiseCardStatsAndUnlockCards() {
		Application.LoadLevel("game");
		Storage();
		new GameObject("AchievementTracker").AddComponent<AchievementTracker>();
		EngineLoop.Frame();

		GameObject cop = new GameObject("GreyAlienCop(Clone)");
		for(int i = 0; i < 4; i++) {
			// There are four deaths, but the test expects the stat to hold at 3, the Cop card's
			// unlockAmount.
			MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", cop, new DamageData());
		}
		Assert.Equal(3, StatDataAccess.RetrieveStat(CardType.GREY_COP));
		Assert.Equal(0, StatDataAccess.RetrieveStat(CardType.LOCK));
		Assert.True(StatDataAccess.RetrieveNewCardsOpenedFlag());
		MessageSystem.Broadcast<GameObject>("LockBreak", new GameObject("Lock"));
		Assert.Equal(1, StatDataAccess.RetrieveStat(CardType.LOCK));
		// Cop at 3 of 3 and Lock at 1 of 1 should leave a fresh storage with those two unlocked
		// and CardAmount 2, while Asteroid at 0 of 10 stays locked.
		Restart();

		CardStorage storage = Storage();
		Assert.True(storage.cardData[0].isUnlocked);
		Assert.True(storage.cardData[1].isUnlocked);
		Assert.False(storage.cardData[2].isUnlocked);
		Assert.Equal(2, GameDataAccess.CardAmount);
	}

	[Fact]
	public void BreakingASecondLockInTheSameGameUnlocksTheSecondLockCard() {
		Application.LoadLevel("game");
		Storage();
		new GameObject("AchievementTracker").AddComponent<AchievementTracker>();
		EngineLoop.Frame();
		MessageSystem.Broadcast<GameObject>("LockBreak", new GameObject("Lock"));
		// Clearing the flag means the later assert passes only if the second break sets it again.
		StatDataAccess.StoreNewCardsOpened(false);

		MessageSystem.Broadcast<GameObject>("LockBreak", new GameObject("Lock"));
		Assert.Equal(2, StatDataAccess.RetrieveStat(CardType.LOCK));
		Assert.True(StatDataAccess.RetrieveNewCardsOpenedFlag());
	}

	[Fact]
	public void CloudSyncRestoresKnownAchievementsListedAfterAnUnknownOne() {
		// The unknown id comes first, and the known one after it must still restore Cop's stat to
		// 3.
		Storage().SyncAchievementsCallback(new IAchievement[] { new Achievement { id = "keyRetired", completed = true }, new Achievement { id = "keyCop", completed = true } });
		Assert.Equal(3, StatDataAccess.RetrieveStat(CardType.GREY_COP));
	}

	[Fact]
	public void CardSceneLoadsTheCardHouseAndTheCollection() {
		Application.LoadLevel("cardCombined");
		EngineLoop.Run(3);
		Assert.NotNull(GameObject.Find("CardHouse"));
		Assert.Null(GameObject.Find("CardCollection"));

		// One broadcast should swap the views, leaving only CardCollection.
		MessageSystem.Broadcast<bool>("ChangeSceneToCardCollection", true);
		Assert.NotNull(GameObject.Find("CardCollection"));
		Assert.Null(GameObject.Find("CardHouse"));
	}
}
