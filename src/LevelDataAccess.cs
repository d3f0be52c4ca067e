using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Per-run level statistics stored in PlayerPrefs under "LD" keys, read back by ScoreCalculation.
/// </summary>
public static class LevelDataAccess
{
    // What was the level number
	public static int LevelNumber
    {
		get {
			return PlayerPrefs.GetInt("LDLevelNumber");
		}
		set {
			PlayerPrefs.SetInt("LDLevelNumber", value);
		}
	}
	
	// How many seconds the player has spend in a level
	public static float TimeSpentSeconds
    {
		get {
			return PlayerPrefs.GetFloat("LDSeconds");
		}
		set {
			PlayerPrefs.SetFloat("LDSeconds", value);
		}
	}
	
	// How long the level was in total
	public static float LevelTimeSeconds
    {
		get {
			return PlayerPrefs.GetFloat("LDLevelTimeSeconds");
		}
		set {
			PlayerPrefs.SetFloat("LDLevelTimeSeconds",value);
		}
	}

	// Did the player win?
	public static bool Victory
    {
		get {
			return Booleanise(PlayerPrefs.GetInt("LDVictory"));
		}
		set {
			PlayerPrefs.SetInt("LDVictory",DeBooleanise(value));
		}
	}
	
	// How much Plotnium has the player found
	public static int CollectedPlotnium
    {
		get {
			return PlayerPrefs.GetInt("LDCollectedPlotnium");
		}
		set {
			PlayerPrefs.SetInt("LDCollectedPlotnium", value);
		}
	}
	
	public static int LevelPlotnium
    {
		get {
			return PlayerPrefs.GetInt("LDLevelPlotnium");
		}
		set {
			PlayerPrefs.SetInt("LDLevelPlotnium", value);
		}
	}
	
	// Has the player collected all plotnium?
	public static bool CollectedAllPlotnium
    {
		get
        {
			// A level with no plotnium never counts as fully collected, so the bonus cannot be
			// earned for free.
			return (CollectedPlotnium >= LevelPlotnium) && (LevelPlotnium > 0);
		}
	}
	
	public static int Seed
    {
		get {
			return PlayerPrefs.GetInt("LDSeed");
		}
		set {
			PlayerPrefs.SetInt("LDSeed",value);
		}
	}
	
	// How often did the player die
	public static int Deaths
    {
		get {
			return PlayerPrefs.GetInt("LDDeaths");
		}
		set {
			PlayerPrefs.SetInt("LDDeaths",value);
		}
	}
	
	public static int KilledEnemiesAmount
    {
		get {
			return PlayerPrefs.GetInt("LDKilledEnemiesAmount");
		}
		set {
			PlayerPrefs.SetInt("LDKilledEnemiesAmount",value);
		}
	}
	
	public static int CreatedEnemiesAmount
    {
		get {
			return PlayerPrefs.GetInt("LDCreatedEnemiesAmount");
		}
		set {
			PlayerPrefs.SetInt("LDCreatedEnemiesAmount",value);
		}
	}
	
	public static bool KilledAllEnemies
    {
		get {
			// Requires at least one created enemy so an empty level gives no all-killed bonus.
			return KilledEnemiesAmount >= CreatedEnemiesAmount && CreatedEnemiesAmount > 0;
		}
	}
	
	// Did the player voluntarily self-destruct a vehicle
	public static bool Sacrificed
    {
		get {
			return Booleanise(PlayerPrefs.GetInt("LDSacrificed"));
		}
		set {
			PlayerPrefs.SetInt("LDSacrificed",DeBooleanise(value));
		}
	}
	
	public static string KilledEnemies {
		get {
			return PlayerPrefs.GetString("LDKilledEnemies");
		}
		set {
			PlayerPrefs.SetString("LDKilledEnemies",value);
		}
	}
	
	public static string CreatedEnemies {
		get {
			return PlayerPrefs.GetString("LDCreatedEnemies");
		}
		set {
			PlayerPrefs.SetString("LDCreatedEnemies",value);
		}
	}
	
	public static int ArmedBombslots
    {
		get {
			return PlayerPrefs.GetInt("LDArmedBombslots");
		}
		set {
			PlayerPrefs.SetInt("LDArmedBombslots", value);
		}
	}
	
	public static int TotalBombslots
    {
		get {
			return PlayerPrefs.GetInt("LDTotalBombslots");
		}
		set {
			PlayerPrefs.SetInt("LDTotalBombslots", value);
		}
	}
	
	// How much money did the player get at the end of this run (before being affected by X2 coin boosters or whatever)
	public static int LevelMoney
    {
		get {
			return PlayerPrefs.GetInt("LDLevelMoney");
		}
		set {
			PlayerPrefs.SetInt("LDLevelMoney",value);
		}
	}

	// Reset values for a new level (or just un-set old ones if we are using the level menu)
	public static void ResetLevelData()
	{
		// The level number is copied from the campaign rather than zeroed, so ramped multipliers
		// still use the current level.
		LevelNumber = CampaignDataAccess.Level;
		TimeSpentSeconds = 0;
		LevelTimeSeconds = 0;
		Victory = false;
		CollectedPlotnium = 0;
		LevelPlotnium = 0;
		Seed = 0;
		Deaths = 0;
		KilledEnemiesAmount = 0;
		CreatedEnemiesAmount = 0;
		Sacrificed = false;
		KilledEnemies = string.Empty;
		CreatedEnemies = string.Empty;
		ArmedBombslots = 0;
		TotalBombslots = 0;
		LevelMoney = 0;
	}
	
	// Save a list of enemies in a certain format
	public static void ProcessKilledEnemies(List<string> enemies) {
		KilledEnemies = ProcessNames(enemies);
	}
	public static Dictionary<string, int> DeprocessKilledEnemies() {
		return DeprocessNames(KilledEnemies);
	}
	
	public static void ProcessCreatedEnemies(List<string> enemies) {
		CreatedEnemies = ProcessNames(enemies);
	}
	public static Dictionary<string, int> DeprocessCreatedEnemies() {
		return DeprocessNames(CreatedEnemies);
	}
	
	// save a list of enemies in a certain format
	private static string ProcessNames(List<string> names) {
		// Format is "name:count;" per distinct name, e.g. [a,a,b] -> "a:2;b:1;".
		string processedNames = string.Empty;
		Dictionary<string, int> gathered = new Dictionary<string, int>();
		foreach(string name in names) {
			if(gathered.ContainsKey(name)) {
				gathered[name] = (int)gathered[name] + 1;
			} else {
				gathered.Add(name,1);
			}
		}
		foreach(KeyValuePair<string, int> item in gathered) {
			// Names containing ':' or ';' would break DeprocessNames when read back.
			processedNames += item.Key + ":" + item.Value + ";";
		}
		return processedNames;
	}
	
	// read a list of enemies saved in a certain format
	private static Dictionary<string, int> DeprocessNames(string names) {
		Dictionary<string, int> gathered = new Dictionary<string, int>();
		if(names != string.Empty) {
			string[] seperator = {";"};
			string[] splitNames = names.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
			seperator[0] = ":";
			foreach(string item in splitNames) {
				// An entry without ':' throws on index 1, and a non-numeric count throws in
				// Convert.ToInt32.
				string[] splitNameItem = item.Split(seperator, StringSplitOptions.None);
				// Add throws if a name appears twice in the stored string; ProcessNames only ever
				// writes each name once.
				gathered.Add(splitNameItem[0].ToString(),System.Convert.ToInt32(splitNameItem[1].ToString()));
			}
		}
		return gathered;
	}
	
	//Helper function boolean <-> integer
	private static bool Booleanise(int integer){
		if(integer == 0){
			return false;
		}
		return true;
	}
	
	//Helper function boolean <-> integer
	private static int DeBooleanise(bool boolean){
		if(boolean){
			return 1;
		}
		return 0;
	}
}
