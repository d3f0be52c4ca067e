/*
 * Checks that campaign data and wallet money survive Restart. Player data returns as set except
 * its level number. Locked money stays in the balance until it is spent.
 */
using UnityEngine;
using Xunit;

public class SaveDataTests : World
{
	[Fact]
	public void CampaignProgressSurvivesARestart() {
		CampaignDataAccess.Level = 7;
		CampaignDataAccess.PlayerDataObject = new PlayerData { astronauts = 2, earthHealth = 1, worldDifficulty = 0.35f, levelSeed = 4242, plotnium = 130, vehicle = 3, levelNumber = 99 };
		Restart();

		PlayerData data = CampaignDataAccess.PlayerDataObject;
		Assert.Equal(2, data.astronauts);
		Assert.Equal(1, data.earthHealth);
		Assert.Equal(0.35f, data.worldDifficulty);
		Assert.Equal(4242, data.levelSeed);
		Assert.Equal(130, data.plotnium);
		Assert.Equal(3, data.vehicle);
		// The setter leaves the level alone.
		Assert.Equal(7, data.levelNumber);
	}

	[Fact]
	public void WalletShowsWhatWasAddedLockedAndSpent() {
		Wallet wallet = Wallet.AccessWallet(this);
		wallet.AddMoney(5000);
		Assert.True(wallet.LockMoney(4000));
		// After locking 4000 of 5000 only 1000 is free, so locking 1001 fails. Money keeps
		// counting locked funds until SpendMoney removes them.
		Assert.False(wallet.LockMoney(1001));
		Assert.Equal(5000, wallet.Money);
		Assert.Equal(4000, wallet.LockedMoney);
		wallet.SpendMoney();
		Assert.Equal(1000, wallet.Money);
		Assert.Equal(0, wallet.LockedMoney);
		Restart();
		Assert.Equal(1000, Wallet.AccessWallet(new object()).Money);
	}
}
