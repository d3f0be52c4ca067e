/*
 * Turns the per-level results saved by LevelDataAccess into a score and a money reward. Base parts
 * pay fixed points per second, per enemy by type, per plotnium and per armed bomb slot, while
 * bonus parts add fixed amounts scaled by GetRampedMultiplier, which grows with the level number.
 * Each part truncates to an int on its own before TotalScore sums them, and MoneyFromScore scales
 * that sum by scoreMoneyRate. Every read goes straight to PlayerPrefs, so the level data must be
 * saved before scoring.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ScoreCalculation
{
	private static readonly int scoreSecond = 2;
	
	private static readonly int scoreKilledEnemy = 7;
	private static readonly int scoreKilledGreyCop = 3;
	private static readonly int scoreKilledCrab = 5;
	private static readonly int scoreKilledReptilian = 8;
	private static readonly int scoreKilledSaucer = 5;
	private static readonly int scoreKilledRingCannon = 13;
	private static readonly int scoreKilledParasitePlant = 20;
	
	private static readonly int scorePlotnium = 33;
	
	private static readonly int scoreBomb = 13;
	
	private static readonly int bonusKilledAllEnemies = 25;
	private static readonly int bonusNoSacrifice = 25;
	private static readonly int bonusNoDeath = 38;
	private static readonly int bonusAllPlotnium = 25;
	
	private static readonly int bonusLevelCompleted = 25;
	
	private static readonly float multiplierBomb = 1.09f;
	
	private static readonly float multiplierKilledAllEnemies = 1.09f;
	private static readonly float multiplierNoSacrifice = 1.1f;
	private static readonly float multiplierNoDeath = 1.122f;
	private static readonly float multiplierAllPlotnium = 1.05f;
	
	private static readonly float multiplierLevelCompleted = 1.12f;
	
	private static readonly float scoreMoneyRate = 1.0f;
	
	
	public static int ScoreTime {
		get {
			if(LevelDataAccess.Victory) {
				// The cast applies to the seconds before the multiply: 12.9 seconds becomes 12,
				// giving 24. Only a won level scores time.
				return (int)LevelDataAccess.TimeSpentSeconds * scoreSecond;
			} else {
				return 0;
			}
		}
	}
	
	public static int ScoreAnyKilledEnemies {
		get {
			// A flat rate per kill, whatever the enemy type.
			return LevelDataAccess.KilledEnemiesAmount * scoreKilledEnemy;
		}
	}
	
	public static int ScorePlotnium {
		get {
			return LevelDataAccess.CollectedPlotnium * scorePlotnium;
		}
	}
	
	public static int ScoreBombs {
		get {
			// At level 0 the ramp is 1.09^0 = 1, so two armed slots give 2 * 13 = 26.
			return (int)((float)LevelDataAccess.ArmedBombslots * (float)scoreBomb * GetRampedMultiplier(multiplierBomb));
		}
	}
	
	public static int BonusKilledAllEnemies {
		get {
			if(LevelDataAccess.KilledAllEnemies) {
				// Scaled by a fixed 1.09 rather than the level ramp: 50 per-type kill points give
				// 54.5, truncated to 54. KilledAllEnemies needs at least one created enemy.
				return (int)(GetScoreKilledEnemies() * multiplierKilledAllEnemies);
			} else {
				return 0;
			}
		}
	}
	
	public static int BonusNoSacrifice {
		get {
			if(LevelDataAccess.Victory && (! LevelDataAccess.Sacrificed)) {
				// At level 5 the ramp is 1.1^5 ≈ 1.611, so the bonus is 25 * 1.611 ≈ 40.3,
				// truncated to 40.
				return (int)(bonusNoSacrifice * GetRampedMultiplier(multiplierNoSacrifice));
			} else {
				return 0;
			}
		}
	}
	
	public static int BonusNoDeath {
		get {
			if(LevelDataAccess.Victory && LevelDataAccess.Deaths == 0) {
				return (int)(bonusNoDeath * GetRampedMultiplier(multiplierNoDeath));
			} else {
				return 0;
			}
		}
	}
	
	public static int BonusAllPlotnium {
		get {
			if(LevelDataAccess.CollectedAllPlotnium) {
				// Only half the base is used: at level 0 this is 12.5, truncated to 12.
				return (int)((bonusAllPlotnium * 0.5f) * GetRampedMultiplier(multiplierAllPlotnium));
			} else {
				return 0;
			}
		}
	}
	
	public static int BonusLevelCompleted {
		get {
			if(LevelDataAccess.Victory) {
				return (int)(bonusLevelCompleted * GetRampedMultiplier(multiplierLevelCompleted));
			} else {
				return 0;
			}
		}
	}
	
	
	public static int GetScoreKilledEnemies() {
		int killedEnemies = 0;
		// Names must match exactly, including Unity's (Clone) suffix on instantiated objects;
		// names not listed add nothing. Example: 3 Climber and 1 RingCannon give 3 * 5 + 13 = 28.
		Dictionary<string, int> killedEnemiesDictionary = LevelDataAccess.DeprocessKilledEnemies();
		foreach(KeyValuePair<string, int> enemiesAmount in killedEnemiesDictionary) {
			switch(enemiesAmount.Key) {
				case "GreyAlienCop(Clone)" :
					killedEnemies += scoreKilledGreyCop * enemiesAmount.Value;
					break;
				case "Climber(Clone)" :
					killedEnemies += scoreKilledCrab * enemiesAmount.Value;
					break;
				case "ReptilianMib(Clone)" :
					killedEnemies += scoreKilledReptilian * enemiesAmount.Value;
					break;
				case "FlyingSaucer(Clone)" :
					killedEnemies += scoreKilledSaucer * enemiesAmount.Value;
					break;
				case "RingCannon(Clone)" :
					killedEnemies += scoreKilledRingCannon * enemiesAmount.Value;
					break;
				case "ParasitePlant(Clone)" :
					killedEnemies += scoreKilledParasitePlant * enemiesAmount.Value;
					break;
				default :
					break;
			}
		}
		return killedEnemies;
	}
	
	
	//determines the exponential growth of a multiplier in relation to the gameprogression (level number)
	public static float GetRampedMultiplier(float mult) {
		// Four bands by level, with s1 = mult^20: below 20 the value is mult^level; from 20 to 34
		// it rises linearly from s1 by up to 1.6 * s1; from 35 to 59 it starts at 2.6 * s1 and
		// rises by up to 2 * s1; from 60 on it stays at 4.6 * s1, where the third band ends. For
		// mult 1.1, s1 ≈ 6.73, and level 27 gives 6.73 + 10.76 * 7/15 ≈ 11.75.
		float Multiplier = 0;
		int stage1MaxLevels = 20;
		int stage2MaxLevels = 35;
		int stage3MaxLevels = 60;
		float stage2Expand = 1.6f;
		float stage3Expand = 2.0f;
		if(LevelDataAccess.LevelNumber < stage1MaxLevels) {
			Multiplier = Mathf.Pow(mult, LevelDataAccess.LevelNumber);
		} else if(LevelDataAccess.LevelNumber >= stage1MaxLevels && LevelDataAccess.LevelNumber < stage2MaxLevels) {
			float stage1Max = Mathf.Pow(mult,stage1MaxLevels);
			float stage2Max = stage1Max * stage2Expand;
			Multiplier = stage1Max + stage2Max * ((float)(LevelDataAccess.LevelNumber - stage1MaxLevels) / (float)(stage2MaxLevels - stage1MaxLevels));
		} else if (LevelDataAccess.LevelNumber >= stage2MaxLevels && LevelDataAccess.LevelNumber < stage3MaxLevels) {
			float stage1Max = Mathf.Pow(mult,stage1MaxLevels);
			float stage2Max = stage1Max * stage2Expand;
			float stage3Max = stage1Max * stage3Expand;
			Multiplier = stage1Max + stage2Max + stage3Max * ((float)(LevelDataAccess.LevelNumber - stage2MaxLevels) / (float)(stage3MaxLevels - stage2MaxLevels));
		} else {
			float maxScore = Mathf.Pow(mult, stage1MaxLevels);
			Multiplier = maxScore * (stage2Expand + stage3Expand + 1);
		}
		return Multiplier;
	}
	
	public static int TotalScore() {
		int score = 0;
		
		// Each part is already truncated, so the sum can sit a few points below the unrounded
		// total.
		score += ScoreTime;
		score += GetScoreKilledEnemies();
		score += ScorePlotnium;
		score += ScoreBombs;
		
		score += BonusKilledAllEnemies;
		score += BonusNoSacrifice;
		score += BonusNoDeath;
		score += BonusAllPlotnium;
		
		score += BonusLevelCompleted;
		
		return score;
	}
	
	public static int MoneyFromScore() {
		// With a rate of 1.0 the money equals the total score.
		return (int)(TotalScore() * scoreMoneyRate);
	}
}
