/*
 * Checks score, statistics and the plot machine after a played level. PlayedLevel writes every
 * LevelDataAccess field that ScoreCalculation and StatisticsCollector read, and the same fixture
 * feeds both tests. The plot machine test wires the manager by hand. Spin then drives it only
 * through MessageSystem broadcasts and frames of EngineLoop, and the test checks the credits, win
 * count and speed that CampaignDataAccess keeps between spins.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ResultTests : World
{
	/// <summary>
	/// The fixture is a 180-second level finished in about 101 seconds, with three enemies made and
	/// all killed, all four plotnium, both bomb slots armed, no deaths and no sacrifice. Killed
	/// names carry the "(Clone)" suffix that instantiated objects get.
	/// </summary>
	static void PlayedLevel(int level, bool victory) {
		LevelDataAccess.LevelNumber = level;
		LevelDataAccess.Victory = victory;
		LevelDataAccess.TimeSpentSeconds = 100.7f;
		LevelDataAccess.LevelTimeSeconds = 180f;
		LevelDataAccess.ProcessCreatedEnemies(new List<string> { "GreyAlienCop", "GreyAlienCop", "Climber" });
		LevelDataAccess.ProcessKilledEnemies(new List<string> { "GreyAlienCop(Clone)", "GreyAlienCop(Clone)", "Climber(Clone)" });
		LevelDataAccess.CreatedEnemiesAmount = 3;
		LevelDataAccess.KilledEnemiesAmount = 3;
		LevelDataAccess.LevelPlotnium = 4;
		LevelDataAccess.CollectedPlotnium = 4;
		LevelDataAccess.TotalBombslots = 2;
		LevelDataAccess.ArmedBombslots = 2;
		LevelDataAccess.Deaths = 0;
		LevelDataAccess.Sacrificed = false;
	}

	[Fact]
	public void ScoreAddsTheLevelsPointsAndBonuses() {
		PlayedLevel(0, true);
		// time 200, kills 11, plotnium 132, bombs 26, all killed 11, no sacrifice 25, no death 38, all plotnium 12, completed 25
		Assert.Equal(480, ScoreCalculation.TotalScore());
		Assert.Equal(480, ScoreCalculation.MoneyFromScore());

		// On a loss the test expects only kills, plotnium, bombs, all-killed and all-plotnium to
		// count: 11 + 132 + 26 + 11 + 12 = 192. That drops 288 of the 480: time, no sacrifice, no
		// death and completion.
		PlayedLevel(0, false);
		Assert.Equal(11 + 132 + 26 + 11 + 12, ScoreCalculation.TotalScore());

		// At level 20 the expected multiplier is 1.1^20, about 6.73. The same value is then scaled
		// by 2.6 at level 35 and by 4.6 at level 80.
		LevelDataAccess.LevelNumber = 20;
		float stage1 = Mathf.Pow(1.1f, 20);
		Assert.Equal(stage1, ScoreCalculation.GetRampedMultiplier(1.1f), 3);
		LevelDataAccess.LevelNumber = 35;
		Assert.Equal(stage1 * 2.6f, ScoreCalculation.GetRampedMultiplier(1.1f), 3);
		LevelDataAccess.LevelNumber = 80;
		Assert.Equal(stage1 * 4.6f, ScoreCalculation.GetRampedMultiplier(1.1f), 3);
	}

	[Fact]
	public void StatisticsKeepEveryLevelAndTheMilestoneLevels() {
		// Levels 4, 1 and 0 are expected back one-based as 5, 2, 1, with samples 1 to 3. The
		// milestone file keeps only levels 1 and 5.
		StatisticsCollector collector = new GameObject("Statistics").AddComponent<StatisticsCollector>();
		PlayedLevel(4, true);
		collector.CollectData();
		PlayedLevel(1, false);
		collector.CollectData();
		PlayedLevel(0, true);
		collector.CollectData();
		Restart();

		StatisticData2 all = StatisticData2.LoadStats("AslAllStats");
		Assert.Equal(new List<int> { 5, 2, 1 }, all.Level);
		Assert.Equal(new List<int> { 1, 2, 3 }, all.Sample);
		Assert.Equal(new List<int> { 2, 2, 2 }, all.CreatedGreyCops);
		Assert.Equal(new List<int> { 1, 1, 1 }, all.KilledCrabs);
		Assert.Equal(new List<bool> { true, false, true }, all.LevelCompleted);
		StatisticData2 milestones = StatisticData2.LoadStats("Asl5Stats");
		Assert.Equal(new List<int> { 1, 5 }, milestones.Level);
		Assert.Equal(new List<int> { 3, 1 }, milestones.Sample);
	}

	/// <summary>
	/// The object stays inactive until every field the manager reads is set, so it does not wake
	/// half wired. One frame after activation lets it start.
	/// </summary>
	static PlotMachineManager PlotMachine() {
		GameObject go = new GameObject("PlotMachineManager");
		go.SetActive(false);
		PlotMachineManager machine = go.AddComponent<PlotMachineManager>();
		machine.creditsText = go.AddComponent<tk2dTextMesh>();
		machine.livesText = new GameObject("Lives").AddComponent<tk2dTextMesh>();
		machine.cogsText = new GameObject("Cogs").AddComponent<tk2dTextMesh>();
		GameObject reel = new GameObject("Reel1");
		reel.SetActive(false);
		machine.reel1 = reel.AddComponent<Reel>();
		go.SetActive(true);
		EngineLoop.Frame();
		return machine;
	}

	/// <summary>
	/// Reels are numbered from 1. Each gets a stop input and its symbol, with two frames between.
	/// The last thirty frames let the payout finish.
	/// </summary>
	static void Spin(params int[] symbols) {
		MessageSystem.Broadcast("StartMachine");
		for(int i = 0; i < symbols.Length; i++) {
			MessageSystem.Broadcast("SlotMachineInput");
			MessageSystem.Broadcast<int, int>("CollectData", i + 1, symbols[i]);
			EngineLoop.Run(2);
		}
		EngineLoop.Run(30);
	}

	[Fact]
	public void PlotMachineSpinsPayMatchingSymbolsAndTuneTheSpeed() {
		CampaignDataAccess.PlotmachineSpeed = 4f;
		CampaignDataAccess.PlotMachineWins = 0;
		PlotMachineManager machine = PlotMachine();
		machine.AddCreditsFast(2);

		// Three matching symbols count a win and raise the speed by a tenth, from 4 to 4.4. A
		// mismatch clears the win count, and the speed is expected to drop to 3.8.
		Spin(1, 1, 1);
		Assert.Equal(3, machine.plotniumLeft);
		Assert.Equal(1, CampaignDataAccess.PlotMachineWins);
		Assert.Equal(4.4f, CampaignDataAccess.PlotmachineSpeed, 3);

		Spin(0, 1, 0);
		Assert.Equal(2, machine.plotniumLeft);
		Assert.Equal(0, CampaignDataAccess.PlotMachineWins);
		Assert.Equal(3.8f, CampaignDataAccess.PlotmachineSpeed, 3);

		bool ended = false;
		MessageSystem.AddListener("EndPlotMachine", () => ended = true);
		// Two more losing spins are expected to use up the credits, end the machine and leave the
		// speed at 2.75.
		Spin(0, 1, 2);
		Spin(4, 1, 2);
		EngineLoop.Run(60);
		Assert.Equal(0, machine.plotniumLeft);
		Assert.Equal(2.75f, CampaignDataAccess.PlotmachineSpeed, 3);
		Assert.True(ended);
	}
}
