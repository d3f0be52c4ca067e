/*
 * Exercises the static data-access classes that store game state in PlayerPrefs. The tests cover
 * checkpoint rounding, campaign resets, derived plot-machine values, vehicle unlocks from tokens,
 * booster slots, sale dates, enemy tallies, debug settings and card flags. Several tests call
 * Restart between writing and reading, so the checks show values that persist across it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataAccessTests : World
{
	[Fact]
	public void CheckpointIsRoundedDownToItsStepAndCapped() {
		// Each pair is {written, read back}. Only 0, 4, 9, 14 and 19 come back unchanged. Other
		// values drop to the highest of these not above them, for example 12 gives 9, and anything
		// above 19 gives 19.
		int[][] cases = { new[] { 0, 0 }, new[] { 3, 0 }, new[] { 4, 4 }, new[] { 12, 9 }, new[] { 14, 14 }, new[] { 19, 19 }, new[] { 25, 19 } };
		foreach(int[] c in cases) {
			GameDataAccess.LatestCheckPointLevel = c[0];
			Assert.Equal(c[1], GameDataAccess.LatestCheckPointLevel);
		}
		// Reading a raw stored 13 returns 9 and also writes 9 back to the key.
		PlayerPrefs.SetInt("GDCheckPoint", 13);
		Assert.Equal(9, GameDataAccess.LatestCheckPointLevel);
		Assert.Equal(9, PlayerPrefs.GetInt("GDCheckPoint"));
		PlayerPrefs.SetInt("GDCheckPoint", 100);
		Assert.Equal(19, GameDataAccess.LatestCheckPointLevel);
	}

	[Fact]
	public void ResetDataClearsTheRunButNotTheMetaProgress() {
		CampaignDataAccess.Lives = 2;
		CampaignDataAccess.Level = 8;
		CampaignDataAccess.Difficulty = 0.9f;
		CampaignDataAccess.CampaignSeed = 77;
		CampaignDataAccess.VehicleToken = 4;
		CampaignDataAccess.CapsuleHeavyUnlocked = true;
		CampaignDataAccess.GotHighScore = true;
		CampaignDataAccess.PlotmachineSpeed = 4.5f;
		GameDataAccess.LatestCheckPointLevel = 9;
		GameDataAccess.Tutorial1Completed = true;

		// The reset clears the campaign run back to defaults: difficulty 0.5, the plot-machine
		// wins for level 0, and the minimum speed.
		CampaignDataAccess.ResetData();
		Restart();
		Assert.Equal(0, CampaignDataAccess.Lives);
		Assert.Equal(0, CampaignDataAccess.Level);
		Assert.Equal(0.5f, CampaignDataAccess.Difficulty);
		Assert.Equal(0, CampaignDataAccess.CampaignSeed);
		Assert.False(CampaignSeed.hasCampaignSeed);
		Assert.Equal(0, CampaignDataAccess.VehicleToken);
		Assert.False(CampaignDataAccess.CapsuleHeavyUnlocked);
		Assert.False(CampaignDataAccess.GotHighScore);
		Assert.Equal(CampaignDataAccess.CalcPlotMachineWins(0), CampaignDataAccess.PlotMachineWins);
		Assert.Equal(PlotMachineManager.minSpeed, CampaignDataAccess.PlotmachineSpeed);
		// The checkpoint and tutorial progress survive the reset.
		Assert.Equal(9, GameDataAccess.LatestCheckPointLevel);
		Assert.True(GameDataAccess.Tutorial1Completed);
	}

	[Fact]
	public void PlotMachineWinsAndSpeedFollowTheStartLevel() {
		// For these start levels the wins are negative and rise with the level: 3 gives -9, 4
		// gives -8, 19 gives -5.
		Assert.Equal(-9, CampaignDataAccess.CalcPlotMachineWins(3));
		Assert.Equal(-8, CampaignDataAccess.CalcPlotMachineWins(4));
		Assert.Equal(-5, CampaignDataAccess.CalcPlotMachineWins(19));
		// Speed runs from 2.75 at level 0 toward 4 at level 19. Level 9 gives 2.75 + 1.25 * 9 / 19
		// ≈ 3.342, and level 40 is capped at 4.
		CampaignDataAccess.CalcPlotMachineSpeed(0);
		Assert.Equal(2.75f, CampaignDataAccess.PlotmachineSpeed, 4);
		CampaignDataAccess.CalcPlotMachineSpeed(9);
		Assert.Equal(2.75f + 1.25f * 9 / 19, CampaignDataAccess.PlotmachineSpeed, 4);
		CampaignDataAccess.CalcPlotMachineSpeed(40);
		Assert.Equal(4f, CampaignDataAccess.PlotmachineSpeed, 4);
		// The setter clamps values above the range to PlotMachineManager.maxSpeed.
		CampaignDataAccess.PlotmachineSpeed = 9f;
		Assert.Equal(PlotMachineManager.maxSpeed, CampaignDataAccess.PlotmachineSpeed);
	}

	[Fact]
	public void CollectedTokensUnlockTheVehiclesTheyReach() {
		// 12 tokens are enough for Heavy and Buss but not for Bommer. The Buss card's stat is set
		// to 1 and the Bomber card's stays at 0.
		GameDataAccess.VehicleToken = 12;
		GameDataAccess.CheckVehicleUnlock();
		Assert.True(GameDataAccess.IsVehicleUnlocked(GameDataAccess.VehicleType.HEAVY));
		Assert.True(GameDataAccess.IsVehicleUnlocked(GameDataAccess.VehicleType.BUSS));
		Assert.False(GameDataAccess.IsVehicleUnlocked(GameDataAccess.VehicleType.BOMMER));
		Assert.Equal(1, StatDataAccess.RetrieveStat(CardType.BUSS));
		Assert.Equal(0, StatDataAccess.RetrieveStat(CardType.BOMBER));
		// Checking for unlocks does not use up the tokens.
		Assert.Equal(12, GameDataAccess.VehicleToken);

		// 50 tokens also unlock Eagle and Rover, and the unlock persists across Restart.
		GameDataAccess.VehicleToken = 50;
		GameDataAccess.CheckVehicleUnlock();
		Restart();
		Assert.True(GameDataAccess.IsVehicleUnlocked(GameDataAccess.VehicleType.EAGLE));
		Assert.True(GameDataAccess.IsVehicleUnlocked(GameDataAccess.VehicleType.ROVER));
		Assert.Equal(1, StatDataAccess.RetrieveStat(CardType.EAGLE));
	}

	[Fact]
	public void BoosterSlotsStartWithOnlyTheFirstOpen() {
		// With no stored data and a null argument, slot 0 is open and slots 1 and 2 are locked.
		BoosterSlotData fresh = GameDataAccess.GetBoosterSlots(null);
		Assert.False(fresh.slots[0].locked);
		Assert.True(fresh.slots[1].locked && fresh.slots[2].locked);

		// Slot values are written, then InitBoosterSlots runs. After Restart the slots read as
		// fresh: slot 0 open and empty, the others locked, and slot 1 not selected.
		GameDataAccess.SetBoosterSlot(1, null, true, false);
		GameDataAccess.SetBoosterSlot(2, null, false, false);
		GameDataAccess.InitBoosterSlots();
		Restart();
		BoosterSlotData slots = GameDataAccess.GetBoosterSlots(null);
		Assert.False(slots.slots[0].locked);
		Assert.Null(slots.slots[0].booster);
		Assert.True(slots.slots[1].locked && slots.slots[2].locked);
		Assert.False(slots.slots[1].selected);
	}

	[Fact]
	public void SaleDatesSurviveTheirRoundTripToTheSecond() {
		// With no sale stored, the product index is -1 and the end date is DateTime.MinValue.
		Assert.Equal(-1, GameDataAccess.CurrentSaleProduct.productIndex);
		Assert.Equal(DateTime.MinValue, GameDataAccess.CurrentSaleProduct.endDate);
		DateTime start = new DateTime(2017, 12, 31, 23, 59, 58);
		// The end date carries an extra 400 ms.
		GameDataAccess.CurrentSaleProduct = new ShopMenuBehaviour.SaleData(3, start, start.AddDays(7).AddMilliseconds(400));
		Restart();
		ShopMenuBehaviour.SaleData sale = GameDataAccess.CurrentSaleProduct;
		Assert.Equal(3, sale.productIndex);
		Assert.Equal(start, sale.startDate);
		// The end date comes back cut to the whole second, without the 400 ms.
		Assert.Equal(start.AddDays(7), sale.endDate);
	}

	[Fact]
	public void EnemyNamesAreCountedAndReadBack() {
		// Names are tallied into "name:count;" pairs in first-seen order, and reading them back
		// rebuilds the counts.
		LevelDataAccess.ProcessKilledEnemies(new List<string> { "Climber", "FlyingSaucer", "Climber" });
		Assert.Equal("Climber:2;FlyingSaucer:1;", LevelDataAccess.KilledEnemies);
		Dictionary<string, int> killed = LevelDataAccess.DeprocessKilledEnemies();
		Assert.Equal(2, killed["Climber"]);
		Assert.Equal(1, killed["FlyingSaucer"]);
		// An empty list reads back as an empty dictionary.
		LevelDataAccess.ProcessCreatedEnemies(new List<string>());
		Assert.Empty(LevelDataAccess.DeprocessCreatedEnemies());

		// ResetLevelData takes the level number from the campaign level and clears the kill tally.
		CampaignDataAccess.Level = 6;
		LevelDataAccess.ResetLevelData();
		Assert.Equal(6, LevelDataAccess.LevelNumber);
		Assert.Empty(LevelDataAccess.DeprocessKilledEnemies());
	}

	[Fact]
	public void DebugSettingsAndCardFlagsAreKeptApart() {
		// Each debug field survives Restart, and fields that were not set read as their defaults.
		DebugDataAccess.DebugSettingsObject = new DebugSettingsData { debugOn = true, infiniteFuel = true, timeScale = 0.25f };
		Restart();
		DebugSettingsData debug = DebugDataAccess.DebugSettingsObject;
		Assert.True(debug.debugOn && debug.infiniteFuel);
		Assert.False(debug.infiniteHealth);
		Assert.Equal(0.25f, debug.timeScale);

		// Card flags are kept per name, so setting Eagle leaves Heavy false.
		GameDataAccess.SetCard("Eagle", true);
		Assert.True(GameDataAccess.GetCard("Eagle"));
		Assert.False(GameDataAccess.GetCard("Heavy"));
		StatDataAccess.StoreStat(CardType.HEAVY, 4);
		// After ClearStats, HEAVY still has an entry in RetrieveAllStats, and its value is 0.
		StatDataAccess.ClearStats();
		Assert.Equal(0, StatDataAccess.RetrieveAllStats()[CardType.HEAVY]);
	}
}
