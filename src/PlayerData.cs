/*
 * Serializable record of a run's state in plain fields, all starting at zero or false except
 * earthHealth, which starts at 1.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData
{
	public int astronauts = 0;
	public int vehicle = 0;
	public int plotnium = 0;
	public int levelNumber = 0;
	public int worldNumber = 0;
	public int loops = 0;
	public bool specialLevel = false;
	public int specialLevelNumber = 0;
	public int levelSeed = 0;
	/// <summary>
	/// A byte holds eight bits, so at most eight flags fit.
	/// </summary>
	public byte hitNationMask = 0; // hacky bemask for nation cards
	public int earthHealth = 1;
		
	public float totalDifficulty = 0;
	public float worldDifficulty = 0;
}
