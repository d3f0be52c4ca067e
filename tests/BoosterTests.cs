/*
 * Checks BoosterManager in two settings. First it loads the real "game" scene to count the ten
 * boosters by category and confirm a saved level is applied. Then it builds a manager by hand to
 * show that paid, activated boosters take effect only once when the game state is entered.
 * InactiveGameManager supplies just enough for the boosters to act on: player data, an astronaut,
 * and a HUD with a plotnium boost text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoosterTests : World
{
	/// <summary>
	/// The fixture object and HUD object stay inactive, so GameManager and HUDBehaviour never run
	/// Awake. Only the assigned fields are present.
	/// </summary>
	static GameManager InactiveGameManager() {
		GameObject go = new GameObject("GameManagerFixture");
		go.SetActive(false);
		GameManager gameManager = go.AddComponent<GameManager>();
		gameManager.playerData = new PlayerData();
		gameManager.astronaut = new GameObject("Astronaut");
		GameObject hud = new GameObject("HUD");
		hud.SetActive(false);
		gameManager.hudBehaviour = hud.AddComponent<HUDBehaviour>();
		gameManager.hudBehaviour.plotniumBoostText = new GameObject("PlotniumBoostText").AddComponent<tk2dTextMesh>();
		return gameManager;
	}

	[Fact]
	public void GameSceneLoadsTheTenBoostersWithTheirSavedLevels() {
		// The level is saved under a key made of the booster type's name before the scene loads,
		// so it is read during loading.
		PlayerPrefs.SetInt("LEVEL_EXTRA_TIME_BOOSTER_boosterLevel", 3);
		Application.LoadLevel("game");
		// One frame lets the loaded scene's components start.
		EngineLoop.Frame();

		BoosterManager boosterManager = GameObject.Find("GameManager").GetComponent<BoosterManager>();
		// The ten boosters split into 3 astronaut, 4 ship and 3 level boosters.
		Assert.Equal(10, boosterManager.allBoosters.Count);
		Assert.Equal(3, boosterManager.GetBoosterByCategory(AbstractBooster.BoosterCategory.ASTRONAUT).Count);
		Assert.Equal(4, boosterManager.GetBoosterByCategory(AbstractBooster.BoosterCategory.SHIP).Count);
		Assert.Equal(3, boosterManager.GetBoosterByCategory(AbstractBooster.BoosterCategory.LEVEL).Count);
		AbstractBooster freezeTime = boosterManager.GetBoosterByType(AbstractBooster.BoosterType.LEVEL_EXTRA_TIME_BOOSTER);
		Assert.Equal("Freeze Time", freezeTime.boosterName);
		Assert.Equal(3, freezeTime.boosterLevel);
		// At the saved level 3, Freeze Time's price reads 414.
		Assert.Equal(414, freezeTime.CurrentPrice);
		// No level is stored for the tesla booster in this test, and it reads level 1.
		Assert.Equal(1, boosterManager.GetBoosterByType(AbstractBooster.BoosterType.SHIP_TESLA_BOOSTER).boosterLevel);
	}

	[Fact]
	public void PaidBoostersTakeEffectOnceAtLaunch() {
		BoosterManager boosterManager = new GameObject("Boosters").AddComponent<BoosterManager>();
		GameManager gameManager = InactiveGameManager();
		boosterManager.gameManager = gameManager;
		AbstractBooster freezeTime = boosterManager.GetBoosterByType(AbstractBooster.BoosterType.LEVEL_EXTRA_TIME_BOOSTER);
		AbstractBooster plotMiner = boosterManager.GetBoosterByType(AbstractBooster.BoosterType.LEVEL_PLOTNIUM_MULTIPLIER_BOOSTER);
		// Two upgrades raise Freeze Time's level and its CurrentPrice before the wallet is
		// charged.
		freezeTime.Upgrade();
		freezeTime.Upgrade();

		// With 470, both prices can be locked, but the air booster's price no longer fits in what
		// remains, so its lock fails.
		Wallet wallet = Wallet.AccessWallet(this);
		wallet.AddMoney(470);
		Assert.True(wallet.LockMoney(freezeTime.CurrentPrice));
		Assert.True(wallet.LockMoney(plotMiner.CurrentPrice));
		Assert.False(wallet.LockMoney(boosterManager.GetBoosterByType(AbstractBooster.BoosterType.ASTRONAUT_AIR_BOOSTER).CurrentPrice));
		// SpendMoney spends only the locked amounts, leaving 4. The two boosters therefore cost
		// 466 together.
		wallet.SpendMoney();
		Assert.Equal(4, wallet.Money);
		boosterManager.AddActivatedBooster(freezeTime);
		boosterManager.AddActivatedBooster(plotMiner);

		// GameStateGameEnter is broadcast twice, yet only one 90-second pause is heard, so the
		// extra-time effect is applied once.
		List<float> pauses = new List<float>();
		MessageSystem.AddListener<float>("PauseTimerFor", pauses.Add);
		MessageSystem.Broadcast("GameStateGameEnter");
		MessageSystem.Broadcast("GameStateGameEnter");

		Assert.Equal(new List<float> { 90f }, pauses);
		Assert.NotNull(gameManager.astronaut.GetComponent<PlotniumMultiplier>());
		Assert.Equal("Boosted", gameManager.hudBehaviour.plotniumBoostText.text);

		// A fixed seed makes the 60 AddPlotnium messages give the same plotnium total on every
		// run, which must land between 1 and 30.
		Random.seed = 7;
		for(int i = 0; i < 60; i++) {
			MessageSystem.Broadcast("AddPlotnium");
		}
		Assert.InRange(gameManager.playerData.plotnium, 1, 30);
	}
}
